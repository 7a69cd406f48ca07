// Stands in for the LEAD imaging library (LEADTOOLS for .NET): the image processing calls the
// program makes, each changing the given image in place, computed on its System.Drawing pixels.
// Value scales follow the callers' controls (see each method).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using GdiBitmap = System.Drawing.Bitmap;

namespace LEAD.Drawing.Imaging.ImageProcessing
{
	public struct ColorFactor
	{
		public int Red;
		public int Green;
		public int Blue;
	}

	public class ImageProcessing
	{
		public enum ResizeConstants { Default, Normal, SizeNone, OpaqueUsePaletteColor }
		public enum RotateConstants { None, AllWhenRotated }
		public enum CombineConstants { Overlap }
		public enum ChannelConstants { All }
		public enum DirectionConstants { ValueLeft, ValueTop, ValueTopLeft, ValueTopRight, ValueBottom, ValueBottomLeft, ValueBottomRight, ValueRight }

		// A 0 width or height keeps the aspect ratio.
		public void Size(Image image, System.Drawing.Size size, ResizeConstants flags)
		{
			int w = size.Width, h = size.Height;
			if (w == 0) w = (int)Math.Round((double)h * image.Width / image.Height);
			if (h == 0) h = (int)Math.Round((double)w * image.Height / image.Width);
			GdiBitmap b = Image.New(w, h);
			using (Graphics g = Graphics.FromImage(b))
			using (ImageAttributes ia = new ImageAttributes())
			{
				ia.SetWrapMode(WrapMode.TileFlipXY);
				g.CompositingMode = CompositingMode.SourceCopy;
				g.InterpolationMode = InterpolationMode.HighQualityBicubic;
				g.PixelOffsetMode = PixelOffsetMode.HighQuality;
				g.DrawImage(image.bmp, new Rectangle(0, 0, w, h), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, ia);
			}
			image.Set(b);
		}

		// The rectangle is cut to the image first.
		public void Trim(Image image, Rectangle rect)
		{
			rect.Intersect(new Rectangle(0, 0, image.Width, image.Height));
			byte[] src = Image.Bytes(image.bmp), dst = new byte[rect.Width * rect.Height * 4];
			for (int y = 0; y < rect.Height; y++)
				Buffer.BlockCopy(src, ((rect.Y + y) * image.Width + rect.X) * 4, dst, y * rect.Width * 4, rect.Width * 4);
			GdiBitmap b = Image.New(rect.Width, rect.Height);
			Image.Put(b, dst);
			image.Set(b);
		}

		// Top to bottom. (Bitmap.RotateFlip is not used: libgdiplus ignores it once a Graphics
		// has drawn on the bitmap.)
		public void Flip(Image image)
		{
			int row = image.Width * 4;
			byte[] p = Image.Bytes(image.bmp), q = new byte[p.Length];
			for (int y = 0; y < image.Height; y++)
				Buffer.BlockCopy(p, y * row, q, (image.Height - 1 - y) * row, row);
			Put(image, q);
		}

		// Left to right.
		public void Reverse(Image image)
		{
			int w = image.Width;
			byte[] p = Image.Bytes(image.bmp), q = new byte[p.Length];
			for (int y = 0; y < image.Height; y++)
				for (int x = 0; x < w; x++)
					for (int c = 0; c < 4; c++) q[(y * w + w - 1 - x) * 4 + c] = p[(y * w + x) * 4 + c];
			Put(image, q);
		}

		// angle in hundredths of a degree, clockwise (the Rotate dialog's dial has 90 on the
		// right). AllWhenRotated grows the canvas to hold the whole picture, otherwise the size
		// is kept; fillColor fills the uncovered corners.
		public void Rotate(Image image, int angle, RotateConstants flags, Color fillColor)
		{
			int w = image.Width, h = image.Height;
			if (flags == RotateConstants.AllWhenRotated)
			{
				double a = angle / 100.0 * Math.PI / 180;
				double c = Math.Abs(Math.Cos(a)), s = Math.Abs(Math.Sin(a));
				w = (int)Math.Round(image.Width * c + image.Height * s);
				h = (int)Math.Round(image.Width * s + image.Height * c);
			}
			GdiBitmap b = Image.New(w, h);
			using (Graphics g = Graphics.FromImage(b))
			{
				g.Clear(fillColor);
				g.InterpolationMode = InterpolationMode.HighQualityBilinear;
				g.TranslateTransform(w / 2f, h / 2f);
				g.RotateTransform(angle / 100f);
				g.DrawImage(image.bmp, -image.Width / 2f, -image.Height / 2f, image.Width, image.Height);
			}
			image.Set(b);
		}

		// Copies the rectangle's size from src at srcPoint into dest at destRect.
		public void Combine(Image dest, Rectangle destRect, Image src, Point srcPoint, CombineConstants flags)
		{
			using (Graphics g = Graphics.FromImage(dest.bmp))
			{
				g.CompositingMode = CompositingMode.SourceCopy;
				g.InterpolationMode = InterpolationMode.NearestNeighbor;
				g.PixelOffsetMode = PixelOffsetMode.Half;
				g.DrawImage(src.bmp, destRect, new Rectangle(srcPoint, destRect.Size), GraphicsUnit.Pixel);
			}
			dest.Touch();
		}

		// Each factor, in percent, tells how much of its input channel goes to the output red,
		// green and blue (all 100/0 factors leave the image as it is).
		public void BalanceColors(Image image, ColorFactor red, ColorFactor green, ColorFactor blue)
		{
			Matrix(image, new double[] {
				red.Red, green.Red, blue.Red,
				red.Green, green.Green, blue.Green,
				red.Blue, green.Blue, blue.Blue }, 0.01);
		}

		// Turns the hue by angle degrees (the Color dialog's -180..180 slider).
		public void Hue(Image image, int angle)
		{
			double c = Math.Cos(angle * Math.PI / 180), s = Math.Sin(angle * Math.PI / 180);
			Matrix(image, new double[] {
				0.213 + c * 0.787 - s * 0.213, 0.715 - c * 0.715 - s * 0.715, 0.072 - c * 0.072 + s * 0.928,
				0.213 - c * 0.213 + s * 0.143, 0.715 + c * 0.285 + s * 0.140, 0.072 - c * 0.072 - s * 0.283,
				0.213 - c * 0.213 - s * 0.787, 0.715 - c * 0.715 + s * 0.715, 0.072 + c * 0.928 + s * 0.072 }, 1);
		}

		// change -1000..1000: -1000 is gray, 0 no change, 1000 twice the saturation.
		public void Saturation(Image image, int change)
		{
			double s = 1 + change / 1000.0;
			Matrix(image, new double[] {
				0.213 + 0.787 * s, 0.715 - 0.715 * s, 0.072 - 0.072 * s,
				0.213 - 0.213 * s, 0.715 + 0.285 * s, 0.072 - 0.072 * s,
				0.213 - 0.213 * s, 0.715 - 0.715 * s, 0.072 + 0.928 * s }, 1);
		}

		// change in percent (-100 black .. 0 .. 100 twice as bright).
		public void Intensity(Image image, int change)
		{
			Lut(image, v => v * (100 + change) / 100);
		}

		// change -100 (flat gray) .. 0 .. 100 (ten times the contrast round mid-gray).
		public void Contrast(Image image, int change)
		{
			double f = change >= 0 ? 100.0 / (100 - 0.9 * change) : (100 + change) / 100.0;
			Lut(image, v => (int)Math.Round(128 + (v - 128) * f));
		}

		// gamma in hundredths: 100 no change, higher values lighten the midtones.
		public void GammaCorrect(Image image, int gamma)
		{
			Lut(image, v => (int)Math.Round(255 * Math.Pow(v / 255.0, 100.0 / gamma)));
		}

		// Gray from the source weights, then tinted by the target weights (sepia in the Effect
		// dialog).
		public void ConvertToColoredGray(Image image, ColorFactor source, ColorFactor target)
		{
			double[] m = new double[9];
			int[] t = { target.Red, target.Green, target.Blue };
			for (int row = 0; row < 3; row++)
			{
				double k = 3.0 * t[row] / (target.Red + target.Green + target.Blue) / (source.Red + source.Green + source.Blue);
				m[row * 3] = source.Red * k;
				m[row * 3 + 1] = source.Green * k;
				m[row * 3 + 2] = source.Blue * k;
			}
			Matrix(image, m, 1);
		}

		// A pixel is red when its red is at least threshold percent of the mean of its green and
		// blue; it becomes newColor plus that mean scaled by lightness percent. Only pixels in the
		// image's region change when one is set (Bitmap.AddEllipseToRegion).
		public void RemoveRedEye(Image image, Color newColor, int threshold, int lightness)
		{
			byte[] p = Image.Bytes(image.bmp);
			byte[] mask = null;
			if (image.region != null)
			{
				using (GdiBitmap m = Image.New(image.Width, image.Height))
				{
					using (Graphics g = Graphics.FromImage(m)) g.FillRegion(Brushes.White, image.region);
					mask = Image.Bytes(m);
				}
			}
			for (int i = 0; i < p.Length; i += 4)
			{
				int mean = (p[i] + p[i + 1]) / 2;
				if ((mask == null || mask[i] != 0) && p[i + 2] * 100 >= threshold * (mean + 1))
				{
					int light = mean * lightness / 100;
					p[i] = Clamp(newColor.B + light);
					p[i + 1] = Clamp(newColor.G + light);
					p[i + 2] = Clamp(newColor.R + light);
				}
			}
			Put(image, p);
		}

		// levels per colour plane, 2..64.
		public void Posterize(Image image, int levels)
		{
			Lut(image, v => (int)Math.Round(Math.Round(v * (levels - 1) / 255.0) * 255.0 / (levels - 1)));
		}

		// Square tiles of size pixels, each its mean colour.
		public void Mosaic(Image image, int size)
		{
			int w = image.Width, h = image.Height;
			byte[] p = Image.Bytes(image.bmp);
			for (int ty = 0; ty < h; ty += size)
				for (int tx = 0; tx < w; tx += size)
				{
					int x1 = Math.Min(w, tx + size), y1 = Math.Min(h, ty + size), n = (x1 - tx) * (y1 - ty);
					int[] sum = new int[4];
					for (int y = ty; y < y1; y++)
						for (int x = tx; x < x1; x++)
							for (int c = 0; c < 4; c++) sum[c] += p[(y * w + x) * 4 + c];
					for (int y = ty; y < y1; y++)
						for (int x = tx; x < x1; x++)
							for (int c = 0; c < 4; c++) p[(y * w + x) * 4 + c] = (byte)(sum[c] / n);
				}
			Put(image, p);
		}

		// Blur: the mean of the size x size square round each pixel.
		public void Average(Image image, int size)
		{
			Put(image, Blur(Image.Bytes(image.bmp), image.Width, image.Height, size / 2));
		}

		// sharpness -1000 (softened) .. 0 .. 1000 (strongly sharpened).
		public void Sharpen(Image image, int sharpness)
		{
			byte[] p = Image.Bytes(image.bmp);
			byte[] blur = Blur(p, image.Width, image.Height, 1);
			double a = sharpness / 1000.0 * (sharpness > 0 ? 3 : 1);
			for (int i = 0; i < p.Length; i++)
				if (i % 4 != 3) p[i] = Clamp((int)Math.Round(p[i] + a * (p[i] - blur[i])));
			Put(image, p);
		}

		// range 0..1000: each channel moves by a random amount of up to range * 128 / 1000.
		public void AddNoise(Image image, int range, ChannelConstants channel)
		{
			Random random = new Random(1);
			int most = range * 128 / 1000;
			byte[] p = Image.Bytes(image.bmp);
			for (int i = 0; i < p.Length; i++)
				if (i % 4 != 3) p[i] = Clamp(p[i] + random.Next(-most, most + 1));
			Put(image, p);
		}

		// Gray relief lit from direction; depth 0..1000 (0 flat, 100 the plain difference).
		public void Emboss(Image image, DirectionConstants direction, int depth)
		{
			int[] dx = { -1, 0, -1, 1, 0, -1, 1, 1 };
			int[] dy = { 0, -1, -1, -1, 1, 1, 1, 0 };
			int w = image.Width, h = image.Height, ox = dx[(int)direction], oy = dy[(int)direction];
			byte[] p = Image.Bytes(image.bmp);
			int[] lum = new int[w * h];
			for (int i = 0; i < lum.Length; i++)
				lum[i] = (p[i * 4] * 114 + p[i * 4 + 1] * 587 + p[i * 4 + 2] * 299) / 1000;
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					int nx = Math.Min(w - 1, Math.Max(0, x + ox)), ny = Math.Min(h - 1, Math.Max(0, y + oy));
					byte v = Clamp(128 + (lum[y * w + x] - lum[ny * w + nx]) * depth / 100);
					int i = (y * w + x) * 4;
					p[i] = p[i + 1] = p[i + 2] = v;
				}
			Put(image, p);
		}

		// Channel values above threshold (0..255) are inverted.
		public void Solarize(Image image, int threshold)
		{
			Lut(image, v => v > threshold ? 255 - v : v);
		}

		private static void Put(Image image, byte[] p)
		{
			Image.Put(image.bmp, p);
			image.Touch();
		}

		private static byte Clamp(int v)
		{
			return (byte)(v < 0 ? 0 : v > 255 ? 255 : v);
		}

		private static void Lut(Image image, Func<int, int> f)
		{
			byte[] lut = new byte[256];
			for (int v = 0; v < 256; v++) lut[v] = Clamp(f(v));
			byte[] p = Image.Bytes(image.bmp);
			for (int i = 0; i < p.Length; i++)
				if (i % 4 != 3) p[i] = lut[p[i]];
			Put(image, p);
		}

		// m is row-major: output red, green, blue from input red, green, blue, times scale.
		private static void Matrix(Image image, double[] m, double scale)
		{
			int[] k = new int[9];
			for (int j = 0; j < 9; j++) k[j] = (int)Math.Round(m[j] * scale * 1024);
			byte[] p = Image.Bytes(image.bmp);
			for (int i = 0; i < p.Length; i += 4)
			{
				int b = p[i], g = p[i + 1], r = p[i + 2];
				p[i + 2] = Clamp((k[0] * r + k[1] * g + k[2] * b) >> 10);
				p[i + 1] = Clamp((k[3] * r + k[4] * g + k[5] * b) >> 10);
				p[i] = Clamp((k[6] * r + k[7] * g + k[8] * b) >> 10);
			}
			Put(image, p);
		}

		// Box blur of radius r, along the rows then the columns, with prefix sums.
		private static byte[] Blur(byte[] p, int w, int h, int r)
		{
			return Pass(Pass(p, w, 4, w * 4, r), h, w * 4, 4, r);
		}

		// Blurs along lines of len pixels; step is the byte distance between neighbours on a
		// line, lineStep the distance between lines.
		private static byte[] Pass(byte[] p, int len, int step, int lineStep, int r)
		{
			byte[] q = new byte[p.Length];
			int[] sum = new int[len + 1];
			int count = p.Length / 4 / len;
			for (int line = 0; line < count; line++)
				for (int c = 0; c < 4; c++)
				{
					int start = line * lineStep + c;
					for (int x = 0; x < len; x++) sum[x + 1] = sum[x] + p[start + x * step];
					for (int x = 0; x < len; x++)
					{
						int lo = Math.Max(0, x - r), hi = Math.Min(len, x + r + 1);
						q[start + x * step] = (byte)((sum[hi] - sum[lo]) / (hi - lo));
					}
				}
			return q;
		}
	}
}
