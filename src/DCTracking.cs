/*
 * Static bridge to the Android Java tracking class. It sends an effect-point name and a string
 * dictionary, which DCEvent.dicToMap turns into a Java map.
 */
using System.Collections.Generic;
using UnityEngine;

public class DCTracking
{
    private static string JAVA_CLASS = "com.dataeye.tracking.DCTracking";//SDK API入口类

    /// <summary>
    /// This is created when the type is initialized, so the first use of DCTracking needs the
    /// Android Java runtime.
    /// </summary>
    private static AndroidJavaObject task = new AndroidJavaClass(JAVA_CLASS);

    /**
     *  
     * 当游戏运行过程中，想实时了解某个功能的使用情况，就需要在这个功能使用的代码入口处，
     * 调一下setEffectPoint()，比如像了解某个宝物的受欢迎度，
     * 就可以调用setEffectPoint(“常规奖励-钻石宝箱”)，系统就会自动统计出所有点击“常规奖励-钻石宝箱”的用户数，
     * 同时还能按用户的渠道来源来分组统计。这样可以很轻易的知道钻石宝箱是否受玩家喜欢。
     * 
     */
    public static void setEffectPoint(string pointId, Dictionary<string, string> dictionary)
    {
        // A null pointId does nothing. The using block disposes the Java map wrapper once the
        // static call returns.
        if (pointId == null) return;
        using (AndroidJavaObject map = DCEvent.dicToMap(dictionary))
            task.CallStatic("setEffectPoint", pointId, map);
    }
}
