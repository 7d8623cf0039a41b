/*
 * Forwards calls to a Java message SDK singleton reached through getInstance on a fixed Java
 * class. callSdkApi is used for methods without a result and callRetSdkApi for those returning a
 * string. Each call opens and disposes its own AndroidJavaClass, so nothing is cached between
 * calls. The public static methods pass the Java method name and arguments through unchanged.
 */
using System;
using UnityEngine;


namespace MessageSDK
{
    public class instance : MonoBehaviour
    {
        private const string SDK_JAVA_CLASS = "com.xgsdk.client.message.unity3d.MessageUnity3DWrapper";

        void Awake()
        {

        }

        private static void callSdkApi(string apiName, params System.Object[] args)
        {
            Debug.Log("callSdkApi is ----------- " + apiName + ",class name:" + SDK_JAVA_CLASS);
            // The using block disposes the class handle after each call, even when the call
            // throws.
            using (AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS))
            {
                AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance");
                jo.Call(apiName, args);
            }
        }

        private static string callRetSdkApi(string apiName, params System.Object[] args)
        {
            Debug.Log("call xgsdk callRetSdkApi...");
            // The result starts empty and is replaced by whatever the Java method returns.
            string result = string.Empty;
            Debug.Log("callback is ----------- " + apiName);
            using (AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS))
            {
                AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance");
                result = jo.Call<string>(apiName, args);
            }
            Debug.Log("callRetSdkApi is ----------- " + apiName + ",ret:" + result);
            return result;
        }

        public static void setCallback()
        {
            Debug.Log("call message setCallback...");
            callSdkApi("setCallback");
        }
		
		/// <summary>
		/// The uid is passed unchanged as the only argument of the Java method.
		/// </summary>
		public static void startXGMsgPush(string uid)
		{
			callSdkApi("startXGMsgPush", uid);
		}
		
		public static void addTag(string tags)
		{
            Debug.Log("start to add tag");
			callSdkApi("addTag", tags);
		}
    }
}
