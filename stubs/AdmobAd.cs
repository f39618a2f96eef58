// Stand-in for the AdmobAd banner plug-in, an ad service that is not rebuilt here: it keeps and
// logs the banner's state (hidden, loaded or shown) and calls no network.
using UnityEngine;

public class AdmobAd {
    public enum BannerAdType { Universal_Banner_320x50 }
    public enum AdLayout { Top_Centered }

    static AdmobAd instance = new AdmobAd();
    public string banner = "hidden";

    public static AdmobAd Instance() {
        return instance;
    }

    public void LoadBannerAd(BannerAdType type, AdLayout layout, bool show) {
        setBanner(show ? "shown" : "loaded");
    }

    public void ShowBannerAd() {
        setBanner("shown");
    }

    public void HideBannerAd() {
        setBanner("hidden");
    }

    void setBanner(string state) {
        banner = state;
        Debug.Log("banner " + state);
    }
}
