/*
 * Holds the palette as an observable list of named colours, with one process-wide instance, lookup
 * by name, and saving to and loading from a text file.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ColorLibrary
{
    /// <summary>
    /// The palette; its file holds one colour a line: the name, a tab and the ARGB value in hex.
    /// </summary>
    public class ColorDataCollection : ObservableCollection<ColorData>
    {
        private static readonly ColorDataCollection collection = new ColorDataCollection();

        public static ColorDataCollection Collection
        {
            get { return collection; }
        }

        public ColorData this[string name]
        {
            // Throws when no entry has the name and returns the first of any duplicates, so
            // callers check ContainsName beforehand.
            get { return this.First(colorData => colorData.Name == name); }
        }

        public bool ContainsName(string name)
        {
            return this.Any(colorData => colorData.Name == name);
        }

        public bool LoadFromFile(string path)
        {
            if (!File.Exists(path)) return false;
            foreach (var line in File.ReadAllLines(path))
            {
                var separator = line.LastIndexOf('\t');
                int argb;
                // Lines without a tab or with a bad hex value are skipped. Splitting at the last
                // tab lets a name hold tabs, and hex above 7FFFFFFF parses as a negative int, as
                // ToArgb gives.
                if (separator < 0 || !int.TryParse(line.Substring(separator + 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out argb)) continue;
                Add(new ColorData { Name = line.Substring(0, separator), AssignedColor = Color.FromArgb(argb) });
            }
            // Entries are appended to any already held, so the result tells whether the whole
            // collection is non-empty, not whether this file gave any.
            return Count > 0;
        }

        public void SaveToFile(string path)
        {
            File.WriteAllLines(path, this.Select(colorData => colorData.Name + "\t" + colorData.AssignedColor.ToArgb().ToString("X8")));
        }
    }
}
