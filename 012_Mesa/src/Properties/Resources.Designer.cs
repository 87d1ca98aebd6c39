namespace Mesa.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The images of the field controls, read from Mesa.Properties.Resources.resources
    /// (Properties/Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Mesa.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static Bitmap ButtonBgA
        {
            get { return (Bitmap)ResourceManager.GetObject("ButtonBgA", Culture); }
        }

        internal static Bitmap ButtonBgN
        {
            get { return (Bitmap)ResourceManager.GetObject("ButtonBgN", Culture); }
        }

        internal static Bitmap Field
        {
            get { return (Bitmap)ResourceManager.GetObject("Field", Culture); }
        }

        internal static Bitmap Popup16x16
        {
            get { return (Bitmap)ResourceManager.GetObject("Popup16x16", Culture); }
        }

        internal static Bitmap Timestamp16x16
        {
            get { return (Bitmap)ResourceManager.GetObject("Timestamp16x16", Culture); }
        }
    }
}
