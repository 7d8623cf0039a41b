/*
 * Connects the game to an Android-side SDK object for guest, Facebook and Google login, account
 * binding, payment and language. Awake stores the only instance in a static field and fetches the
 * current Activity from UnityPlayer. Each request method calls a Java method by name, and the
 * public one-string On... methods receive the results. Two static flags gate requests:
 * m_bIsRetLogin lets only one login run until OnLoginSuccess or OnLoginFail resets it, and
 * m_bIsBind is checked before bind requests and set back to true by every bind callback. The
 * static str collects a text trace of calls and callback messages.
 */
using UnityEngine;
using System;
using Assets.Code.Framework;
using Assets.Code.UI.SecondUI.Account;


public class SCR_SDKToAndroid : MonoBehaviour
{
    /// <summary>
    /// Cleared when a login request starts and set again by the login callbacks. While it is false,
    /// further login requests return without doing anything.
    /// </summary>
    public static bool m_bIsRetLogin=true;

    public static bool m_bIsBind=true;

    /// <summary>
    /// Set only on Android. On other platforms it stays null, so every Call below would throw.
    /// </summary>
    [NonSerialized]
    public AndroidJavaObject m_AJObj;

    AndroidJavaClass m_AJClass;

    public string m_sMiSucMsg;

    static SCR_SDKToAndroid m_Inst;

    string m_cpOrderId;   //--  CP订单
    string m_productID;//--  IAPID

    static string str = "";

    /// <summary>
    /// These hold whether Facebook and Google accounts are linked. They are set from the login
    /// result and changed by the bind and unbind success callbacks.
    /// </summary>
    public static bool m_bIsBindFB = false; 

    public static bool m_bIsBindGL = false; 

    /// <summary>
    /// 获取对象
    /// </summary>
    /// <returns></returns>
    public static SCR_SDKToAndroid GetInst()
    {
        return m_Inst;
    }

    /// <summary>
    /// 被卸载之前被调用
    /// </summary>
    void OnDestroy()
    {
        m_Inst = null;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void Awake()
    {
        // Kept across scene loads, so the SDK callbacks can still find this object after the login
        // scene changes.
        DontDestroyOnLoad(this);
        //--
        m_Inst = this;
        //--
        if (Application.platform == RuntimePlatform.Android)
        {
            m_AJClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            m_AJObj = m_AJClass.GetStatic<AndroidJavaObject>("currentActivity");

        }
    }

    /// <summary>
    /// 游客登录
    /// no 标志
    /// </summary>
    public void OnLogin()
    {
        if (!m_bIsRetLogin)
        {
            return;
        }

        str += "登陆";
        m_bIsRetLogin = false;
        //--
		Connecting.GetInst().Show();
        //--
        // 匿名登录
        m_AJObj.Call("onGuestlogin");
    }

    /// <summary>
    /// 切换账号
    /// no 标志
    /// </summary>
    public void NewGame(bool bIsReturnLogin = true)
    {
        // NewGame, FacebookLogin and GoogleLogin add to the trace before checking the gate, so
        // refused requests are still logged. OnLogin checks first.
        str += "新游戏";
        if (!m_bIsRetLogin)
        {
            return;
        }
        m_bIsRetLogin = false;
        //--
		Connecting.GetInst().Show();
        //--
        if (bIsReturnLogin)
        {
            ApplicationEntry.ToLoginScene();
        }
        //--
        // 匿名登录
       m_AJObj.Call("onNewGuestLogin");
    }
    /// <summary>
    /// faceboook登录
    /// </summary>
    public void FacebookLogin(bool bIsReturnLogin=true)
    {
        str += "FacebookLogin";
        if (!m_bIsRetLogin)
        {
            return;
        }
        m_bIsRetLogin = false;
        //--
        Connecting.GetInst().Show();
        //--
        if (bIsReturnLogin)
        {
            ApplicationEntry.ToLoginScene();
        }
        //--
        // facebook账号登录
        m_AJObj.Call("onFaceBookLogin");
    }

    /// <summary>
    /// GoogleLogin 方式登录
    /// </summary>
    public void GoogleLogin(bool bIsReturnLogin=true)
    {
        str += "GoogleLogin";
        if (!m_bIsRetLogin)
        {
            return;
        }
        m_bIsRetLogin = false;
        //--
        Connecting.GetInst().Show();
        //--
        if (bIsReturnLogin)
        {
            ApplicationEntry.ToLoginScene();
        }
        //--
        // Google账号登录
        m_AJObj.Call("onGoogleLogin");
        
    }
    /// <summary>
    /// 绑定BindFacebook
    /// </summary>
    public void BindFacebook()
    {
        str += "绑定BindFacebook";
        if (!m_bIsBind)
        {
            return;
        }
        Connecting.GetInst().Show();
        //--
        // facebook绑定账号
        m_AJObj.Call("onBindFaceBook");
        
    }

    /// <summary>
    /// 解除绑定BindFacebook
    /// </summary>
    public void UnBindFacebook()
    {
        str += "解绑BindFacebook";
        if (!m_bIsBind)
        {
            return;
        }
        Connecting.GetInst().Show();
        //--
        // 解除facebook绑定账号
        m_AJObj.Call("onUnBindFaceBook");

    }

    /// <summary>
    /// 绑定BindGoogle
    /// </summary>
    public void BindGoogle()
    {
        str += "绑定BindGoogle";
        if (!m_bIsBind)
        {
            return;
        }
        Connecting.GetInst().Show();
        //--
        // Google账号绑定
        m_AJObj.Call("onBindGoogle");

    }
    /// <summary>
    /// 解除绑定UnBindGoogle
    /// </summary>
    public void UnBindGoogle()
    {
        str += "解绑UnBindGoogle";
        if (!m_bIsBind)
        {
            return;
        }
        Connecting.GetInst().Show();
        //--
        // 解除Google账号绑定
        m_AJObj.Call("onUnBindGoogle");
    }

    /// <summary>
    /// 购买商品
    /// IAPID，true
    /// </summary>
    /// <param name="IAPID">商品ID</param>
    /// <param name="cpOrderId">订单号</param>
    public void BuyProduct(string IAPID, string cpOrderId)
    {
        // Sends product id and order id, with an empty third argument. The connecting overlay
        // stays up until a purchase callback hides it.
        m_AJObj.Call("onPay", IAPID, cpOrderId, string.Empty);

        Connecting.GetInst().Show();
    }
    /// <summary>
    /// 设置语言，true
    /// </summary>
    /// <param name="sLanguage"></param>
    public void SetLanguage(string sLanguage)
    {
        str = str + "OnUnFaceBookBindFail   " + sLanguage;
        m_AJObj.Call("onSetLanguage", sLanguage);

    }
    /// <summary>
    /// Facebook账号绑定成功,true
    /// </summary>
    /// <param name="sMsg"></param>
    public void OnFaceBookBindSuccess(string sMsg)
    {
        str = str + "OnFaceBookBindSuccess   " + sMsg;
        Connecting.GetInst().Hide();
        m_bIsBind = true;
        m_bIsBindFB = true;

        //刷新账号界面
        SCR_AccountManagers.f_pAccountManagers.RefreshFBAndGCBtnState();
    }
    /// <summary>
    /// OnFaceBookBindFail
    /// </summary>
    /// <param name="sMsg"></param>
    public void OnFaceBookBindFail(string sMsg)
    {
        str = str + "OnFaceBookBindFail   " + sMsg;
        Connecting.GetInst().Hide();
        m_bIsBind = true;
        Debug.Log(sMsg);
    }

    /// <summary>
    /// OnUnFaceBookBindSuccess
    /// </summary>
    /// <param name="sMsg"></param>
    public void OnUnFaceBookBindSuccess(string sMsg)
    {
        str = str + "OnUnFaceBookBindSuccess   " + sMsg;
        Connecting.GetInst().Hide();
        m_bIsBind = true;
        m_bIsBindFB = false;

        //刷新账号界面
        SCR_AccountManagers.f_pAccountManagers.RefreshFBAndGCBtnState();
    }
    /// <summary>
    /// OnUnFaceBookBindFail
    /// </summary>
    /// <param name="sMsg"></param>
    public void OnUnFaceBookBindFail(string sMsg)
    {
        str = str + "OnUnFaceBookBindFail   " + sMsg;
        Connecting.GetInst().Hide();
        m_bIsBind = true;
    }

    /// <summary>
    /// Google账号绑定成功
    /// </summary>
    /// <param name="sMsg"></param>
    public void OnGoogleBindSuccess(string sMsg)
    {
        str = str + "OnGoogleBindSuccess   " + sMsg;
        Connecting.GetInst().Hide();
        m_bIsBind = true;
        m_bIsBindGL = true;

        //刷新账号界面
        SCR_AccountManagers.f_pAccountManagers.RefreshFBAndGCBtnState();
    }

    /// <summary>
    /// OnGoogleBindFail
    /// </summary>
    /// <param name="sMsg"></param>
    public void OnGoogleBindFail(string sMsg)
    {
        str = str + "OnGoogleBindFail   " + sMsg;
        Connecting.GetInst().Hide();
        m_bIsBind = true;
        Debug.Log(sMsg);
    }

    /// <summary>
    /// OnUnGoogleBindSuccess
    /// </summary>
    /// <param name="sMsg"></param>
    public void OnUnGoogleBindSuccess(string sMsg)
    {
        str = str + "OnUnGoogleBindSuccess   " + sMsg;
        Connecting.GetInst().Hide();
        m_bIsBind = true;
        m_bIsBindGL = false;

        //刷新账号界面
        SCR_AccountManagers.f_pAccountManagers.RefreshFBAndGCBtnState();
    }
    /// <summary>
    /// OnUnGoogleBindFail
    /// </summary>
    /// <param name="sMsg"></param>
    public void OnUnGoogleBindFail(string sMsg)
    {
        str = str + "OnUnGoogleBindFail   " + sMsg;
        Connecting.GetInst().Hide();
        m_bIsBind = true;

    }



    /// <summary>
    /// 回调账号登录成功后返回的数据
    /// uniken 标志
    /// </summary>
    public void OnLoginSuccess(string sMsg)
    {
        Connecting.GetInst().Hide();
        m_bIsBind = true;
        m_bIsRetLogin = true;

        // Expects at least four '|'-separated fields. Fields 2 and 3 must be exactly "true" to
        // mark Facebook or Google as bound, and fewer fields make the index throw. For example
        // "id|token|true|false" marks only Facebook.
        m_bIsBindFB = sMsg.Split('|')[2] == "true" ? true : false;
        m_bIsBindGL = sMsg.Split('|')[3] == "true" ? true : false;

        m_sMiSucMsg = sMsg.Split('|')[0] + '|' + sMsg.Split('|')[1];

        str += sMsg;


        if (string.IsNullOrEmpty(sMsg))
        {
            LoginPanel.bIsJQAndroidLoginSuc = false;
        }
        else
        {
            LoginPanel.bIsJQAndroidLoginSuc = true;
        }

        // The flag ends up true whatever the check above decided, and m_sMiSucMsg ends up as the
        // whole message, not the first two fields.
        LoginPanel.bIsJQAndroidLoginSuc = true;

        m_sMiSucMsg = sMsg;
    }

    /// <summary>
    /// 登录失败
    /// uniken 标志
    /// </summary>
    public void OnLoginFail(string sMsg)
    {
        Connecting.GetInst().Hide();

        // Only these three codes open the account panel, and only if one is open now. Every
        // failure unlocks login again and clears the success message.
        if (sMsg == "220061" || sMsg == "220062" || sMsg == "22006")
        {
            SCR_GameMain.m_bIsOpenAccount = true;
            if (SCR_AccountPanel.f_instance != null)
            {
                SCR_AccountPanel.f_instance.SetAccountPanel(true);
            }
        }

        m_bIsRetLogin = true;
        LoginPanel.bIsJQAndroidLoginSuc = false;

        m_sMiSucMsg = "";
        
        str = str + "登陆失败   " + sMsg;
    }

    /// <summary>
    /// 回调支付完成
    /// </summary>
    public void OnBuyProductDidFinish(string sMsg)
    {
        Connecting.GetInst().Hide();

        str = str + "购买成功   " + sMsg;
    }

    /// <summary>
    /// 支付失败，uniken，true
    /// </summary>
    public void OnBuyProductFail(string sMsg)
    {
        Connecting.GetInst().Hide();
        str = str + "购买失败   " + sMsg;
    }

    /// <summary>
    /// 获取货币类型
    /// </summary>
    /// <param name="sMsg"></param>
    public void OnCurrencyCode(string sMsg)
    {
        str = str + "eCurrency   " + sMsg;
        // The text must match a Currency member name exactly, including case, or Enum.Parse
        // throws.
        SCR_GameMain.f_eCurrency = (Currency)Enum.Parse(typeof(Currency), sMsg);
    }

    /// <summary>
    /// 退出游戏的回调函数，应调用游戏的退出游戏的方法，不需要第二次弹出退出对话框的选择框
    /// </summary>
    /// <param name="msg"></param>
    public void OnGameExit(string msg)
    {
        // On confirm the game exits through ApplicationEntry.HandleExit. Cancel only closes the
        // dialog.
        MsgBoxPanel2.GetInst().ShowInfo("确认退出游戏？", () => { ApplicationEntry.HandleExit(); }, 0, 200, null, "取消", "确定");
    }

    /// <summary>
    /// 如果游戏调用华为SDK退出游戏的方法时，会第二次弹出提示框，
    /// 会调用到此方法，退出游戏，不应该再调用sdk退出游戏的方法
    /// </summary>
    /// <param name="msg"></param>
    public void OnChannelExit(string msg)
    {
        // Exits at once with no confirmation, because the channel has already asked the player.
        ApplicationEntry.HandleExit();
    }

    /// <summary>
    /// 退出登录的回调函数
    /// </summary>
    /// <param name="msg"></param>
    public void OnLogout(string msg)
    {
        ApplicationEntry.HandleExit();
    }

    /// <summary>
    /// 退出游戏回调方法
    /// </summary>
    /// <param name="go"></param>
    /// <param name="index"></param>
    void ExitOk(GameObject go, int index)
    {
        ApplicationEntry.HandleExit();
    }
}

    /*
 * 
 * 上线推送信息
 *  
 * 
 * */
public class SCR_MsgPush : MonoBehaviour
{
}
