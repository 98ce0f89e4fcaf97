/*
 * Keeps the Facebook SDK initialized and reports app activation on Awake and whenever the app
 * resumes from pause. ActivateApp runs at once if the SDK is ready, and otherwise in the Init
 * callback. LogEvent drops events until initialization has finished, and it passes valueToSum only
 * when data is given. LogPurchase sends the product id as the description.
 */
namespace DorreMex.Framework.Facebook{public class FacebookManager:UnityEngine.MonoBehaviour{void Awake()
{if(global::Facebook.Unity.FB.IsInitialized)
{global::Facebook.Unity.FB.ActivateApp();}
else
{global::Facebook.Unity.FB.Init(()=>{global::Facebook.Unity.FB.ActivateApp();});}}
void OnApplicationPause(bool pauseStatus){if(!pauseStatus)
{if(global::Facebook.Unity.FB.IsInitialized)
{global::Facebook.Unity.FB.ActivateApp();}
else
{global::Facebook.Unity.FB.Init(()=>{global::Facebook.Unity.FB.ActivateApp();});}}}
public static void LogEvent(string eventName,float?valueToSum=null,System.Collections.Generic.Dictionary<string,object>data=null)
{if(global::Facebook.Unity.FB.IsInitialized)
{if(data==null)
{global::Facebook.Unity.FB.LogAppEvent(eventName);}
else
{global::Facebook.Unity.FB.LogAppEvent(eventName,valueToSum,data);}}}
public static void LogPurchase(decimal price,string currency,string productid)
{System.Collections.Generic.Dictionary<string,object>paramDict=new System.Collections.Generic.Dictionary<string,object>();paramDict["fb_description"]=productid;global::Facebook.Unity.FB.LogPurchase((float)price,currency,paramDict);}}}
