/*
 * Builds app-manager redirect links. The target URL is UTF-8 encoded, then Base64, then
 * URL-encoded, so the characters '/', '+' and '=' fit in one path segment. The license number goes
 * in the query string.
 */
using System;
using System.Web;
using Common.Helpers;

namespace ColorLibrary
{
    public static class RedirectUrlBuilder
    {
        public static string BuildRedirectUrl(string url, int license)
        {
            string encodedUrl = HttpUtility.UrlEncode(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(url)));

            return string.Format("{0}/v1/{1}/{2}/helper/redirect/{3}?license={4}",
                "https://api.dratedex.example/live/app-manager",
                "fc2",
                "win",
                encodedUrl,
                license
            );
        }

        public static string BuildRedirectUrl(string url, int license, string userId)
        {
            string redirectUrl = BuildRedirectUrl(url, license);
            // The one-argument-set URL already has a query, so user_id joins with '&'; it is added
            // only when nonempty.
            if (!string.IsNullOrEmpty(userId)) redirectUrl += "&user_id=" + userId;
            return redirectUrl;
        }
    }
}
