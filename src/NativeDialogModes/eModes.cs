using UnityEngine;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

namespace NativeDialogModes
{
    /**
     * Modes for displaying a native dialog
     */
    public enum eModes
    {
        /// <summary>
        /// Member order fixes the underlying values, with WEBVIEW_DIALOG_MODE being 0.
        /// </summary>
        WEBVIEW_DIALOG_MODE,
        FAST_APP_SWITCH_SHARE_DIALOG
    }
}
