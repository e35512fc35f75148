using UnityEngine;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Android
{
    // Entry point for the Google Mobile Ads Plugin for Android.
    public class MobileAdsClient : IMobileAdsClient
    {
        #region Singleton

        /// <summary>
        /// Created when the class is first used, so Instance never returns null.
        /// </summary>
        private static MobileAdsClient instance = new MobileAdsClient();
        
        // Private constructor prevents instances from being created except by 
        // |Instance|.
        private MobileAdsClient() { }
        
        // Get an instance of |MobileAdsClient|.
        // @return Returns an instance of |MobileAdsClient|.
        public static MobileAdsClient Instance
        {
            get
            {
                return instance;
            }
        }

        #endregion
        
        // Initialize the Google Mobile Ads SDK.
        public void Initialize(string appId)
        {
            // MobileAds.initialize needs an Android context, so the current Unity activity is read
            // from UnityPlayer's static field.
            AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
            
            AndroidJavaClass mobileAdsCls
                = new AndroidJavaClass("com.google.android.gms.ads.MobileAds");
            // Static Java call; appId is passed through unchanged.
            mobileAdsCls.CallStatic("initialize", activity, appId); 
        }
    }
}
