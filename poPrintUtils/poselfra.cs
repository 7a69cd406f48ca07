/*
 * Draws a thin selection bar for one side of a panel, chosen by FrameType, with grab handles, and
 * turns left-button drags on it into resize events. MouseDown stores the anchor point in the
 * scrolled coordinates of the enclosing Panel. While the left button is held, MouseMove raises
 * OnResizeChange with the offset from that anchor and then moves the anchor. resizeFrame or
 * drawFrame must run before painting or hit-testing, because they set m_iFrameBorderFixed, the
 * thickness and handle size.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace poPrintUtils
{
	public class poselfra : System.Windows.Forms.UserControl
	{
		public delegate void resizeChange  
			(object sender, ResizeEventArgs e);
		private poselfra.resizeChange m_resizeChange;

		/// <summary>
		/// Synchronized add and remove lock the instance, so handlers can be attached from other
		/// threads without losing updates.
		/// </summary>
		public event poselfra.resizeChange OnResizeChange
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				m_resizeChange += value;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				m_resizeChange -= value;
			}
		}

		/// <summary>
		/// isInResizing is set just before the event is raised, and while it stays true further
		/// moves raise no events.
		/// </summary>
		public bool isResize = false;
		public bool isInResizing = false;
		public string ResizeDirection;
		private int m_iMouseX;//Anchor point X for last mouse position.
		private int m_iMouseY;//Anchor point Y for last mouse position.


		private System.ComponentModel.Container components = null;

		poUtils.poErrLog m_poErrLog = new poUtils.poErrLog();
		public string FrameType;//Top, Right, Bottom, Left
		public int m_iFrameBorderFixed;

		public poselfra()
		{
			InitializeComponent();				
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);				
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code		
		private void InitializeComponent()
		{
			this.BackColor = System.Drawing.Color.White;
			this.Name = "poselfra";
			this.Size = new System.Drawing.Size(176, 24);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.poselfra_Paint);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.poselfra_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.poselfra_MouseDown);

		}
		#endregion

		public void resizeFrame(int iNewLength)
		{
			// The thickness is twice the system frame border width. For example, a border width of
			// 4 gives 8 pixels. Left and Right bars then get 8 + 2*8 = 16 extra pixels of height
			// so they reach past both corners.
			m_iFrameBorderFixed = SystemInformation.FrameBorderSize.Width * 2;
			if(FrameType == "Bottom" || FrameType == "Top")
			{				
				this.Height = m_iFrameBorderFixed;
				this.Width = iNewLength;
			}
			else if(FrameType == "Left" || FrameType == "Right")
			{				
				this.Width = m_iFrameBorderFixed;
				this.Height = iNewLength + m_iFrameBorderFixed * 2;				
			}
		}
		

		public void drawFrame(int iNewLength)
		{
			resizeFrame(iNewLength);
			this.Invalidate();
		}

		private void poselfra_Paint(object sender, PaintEventArgs e)
		{					
			OnPaintBorders(e);		
		}

		private void OnPaintBorders(PaintEventArgs e)
		{
			string strThisProcedureName = "poselfra!OnPaintBorders";
			try
			{
				// A zero inner rectangle makes DrawSelectionFrame fill the whole control.
				Rectangle r = new Rectangle(0, 0, 0, 0);
				
				Rectangle r2 = new Rectangle();
				r2.Size = this.Size;
				ControlPaint.DrawSelectionFrame(
					e.Graphics, true, r2 , r, System.Drawing.Color.FromKnownColor(KnownColor.ActiveBorder));

				if(FrameType == "Bottom" || FrameType == "Top")
				{
					r.Size = new Size(m_iFrameBorderFixed, m_iFrameBorderFixed);
					// Top and Bottom bars have one handle centred horizontally. Side bars have
					// three: top, bottom and middle.
					r.X = (this.Width - m_iFrameBorderFixed) / 2;
					ControlPaint.DrawGrabHandle(e.Graphics, r, true, true);				
				}
				else if(FrameType == "Left" || FrameType == "Right")
				{
					r.Size = new Size(m_iFrameBorderFixed, m_iFrameBorderFixed);
					ControlPaint.DrawGrabHandle(e.Graphics, r, true, true);				

					r.Y = this.Height - m_iFrameBorderFixed;
					ControlPaint.DrawGrabHandle(e.Graphics, r, true, true);				

					r.Y = (this.Height - m_iFrameBorderFixed) / 2;
					ControlPaint.DrawGrabHandle(e.Graphics, r, true, true);	
				}
			}
			catch(Exception exc)
			{
				m_poErrLog.logError(strThisProcedureName, exc);
			}
		}

		private void poselfra_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			string strThisProcedureName = "poselfra!poselfra_MouseMove";
			try
			{
				int x = e.X;
				int y = e.Y;
				
				Rectangle r = new Rectangle();
				if(FrameType == "Bottom" || FrameType == "Top")
				{
					r.Size = new Size(m_iFrameBorderFixed, m_iFrameBorderFixed);
					r.X = (this.Width - m_iFrameBorderFixed) / 2;
					if(r.Contains(new Point(x, y)))
					{
						Cursor = Cursors.SizeNS; 
					}
					// Unlike the side bars, the direction is set even when the pointer is outside
					// the handle.
					if(FrameType == "Bottom")
					{
						ResizeDirection = "S";
					}
					else
					{
						ResizeDirection = "N";
					}
				}
				else if(FrameType == "Left")
				{
					// The three checks match the handles drawn in OnPaintBorders. If the pointer
					// is over none of them, the cursor and ResizeDirection keep their previous
					// values.
					r.Size = new Size(m_iFrameBorderFixed, m_iFrameBorderFixed);
					if(r.Contains(new Point(x, y)))
					{
						Cursor = Cursors.SizeNWSE; 
						ResizeDirection = "NE";
					}
					r.Y = this.Height - m_iFrameBorderFixed;
					if(r.Contains(new Point(x, y)))
					{
						Cursor = Cursors.SizeNESW; 
						ResizeDirection = "SE";
					}
					r.Y = (this.Height - m_iFrameBorderFixed) / 2;
					if(r.Contains(new Point(x, y)))
					{
						Cursor = Cursors.SizeWE; 
						ResizeDirection = "E";
					}

				}
				else if(FrameType == "Right")
				{
					r.Size = new Size(m_iFrameBorderFixed, m_iFrameBorderFixed);
					if(r.Contains(new Point(x, y)))
					{
						Cursor = Cursors.SizeNESW; 
						ResizeDirection = "NW";
					}
					r.Y = this.Height - m_iFrameBorderFixed;
					if(r.Contains(new Point(x, y)))
					{
						Cursor = Cursors.SizeNWSE; 
						ResizeDirection = "SW";
					}
					r.Y = (this.Height - m_iFrameBorderFixed) / 2;
					if(r.Contains(new Point(x, y)))
					{
						Cursor = Cursors.SizeWE; 
						ResizeDirection = "W";
					}
				}
				else
				{
					// An unrecognised FrameType disables resizing and ignores the move.
					isResize = false;
					return;
				}

				if(e.Button.ToString()!="Left")
					return;				

				
				// This adds the control's offset in its parent and the grandparent Panel's
				// AutoScrollPosition, which is negative when scrolled. For example, e.X=5,
				// Left=100 and scroll X=-40 give 65, so deltas stay consistent while the view
				// scrolls.
				Point currMousePoint = new Point();
				currMousePoint.X = x + this.Left + this.getPanelScrollBarOffsetX();
				currMousePoint.Y = y + this.Top + this.getPanelScrollBarOffsetY();

				if(e.Button.ToString()=="Left" && !isInResizing)
				{
					isResize = true;
					// A move with no net change is skipped, so listeners never get a zero delta.
					if((currMousePoint.X == m_iMouseX) && (currMousePoint.Y == m_iMouseY))
					{
						return;
					}
					if(m_resizeChange != null)
					{
						isInResizing = true;
						m_resizeChange(this, new ResizeEventArgs(currMousePoint.X - m_iMouseX, currMousePoint.Y - m_iMouseY ));
						// The anchor moves only after the event is raised, so each event carries
						// the change since the previous one, not since MouseDown.
						m_iMouseX = currMousePoint.X;
						m_iMouseY = currMousePoint.Y;
					}
				}
			}
			catch(Exception exc)
			{
				m_poErrLog.logError(strThisProcedureName, exc);
			}

		}

		/// <summary>
		/// This records the starting anchor for the drag. It is not inside try, so an exception
		/// from the scroll-offset lookup escapes the handler.
		/// </summary>
		private void poselfra_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Point currMousePoint = new Point();
			currMousePoint.X = e.X + this.Left + this.getPanelScrollBarOffsetX();
			currMousePoint.Y = e.Y + this.Top + this.getPanelScrollBarOffsetY();

			m_iMouseX = currMousePoint.X;
			m_iMouseY = currMousePoint.Y;

		}

		/// <summary>
		/// The control must sit two levels below a Panel. Otherwise the cast throws.
		/// </summary>
		private int getPanelScrollBarOffsetX()
		{
			return ((Panel)this.Parent.Parent).AutoScrollPosition.X;
		}

		private int getPanelScrollBarOffsetY()
		{
			return ((Panel)this.Parent.Parent).AutoScrollPosition.Y;
		}

	}//End of class poselfra
}//End of namespace
