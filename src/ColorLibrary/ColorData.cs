/*
 * One palette entry: the name shown on its palette button and the colour, alpha included, that
 * folders get when it is chosen.
 */
using System.Drawing;

namespace ColorLibrary
{
    public class ColorData
    {
        private string name;
        private Color assignedColor;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public Color AssignedColor
        {
            get { return assignedColor; }
            set { assignedColor = value; }
        }
    }
}
