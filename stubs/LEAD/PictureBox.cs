// Stands in for the LEAD imaging library (LEADTOOLS for .NET): its Windows Forms picture box and
// rubber band, as the program's panels, editor and dialogs use them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace LEAD.Windows.Forms
{
	// A Panel that draws LEADImage by SizeMode and Zoom, then raises Paint so the callers draw on
	// top. It repaints when the image is set or changed in place.
	public class PictureBox : Panel
	{
		public enum PictureBoxSizeMode { Normal, StretchImage, AutoSize, Fit, FitIfBigger, ZoomToFit, SizeImage, CropImage }
		public enum InteractiveMode { None, Pan, Zoom, ZoomOut, ScrollPan, MagnifyingGlass }

		private LEAD.Drawing.Image m_image;
		private PictureBoxSizeMode m_sizeMode;
		private double m_zoom = 1;
		private readonly RubberBand m_rubberBand = new RubberBand();

		public PictureBox()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint
				| ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
		}

		public LEAD.Drawing.Image LEADImage
		{
			get { return m_image; }
			set
			{
				if (m_image != null) m_image.Changed -= ImageChanged;
				m_image = value;
				if (m_image != null) m_image.Changed += ImageChanged;
				Invalidate();
			}
		}

		public PictureBoxSizeMode SizeMode
		{
			get { return m_sizeMode; }
			set { m_sizeMode = value; Invalidate(); }
		}

		public double Zoom
		{
			get { return m_zoom; }
			set { m_zoom = value; Invalidate(); }
		}

		public RubberBand RubberBand { get { return m_rubberBand; } }

		// Where the image is drawn, in client coordinates. Normal, AutoSize and CropImage draw it
		// at Zoom from the top left, StretchImage over the whole box, Fit, ZoomToFit and SizeImage
		// as large as fits with its aspect kept, FitIfBigger likewise but never enlarged; the
		// fitted ones are centred.
		public Rectangle ImageRectangle
		{
			get
			{
				if (m_image == null || m_image.bmp == null) return Rectangle.Empty;
				int w = m_image.Width, h = m_image.Height;
				double scale = Math.Min((double)ClientSize.Width / w, (double)ClientSize.Height / h);
				switch (m_sizeMode)
				{
					case PictureBoxSizeMode.StretchImage:
						return ClientRectangle;
					case PictureBoxSizeMode.Fit:
					case PictureBoxSizeMode.ZoomToFit:
					case PictureBoxSizeMode.SizeImage:
						break;
					case PictureBoxSizeMode.FitIfBigger:
						scale = Math.Min(1, scale);
						break;
					default:
						return new Rectangle(0, 0, (int)Math.Round(w * m_zoom), (int)Math.Round(h * m_zoom));
				}
				int iw = (int)Math.Round(w * scale), ih = (int)Math.Round(h * scale);
				return new Rectangle((ClientSize.Width - iw) / 2, (ClientSize.Height - ih) / 2, iw, ih);
			}
		}

		public double XZoomFactor { get { return (double)ImageRectangle.Width / m_image.Width; } }
		public double YZoomFactor { get { return (double)ImageRectangle.Height / m_image.Height; } }

		// Settings the designer code stores; the callers size every box to its image, so there
		// is nothing to pan, scroll or zoom interactively.
		public InteractiveMode LeftButtonInteractiveMode { get; set; }
		public InteractiveMode RightButtonInteractiveMode { get; set; }
		public bool AutoRepaint { get; set; }
		public bool AutoResetRectangles { get; set; }
		public bool AutoResetScrollPosition { get; set; }
		public bool AutoResetZoom { get; set; }
		public bool BackErase { get; set; }
		public bool DoubleBuffer { get; set; }
		public int BorderBottom { get; set; }
		public int BorderLeft { get; set; }
		public int BorderRight { get; set; }
		public int BorderTop { get; set; }
		public Cursor PanCursor { get; set; }
		public Rectangle SourceRectangle { get; set; }
		public System.Drawing.Image SystemImage { get; set; }

		protected override void OnPaint(PaintEventArgs e)
		{
			if (m_image != null && m_image.bmp != null)
			{
				e.Graphics.DrawImage(m_image.bmp, ImageRectangle);
			}
			base.OnPaint(e);
		}

		private void ImageChanged(object sender, EventArgs e)
		{
			Invalidate();
		}
	}

	public class RubberBandButtonOptions
	{
		public bool Enabled { get; set; }
		public FrameStyle FrameStyle { get; set; }
	}

	public class RubberBandEventArgs : EventArgs
	{
		public enum TrackingStatus { Track, End }

		public RubberBandEventArgs(TrackingStatus status, Rectangle rectangle)
		{
			Status = status;
			Rectangle = rectangle;
		}

		public TrackingStatus Status { get; private set; }
		// From where the drag began to the mouse; width or height is negative when dragged up
		// or left.
		public Rectangle Rectangle { get; private set; }
	}

	// Tracks a drag made with an enabled button on Owner and reports it through OnTracking (Track
	// on each move, End on release), in Owner's client coordinates clipped to ClipRectangle.
	// OwnerDraw is only stored: the one caller draws the selection itself.
	public class RubberBand
	{
		public delegate void Tracking(object sender, RubberBandEventArgs e);
		public event Tracking OnTracking;

		private readonly Dictionary<MouseButtons, RubberBandButtonOptions> m_options = new Dictionary<MouseButtons, RubberBandButtonOptions>();
		private Control m_owner;
		private MouseButtons m_button = MouseButtons.None;
		private Point m_start;

		public RubberBandButtonOptions this[MouseButtons button]
		{
			set { m_options[button] = value; }
		}

		public Rectangle ClipRectangle { get; set; }
		public bool OwnerDraw { get; set; }

		public Control Owner
		{
			get { return m_owner; }
			set
			{
				if (m_owner != null)
				{
					m_owner.MouseDown -= OwnerMouseDown;
					m_owner.MouseMove -= OwnerMouseMove;
					m_owner.MouseUp -= OwnerMouseUp;
				}
				m_owner = value;
				m_owner.MouseDown += OwnerMouseDown;
				m_owner.MouseMove += OwnerMouseMove;
				m_owner.MouseUp += OwnerMouseUp;
			}
		}

		public static Rectangle UnmangleRectangle(Rectangle rect)
		{
			return Rectangle.FromLTRB(Math.Min(rect.Left, rect.Right), Math.Min(rect.Top, rect.Bottom),
				Math.Max(rect.Left, rect.Right), Math.Max(rect.Top, rect.Bottom));
		}

		// Stops the drag in progress; no End follows.
		public void Cancel()
		{
			m_button = MouseButtons.None;
		}

		private void OwnerMouseDown(object sender, MouseEventArgs e)
		{
			RubberBandButtonOptions options;
			if (m_options.TryGetValue(e.Button, out options) && options.Enabled)
			{
				m_button = e.Button;
				m_start = Clip(e.Location);
			}
		}

		private void OwnerMouseMove(object sender, MouseEventArgs e)
		{
			if (m_button != MouseButtons.None) Raise(RubberBandEventArgs.TrackingStatus.Track, e.Location);
		}

		private void OwnerMouseUp(object sender, MouseEventArgs e)
		{
			if (m_button == MouseButtons.None || e.Button != m_button) return;
			m_button = MouseButtons.None;
			Raise(RubberBandEventArgs.TrackingStatus.End, e.Location);
		}

		private void Raise(RubberBandEventArgs.TrackingStatus status, Point point)
		{
			Point end = Clip(point);
			if (OnTracking != null)
				OnTracking(this, new RubberBandEventArgs(status, new Rectangle(m_start.X, m_start.Y, end.X - m_start.X, end.Y - m_start.Y)));
		}

		private Point Clip(Point p)
		{
			return new Point(Math.Max(ClipRectangle.Left, Math.Min(ClipRectangle.Right, p.X)),
				Math.Max(ClipRectangle.Top, Math.Min(ClipRectangle.Bottom, p.Y)));
		}
	}
}
