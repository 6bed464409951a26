/*
 * Runs the colour library against real files. xUnit makes a new instance per test, so each test
 * gets its own random temp folder, created in the constructor and deleted with all its contents by
 * Dispose. The tests cover the palette file round trip, the redirect and social-share links,
 * activation link parsing, and the desktop.ini icon entry as a folder's colour changes and is
 * removed.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using ColorLibrary;
using Common.Enums;
using Xunit;

namespace FolderColorPicker.Tests
{
    public class ColorLibraryTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public ColorLibraryTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void PaletteIsSavedAndLoadedBack()
        {
            var path = Path.Combine(folder, "colors.txt");
            // Before saving, the file doesn't exist, so loading gives false.
            Assert.False(new ColorDataCollection().LoadFromFile(path));

            // Alpha 128 checks that transparency survives the round trip, and the space in a name
            // checks that only the tab splits a line.
            var saved = new ColorDataCollection
            {
                new ColorData { Name = "Sun Flower", AssignedColor = Color.FromArgb(255, 241, 196, 14) },
                new ColorData { Name = "Glass", AssignedColor = Color.FromArgb(128, 1, 2, 3) }
            };
            saved.SaveToFile(path);

            var loaded = new ColorDataCollection();
            Assert.True(loaded.LoadFromFile(path));
            Assert.Equal(2, loaded.Count);
            Assert.True(loaded.ContainsName("Sun Flower"));
            Assert.Equal(Color.FromArgb(255, 241, 196, 14).ToArgb(), loaded["Sun Flower"].AssignedColor.ToArgb());
            Assert.Equal(Color.FromArgb(128, 1, 2, 3).ToArgb(), loaded["Glass"].AssignedColor.ToArgb());
        }

        [Fact]
        public void RedirectUrlCarriesTheEncodedUrlAndTheUserIdWhenGiven()
        {
            var expected = "https://api.dratedex.example/live/app-manager/v1/fc2/win/helper/redirect/YQ%3d%3d?license=3";
            // Leaving out the user id and passing an empty one give the same URL; only a non-empty
            // id appends user_id.
            Assert.Equal(expected, RedirectUrlBuilder.BuildRedirectUrl("a", 3));
            Assert.Equal(expected, RedirectUrlBuilder.BuildRedirectUrl("a", 3, ""));
            Assert.Equal(expected + "&user_id=u1", RedirectUrlBuilder.BuildRedirectUrl("a", 3, "u1"));
        }

        [Fact]
        public void SocialShareOpensTheNetworksLink()
        {
            var opened = Path.Combine(folder, "opened");
            var script = Path.Combine(folder, "xdg-open");
            // A fake xdg-open records its argument, writing a temp file and renaming it so the
            // polling below never reads a half-written one.
            File.WriteAllText(script, "#!/bin/sh\necho \"$1\" > " + opened + ".tmp && mv " + opened + ".tmp " + opened + "\n");
            Process.Start("chmod", "+x " + script).WaitForExit();
            var path = Environment.GetEnvironmentVariable("PATH");
            // Putting the temp folder first on PATH makes a started xdg-open resolve to the
            // script.
            Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + path);
            try
            {
                SocialShareLinks.OpenSocialShare(SocialNetworks.FaceBook, "share", 7);
            }
            finally
            {
                // Restored in finally so later tests see the real PATH even if the call throws.
                Environment.SetEnvironmentVariable("PATH", path);
            }

            // The script runs in its own process, so this waits up to 100 polls of 100 ms, about
            // ten seconds.
            for (var wait = 0; wait < 100 && !File.Exists(opened); wait++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal("https://api.dratedex.example/live/app-manager/v1/fc2/win/helper/social/fb/share/7", File.ReadAllText(opened).Trim());
        }

        [Fact]
        public void ActivationUriParserFindsTheKeyInBothLinkForms()
        {
            var parser = ActivationUriParser.Current;
            Assert.True(parser.IsActivationUri("fc2uw:activation=KEY-1"));
            Assert.Equal("KEY-1", parser.GetLicenseKey("fc2uw:activation=KEY-1"));
            // An upper-case scheme, the optional slashes and a capital A are all accepted.
            Assert.Equal("KEY-2", parser.GetLicenseKey("FC2UW://Activation=KEY-2"));
            Assert.False(parser.IsActivationUri(@"C:\Some folder"));
            Assert.False(parser.IsActivationUri(""));
        }

        [Fact]
        public void FolderGetsTheColourThenAnotherThenLosesIt()
        {
            var target = Directory.CreateDirectory(Path.Combine(folder, "target")).FullName;
            var icons = Directory.CreateDirectory(Path.Combine(folder, "icons")).FullName;
            var desktopIni = Path.Combine(target, "desktop.ini");

            // Two colours in turn: Single fails if the second call left the first IconResource
            // line behind.
            foreach (var color in new[] { Color.FromArgb(255, 26, 188, 156), Color.FromArgb(255, 231, 76, 60) })
            {
                FolderColorSetter.SetColor(target, color, icons);
                var iconEntry = File.ReadAllLines(desktopIni).Single(line => line.StartsWith("IconResource="));
                // Removing the prefix and the ,0 icon index leaves the .ico path.
                var iconPath = iconEntry.Substring("IconResource=".Length).Replace(",0", "");
                // Decoding through Bitmap shows the hand-written icon is readable; both corner
                // pixels must carry the colour, alpha included.
                using (var icon = new Bitmap(iconPath))
                {
                    Assert.Equal(color.ToArgb(), icon.GetPixel(0, 0).ToArgb());
                    Assert.Equal(color.ToArgb(), icon.GetPixel(icon.Width - 1, icon.Height - 1).ToArgb());
                }
            }

            FolderColorSetter.SetColor(target, Color.Transparent, icons);
            Assert.DoesNotContain(File.ReadAllLines(desktopIni), line => line.StartsWith("IconResource="));
        }
    }
}
