// STAND-IN for the thumbnail helper of the platform's tool library (Welsara.Thumbnail), which
// can't be had here: shrinks an uploaded image in place to fit a box, with System.Drawing.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Welsara.Thumbnail
{
	public class Thumbnail
	{
		/// <summary>Scales the image at Path down to fit Width x Height (never up) and saves it as JPEG.</summary>
		public static void ToThumbnail(string Path, int Width, int Height)
		{
			Bitmap result;
			using (Image source = Image.FromStream(new MemoryStream(File.ReadAllBytes(Path))))
			{
				double scale = System.Math.Min(1.0, System.Math.Min((double)Width / source.Width, (double)Height / source.Height));
				result = new Bitmap(source, (int)(source.Width * scale), (int)(source.Height * scale));
			}
			// Written through a managed stream, as it is read: libgdiplus would take the path as it
			// stands, backslashes and all, where Mono's file API maps them (MONO_IOMAP).
			using (result)
			using (Stream target = File.Create(Path))
			{
				result.Save(target, ImageFormat.Jpeg);
			}
		}
	}
}
