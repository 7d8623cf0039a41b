// Stand-in for MiniJSON (the Hashtable/ArrayList JSON reader used in Unity projects): jsonDecode turns JSON
// text into Hashtable (objects), ArrayList (arrays), string, double (every number), bool or null, and answers
// null for text that is not JSON. The parsing is handed to System.Text.Json. Objects keep their keys in the
// order of the text when enumerated (a plain Hashtable's order would change from run to run).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

public class MiniJSON
{
    public static object jsonDecode(string json)
    {
        if (json == null)
        {
            return null;
        }
        try
        {
            JsonDocumentOptions options = new JsonDocumentOptions();
            options.AllowTrailingCommas = true;
            using (JsonDocument doc = JsonDocument.Parse(json, options))
            {
                return ToValue(doc.RootElement);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static object ToValue(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                OrderedHashtable table = new OrderedHashtable();
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    table[p.Name] = ToValue(p.Value);
                }
                return table;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in e.EnumerateArray())
                {
                    list.Add(ToValue(item));
                }
                return list;
            case JsonValueKind.String:
                return e.GetString();
            case JsonValueKind.Number:
                return e.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }

    /// A Hashtable that enumerates its keys in the order they were first added.
    private class OrderedHashtable : Hashtable
    {
        private readonly List<object> m_Keys = new List<object>();

        public override void Add(object key, object value)
        {
            base.Add(key, value);
            m_Keys.Add(key);
        }

        public override object this[object key]
        {
            get { return base[key]; }
            set
            {
                if (!base.ContainsKey(key))
                {
                    m_Keys.Add(key);
                }
                base[key] = value;
            }
        }

        public override void Remove(object key)
        {
            if (base.ContainsKey(key))
            {
                m_Keys.Remove(key);
            }
            base.Remove(key);
        }

        public override void Clear()
        {
            base.Clear();
            m_Keys.Clear();
        }

        /// <summary>
        /// Returns a copy of the keys in insertion order. Unlike Hashtable.Keys, whose collection
        /// follows later changes to the table, this copy does not see keys added or removed
        /// afterwards.
        /// </summary>
        public override ICollection Keys
        {
            get { return new ArrayList(m_Keys); }
        }

        public override ICollection Values
        {
            get
            {
                ArrayList values = new ArrayList();
                foreach (object k in m_Keys)
                {
                    values.Add(base[k]);
                }
                return values;
            }
        }

        /// <summary>
        /// Enumerates a list of the entries taken at this call. Changing the table inside a foreach
        /// therefore does not throw the InvalidOperationException that a plain Hashtable's
        /// enumerator gives.
        /// </summary>
        public override IDictionaryEnumerator GetEnumerator()
        {
            List<DictionaryEntry> entries = new List<DictionaryEntry>();
            foreach (object k in m_Keys)
            {
                entries.Add(new DictionaryEntry(k, base[k]));
            }
            return new Enumerator(entries);
        }

        public override object Clone()
        {
            OrderedHashtable copy = new OrderedHashtable();
            foreach (object k in m_Keys)
            {
                copy[k] = base[k];
            }
            return copy;
        }

        private class Enumerator : IDictionaryEnumerator
        {
            private readonly List<DictionaryEntry> m_Entries;
            private int m_iIndex = -1;

            public Enumerator(List<DictionaryEntry> entries)
            {
                m_Entries = entries;
            }

            public DictionaryEntry Entry { get { return m_Entries[m_iIndex]; } }
            public object Key { get { return Entry.Key; } }
            public object Value { get { return Entry.Value; } }
            public object Current { get { return Entry; } }

            public bool MoveNext()
            {
                m_iIndex++;
                return m_iIndex < m_Entries.Count;
            }

            public void Reset()
            {
                m_iIndex = -1;
            }
        }
    }
}
