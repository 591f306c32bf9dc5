// Stand-ins for the Google Mobile Ads plug-in's types that src/GoogleMobileAds/Common names; no
// member of them is called.
using System;

namespace GoogleMobileAds.Api {
    public class AdRequest { }

    public class CustomNativeEventArgs : EventArgs { }

    public class AdFailedToLoadEventArgs : EventArgs { }
}
