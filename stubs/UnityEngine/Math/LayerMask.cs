// Stand-in for UnityEngine.LayerMask: layer names and masks.
// The engine's built-in layers keep their numbers (Default 0, TransparentFX 1, Ignore Raycast 2, Water 4, UI 5);
// the project's own layers (its tag manager is not part of the scripts) get the user layers 8..31
// in the order their names are first asked for, and keep them for the run.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] ms_LayerNames = new string[32];
        private static int ms_iNextUserLayer = 8;

        static LayerMask()
        {
            ms_LayerNames[0] = "Default";
            ms_LayerNames[1] = "TransparentFX";
            ms_LayerNames[2] = "Ignore Raycast";
            ms_LayerNames[4] = "Water";
            ms_LayerNames[5] = "UI";
        }

        private int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            lock (ms_LayerNames)
            {
                for (int i = 0; i < ms_LayerNames.Length; i++)
                {
                    if (ms_LayerNames[i] == layerName)
                    {
                        return i;
                    }
                }
                if (ms_iNextUserLayer >= ms_LayerNames.Length)
                {
                    return -1;
                }
                ms_LayerNames[ms_iNextUserLayer] = layerName;
                return ms_iNextUserLayer++;
            }
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= ms_LayerNames.Length)
            {
                return "";
            }
            return ms_LayerNames[layer] ?? "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
