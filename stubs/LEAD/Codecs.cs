// Stands in for the LEAD imaging library (LEADTOOLS for .NET): the file codecs the program calls,
// reading and writing through System.Drawing. Files go through managed streams, so they are not
// left locked and MONO_IOMAP reaches the program's backslash paths.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;

namespace LEAD.Drawing.Imaging
{
	// The program only casts a number to these (JPEG, poprtpnl.saveImageFile) or names B5G5R5.
	public enum ImageFormat { }
	public enum PixelFormat { B5G5R5 }
}

namespace LEAD.Drawing.Imaging.Codecs
{
	public class Codecs : IDisposable
	{
		public enum QFactorConstants { }
		public enum SaveModifyConstants { }
		public enum GetInfoFlagsConstants { Icon }

		private int m_qFactor = 2;

		// The Q factor counts compression: 0 is the best JPEG quality, and quality is 100 - Q.
		public void SetSaveQFactor(QFactorConstants flags, int qFactor)
		{
			m_qFactor = qFactor;
		}

		// The one format the program saves is JPEG, at the quality the Q factor gives.
		public void Save(Image image, string fileName, ImageFormat format, PixelFormat pixelFormat, SaveModifyConstants flags)
		{
			System.Drawing.Imaging.ImageCodecInfo jpeg = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders()
				.First(c => c.FormatID == System.Drawing.Imaging.ImageFormat.Jpeg.Guid);
			using (System.Drawing.Imaging.EncoderParameters parameters = new System.Drawing.Imaging.EncoderParameters(1))
			using (FileStream fs = new FileStream(fileName, FileMode.Create))
			{
				parameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)Math.Max(1, 100 - m_qFactor));
				image.bmp.Save(fs, jpeg, parameters);
			}
		}

		// Replaces the image's picture with the file's.
		public void Load(Image image, string fileName, PixelFormat pixelFormat, int bitsPerPixel, int pages)
		{
			image.Set(Image.Load(fileName));
		}

		// The thumbnail stored in the file's EXIF data (what GDI+ calls property 0x501B).
		public void LoadStamp(Image image, string fileName)
		{
			byte[] thumb = ExifThumbnail(File.ReadAllBytes(fileName));
			if (thumb == null)
			{
				throw new Exception("Stamp not found");
			}
			using (MemoryStream ms = new MemoryStream(thumb))
			using (System.Drawing.Image stamp = System.Drawing.Image.FromStream(ms))
			{
				image.Set(Image.Argb(stamp));
			}
		}

		// The JPEG that a JPEG file's EXIF block points to from its second directory (tags 0x0201
		// offset, 0x0202 length), or null. Read here because libgdiplus gives no EXIF properties
		// for an image loaded from a stream.
		private static byte[] ExifThumbnail(byte[] f)
		{
			for (int i = 2; f[0] == 0xFF && f[1] == 0xD8 && i + 10 < f.Length && f[i] == 0xFF; i += 2 + (f[i + 2] << 8 | f[i + 3]))
			{
				if (f[i + 1] != 0xE1 || Encoding.ASCII.GetString(f, i + 4, 4) != "Exif") continue;
				int t = i + 10;
				bool intel = f[t] == 'I';
				Func<int, int> u16 = o => intel ? f[t + o] | f[t + o + 1] << 8 : f[t + o] << 8 | f[t + o + 1];
				Func<int, int> u32 = o => intel ? u16(o) | u16(o + 2) << 16 : u16(o) << 16 | u16(o + 2);
				int ifd0 = u32(4), ifd1 = u32(ifd0 + 2 + 12 * u16(ifd0)), offset = 0, length = 0;
				for (int e = 0; ifd1 != 0 && e < u16(ifd1); e++)
				{
					int entry = ifd1 + 2 + 12 * e;
					if (u16(entry) == 0x0201) offset = u32(entry + 8);
					if (u16(entry) == 0x0202) length = u32(entry + 8);
				}
				if (length == 0) return null;
				byte[] thumb = new byte[length];
				Buffer.BlockCopy(f, t + offset, thumb, 0, length);
				return thumb;
			}
			return null;
		}

		// Throws when the file is no image System.Drawing can read.
		public void GetInfo(string fileName, int pageNumber, GetInfoFlagsConstants flags)
		{
			using (MemoryStream ms = new MemoryStream(File.ReadAllBytes(fileName)))
			using (System.Drawing.Image.FromStream(ms))
			{
			}
		}

		public void Dispose()
		{
		}
	}
}
