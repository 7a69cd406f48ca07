using System;
using System.Drawing;
using System.Windows.Forms;

namespace poUtils
{
	/// <summary>
	/// A tile of the frame and shape effect lists: its BackgroundImage or BackColor, then m_Bitmap
	/// centred, or m_Text when there is no bitmap. It gets a border under the mouse
	/// (m_bAllowMouseover) and a tinted, stronger border once clicked until the mouse leaves
	/// (m_bAllowHightlight). The owner reads the item index from Name in its Click handler.
	/// </summary>
	public class poTmplTn : System.Windows.Forms.UserControl
	{
		private const int BORDERWIDTH = 2;
		private static readonly Color m_borderColor = Color.FromArgb(99, 117, 214);

		public Bitmap m_Bitmap = null;
		public string m_Text = "";
		public bool m_bAllowHightlight = true;
		public bool m_bAllowMouseover = true;

		private bool m_bMouseOver = false;
		private bool m_bHighlight = false;
		private poErrLog m_poErrLog = new poErrLog();

		public poTmplTn()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer
				| ControlStyles.ResizeRedraw, true);
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			m_bMouseOver = true;
			Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			m_bMouseOver = false;
			m_bHighlight = false;
			Invalidate();
		}

		protected override void OnClick(EventArgs e)
		{
			m_bHighlight = true;
			Invalidate();
			base.OnClick(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			string strProc = "poTmplTn!OnPaint";
			try
			{
				Graphics g = e.Graphics;
				if (m_Bitmap != null)
				{
					g.DrawImage(m_Bitmap, (this.ClientSize.Width - m_Bitmap.Width) / 2, (this.ClientSize.Height - m_Bitmap.Height) / 2, m_Bitmap.Width, m_Bitmap.Height);
				}
				else if (m_Text != null && m_Text != "")
				{
					StringFormat sf = new StringFormat();
					sf.Alignment = StringAlignment.Center;
					sf.LineAlignment = StringAlignment.Center;
					using (Brush br = new SolidBrush(this.ForeColor))
						g.DrawString(m_Text, this.Font, br, this.ClientRectangle, sf);
					sf.Dispose();
				}

				if (m_bHighlight && m_bAllowHightlight)
				{
					using (Brush br = new SolidBrush(Color.FromArgb(60, m_borderColor)))
						g.FillRectangle(br, this.ClientRectangle);
				}
				if ((m_bHighlight && m_bAllowHightlight) || (m_bMouseOver && m_bAllowMouseover))
				{
					using (Pen pen = new Pen(m_borderColor, BORDERWIDTH))
						g.DrawRectangle(pen, BORDERWIDTH / 2, BORDERWIDTH / 2, this.ClientSize.Width - BORDERWIDTH, this.ClientSize.Height - BORDERWIDTH);
				}
			}
			catch (Exception ex)
			{
				m_poErrLog.logError(strProc, ex);
			}
			base.OnPaint(e);
		}
	}
}
