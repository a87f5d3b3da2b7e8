namespace WindowsFormsApplication1.Properties
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// The images of the form, read from Properties/Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("WindowsFormsApplication1.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap minimize
        {
            get
            {
                return (Bitmap) resourceManager.GetObject("minimize");
            }
        }

        internal static Bitmap button_grey_close
        {
            get
            {
                return (Bitmap) resourceManager.GetObject("button_grey_close");
            }
        }

        internal static Bitmap The_Logo_of_Lordetro_National_Library_Service
        {
            get
            {
                return (Bitmap) resourceManager.GetObject("The_Logo_of_Lordetro_National_Library_Service");
            }
        }

        internal static Bitmap user_client
        {
            get
            {
                return (Bitmap) resourceManager.GetObject("user_client");
            }
        }
    }
}
