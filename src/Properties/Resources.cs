using System.Drawing;

namespace TrackerBox.Properties
{
    /// <summary>
    /// The program's images. The arrow art is missing, so both arrows are blank placeholders.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap Arrow_Previous
        {
            get { return new Bitmap(16, 16); }
        }

        internal static Bitmap Arrow_Next
        {
            get { return new Bitmap(16, 16); }
        }
    }
}
