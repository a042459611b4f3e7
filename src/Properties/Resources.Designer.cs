namespace ContactsImport.Properties
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// The import status images of Resources.resx.
    /// </summary>
    internal class Resources
    {
        static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("ContactsImport.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static Bitmap _0 { get { return (Bitmap)ResourceManager.GetObject("_0"); } }
        internal static Bitmap _1 { get { return (Bitmap)ResourceManager.GetObject("_1"); } }
        internal static Bitmap _2 { get { return (Bitmap)ResourceManager.GetObject("_2"); } }
        internal static Bitmap _null { get { return (Bitmap)ResourceManager.GetObject("_null"); } }
    }
}
