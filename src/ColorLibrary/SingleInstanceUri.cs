/*
 * Supplies the fixed and per-user parts of the identifier for the single-instance service. The
 * domain and static part are constants, and their setters throw. Create fills in the user name,
 * service address and caller's suffix.
 */
using Common.Core.WCFHelpers;
using Common.WinInterop.Cryptography;
using System;

namespace ColorLibrary
{
    public class SingleInstanceUri : WCFUriBase
    {
        /// <summary>
        /// The MD5 hash of the Windows user name is computed once, when the type is first used.
        /// Create reads this field, so set it before calling Create.
        /// </summary>
        private static string appUserName = HashesEvaluator.GetMD5HashString(Environment.UserName);

        public static string AppUserName
        {
            get { return appUserName; }
            set { appUserName = value; }
        }

        public override string Domain
        {
            get { return "Dratedex"; }
            set { throw new NotSupportedException(); }
        }

        public override string BaseUriStaticPart { get { return "FolderColorizer2"; } set { throw new NotSupportedException(); } }

        public static SingleInstanceUri Create(string suffix)
        {
            return new SingleInstanceUri()
            {
                UserName = AppUserName,
                ServiceAddr = "FolderColorizer2SingleInstanceService",
                Suffix = suffix
            };
        }
    }
}
