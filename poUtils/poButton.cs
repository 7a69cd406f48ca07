using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace poUtils
{
	/// <summary>
	/// A button painted on its BackgroundImage (stretched), with ButtonImage and ButtonText laid
	/// out by ButtonType. It lightens and gets a blue edge under the mouse, darkens while pressed or Pushed, and
	/// DefaultHighlight gives it a dark border. While Disabled it is drawn greyed and raises no
	/// Click, so handlers such as poeditor's btnCropImage_Click never run on a disabled button.
	/// </summary>
	public class poButton : System.Windows.Forms.UserControl
	{
		private const int IMAGEMARGIN = 4;
		private Image m_ButtonImage = null;
		private Image m_ButtonImageDisabled = null;
		private enmButtonMouseStatus m_ButtonMouseStatus = enmButtonMouseStatus.Normal;
		private string m_strButtonText = "";
		private enmButtonType m_ButtonType = enmButtonType.Text;
		private bool m_bDefaultHighlight = false;
		private bool m_bDisabled = false;
		private bool m_bPushed = false;
		private poErrLog m_poErrLog = new poErrLog();

		public poButton()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer
				| ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
			// Each of two quick clicks (Next, Next) must raise Click; none becomes a DoubleClick.
			SetStyle(ControlStyles.StandardDoubleClick, false);
			this.BackColor = Color.Transparent;
			this.BackgroundImageLayout = ImageLayout.Stretch;
		}

		public Image ButtonImage
		{
			get { return m_ButtonImage; }
			set { m_ButtonImage = value; Invalidate(); }
		}

		/// <summary>
		/// Drawn instead of ButtonImage while Disabled; when null, ButtonImage is drawn greyed.
		/// </summary>
		public Image ButtonImageDisabled
		{
			get { return m_ButtonImageDisabled; }
			set { m_ButtonImageDisabled = value; Invalidate(); }
		}

		public enmButtonMouseStatus ButtonMouseStatus
		{
			get { return m_ButtonMouseStatus; }
			set { m_ButtonMouseStatus = value; Invalidate(); }
		}

		public string ButtonText
		{
			get { return m_strButtonText; }
			set { m_strButtonText = value; Invalidate(); }
		}

		public enmButtonType ButtonType
		{
			get { return m_ButtonType; }
			set { m_ButtonType = value; Invalidate(); }
		}

		public bool DefaultHighlight
		{
			get { return m_bDefaultHighlight; }
			set { m_bDefaultHighlight = value; Invalidate(); }
		}

		public bool Disabled
		{
			get { return m_bDisabled; }
			set { m_bDisabled = value; Invalidate(); }
		}

		/// <summary>
		/// A pushed button keeps the pressed look until it is set back to false.
		/// </summary>
		public bool Pushed
		{
			get { return m_bPushed; }
			set { m_bPushed = value; Invalidate(); }
		}

		protected override void OnClick(EventArgs e)
		{
			if (!m_bDisabled)
				base.OnClick(e);
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			this.ButtonMouseStatus = enmButtonMouseStatus.Over;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			this.ButtonMouseStatus = enmButtonMouseStatus.Normal;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left)
				this.ButtonMouseStatus = enmButtonMouseStatus.Down;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			this.ButtonMouseStatus = this.ClientRectangle.Contains(e.X, e.Y) ? enmButtonMouseStatus.Over : enmButtonMouseStatus.Normal;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			string strProc = "poButton!OnPaint";
			try
			{
				Graphics g = e.Graphics;
				Rectangle rcClient = this.ClientRectangle;
				enmButtonMouseStatus status = m_bPushed ? enmButtonMouseStatus.Down : m_ButtonMouseStatus;
				if (m_bDisabled)
					status = enmButtonMouseStatus.Normal;

				if (this.BackgroundImage == null)
				{
					g.FillRectangle(SystemBrushes.Control, rcClient);
					g.DrawRectangle(SystemPens.ControlDark, 0, 0, rcClient.Width - 1, rcClient.Height - 1);
				}
				if (status == enmButtonMouseStatus.Over)
				{
					using (Brush br = new SolidBrush(Color.FromArgb(70, Color.White)))
						g.FillRectangle(br, rcClient);
					using (Pen pen = new Pen(Color.FromArgb(99, 117, 214)))
						g.DrawRectangle(pen, 0, 0, rcClient.Width - 1, rcClient.Height - 1);
				}
				else if (status == enmButtonMouseStatus.Down)
				{
					using (Brush br = new SolidBrush(Color.FromArgb(50, Color.Black)))
						g.FillRectangle(br, rcClient);
					// The content moves one pixel down and right, as if pressed in.
					rcClient.Offset(1, 1);
				}

				// Split the client area between the image and the text by the layout.
				Rectangle rcImage = rcClient;
				Rectangle rcText = rcClient;
				int intTextHeight = this.Font.Height + IMAGEMARGIN;
				if (m_ButtonType == enmButtonType.Toolbar)
				{
					rcImage.Height = rcClient.Height - intTextHeight;
					rcText.Y = rcImage.Bottom;
					rcText.Height = intTextHeight;
				}
				else if (m_ButtonType == enmButtonType.Panel)
				{
					rcImage.Width = rcClient.Height;
					rcText.X = rcImage.Right;
					rcText.Width = rcClient.Width - rcImage.Width;
				}

				Image img = (m_bDisabled && m_ButtonImageDisabled != null) ? m_ButtonImageDisabled : m_ButtonImage;
				if (img != null && m_ButtonType != enmButtonType.Text)
				{
					rcImage.Inflate(-IMAGEMARGIN, -IMAGEMARGIN);
					drawImage(g, img, rcImage, m_bDisabled && m_ButtonImageDisabled == null);
				}

				if (m_strButtonText != "" && m_ButtonType != enmButtonType.Picture)
				{
					StringFormat sf = new StringFormat();
					sf.Alignment = StringAlignment.Center;
					sf.LineAlignment = StringAlignment.Center;
					using (Brush br = new SolidBrush(m_bDisabled ? SystemColors.GrayText : this.ForeColor))
						g.DrawString(m_strButtonText, this.Font, br, rcText, sf);
					sf.Dispose();
				}

				if (m_bDefaultHighlight)
				{
					using (Pen pen = new Pen(Color.FromArgb(49, 84, 150), 2))
						g.DrawRectangle(pen, 1, 1, this.ClientRectangle.Width - 2, this.ClientRectangle.Height - 2);
				}
			}
			catch (Exception ex)
			{
				m_poErrLog.logError(strProc, ex);
			}
			base.OnPaint(e);
		}

		/// <summary>
		/// Draws the image centred in rcArea at its own size, shrunk to fit when larger; greyed
		/// and half transparent when bGrey is set.
		/// </summary>
		private void drawImage(Graphics g, Image img, Rectangle rcArea, bool bGrey)
		{
			double dblScale = Math.Min(1.0, Math.Min((double)rcArea.Width / img.Width, (double)rcArea.Height / img.Height));
			int intWidth = (int)(img.Width * dblScale);
			int intHeight = (int)(img.Height * dblScale);
			Rectangle rcDest = new Rectangle(rcArea.X + (rcArea.Width - intWidth) / 2, rcArea.Y + (rcArea.Height - intHeight) / 2, intWidth, intHeight);

			ImageAttributes attr = new ImageAttributes();
			if (bGrey)
			{
				attr.SetColorMatrix(new ColorMatrix(new float[][] {
					new float[] {0.3f, 0.3f, 0.3f, 0, 0},
					new float[] {0.59f, 0.59f, 0.59f, 0, 0},
					new float[] {0.11f, 0.11f, 0.11f, 0, 0},
					new float[] {0, 0, 0, 0.5f, 0},
					new float[] {0, 0, 0, 0, 1}}));
			}
			g.DrawImage(img, rcDest, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, attr);
			attr.Dispose();
		}
	}
}
