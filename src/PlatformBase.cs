/*
 * Holds the current distribution platform and its login parameters as static state. Init
 * hard-wires the platform and takes the login parameters from Client2ServerList. Until Init runs,
 * ePlatform keeps the enum default Test and arrLoginParm is null. GetPlatformString turns the enum
 * into its name by indexing a parallel string array.
 */
using System.Collections;
using UnityEngine;

public class PlatformBase
{

	public static Enum_Platform ePlatform;

	public static ArrayList arrLoginParm;
	//登陆规则

	public static string GetPlatformString()
	{
		// The enum value is used as an array index, so Test (0) gives "Test" and None (1) gives
		// "None"; the two lists must keep the same order.
		return PlatformBase.PlatformNames[(int)PlatformBase.ePlatform];
	}

	public enum Enum_Platform
	{
		/// <summary>
		/// Order matters: each member's position is its index into PlatformNames.
		/// </summary>
		Test,
		None,
		Appstore,
		Xiaomi,
		Qh360,
		Baidu,
		UC,
		Anzhi,
		Oppo,
		Dangle,
		WDJ,
		LJ,
		Break_XY,
		Break_iTools,
		Break_PP,
		Break_TBT,
		Break_i4,
		Check,
		Jinshan,
		Break_KY,
		Break_GuoPan,
		Break_HaiMa,
		S07073,
		Sy37,
		M4399,
		Wan51,
		Egame,
		Amigo,
		Anqu,
		Baofeng,
		Bili,
		Cmge,
		Coolpad,
		Didi,
		Dongxin,
		Google,
		Guopan,
		Haima,
		Hisense,
		Huawei,
		ITools,
		Gfan,
		Jrtt,
		Jiuwan,
		Kaopu,
		Kuaifa,
		Kuaiyong,
		Kugo,
		Kuwo,
		Lbyx,
		Lenovo,
		Leshi,
		Lhh,
		Linnyou,
		Meizu,
		Moeplay,
		Mumayi,
		Mzw,
		Mzw2,
		Ouwan,
		PYW,
		PPS,
		PPTV,
		Qike,
		Sina,
		Sogou,
		TT,
		Tudou,
		Unicom,
		Vivo,
		Wanke,
		XCS,
		Xinrui,
		Niux,
		Tencent,
		YYH,
		Ewan,
		Youlong,
		Yumi,
		YY,
		Ifeng,
		Swjoy,
		Ireader,
		Misite,
		Huiyu,
		Break_Le8,
		Quick,
		Junhai,
		TencentY,
		Guoan,
		AppstoreZsg,
		JIANQU,
		JIANQU2,
		JIANQU3,
		JQAndroid,
		JQAndroid2,
		JQAndroid3,
		JQAndroid4,
		JQAndroid5,
		JQAndroid6,
		JQAndroid7,
        JQHW1,
        JQHWAndroid1,
	}

	private static void InitVar(Enum_Platform ePF, ArrayList arrLogin)
	{
		ePlatform = ePF;
		arrLoginParm = arrLogin;
	}

	/// <summary>
	/// Entries line up with Enum_Platform by position; adding a member to one list without the
	/// other shifts every later name or indexes past the end.
	/// </summary>
	private static string[] PlatformNames = new string[]{"Test", "None", "Appstore", "Xiaomi", "Qh360", "Baidu", "UC", "Anzhi", "Oppo", "Dangle", "WDJ", 
		"LJ", "Break_XY",  "Break_iTools", "Break_PP", "Break_TBT", "Break_i4", "Check", "Jinshan", "Break_KY", "Break_GuoPan", 
		"Break_HaiMa", "S07073", "Sy37", "M4399", "Wan51", "Egame", "Amigo", "Anqu", "Baofeng", "Bili", 
		"Cmge", "Coolpad", "Didi", "Dongxin", "Google", "Guopan", "Haima", "Hisense", "Huawei", "ITools", 
		"Gfan", "Jrtt", "Jiuwan", "Kaopu", "Kuaifa", "Kuaiyong", "Kugo", "Kuwo", "Lbyx", "Lenovo", 
		"Leshi", "Lhh", "Linnyou", "Meizu", "Moeplay", "Mumayi", "Mzw", "Mzw2", "Ouwan", "PYW", 
		"PPS", "PPTV", "Qike", "Sina", "Sogou", "TT", "Tudou", "Unicom", "Vivo", "Wanke", 
		"XCS", "Xinrui", "Niux", "Tencent", "YYH", "Ewan", "Youlong", "Yumi", "YY", "Ifeng", 
		"Swjoy", "Ireader", "Misite", "Huiyu", "Break_Le8", "Quick", "Junhai", "TencentY",  "Guoan", "AppstoreZsg", 
        
        "JIANQU", "JIANQU2", "JIANQU3", "JQAndroid", "JQAndroid2", "JQAndroid3", "JQAndroid4", "JQAndroid5", "JQAndroid6", "JQAndroid7", "JQHW1", "JQHWAndroid1"};

    public static void Init()
    {
        // The platform is fixed at compile time; switching channels means changing this line and
        // the login parameter list it pairs with.
        InitVar(PlatformBase.Enum_Platform.JQHWAndroid1, Client2ServerList.GetInst().C2S_LOGIN_JIANQU);
    }
}
