/*
 * Plays a scrolling marquee fed by two ZoneData queues, with notices ahead of magic-lamp messages.
 * Awake registers the single instance, hides the object and schedules StartPlay two seconds later.
 * Show sets the label text and picks a completion callback, then Update slides the content left
 * each frame until it has moved the text width plus 800. The callback then posts the message to
 * chat and removes the queue head, and EndCallBack either shows the next item or hides the marquee
 * once both queues are empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessageSend : MonoBehaviour
{
    //跑马灯的移动速度
    [SerializeField]
    float _speed = 16;

    //回调函数
    delegate void CallBack();

    //小喇叭第一次出现的位置
    [SerializeField]
    Vector3 _firstPosition;

    //跑马灯不同的显示文字的Lable
    Transform _lableTrans;

    //单实例
    static MessageSend _Inst = null;

    public Text m_Label;
    public Transform m_scr;
    public GameObject m_Content;
    float _Length;
    float textWidthTemp;
    float beginWidth;
    CallBack infoTemp;
    bool bFlag;
    /// <summary>
    /// Returns the live instance, or null before Awake or after OnDestroy.
    /// </summary>
    public static MessageSend GetInst()
    {
        return _Inst;
    }

    //程序销毁时取消ReturnMessage调用
    void OnDestroy()
    {
        _Inst = null;
        CancelInvoke("ReturnMessage");
    }

    //程序初始化
    void Awake()
    {
        _Inst = this;

        _speed = 8;

        _lableTrans = m_Label.transform;

        m_Content.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        _Length = m_scr.localPosition.x;
        _firstPosition = new Vector3(_Length / 2f, 0, 0);

        gameObject.SetActive(false);
        Invoke("StartPlay", 2);
    }

    private void StartPlay()
    {
        if (ZoneData.m_NoticeArr.Count + ZoneData.m_MagicLampArr.Count == 0)
        {
            gameObject.SetActive(false);
            return;
        }
         
        gameObject.SetActive(true);
        ShowNext();
    }

    public void ShowMagicLamp()
    {
        // An active marquee is already scrolling, so the new item stays queued and EndCallBack
        // reaches it later; the lamp queue must not be empty here.
        if (gameObject.activeSelf)
            return;

        gameObject.SetActive(true);
        Show(ZoneData.m_MagicLampArr[0]);
    }
    public void ShowNotice()
    {
        if (gameObject.activeSelf)
            return;

        gameObject.SetActive(true);
        Show(ZoneData.m_NoticeArr[0]);
    }
    private void ShowNext()
    {
        // Notices always go before any queued magic-lamp message; at least one queue must hold an
        // item when this runs.
        if (ZoneData.m_NoticeArr.Count > 0)
        {
            Show(ZoneData.m_NoticeArr[0]);
        }
        else
        {
            Show(ZoneData.m_MagicLampArr[0]);
        }
    }

    //播放跑马灯
    private void Show(NoMaInfo Info)
    {
        if (Info.m_enumType == NoMaInfo.EnumType.Notice)
        {
            SetLabelInfo(Info as NoticeInfo);
        }
        else
        {
            SetLabelInfo(Info as MagicLampInfo);
        }

        gameObject.SetActive(true);
        m_Content.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        float width = m_Content.GetComponent<Text>().preferredWidth;
        beginWidth = 0;
        // The text width plus 800 lets the item scroll fully off; a 400-wide text needs 1200
        // units, about ten seconds at 120 units per second of smoothed frame time.
        textWidthTemp = width + 800;
        bFlag = true;
    }
    void Update()
    {
        if (bFlag)
        {
            SetShowX();
        }
    }
    void SetShowX()
    {
        beginWidth += Time.smoothDeltaTime * 120;

        if (beginWidth >= textWidthTemp) 
        {
            // The callback runs first so the finished head is removed before EndCallBack checks
            // the queues; bFlag is cleared before EndCallBack because ShowNext sets it again.
            infoTemp();
            bFlag = false;
            EndCallBack();
        }
        // When a new item has just started, beginWidth is zero, so this puts the content back at
        // its start.
        m_Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1, 0) * beginWidth;
    }
    //设置喇叭中的文本
    private void SetLabelInfo(NoticeInfo info)
    {
        m_Label.text = info.sNoticeDes;
        infoTemp = new CallBack(ReturnMessage);
    }
    private void SetLabelInfo(MagicLampInfo info)
    {
        int nID = info.iId;
        // The lamp text is a format template from Marquee_Common keyed by the item's id and filled
        // with sParStr.
        string sText = ConfigData.GetValue("Marquee_Common", nID.ToString(), "Text");
        m_Label.color = Color.white;
        m_Label.text = string.Format(sText, info.sParStr);
        infoTemp = new CallBack(MagicLampCallBack);
    }

    //等待跑马灯走到终点后回调
    private IEnumerator StratCallBack(CallBack callback, float EndPos_X)
    {
        // Polls once per frame until the label passes EndPos_X, or gives up after 1000 frames; the
        // callback runs once either way.
        int time = 0;
        bool bNext = true;
        do
        {
            yield return null;

            if (_lableTrans.localPosition.x < EndPos_X)
            {
                bNext = false;
                callback();
            }
            else if (++time >= 1000)
            {
                Debug.LogError("Error");
                callback();
                bNext = false;
            }
        } while (bNext);
    }

    //喇叭回调函数
    private void MagicLampCallBack()
    {
        if (ZoneData.m_MagicLampArr.Count > 0)
        {
            int nID = ZoneData.m_MagicLampArr[0].iId;
            string sText = ConfigData.GetValue("Marquee_Common", nID.ToString(), "Text");
            ChatPanel.AddMsgSendToChat(string.Format(sText, ZoneData.m_MagicLampArr[0].sParStr));
            // The main-scene chat line shows static text 81071 as a prefix before the message.
            MainScenePanel.GetInst()._textChat.text = ConfigData.GetStaticText("81071") + string.Format(sText, ZoneData.m_MagicLampArr[0].sParStr);
            ZoneData.m_MagicLampArr.RemoveAt(0);
       }
    }
    //公告回调，发送GAME_NOTICE协议
    private void ReturnMessage()
    {
        // Sends the shown notice's id with the role id to the server before the notice is removed
        // from the queue.
        CommonCommand.ExecuteShort(Client2ServerList.GetInst().C2S_GAME_NOTICE, new ArrayList() { RoleData.m_iRoleId, ZoneData.m_NoticeArr[0].iId }, false, false);
        if (ZoneData.m_NoticeArr.Count > 0)
        {
            ChatPanel.AddMsgSendToChat(ZoneData.m_NoticeArr[0].sNoticeDes);
            MainScenePanel.GetInst()._textChat.text = ConfigData.GetStaticText("81071") + ZoneData.m_NoticeArr[0].sNoticeDes;
            ZoneData.m_NoticeArr.RemoveAt(0);
        }
    }

    //跑马灯行为结束，恢复设置让下一个跑马灯播放
    public void EndCallBack()
    {
        if (ZoneData.m_NoticeArr.Count + ZoneData.m_MagicLampArr.Count == 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            ShowNext();
        }
    }

}
