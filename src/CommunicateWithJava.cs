/*
 * Bridges the game and the Android activity for analytics, channel login, payment and exit. Awake
 * keeps one instance alive across scenes, exposes it through GetInst, and on Android only obtains
 * the current activity. LoginMi and onBuyDiamond call activity methods by name through m_AJObj, so
 * on other platforms they fail. The string-taking On... methods apply results coming back from the
 * platform side: they update the login flag, pass payment results on, or exit or return to the
 * login scene.
 */
using MessageSDK;
using System;
using UnityEngine;

//本类专门用来处理与Java的统一消息通知
public class CommunicateWithJava : MonoBehaviour
{
    [NonSerialized]
    public AndroidJavaObject m_AJObj;
    AndroidJavaClass m_AJClass;

    public string m_sMiSucMsg = null;

    private static CommunicateWithJava m_Inst = null;

    public static CommunicateWithJava GetInst()
    {
        return m_Inst;
    }

    void OnDestroy()
    {
        m_Inst = null;
    }

    // Use this for initialization
    void Awake()
    {
        GameObject.DontDestroyOnLoad(this);
        // The last instance to wake replaces any earlier one, and OnDestroy nulls it, so GetInst
        // can return null.
        m_Inst = this;

        // 初始化统计sdk
        if(UnityEngine.Application.platform == RuntimePlatform.Android)
        {
            DCAgent.getInstance().initWithAppIdAndChannelId("YOUR_ANALYTICS_APP_ID", "XiaoMi");
            m_AJClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            m_AJObj = m_AJClass.GetStatic<AndroidJavaObject>("currentActivity");

        }

    }

    #region 小米登录相关

    public void LoginMi()
    {
         Debug.Log("正在登陆平台账号");
            m_AJObj.Call("onLogin");

    }

    public void OnFinishLoginMi(string msg)
    {
        // The flag and the saved message are only stored here; the login panel reads them later.
        LoginPanel.bIsMiLoginSuc = true;

        m_sMiSucMsg = msg;
    }


    public void OnLoginFailedMi(string msg)
    {
        LoginPanel.bIsMiLoginSuc = false;
        Debug.Log("登陆失败，请退出后重试");
    }



    #endregion


    #region 小米支付相关

   public void onBuyDiamond(int roleId, string itemCode, string cpOrderId)
    {
       Debug.Log("调用小米支付API");
       // Arguments are passed in this order to the Java method of the same name, so both sides
       // must agree on it.
       m_AJObj.Call("onBuyDiamond",roleId,itemCode,cpOrderId);

    }

   public void OnFinishPayMi(string msg)
   {
       Debug.Log(msg);

       BuyDiamond.m_Inst.OnXiaoMiPaySucceed(msg);
   }

   public void OnFinishPayMiFail(string msg)
   {
       Debug.Log("支付失败!");
   }

    #endregion

   public void OnGameExit(string msg)
   {
       // Exit waits for the user to confirm; the delegate runs HandleExit only when that button is
       // chosen.
       MsgBoxPanel2.GetInst().ShowInfo("确认退出游戏？",
          delegate()
          {
              ApplicationEntry.HandleExit();
          }, 0, 200, null, "取消", "确定");
   }
   /// <summary>
   /// Unlike OnGameExit, a channel exit or logout quits at once without asking.
   /// </summary>
   public void OnChannelExit(string msg)
   {
       ApplicationEntry.HandleExit();
   }

   public void OnLogoutSuccess(string msg)
   {
       ApplicationEntry.ToLoginScene();
   }

   public void OnLogout(string msg)
   {
       ApplicationEntry.HandleExit();
   }

    private void ExitOk(GameObject go, int index)
    {
        ApplicationEntry.HandleExit();
    }
}
