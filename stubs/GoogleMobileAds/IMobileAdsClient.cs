// Stand-in for the Google Mobile Ads plugin's client interface (GoogleMobileAds.Common), written
// from the member the game's Android client implements.
namespace GoogleMobileAds.Common
{
	public interface IMobileAdsClient
	{
		void Initialize(string appId);
	}
}
