namespace VelmeTro.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to the program's resources (Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources() { }

        /// <summary>
        /// The resource manager of this class, made on first use.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                return resourceMan ?? (resourceMan = new ResourceManager("VelmeTro.Properties.Resources", typeof(Resources).Assembly));
            }
        }

        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        /// The 492x62 banner at the top of the licence and sign-up dialogs.
        /// </summary>
        internal static Bitmap box492x62
        {
            get { return (Bitmap)ResourceManager.GetObject("box492x62", resourceCulture); }
        }
    }
}
