/*
 * Loads four embedded PNG resources once and keeps them as shared static images. They cover the
 * expanded and collapsed states, each in a normal and an inactive form. Each bitmap is copied from
 * the decoded stream image, so it stays usable after the using block closes the stream.
 */
using System.Drawing;
using System.Reflection;
using System.IO;

namespace dissomaster{
	public class StaticImages
	{
        public static Image ExpandImage;

        public static Image CollapseImage;

        public static Image InactiveExpandImage;

        public static Image InactiveCollapseImage;

		/// <summary>
		/// If a resource name does not match, the stream is null and the type fails to initialize,
		/// so every later access throws.
		/// </summary>
		static StaticImages( )
		{
			using (Stream stream = Assembly.GetExecutingAssembly( ).GetManifestResourceStream("dissomaster.Resources.expanded-normal.png")) 
			{
                ExpandImage = new Bitmap((Bitmap)Bitmap.FromStream(stream));
            }

			using (Stream stream = typeof(StaticImages).Assembly.GetManifestResourceStream("dissomaster.Resources.collapsed-normal.png")) 
			{
                CollapseImage = new Bitmap((Bitmap)Bitmap.FromStream(stream));
			}

            using (Stream stream = typeof(StaticImages).Assembly.GetManifestResourceStream("dissomaster.Resources.expanded-inactive.png"))
            {
                InactiveExpandImage = new Bitmap((Bitmap)Bitmap.FromStream(stream));
            }

            using (Stream stream = typeof(StaticImages).Assembly.GetManifestResourceStream("dissomaster.Resources.collapsed-inactive.png"))
            {
                InactiveCollapseImage = new Bitmap((Bitmap)Bitmap.FromStream(stream));
            }
		}
	}
}
