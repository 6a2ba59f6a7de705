/*
 * Gates console logging behind one static flag that starts off; nothing here clears it once
 * OpenDebug has set it, and IsOpenedDebug and getDebug both read that same flag.
 */
using UnityEngine;

public class AdCtrDebug
{
	/// <summary>
	/// SDKVERSION is not read anywhere.
	/// </summary>
	readonly static string SDKVERSION = "1.0.0";
	readonly static string FLAG = "GameAd_Sdk:" ;
	
	public readonly static string AD_DEBUG = "interstitialType:=>";
	public readonly static string BANNER_DEBUG = "bannerType:=>";
	public readonly static string NATIVE_DEBUG = "antiveType:=>";
	public readonly static string ICONAD_DEBUG = "IconAdType:=>";
	public readonly static string UMENG_DEBUG = "UmengType:=>";
	public readonly static string ADMSG_DEBUG = "AdMsgType:=>";
	
	private static bool _isDebug = false;

    public static void OpenDebug()
    {
        _isDebug = true;
    }

    public static bool IsOpenedDebug()
    {
        return _isDebug;
    }

    public static bool getDebug(){
		return _isDebug;
	}

	/// <summary>
	/// Null or empty messages print nothing even with debugging on; any other message is printed as
	/// FLAG, then the type tag, a space and the text.
	/// </summary>
	public static void Log(string str,string type){
		if(_isDebug){
			if(!string.IsNullOrEmpty(str))
				Debug.Log(FLAG + type + " "  + str);
		}
	}
}
