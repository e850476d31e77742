// Stand-in for the Google Mobile Ads SDK's banner: no ad is fetched or drawn. A load completes on
// a later frame; Show and Hide print the banner's state.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api {

    public class AdSize {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest {
        public class Builder {
            public AdRequest Build() {
                return new AdRequest();
            }
        }
    }

    public class BannerView {
        public event EventHandler<EventArgs> AdLoaded;
        private readonly AdPosition position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) {
            this.position = position;
        }

        public void LoadAd(AdRequest request) {
            var go = new GameObject("Ad request") { hideFlags = HideFlags.HideAndDontSave };
            UnityEngine.Object.DontDestroyOnLoad(go);
            go.AddComponent<Loading>().banner = this;
        }

        public void Show() {
            Debug.Log("Banner ad shown at " + position);
        }

        public void Hide() {
            Debug.Log("Banner ad hidden");
        }

        // Completes the load on its first frame.
        private class Loading : MonoBehaviour {
            internal BannerView banner;

            private void Update() {
                Destroy(gameObject);
                banner.AdLoaded?.Invoke(banner, EventArgs.Empty);
            }
        }
    }
}
