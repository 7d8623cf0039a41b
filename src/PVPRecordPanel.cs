/*
 * Reads a list of battle records from a server buffer and fills the record list newest first. Each
 * record's fields are read in buffer order. The time string is parsed with
 * TimeManager.TimeFormatStr and used only for ordering, and the other values go to
 * PVPRecordItem.Init.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using Assets.Code.UI.Common;

public class PVPRecordPanel : MonoBehaviour
{

    public UGUIList m_WList;
    public ScrollRect m_SV;
    public Button m_BackBtn;

    void Start()
    {
        EventTriggerListener.Get(m_BackBtn.gameObject).onClick = OnBackBtn;
    }

    void OnBackBtn(GameObject go)
    {
        AudioHelper.GetInst().PlayEffect(9);
        // 界面回退
        CSUISkipMgr.f_instance.ToLastUIState();
    }

    public void ShowPanel(ByteBuffer data)
    {
        this.gameObject.SetActive(true);

        // 界面跳转相关
        CSUISkipMgr.f_instance.RecordOpenedUI(this.gameObject);

        m_WList.Clear();

        // Records are keyed by their time so the dictionary sorts them oldest first; records
        // with the same time are kept in arrival order.
        SortedDictionary<System.DateTime, ArrayList> sortedRecords = new SortedDictionary<System.DateTime, ArrayList>();

        // The count comes first, then the fields of each record; the read order must match the
        // buffer layout exactly, or every later field is misread.
        int Len = data.readInt();
        int i = 0;

        for (i = 0; i < Len; i++)
        {
            ArrayList arr = new ArrayList();
            arr.Add(data.readUTF());//恢复id
            arr.Add(data.readInt());
            arr.Add(data.readUTF());//名字
            arr.Add(data.readInt());
            arr.Add(data.readInt());
            arr.Add(data.readBoolean());
            arr.Add(data.readInt());
            arr.Add(data.readInt());
            string TimeStr = data.readUTF();

            System.DateTime _time = System.DateTime.ParseExact(TimeStr, TimeManager.TimeFormatStr, null);

            arr.Add(data.readInt());//是否查看过
            // Equal times are moved forward one tick at a time until free, e.g. three records at
            // the same second get that time plus 0, 1 and 2 ticks.
            while (sortedRecords.ContainsKey(_time))
                _time = _time.AddTicks(1);
            sortedRecords.Add(_time, arr);
        }

        ArrayList[] key = new ArrayList[sortedRecords.Count];
        i = 0;
        foreach (KeyValuePair<System.DateTime, ArrayList> pice in sortedRecords)
        {
            key[i] = pice.Value;
            i++;
        }

        // Walking the sorted array backward appends the newest record first.
        for (i = key.Length - 1; i >= 0; i--)
        {
            GameObject _GameObject = m_WList.Append();   //新加进来的GameObject
            PVPRecordItem Obj = _GameObject.GetComponent<PVPRecordItem>();   //这里获得脚本

            // Values are passed by slot: 0 id, 2 name, then slots 3 to 8 as title id, level, win
            // flag, rank change, attack flag and viewed flag.
            Obj.Init((string)key[i][0],//恢复id
                    (string)key[i][2],//名字
                    (int)key[i][3],
                    (int)key[i][4],
                    (bool)key[i][5],
                    (int)key[i][6],
                    (int)key[i][7],
                    (int)key[i][8]//是否查看过
                    );
        }

        m_WList.ShowOrHide(true);
        MainBackBtn.f_instance.IsOpen(false);
    }
}
