/*
 * Declares the public purchase and ad contracts. A handler validates SKUs and receives results,
 * and each result exposes its product id and FinishPurchase. Enums for banner position and gender
 * sit alongside.
 */
using System;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api {
    public interface IInAppPurchaseHandler {
        void OnInAppPurchaseFinished (IInAppPurchaseResult result);
        bool IsValidPurchase (String sku);

        String AndroidPublicKey { get; }
    }

    public interface IInAppPurchaseResult {
        void FinishPurchase ();
        String ProductId { get; }
    }

    public enum AdPosition{
		Top, Bottom,
		TopLeft, TopRight,
		BottomLeft, BottomRight
	}

    public enum Gender{
        Unknown,
        Male,
        Female
    }
}
