/*
 * Exposes the six button images of the wizard pages as typed properties. Each one is read by name
 * from the embedded resources through one shared ResourceManager and cast to Bitmap on every
 * access.
 */
using System.Drawing;
using System.Resources;

namespace Calranex.UnityConnection.AliasExtensionUpdate.Properties
{
    /// <summary>
    /// The button images of the pages, from Resources.resx.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The base name must match the full name of the embedded resources in this assembly, or
        /// every property below fails when first read.
        /// </summary>
        private static readonly ResourceManager Manager = new ResourceManager("Calranex.UnityConnection.AliasExtensionUpdate.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap left_2_arrow_24 { get { return (Bitmap)Manager.GetObject("left_2_arrow_24"); } }
        internal static Bitmap more_24 { get { return (Bitmap)Manager.GetObject("more_24"); } }
        internal static Bitmap door_back_24 { get { return (Bitmap)Manager.GetObject("door_back_24"); } }
        internal static Bitmap Excel_icon3 { get { return (Bitmap)Manager.GetObject("Excel_icon3"); } }
        internal static Bitmap disk_241 { get { return (Bitmap)Manager.GetObject("disk_241"); } }
        internal static Bitmap CSVicon11 { get { return (Bitmap)Manager.GetObject("CSVicon11"); } }
    }
}
