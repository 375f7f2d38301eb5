/*
 * Lazily creates one shared instance that passes banner show, banner hide and full-screen ad calls
 * straight to the static AdNetwork methods and keeps no state of its own.
 */
namespace SelvaTec.Advertie
{
    /// <summary>
    /// Banner and full-screen ads through the ad network.
    /// </summary>
    public class AdmobManager
    {
        private static AdmobManager _instance;

        public static AdmobManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AdmobManager();
                }
                return _instance;
            }
        }

        public void ShowBanner()
        {
            AdNetwork.ShowBanner();
        }

        public void HideBanner()
        {
            AdNetwork.HideBanner();
        }

        /// <summary>
        /// Despite its name, this shows the full-screen interstitial rather than a banner.
        /// </summary>
        public void ShowFrontBanner()
        {
            AdNetwork.ShowInterstitial();
        }
    }
}
