using UnityEngine;

public class AdMob : MonoBehaviour
{
    static AdMob instance = null;
	//android平台admob平台上的publisherID号
	private const string androidPublisherId = "YOUR_ADMOB_PUBLISHER_ID";
	
	// 广告状态 0 正常  1 加载成功  -1 请求失败  3 离开应用或关闭广告
    public static int adStatus = 0;
	
	public static bool isReady = false;
	private static AndroidJavaObject _admobPlugin;

	void Awake()
	{
		instance = this;
		//只有android平台处理
		if(Application.platform == RuntimePlatform.Android)
		{
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                //获得了当前activity的静态引用
                _admobPlugin = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
			
            // The GameObject name is handed to the plugin, so renaming this object changes what
            // the plugin receives.
            _admobPlugin.Call("initAd", androidPublisherId, this.name);
        }
	}

    /// <summary>
    /// 请求插页广告
    /// </summary>
    public static void requestInterstital()
    {
        //本地缓存请求过就不再请求
        if (isInterstitalReady())
        {
            return;
        }

        if (UnityEngine.Debug.isDebugBuild)
        {
			UnityEngine.Debug.Log("------------Request interstitial AD------------");
		}

        // Resets adStatus so an earlier failure or close is not read as this request's result.
        adStatus = 0;
        if (Application.platform == RuntimePlatform.Android)
        {
            Debug.Log("test:requestInterstital ");
            // _admobPlugin exists only after Awake ran on Android.
            _admobPlugin.Call("requestInterstital");
        }
    }
	
	public static bool isInterstitalReady()
    {
        return isReady;
    }

    /// <summary>
    /// 显示插页广告
    /// </summary>
    public static void displayInterstital()
    {
        adStatus = 0;
        if (Application.platform == RuntimePlatform.Android)
        {
            _admobPlugin.Call("displayInterstital");
            // Clearing isReady lets the next requestInterstital go through instead of returning
            // early.
            isReady = false;
        }
    }

    /// <summary>
    /// 延迟显示插页广告
    /// </summary>
    /// <param name="fSeconds">延迟秒数</param>
    public static void displayInterstitalDelayed(float fSeconds)
    {
        Debug.Log("test:displayInterstital a");

        //延迟fSeconds秒以后显示插页广告
        instance.Invoke("displayInterstitalInvoked", fSeconds);

        Debug.Log("test:displayInterstital over");
    }

    void displayInterstitalInvoked()
    {
        displayInterstital();
    }

    /// <summary>
    /// 插页广告加载成功
    /// </summary>
    public void onInterstitialAdLoaded()
    {
        adStatus = 1;
        // isReady is set only here; a failed load leaves it unchanged.
        isReady = true;
    }

    /// <summary>
    /// 插页广告加载失败
    /// </summary>
    /// <param name="error">error.</param>
    void onInterstitialAdFailedToLoad(string error)
    {
        adStatus = -1;
        UnityEngine.Debug.Log("------------interstitialFailedToReceiveAdEvent: " + error);
    }

    /**
	 * Called when a user clicks on an ad and is taken out of the application 
	 * context (to the App Store or Safari, for example).
	 */
    void interstitialLeavingApplicationEvent()
    {
        adStatus = 3;
		UnityEngine.Debug.Log("------------interstitialLeavingApplicationEvent");
    }

    /**
     * Called when the interstitial is finished being shown and the context is returned to
     * the Unity application
     */
    void interstitialDismissingScreenEventHandler()
    {
        adStatus = 3;
    }
}
