/*
 * Wraps static calls into an Android Java class that share links, open the store, show toasts and
 * check the network, and takes back a network-state string that sets flags on AManager.
 * GetInstance lazily creates a GameObject holding the component, and each wrapper does nothing off
 * Android.
 */
using UnityEngine;

public class KakaoLinkManager : MonoBehaviour
{

	const string CLASS_NAME = "com.glitter.kakaolink.KakaoActivity";
	private AndroidJavaObject curActivity;
	static GameObject _receiver;

	public string strLog = "Unity3D Android KakaoLink Integration Sample";

	public static string tokken;
	public static string msg;

	static AndroidJavaObject _plugin;

	private static KakaoLinkManager _instance = null;

	/// <summary>
	/// Creates a new GameObject only when no instance has been made through this method; it does
	/// not search the scene for an existing one.
	/// </summary>
	public static KakaoLinkManager GetInstance()
	{
		if (_instance == null) {
			_instance = new GameObject ("KakaoLinkManager").AddComponent<KakaoLinkManager>();
		}
		
		return _instance;
	}

	public void Initialize() {
	}


	public void kakaoLink(string title, string strUrl, string strMessage)
	{
	if (Application.platform == RuntimePlatform.Android) {

			// The using block disposes the AndroidJavaClass handle after each single static call,
			// and the Java method name string must match the Java side exactly.
			using(AndroidJavaClass jc = new AndroidJavaClass(CLASS_NAME) ){
			jc.CallStatic("KATOKLink",title, strUrl, strMessage);
			}

					}
	}

	public void kakaoLink_key(string package, string key, string title, string strUrl, string strMessage)
	{
		if (Application.platform == RuntimePlatform.Android) {
			
			using(AndroidJavaClass jc = new AndroidJavaClass(CLASS_NAME) ){
				jc.CallStatic("Set_Kakaolink",package, key, title, strUrl, strMessage);
			}
			
		}
	}

	public void openMarket()
	{
		if (Application.platform == RuntimePlatform.Android) {
			using(AndroidJavaClass jc = new AndroidJavaClass(CLASS_NAME) ){
				jc.CallStatic("openMarket");
			}
		}

	}

	public void openMarket_URL(string _packageurl)
	{
		if (Application.platform == RuntimePlatform.Android) {
			
			using(AndroidJavaClass jc = new AndroidJavaClass(CLASS_NAME) ){
				jc.CallStatic("openMarket_URL",_packageurl);
			}
		}	
	}
	
	private void SetJavaLog(string strLog)
	{
		this.strLog = strLog;
		Debug.Log (strLog);
	}

	public void SendNetwork()
	{
		
		if (Application.platform == RuntimePlatform.Android) {
			using(AndroidJavaClass jc = new AndroidJavaClass(CLASS_NAME) ){
				jc.CallStatic("checkNetWorkState");
			}
		}
		
	}

	public void toastMessage(string msg)
	{
		if (Application.platform == RuntimePlatform.Android) {
			using(AndroidJavaClass jc = new AndroidJavaClass(CLASS_NAME) ){
				jc.CallStatic("ToastMessage",msg);
			}
		}
	}

	/// <summary>
	/// Only the exact strings "mobile" and "wifi" count as online; any other value, including an
	/// empty one, clears both the mode and the name.
	/// </summary>
	public void GetNetState(string log)
	{
		Debug.Log(log);
		if (log == "mobile" || log =="wifi") {
			AManager.NETWORK_MODE = true;
			AManager.NETWORK_NAME = log;
		} else {
			AManager.NETWORK_MODE = false;
			AManager.NETWORK_NAME = string.Empty;
		}
	}
	
}
