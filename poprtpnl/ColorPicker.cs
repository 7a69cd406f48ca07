/*
 * Builds a color picker control: a two-column grid of swatch labels placed on a docked button,
 * with a full-width "Custom" label on the row below them. addColors creates the labels and sizes
 * the control; until it is called the control holds only the empty button. A swatch click reads
 * the color back from the label's Tag. A Custom click opens a ColorDialog whose custom colors are
 * loaded through poCustomColors and saved back on OK. Either way the current color is passed to
 * OnColorSelected subscribers, and any exception in the click is handed to poErrLog instead of
 * propagating.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using poUtils;

namespace poprtpnl
{
	public class ColorPicker : UserControl
	{
		//定义委托
        public delegate void ColorSelected(System.Drawing.Color color);
        private ColorSelected m_ColorSelected;
        public event ColorSelected OnColorSelected
        {
            add 
            { 
                m_ColorSelected += value; 
            }
            remove 
            { 
                m_ColorSelected -= value; 
            }
        }
		private poCustomColors m_poCustomColors = new poCustomColors();
		private poErrLog m_poErrLog = new poErrLog();
		/// <summary>
		/// Current color: set to customColor by addColors, changed by each swatch click or accepted
		/// dialog, and used as the dialog's starting color.
		/// </summary>
		private Color m_EdgeColor;

		private System.Windows.Forms.Button button1;
		private System.ComponentModel.Container components = null;

		public ColorPicker()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button1.Location = new System.Drawing.Point(0, 0);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(136, 160);
            this.button1.TabIndex = 0;
            this.Controls.Add(this.button1);
            this.Name = "ColorPicker";
            this.Size = new System.Drawing.Size(136, 160);
            this.ResumeLayout(false);

		}
		#endregion

		public void addColors(Color[] colors, Color customColor)
		{
			int iMargin = 5;
			int iHSpace = 3;

			int iWidth = 30;
			int iHeight = 15;
			int iRow = 0;
			int iCol = 0;

			m_EdgeColor = customColor;

			// Runs once past the last color so the final pass builds the Custom label.
			for(int i = 0; i < colors.Length + 1; i++)
			{
				Label l = new Label();
			
				// Gives i/2 rounded down: i=2 gives 0.51, which rounds to row 1; i=3 gives 1.01,
				// also row 1.
				iRow = Convert.ToInt32(Convert.ToSingle(i) / 2.0 - 0.49 );
				iCol = i % 2;

                if (i < colors.Length)
                {
                    // Empty text marks the label as a swatch; OnClick tests this to tell it from
                    // the Custom label.
                    l.Text = "";
                    // The ARGB value is stored as a string and parsed back with Convert.ToInt32 in
                    // OnClick.
                    l.Tag = colors[i].ToArgb().ToString();
                    l.BackColor = colors[i];
                    l.Width = iWidth;
                    l.Left = iMargin + (iWidth + iHSpace) * iCol;
                    l.Top = iMargin + (iHSpace + iHeight) * iRow;
                }
                else
                {
                    // The row after the last swatch's, also when that swatch sits alone on its row.
                    iRow = (i + 1) / 2;
                    l.Text = "Custom";
                    l.TextAlign = ContentAlignment.MiddleCenter;
                    l.Tag = customColor.ToArgb().ToString();
                    l.BackColor = System.Drawing.Color.White;
                    l.Width = iWidth * 2 + iHSpace;
                    l.Left = iMargin;
                    l.Top = iMargin + (iHSpace + iHeight) * iRow;
                }

                l.Height = iHeight;
                l.MouseEnter += new EventHandler(OnMouseEnter);
                l.MouseLeave += new EventHandler(OnMouseLeave);
                l.Click += new EventHandler(OnClick);        

                button1.Controls.Add(l);
            }

            // iRow holds the Custom label's row here; with 3 colors it is 2, giving a height of 18
            // * 3 + 10 = 64.
            this.Height = (iHeight + iHSpace) * (iRow + 1) + iMargin * 2;
            this.Width = iWidth * 2 + iHSpace + iMargin * 2;
        }

        public void OnMouseEnter(object sender, EventArgs e)
        {
            ((Label)sender).BorderStyle = BorderStyle.FixedSingle;
            ((Label)sender).Cursor = Cursors.Hand; // CursorHand = IDC_HAND
        }

        public void OnMouseLeave(object sender, EventArgs e)
        {
            // Under Mono a BorderStyle change makes the label a new window, which raises a Leave while the mouse is still on it.
            if (((Label)sender).ClientRectangle.Contains(((Label)sender).PointToClient(Cursor.Position))) return;
            ((Label)sender).BorderStyle = BorderStyle.None;
            ((Label)sender).Cursor = Cursors.Default; // CursorDefault = IDC_ARROW       
        }

		public void OnClick(object sender, EventArgs e)
		{
			const string m_csMETHOD = "SelectPanelEffect!selectPanelEffect";

			try
			{
				Label l = (Label)sender;
			
				if (l.Text == "")
				{
					m_EdgeColor = Color.FromArgb(Convert.ToInt32(l.Tag));
				}
				else
				{
					int[] iColors = m_poCustomColors.getCustomColorsFromRegKey();

					ColorDialog cd = new ColorDialog();
					cd.FullOpen = true;
					cd.AllowFullOpen = true;
					cd.AnyColor = true;
					cd.SolidColorOnly = false;
					cd.CustomColors = iColors;
					cd.Color = m_EdgeColor;
			
					// The color and custom colors change only when the dialog is accepted; on
					// Cancel the previous color is kept and is still raised below.
					if (cd.ShowDialog() == DialogResult.OK)
					{
						m_EdgeColor = cd.Color;
						iColors = cd.CustomColors;
						m_poCustomColors.setCustomColorsToRegKey(iColors);
					}
					cd.Dispose();
				}

                if(m_ColorSelected !=null)
                    m_ColorSelected(m_EdgeColor);
			}
			catch(Exception m)
			{
				m_poErrLog.logError(m_csMETHOD, m);
			}
		}
	}
}
