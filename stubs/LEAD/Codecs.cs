// Stands in for the LEAD imaging library (LEADTOOLS for .NET): the file codecs the program calls,
// reading and writing through System.Drawing. Files go through managed streams, so they are not
// left locked and MONO_IOMAP reaches the program's backslash paths.
using System;
using System.Drawing;
using System.IO;
using System.Linq;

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

		// The thumbnail stored in the file's EXIF data (property 0x501B).
		public void LoadStamp(Image image, string fileName)
		{
			using (MemoryStream ms = new MemoryStream(File.ReadAllBytes(fileName)))
			using (System.Drawing.Image file = System.Drawing.Image.FromStream(ms))
			{
				if (!file.PropertyIdList.Contains(0x501B))
				{
					throw new Exception("Stamp not found");
				}
				using (MemoryStream thumb = new MemoryStream(file.GetPropertyItem(0x501B).Value))
				using (System.Drawing.Image stamp = System.Drawing.Image.FromStream(thumb))
				{
					image.Set(Image.Argb(stamp));
				}
			}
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
