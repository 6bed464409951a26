/*
 * Recognises fc2uw activation links and extracts their license key through one shared instance,
 * created on first use of Current.
 */
using System.Text.RegularExpressions;

namespace ColorLibrary
{
    public class ActivationUriParser
    {
        /// <summary>
        /// (?i) covers only the scheme, 'activation' may vary only in its first letter, and the key
        /// runs up to the first whitespace.
        /// </summary>
        private static readonly Regex activationUri = new Regex(@"(?:^(?i)fc2uw):(?://)?[Aa]ctivation=(?<key>\S+)");
        private static ActivationUriParser current;

        public static ActivationUriParser Current => current ?? (current = new ActivationUriParser());

        public bool IsActivationUri(string uri)
        {
            return activationUri.IsMatch(uri);
        }

        public string GetLicenseKey(string uri)
        {
            return activationUri.Match(uri).Groups["key"].Value;
        }
    }
}
