// Stands in for the LEAD imaging library (LEADTOOLS for .NET): the image classes the program calls,
// holding a System.Drawing bitmap (always 32bpp ARGB) that the other stand-in classes work on.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace LEAD.Drawing
{
	public enum ViewPerspective { TopLeft }

	public class Image : IDisposable
	{
		internal System.Drawing.Bitmap bmp;
		// Limits RemoveRedEye; null means the whole image.
		internal System.Drawing.Region region;
		// Raised when the pixels change in place, so a PictureBox showing the image repaints.
		internal event EventHandler Changed;

		public int Width { get { return bmp.Width; } }
		public int Height { get { return bmp.Height; } }

		// The rows are taken bottom-up, as a device-independent bitmap stores them, so the LEAD
		// image is the .NET image mirrored vertically. Its only callers, the two resizeImage
		// methods, end with ImageProcessing.Flip, which turns their output upright again.
		public static Image FromImage(System.Drawing.Image image)
		{
			Bitmap lead = new Bitmap();
			lead.bmp = Argb(image);
			new Imaging.ImageProcessing.ImageProcessing().Flip(lead);
			return lead;
		}

		// The file is read into memory first, so it is not kept open or locked.
		public static Image FromFile(string fileName)
		{
			Bitmap lead = new Bitmap();
			lead.bmp = Load(fileName);
			return lead;
		}

		public System.Drawing.Image ToImage()
		{
			return Copy(bmp);
		}

		public object Clone()
		{
			Bitmap lead = new Bitmap();
			lead.bmp = Copy(bmp);
			return lead;
		}

		public void Dispose()
		{
			if (bmp != null) bmp.Dispose();
			bmp = null;
		}

		internal void Set(System.Drawing.Bitmap newBitmap)
		{
			if (bmp != null && newBitmap != bmp) bmp.Dispose();
			bmp = newBitmap;
			Touch();
		}

		internal void Touch()
		{
			if (Changed != null) Changed(this, EventArgs.Empty);
		}

		internal static System.Drawing.Bitmap Load(string fileName)
		{
			using (MemoryStream ms = new MemoryStream(File.ReadAllBytes(fileName)))
			using (System.Drawing.Image image = System.Drawing.Image.FromStream(ms))
			{
				return Argb(image);
			}
		}

		internal static System.Drawing.Bitmap New(int width, int height)
		{
			return new System.Drawing.Bitmap(width, height, PixelFormat.Format32bppArgb);
		}

		internal static System.Drawing.Bitmap Argb(System.Drawing.Image image)
		{
			System.Drawing.Bitmap b = New(image.Width, image.Height);
			using (Graphics g = Graphics.FromImage(b))
			{
				g.CompositingMode = CompositingMode.SourceCopy;
				g.InterpolationMode = InterpolationMode.NearestNeighbor;
				g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
			}
			return b;
		}

		internal static System.Drawing.Bitmap Copy(System.Drawing.Bitmap source)
		{
			System.Drawing.Bitmap b = New(source.Width, source.Height);
			Put(b, Bytes(source));
			return b;
		}

		// The pixels as B,G,R,A bytes, row after row, 4 * Width bytes a row.
		internal static byte[] Bytes(System.Drawing.Bitmap b)
		{
			BitmapData data = b.LockBits(new Rectangle(0, 0, b.Width, b.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			byte[] px = new byte[b.Width * b.Height * 4];
			for (int y = 0; y < b.Height; y++)
				Marshal.Copy(data.Scan0 + y * data.Stride, px, y * b.Width * 4, b.Width * 4);
			b.UnlockBits(data);
			return px;
		}

		internal static void Put(System.Drawing.Bitmap b, byte[] px)
		{
			BitmapData data = b.LockBits(new Rectangle(0, 0, b.Width, b.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			for (int y = 0; y < b.Height; y++)
				Marshal.Copy(px, y * b.Width * 4, data.Scan0 + y * data.Stride, b.Width * 4);
			b.UnlockBits(data);
		}
	}

	public class Bitmap : Image
	{
		public ViewPerspective ViewPerspective { get { return ViewPerspective.TopLeft; } }

		public void AddEllipseToRegion(Rectangle rect, Drawing2D.RegionCombineMode mode, Drawing2D.RegionXForm xform)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddEllipse(rect);
				AddRegion(new Region(path), mode, xform);
			}
		}

		// Union is the one mode callers use.
		public void AddRegion(Region add, Drawing2D.RegionCombineMode mode, Drawing2D.RegionXForm xform)
		{
			if (region == null) region = add.Clone();
			else region.Union(add);
		}

		// Removes the region, so processing again covers the whole image.
		public void MakeRegionEmpty()
		{
			if (region != null) region.Dispose();
			region = null;
		}
	}
}

namespace LEAD.Drawing.Drawing2D
{
	public enum RegionCombineMode { Union }

	public class RegionXForm
	{
		public static RegionXForm Default(ViewPerspective viewPerspective)
		{
			return new RegionXForm();
		}
	}
}
