/*
 * A dialog for choosing a page background, either as a colour from the picker or as a JPEG from a
 * folder chosen by paper name and orientation. The caller sets the public fields, then calls
 * loadTemplateImageFiles to fill the tile list, which otherwise stays empty. On Load, the colour
 * picker is filled and the preview is drawn. Picking a colour clears m_BackgroundImageFile, while
 * clicking a tile sets it; both then redraw the preview through showSelected. A double-click
 * selects the tile and closes the dialog with OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace poprtpage
{
	public class SelectBackground : System.Windows.Forms.Form
	{
		/// <summary>
		/// Tile grid layout in pixels: three tiles per row, each 104 square, with a 10 pixel gap
		/// before each tile and each row.
		/// </summary>
		private const int LISTITEMCOUNTPERROW		= 3;
		private const int LISTITEMWIDTH				= 104;
		private const int LISTITEMHEIGHT			= 104;
		private const int LISTITEMMARGIN			= 10;

		/// <summary>
		/// Set by the caller before ShowDialog; on OK it holds the colour chosen.
		/// </summary>
		public Color m_BGColor = Color.White;
		public string m_strPaperName = "";
		public string m_strPaperOrientation = "";
		/// <summary>
		/// Full path of the background image chosen; empty means a colour was chosen.
		/// </summary>
		public string m_BackgroundImageFile = "";

		/// <summary>
		/// Parallel to the tiles: a tile's Name is its index here.
		/// </summary>
		private string[] m_strImageFiles = new string[0];

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private poprtpnl.ColorPicker colorPicker;
		private System.Windows.Forms.Panel pnlList;
		private poUtils.poTmplTn bgSelectedView;
		private poUtils.poButton btnOK;
		private poUtils.poButton btnCancel;

		private poUtils.poConstants m_poConstant = new poUtils.poConstants();
		private poUtils.poErrLog m_poErrLog	= new poUtils.poErrLog();
		private System.ComponentModel.Container components = null;

		public SelectBackground()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.colorPicker = new poprtpnl.ColorPicker();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.pnlList = new System.Windows.Forms.Panel();
            this.bgSelectedView = new poUtils.poTmplTn();
            this.btnOK = new poUtils.poButton();
            this.btnCancel = new poUtils.poButton();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.colorPicker);
            this.groupBox1.Location = new System.Drawing.Point(8, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(112, 176);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Color";
            // 
            // colorPicker
            // 
            this.colorPicker.Location = new System.Drawing.Point(19, 24);
            this.colorPicker.Name = "colorPicker";
            this.colorPicker.Size = new System.Drawing.Size(73, 136);
            this.colorPicker.TabIndex = 0;
            this.colorPicker.OnColorSelected += new poprtpnl.ColorPicker.ColorSelected(this.colorPicker_OnColorSelected);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.pnlList);
            this.groupBox2.Location = new System.Drawing.Point(128, 8);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(384, 272);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Image";
            // 
            // pnlList
            // 
            this.pnlList.AutoScroll = true;
            this.pnlList.BackColor = System.Drawing.Color.White;
            this.pnlList.Location = new System.Drawing.Point(8, 16);
            this.pnlList.Name = "pnlList";
            this.pnlList.Size = new System.Drawing.Size(368, 248);
            this.pnlList.TabIndex = 0;
            // 
            // bgSelectedView
            // 
            this.bgSelectedView.BackColor = System.Drawing.Color.White;
            this.bgSelectedView.Location = new System.Drawing.Point(8, 192);
            this.bgSelectedView.Name = "bgSelectedView";
            this.bgSelectedView.Size = new System.Drawing.Size(112, 136);
            this.bgSelectedView.TabIndex = 2;
            // 
            // btnOK
            // 
            this.btnOK.ButtonImage = null;
            this.btnOK.ButtonImageDisabled = null;
            this.btnOK.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
            this.btnOK.ButtonText = "OK";
            this.btnOK.ButtonType = poUtils.enmButtonType.Text;
            this.btnOK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOK.DefaultHighlight = true;
            this.btnOK.Disabled = false;
            this.btnOK.Location = new System.Drawing.Point(344, 292);
            this.btnOK.Name = "btnOK";
            this.btnOK.Pushed = false;
            this.btnOK.Size = new System.Drawing.Size(76, 33);
            this.btnOK.TabIndex = 3;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.ButtonImage = null;
            this.btnCancel.ButtonImageDisabled = null;
            this.btnCancel.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
            this.btnCancel.ButtonText = "Cancel";
            this.btnCancel.ButtonType = poUtils.enmButtonType.Text;
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancel.DefaultHighlight = false;
            this.btnCancel.Disabled = false;
            this.btnCancel.Location = new System.Drawing.Point(432, 292);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Pushed = false;
            this.btnCancel.Size = new System.Drawing.Size(76, 33);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // SelectBackground
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(520, 336);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.bgSelectedView);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectBackground";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Select Background";
            this.Load += new System.EventHandler(this.SelectBackground_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Adds a tile for each *.jpg in backgrounds\PaperName\Orientation in the program's
		/// folder, in name order. The tile's Name holds the file's index.
		/// </summary>
		public void loadTemplateImageFiles()
		{
			string strPgmName	= "SelectBackground!loadTemplateImageFiles" ;
			try
			{
				string strFolder = Path.Combine(Path.Combine(Path.Combine(Application.StartupPath, "backgrounds"), m_strPaperName), m_strPaperOrientation);
				// A missing folder leaves the list empty without error.
				if (!Directory.Exists(strFolder)) return;
				m_strImageFiles = Directory.GetFiles(strFolder, "*.jpg");
				Array.Sort(m_strImageFiles);

				for (int i=0; i < m_strImageFiles.Length; i++)
				{
					poUtils.poTmplTn poTmplTn = new poUtils.poTmplTn();
					// For example, i = 4 lands in column 4 % 3 = 1 and row 4 / 3 = 1, so Left = 1
					// * 114 + 10 = 124 and Top is also 124.
					poTmplTn.Left		= (i % LISTITEMCOUNTPERROW)*(LISTITEMWIDTH+LISTITEMMARGIN) +LISTITEMMARGIN;
					poTmplTn.Top		= (i / LISTITEMCOUNTPERROW)*(LISTITEMHEIGHT+LISTITEMMARGIN) +LISTITEMMARGIN;
					poTmplTn.Width		= LISTITEMWIDTH;
					poTmplTn.Height		= LISTITEMHEIGHT;
					// OnClickPanelItem parses this Name back to find the file, so it must match
					// the position in m_strImageFiles.
					poTmplTn.Name		= Convert.ToString(i);
					// The path is never empty here, so Color.Empty is never used as a fill.
					poTmplTn.m_Bitmap	= getFittedBitmap(m_strImageFiles[i], Color.Empty, LISTITEMWIDTH, LISTITEMHEIGHT);
					poTmplTn.m_Text		= "";
					poTmplTn.Click += new EventHandler(this.OnClickPanelItem);
					poTmplTn.DoubleClick += new EventHandler(this.OnDoubleClickPanelItem);
					this.pnlList.Controls.Add(poTmplTn);
				}
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strPgmName, ex);
			}
		}

		/// <summary>
		/// A bitmap of the given size: the image file fitted inside and centred on white, or, with
		/// no file, filled with the colour.
		/// </summary>
		private Bitmap getFittedBitmap(string strImageFile, Color fillColor, int intWidth, int intHeight)
		{
			Bitmap aBitmap = new Bitmap(intWidth, intHeight);
			Graphics g = Graphics.FromImage(aBitmap);
			// An empty path is how colour mode is signalled throughout the form.
			if (strImageFile == "")
			{
				g.Clear(fillColor);
			}
			else
			{
				g.Clear(Color.White);
				Image img = Image.FromFile(strImageFile);
				// The scale fits the whole image inside the box. For example, a 208x104 image in
				// 104x104 gets scale 0.5 and is drawn 104x52 at top 26, with white bands above and
				// below.
				float fScale = Math.Min((float)intWidth / img.Width, (float)intHeight / img.Height);
				int w = (int)(img.Width * fScale);
				int h = (int)(img.Height * fScale);
				g.DrawImage(img, new Rectangle((intWidth - w) / 2, (intHeight - h) / 2, w, h));
				// Disposing releases the file that Image.FromFile holds open.
				img.Dispose();
			}
			g.Dispose();
			return aBitmap;
		}

		private void showSelected()
		{
			string strPgmName	= "SelectBackground!showSelected" ;
			try
			{
				Bitmap oldBitmap = bgSelectedView.m_Bitmap;
				bgSelectedView.m_Bitmap = getFittedBitmap(m_BackgroundImageFile, m_BGColor, bgSelectedView.ClientSize.Width, bgSelectedView.ClientSize.Height);
				bgSelectedView.m_Text = "";
				bgSelectedView.Refresh();
				// The old bitmap is freed only after the new one is in place and painted, so the
				// tile never draws a disposed bitmap.
				if (oldBitmap != null) oldBitmap.Dispose();
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strPgmName, ex);
			}
		}

		private void colorPicker_OnColorSelected(Color color)
		{
			m_BGColor = color;
			m_BackgroundImageFile = "";
			showSelected();
		}

		private void OnClickPanelItem(object sender, System.EventArgs e)
		{
			poUtils.poTmplTn poptTn = (poUtils.poTmplTn) sender;
			// Name holds the tile's index, set when the list was built.
			m_BackgroundImageFile = m_strImageFiles[Convert.ToInt32(poptTn.Name)];
			showSelected();
		}

		private void OnDoubleClickPanelItem(object sender, System.EventArgs e)
		{
			// Selecting first ensures m_BackgroundImageFile is set before the dialog returns OK.
			OnClickPanelItem(sender, e);
			btnOK_Click(sender, e);
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult on a modal form closes it.
			this.DialogResult = DialogResult.Cancel;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		private void SelectBackground_Load(object sender, System.EventArgs e)
		{
			string strPgmName	= "SelectBackground!SelectBackground_Load" ;
			try
			{
				this.BackColor	= m_poConstant.FormBackgroundColor;
				// The preview tile shows no hover border or click tint.
				bgSelectedView.m_bAllowHightlight	= false;
				bgSelectedView.m_bAllowMouseover	= false;
				colorPicker.addColors(new Color[] {
					Color.White, Color.Ivory, Color.LightYellow, Color.Wheat,
					Color.MistyRose, Color.Pink, Color.Lavender, Color.LightSteelBlue,
					Color.LightCyan, Color.Honeydew, Color.LightGray, Color.Black}, m_BGColor);
				// The preview starts from the caller's values, so a preset image file is shown
				// instead of the colour.
				showSelected();
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strPgmName, ex);
			}
		}
	}
}
