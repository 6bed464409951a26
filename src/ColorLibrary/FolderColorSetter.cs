using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;

namespace ColorLibrary
{
    public static class FolderColorSetter
    {
        private const string IconEntry = "IconResource=";
        private const string ShellClassInfo = "[.ShellClassInfo]";
        private const int IconSize = 48;

        /// <summary>
        /// Points the folder's desktop.ini at an icon of the colour, kept in iconFolder;
        /// Color.Transparent takes the icon entry away.
        /// </summary>
        public static void SetColor(string folderPath, Color color, string iconFolder)
        {
            var desktopIniPath = Path.Combine(folderPath, "desktop.ini");
            var lines = new List<string>();
            if (File.Exists(desktopIniPath))
            {
                // Windows refuses to overwrite a hidden file.
                File.SetAttributes(desktopIniPath, FileAttributes.Normal);
                lines.AddRange(File.ReadAllLines(desktopIniPath).Where(line => !line.StartsWith(IconEntry)));
            }

            if (color != Color.Transparent)
            {
                var iconPath = Path.Combine(iconFolder, color.ToArgb().ToString("X8") + ".ico");
                if (!File.Exists(iconPath))
                {
                    WriteIcon(iconPath, color);
                }
                if (!lines.Contains(ShellClassInfo))
                {
                    lines.Insert(0, ShellClassInfo);
                }
                lines.Insert(lines.IndexOf(ShellClassInfo) + 1, IconEntry + iconPath + ",0");
            }

            File.WriteAllLines(desktopIniPath, lines, Encoding.Unicode);
            File.SetAttributes(desktopIniPath, FileAttributes.Hidden | FileAttributes.System);
            // Explorer reads desktop.ini only in a read-only or system folder.
            var folder = new DirectoryInfo(folderPath);
            folder.Attributes |= FileAttributes.ReadOnly;
        }

        /// <summary>
        /// One 32-bit image with its alpha, written by hand: an icon saved through GDI+ keeps only
        /// 16 colours.
        /// </summary>
        private static void WriteIcon(string iconPath, Color color)
        {
            const int maskSize = IconSize * ((IconSize + 31) / 32 * 4);
            using (var writer = new BinaryWriter(File.Create(iconPath)))
            {
                // ICONDIR: reserved, type 1 (icon), one image.
                writer.Write((short)0);
                writer.Write((short)1);
                writer.Write((short)1);
                // ICONDIRENTRY: width, height, no palette, reserved, planes, bits, size, offset.
                writer.Write((byte)IconSize);
                writer.Write((byte)IconSize);
                writer.Write((short)0);
                writer.Write((short)1);
                writer.Write((short)32);
                writer.Write(40 + IconSize * IconSize * 4 + maskSize);
                writer.Write(22);
                // BITMAPINFOHEADER, twice the height for the colour and mask halves.
                writer.Write(40);
                writer.Write(IconSize);
                writer.Write(IconSize * 2);
                writer.Write((short)1);
                writer.Write((short)32);
                writer.Write(new byte[24]);
                for (var pixel = 0; pixel < IconSize * IconSize; pixel++)
                {
                    // Little-endian ARGB is the BGRA order of the pixels.
                    writer.Write(color.ToArgb());
                }
                writer.Write(new byte[maskSize]);
            }
        }
    }
}
