/*
 * Opens the default browser at the app-manager social helper endpoint for a given network, target
 * and optional parameter.
 */
using Common.Enums;
using Common.Helpers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Web;
using System.Windows;
using GoogleAnalytics.MeasurementProtocol.Measurements;

namespace ColorLibrary
{
    public static class SocialShareLinks
    {
        private static readonly Dictionary<SocialNetworks, string> networkKeys = new Dictionary<SocialNetworks, string>()
        {
            { SocialNetworks.Twitter, "twitter" },
            { SocialNetworks.FaceBook, "fb" }
        };

        public static void OpenSocialShare(SocialNetworks network, string target,
            object parameter = null)
        {
            // A network missing from networkKeys makes the indexer throw KeyNotFoundException. A
            // null parameter formats as empty, which leaves a trailing slash.
            ProcessHelper.SafeStartBrowserLink(string.Format("{0}/v1/{1}/{2}/helper/social/{3}/{4}/{5}",
                        "https://api.dratedex.example/live/app-manager",
                        "fc2",
                        "win",
                        networkKeys[network],
                        target,
                        parameter));
        }
    }
}
