/*
 * A modal editor for one text item's font, size, style, alignment and font, background and border
 * colours, with a rich text box showing the result live. The constructor fills the font list and
 * picks defaults. The caller then passes a TextEdit to setTextForEdit, which copies its values
 * into the public fields and the toolbar controls. Toolbar handlers update those fields and
 * restyle rtbText as the user works. OK copies every field back into m_popText, so setTextForEdit
 * must run before OK is pressed; Cancel leaves that object untouched.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;
using poPanelEffects;
using poFrames;
using poUtils;


namespace poprtpnl
{
	/// <summary>
	/// Summary description for TextEditDialog.
	/// </summary>
	public class TextEditDialog : System.Windows.Forms.Form
	{
		#region Region : Class User Variables Declarration
		/// <summary>
		/// Supplies the form background colour on Load; the error log records exceptions caught in
		/// setTextForEdit.
		/// </summary>
		poConstants					m_poConstant = new poConstants();
		poErrLog					m_poErrLog = new poErrLog();
		/// <summary>
		/// Working copy of the settings being edited; public so the caller can read them after the
		/// dialog closes.
		/// </summary>
		public int					m_FontSize;
		public string				m_FontName;
		public FontStyle			m_FontStyle = FontStyle.Regular;
		public string				m_strText;
		public HorizontalAlignment	m_TextAlign = HorizontalAlignment.Left;
		public Color				m_FontColor = Color.Black;
		public Color				m_BgColor = Color.White;
		public Color				m_BorderColor = Color.White;

		/// <summary>
		/// Target object: assigned in setTextForEdit, read for initial values and overwritten field
		/// by field in btnOK_Click.
		/// </summary>
		public TextEdit				m_popText;
		/// <summary>
		/// Indexed by the item index in OnColorComboDrawItem, so any combo drawn with it must hold
		/// at most six items.
		/// </summary>
		private Brush[]	m_brushes = new Brush[] {Brushes.White, Brushes.Black, Brushes.Blue, Brushes.Green, Brushes.Red, Brushes.Yellow};
		private Color[] m_colors = new Color[] {Color.White, Color.Black, Color.Blue, Color.Green, Color.Red, Color.Yellow};
		private string[]	m_colornames = new string[] {"White", "Black", "Blue", "Green", "Red", "Yellow"};
		#endregion

		#region Region : Class Variables and Control Variables Declarration
		private System.Windows.Forms.FontDialog fontDialog1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel pnlToolbar;
		private System.Windows.Forms.ComboBox cboFontName;
		private System.Windows.Forms.ComboBox cboFontSize;
		private System.Windows.Forms.CheckBox chkItalic;
		private System.Windows.Forms.CheckBox chkBold;
		private System.Windows.Forms.CheckBox chkAlignCenter;
		private System.Windows.Forms.CheckBox chkAlignLeft;
		private System.Windows.Forms.CheckBox chkAlignRight;
		private System.Windows.Forms.CheckBox chkUnderline;
		public System.Windows.Forms.RichTextBox rtbText;
		private poUtils.poButton btnOK;
		private poUtils.poButton btnCancel;
		private System.Windows.Forms.Button btnFontColor;
		private System.Windows.Forms.Button btnBgColor;
		private System.Windows.Forms.Button btnBorderColor;
		private System.Windows.Forms.ToolTip m_toolTip;
		#endregion

		#region Region : Public Function & Event Firing
		/// <summary>
		/// InitializeComponent must run first because the combos and tooltip it creates are filled
		/// and selected below.
		/// </summary>
		public TextEditDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			
			//Initialize font lists.
			foreach(System.Drawing.FontFamily font in System.Drawing.FontFamily.Families)
			{
				if(font.Name.Equals("Verdana"))
				{
					// Items.Add returns the new item's index, so Verdana is added and selected in
					// one step.
					cboFontName.SelectedIndex = cboFontName.Items.Add (font.Name);
				}
				else
				{
					cboFontName.Items.Add (font.Name);
				}
			}
			
			// Without Verdana the first font of the list is selected.
			if (cboFontName.SelectedIndex == -1)
				cboFontName.SelectedIndex = 0;
			// m_FontName must be set before the size is selected. That selection fires
			// cboFontSize_SelectedIndexChanged, which builds rtbText.Font from m_FontName.
			m_FontName = cboFontName.Items[cboFontName.SelectedIndex].ToString();
			// Index 3 is "12" in the designer's size list, so m_FontSize starts at 12.
			cboFontSize.SelectedIndex = 3;
			m_FontSize = int.Parse(cboFontSize.Items[cboFontSize.SelectedIndex].ToString());

			m_toolTip.SetToolTip(cboFontName, "Font");
			m_toolTip.SetToolTip(cboFontSize, "Font Size");
			m_toolTip.SetToolTip(chkBold, "Bold");
			m_toolTip.SetToolTip(chkItalic, "Italic");
			m_toolTip.SetToolTip(chkUnderline, "Underline");
			m_toolTip.SetToolTip(chkAlignLeft, "Align Left");
			m_toolTip.SetToolTip(chkAlignCenter, "Center");
			m_toolTip.SetToolTip(chkAlignRight, "Align Right");
			m_toolTip.SetToolTip(btnFontColor, "Font Color");
			m_toolTip.SetToolTip(btnBgColor, "Background Color");
			m_toolTip.SetToolTip(btnBorderColor, "Border Color");
		}

		/// <summary>
		/// Fills the whole item rectangle with the brush at the item's index; an index of -1 means
		/// there is no item to draw.
		/// </summary>
		private void OnColorComboDrawItem(object sender, DrawItemEventArgs e)
		{
			if(e.Index != -1)
			{
				e.Graphics.FillRectangle(m_brushes[e.Index], e.Bounds);
			}
		}
		#endregion
		
		#region Dispose.
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#endregion

		#region RegionWindows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TextEditDialog));
			this.rtbText = new System.Windows.Forms.RichTextBox();
			this.fontDialog1 = new System.Windows.Forms.FontDialog();
			this.m_toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.pnlToolbar = new System.Windows.Forms.Panel();
			this.btnBorderColor = new System.Windows.Forms.Button();
			this.btnBgColor = new System.Windows.Forms.Button();
			this.chkAlignRight = new System.Windows.Forms.CheckBox();
			this.chkAlignCenter = new System.Windows.Forms.CheckBox();
			this.chkAlignLeft = new System.Windows.Forms.CheckBox();
			this.chkUnderline = new System.Windows.Forms.CheckBox();
			this.chkItalic = new System.Windows.Forms.CheckBox();
			this.chkBold = new System.Windows.Forms.CheckBox();
			this.cboFontSize = new System.Windows.Forms.ComboBox();
			this.cboFontName = new System.Windows.Forms.ComboBox();
			this.btnFontColor = new System.Windows.Forms.Button();
            this.btnOK = new poUtils.poButton();
            this.btnCancel = new poUtils.poButton();
			this.pnlToolbar.SuspendLayout();
			this.SuspendLayout();
			// 
			// rtbText
			// 
			this.rtbText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.rtbText.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.rtbText.Location = new System.Drawing.Point(16, 64);
			this.rtbText.Name = "rtbText";
			this.rtbText.Size = new System.Drawing.Size(488, 142);
			this.rtbText.TabIndex = 0;
			this.rtbText.Text = "";
			// 
			// pnlToolbar
			// 
			this.pnlToolbar.Controls.Add(this.btnBorderColor);
			this.pnlToolbar.Controls.Add(this.btnBgColor);
			this.pnlToolbar.Controls.Add(this.chkAlignRight);
			this.pnlToolbar.Controls.Add(this.chkAlignCenter);
			this.pnlToolbar.Controls.Add(this.chkAlignLeft);
			this.pnlToolbar.Controls.Add(this.chkUnderline);
			this.pnlToolbar.Controls.Add(this.chkItalic);
			this.pnlToolbar.Controls.Add(this.chkBold);
			this.pnlToolbar.Controls.Add(this.cboFontSize);
			this.pnlToolbar.Controls.Add(this.cboFontName);
			this.pnlToolbar.Controls.Add(this.btnFontColor);
			this.pnlToolbar.Location = new System.Drawing.Point(16, 9);
			this.pnlToolbar.Name = "pnlToolbar";
			this.pnlToolbar.Size = new System.Drawing.Size(480, 39);
			this.pnlToolbar.TabIndex = 1;
			// 
			// btnBorderColor
			// 
            this.btnBorderColor.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnBorderColor.Location = new System.Drawing.Point(432, 8);
			this.btnBorderColor.Name = "btnBorderColor";
			this.btnBorderColor.Size = new System.Drawing.Size(22, 22);
			this.btnBorderColor.TabIndex = 34;
			this.btnBorderColor.Click += new System.EventHandler(this.btnBorderColor_Click);
			this.btnBorderColor.Paint += new System.Windows.Forms.PaintEventHandler(this.btnBorderColor_Paint);
			// 
			// btnBgColor
			// 
            this.btnBgColor.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnBgColor.Image = ((System.Drawing.Image)(resources.GetObject("btnBgColor.Image")));
			this.btnBgColor.Location = new System.Drawing.Point(392, 8);
			this.btnBgColor.Name = "btnBgColor";
			this.btnBgColor.Size = new System.Drawing.Size(22, 22);
			this.btnBgColor.TabIndex = 33;
			this.btnBgColor.Click += new System.EventHandler(this.btnBgColor_Click);
			this.btnBgColor.Paint += new System.Windows.Forms.PaintEventHandler(this.btnBgColor_Paint);
			// 
			// chkAlignRight
			// 
			this.chkAlignRight.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkAlignRight.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.chkAlignRight.Image = ((System.Drawing.Image)(resources.GetObject("chkAlignRight.Image")));
			this.chkAlignRight.Location = new System.Drawing.Point(320, 8);
			this.chkAlignRight.Name = "chkAlignRight";
			this.chkAlignRight.Size = new System.Drawing.Size(22, 22);
			this.chkAlignRight.TabIndex = 32;
			this.chkAlignRight.CheckedChanged += new System.EventHandler(this.chkAlignRight_CheckedChanged);
			// 
			// chkAlignCenter
			// 
			this.chkAlignCenter.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkAlignCenter.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.chkAlignCenter.Image = ((System.Drawing.Image)(resources.GetObject("chkAlignCenter.Image")));
			this.chkAlignCenter.Location = new System.Drawing.Point(296, 8);
			this.chkAlignCenter.Name = "chkAlignCenter";
			this.chkAlignCenter.Size = new System.Drawing.Size(22, 22);
			this.chkAlignCenter.TabIndex = 31;
			this.chkAlignCenter.CheckedChanged += new System.EventHandler(this.chkAlignCenter_CheckedChanged);
			// 
			// chkAlignLeft
			// 
			this.chkAlignLeft.Appearance = System.Windows.Forms.Appearance.Button;
			this.chkAlignLeft.Checked = true;
			this.chkAlignLeft.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAlignLeft.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.chkAlignLeft.Image = ((System.Drawing.Image)(resources.GetObject("chkAlignLeft.Image")));
			this.chkAlignLeft.Location = new System.Drawing.Point(272, 8);
			this.chkAlignLeft.Name = "chkAlignLeft";
			this.chkAlignLeft.Size = new System.Drawing.Size(23, 22);
			this.chkAlignLeft.TabIndex = 30;
			this.chkAlignLeft.CheckedChanged += new System.EventHandler(this.chkAlignLeft_CheckedChanged);
			// 
			// chkUnderline
			// 
			this.chkUnderline.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkUnderline.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.chkUnderline.Image = ((System.Drawing.Image)(resources.GetObject("chkUnderline.Image")));
			this.chkUnderline.Location = new System.Drawing.Point(240, 8);
			this.chkUnderline.Name = "chkUnderline";
			this.chkUnderline.Size = new System.Drawing.Size(22, 22);
			this.chkUnderline.TabIndex = 29;
			this.chkUnderline.CheckedChanged += new System.EventHandler(this.chkUnderline_CheckedChanged);
			// 
			// chkItalic
			// 
			this.chkItalic.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkItalic.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.chkItalic.Image = ((System.Drawing.Image)(resources.GetObject("chkItalic.Image")));
			this.chkItalic.Location = new System.Drawing.Point(216, 8);
			this.chkItalic.Name = "chkItalic";
			this.chkItalic.Size = new System.Drawing.Size(22, 22);
			this.chkItalic.TabIndex = 28;
			this.chkItalic.CheckedChanged += new System.EventHandler(this.chkItalic_CheckedChanged);
			// 
			// chkBold
			// 
			this.chkBold.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkBold.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.chkBold.Image = ((System.Drawing.Image)(resources.GetObject("chkBold.Image")));
			this.chkBold.Location = new System.Drawing.Point(192, 8);
			this.chkBold.Name = "chkBold";
			this.chkBold.Size = new System.Drawing.Size(23, 22);
			this.chkBold.TabIndex = 27;
			this.chkBold.CheckedChanged += new System.EventHandler(this.chkBold_CheckedChanged);
			// 
			// cboFontSize
			// 
			this.cboFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboFontSize.Items.AddRange(new object[] {
																												"6",
																												"8",
																												"10",
																												"12",
																												"14",
																												"16",
																												"18",
																												"20",
																												"22",
																												"24",
																												"26",
																												"28",
																												"36",
																												"48",
																												"72"});
			this.cboFontSize.Location = new System.Drawing.Point(144, 8);
			this.cboFontSize.Name = "cboFontSize";
			this.cboFontSize.Size = new System.Drawing.Size(43, 21);
			this.cboFontSize.TabIndex = 24;
			this.cboFontSize.SelectedIndexChanged += new System.EventHandler(this.cboFontSize_SelectedIndexChanged);
			// 
			// cboFontName
			// 
			this.cboFontName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboFontName.Location = new System.Drawing.Point(0, 8);
			this.cboFontName.Name = "cboFontName";
			this.cboFontName.Size = new System.Drawing.Size(144, 21);
			this.cboFontName.TabIndex = 23;
			this.cboFontName.SelectedIndexChanged += new System.EventHandler(this.cboFontName_SelectedIndexChanged);
			// 
			// btnFontColor
			// 
            this.btnFontColor.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnFontColor.Image = ((System.Drawing.Image)(resources.GetObject("btnFontColor.Image")));
			this.btnFontColor.Location = new System.Drawing.Point(352, 8);
			this.btnFontColor.Name = "btnFontColor";
			this.btnFontColor.Size = new System.Drawing.Size(22, 22);
			this.btnFontColor.TabIndex = 6;
			this.btnFontColor.Click += new System.EventHandler(this.btnFontColor_Click);
			this.btnFontColor.Paint += new System.Windows.Forms.PaintEventHandler(this.btnFontColor_Paint);
			// 
			// btnOK
			// 
            this.btnOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnOK.BackgroundImage")));
            this.btnOK.ButtonImage = null;
            this.btnOK.ButtonImageDisabled = null;
            this.btnOK.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
            this.btnOK.ButtonText = "OK";
            this.btnOK.ButtonType = poUtils.enmButtonType.Text;
            this.btnOK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOK.DefaultHighlight = true;
            this.btnOK.Disabled = false;
            this.btnOK.Location = new System.Drawing.Point(320, 216);
            this.btnOK.Name = "btnOK";
            this.btnOK.Pushed = false;
            this.btnOK.Size = new System.Drawing.Size(76, 33);
            this.btnOK.TabIndex = 5;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
            this.btnCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnCancel.BackgroundImage")));
            this.btnCancel.ButtonImage = null;
            this.btnCancel.ButtonImageDisabled = null;
            this.btnCancel.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
            this.btnCancel.ButtonText = "Cancel";
            this.btnCancel.ButtonType = poUtils.enmButtonType.Text;
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancel.DefaultHighlight = false;
            this.btnCancel.Disabled = false;
            this.btnCancel.Location = new System.Drawing.Point(408, 216);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Pushed = false;
            this.btnCancel.Size = new System.Drawing.Size(76, 33);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// TextEditDialog
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(522, 260);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.pnlToolbar);
			this.Controls.Add(this.rtbText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TextEditDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Load += new System.EventHandler(this.TextEditDialog_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.TextEditDialog_Paint);
			this.pnlToolbar.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Both combos need a selection, because the new Font uses both the name and the size; the
		/// check on cboFontName also covers the Verdana selection made in the constructor before
		/// any size is chosen.
		/// </summary>
		private void cboFontName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// ignore the events fired when there is not yet any items in the combos.
			if (cboFontSize.SelectedIndex == -1 || cboFontName.SelectedIndex == -1)
			{
				return;
			}

			m_FontName = cboFontName.Items[cboFontName.SelectedIndex].ToString();
			rtbText.Font = new System.Drawing.Font(m_FontName, m_FontSize, m_FontStyle);
		}

		private void cboFontSize_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// ignore the events fired when there is not yet any items in the combos.
			if (cboFontSize.SelectedIndex == -1 || cboFontName.SelectedIndex == -1)
			{
				return;
			}

			m_FontSize = int.Parse(cboFontSize.Items[cboFontSize.SelectedIndex].ToString());
			rtbText.Font = new System.Drawing.Font(m_FontName, m_FontSize, m_FontStyle);
		}

		private void chkBold_CheckedChanged(object sender, System.EventArgs e)
		{
			changeFontStyle();
		}

		private void chkItalic_CheckedChanged(object sender, System.EventArgs e)
		{
			changeFontStyle();
		}

		private void chkUnderline_CheckedChanged(object sender, System.EventArgs e)
		{
			changeFontStyle();
		}
		#endregion

		#region Class functions
		/// <summary>
		/// Rebuilds the style from scratch on each change rather than toggling one flag. For
		/// example, Bold and Underline checked with Italic unchecked gives Bold | Underline, and
		/// nothing checked gives Regular.
		/// </summary>
		public void changeFontStyle()
		{
			// ignore the events fired when there is not yet any items in the combos.
			if (cboFontSize.SelectedIndex == -1 || cboFontName.SelectedIndex == -1)
			{
				return;
			}

			this.m_FontStyle = FontStyle.Regular;
			if(this.chkBold.Checked)
			{
				m_FontStyle |= FontStyle.Bold;
			}

			if(this.chkItalic.Checked)
			{
				m_FontStyle |= FontStyle.Italic;
			}

			if(this.chkUnderline.Checked)
			{
				m_FontStyle |= FontStyle.Underline;
			}

			rtbText.Font = new System.Drawing.Font(m_FontName, m_FontSize, m_FontStyle);
		}

		/// <summary>
		/// Alignment is applied to the whole text. The caret and selection are saved, SelectAll
		/// applies the alignment everywhere, and then they are restored. Negative values are
		/// clamped to 0 before being written back. Unchecking the other two buttons fires their
		/// handlers, but those do nothing while unchecked, so the buttons act as a radio group.
		/// </summary>
		private void chkAlignLeft_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkAlignLeft.Checked)
			{
				m_TextAlign = HorizontalAlignment.Left;
				int selectionIdx = this.rtbText.SelectionStart;
				if (selectionIdx < 0) 
					selectionIdx = 0;
				int selectionLen = this.rtbText.SelectionLength;
				if (selectionLen < 0) 
					selectionLen = 0;
				this.rtbText.SelectAll();
				this.rtbText.SelectionAlignment = m_TextAlign;
				this.rtbText.SelectionStart = selectionIdx;
				this.rtbText.SelectionLength = selectionLen;
				this.chkAlignCenter.Checked = false;
				this.chkAlignRight.Checked = false;
			}
		}

		private void chkAlignCenter_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkAlignCenter.Checked)
			{
				m_TextAlign = HorizontalAlignment.Center;
				int selectionIdx = this.rtbText.SelectionStart;
				if (selectionIdx < 0) 
					selectionIdx = 0;
				int selectionLen = this.rtbText.SelectionLength;
				if (selectionLen < 0) 
					selectionLen = 0;
				this.rtbText.SelectAll();
				this.rtbText.SelectionAlignment = m_TextAlign;
				this.rtbText.SelectionStart = selectionIdx;
				this.rtbText.SelectionLength = selectionLen;
				this.chkAlignLeft.Checked = false;
				this.chkAlignRight.Checked = false;
			}
			rtbText.Focus();
		}

		private void chkAlignRight_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkAlignRight.Checked)
			{
				m_TextAlign = HorizontalAlignment.Right;
				int selectionIdx = this.rtbText.SelectionStart;
				if (selectionIdx < 0) 
					selectionIdx = 0;
				int selectionLen = this.rtbText.SelectionLength;
				if (selectionLen < 0) 
					selectionLen = 0;
				this.rtbText.SelectAll();
				this.rtbText.SelectionAlignment = m_TextAlign;
				this.rtbText.SelectionStart = selectionIdx;
				this.rtbText.SelectionLength = selectionLen;
				this.chkAlignCenter.Checked = false;
				this.chkAlignLeft.Checked = false;
			}
			rtbText.Focus();
		}

		/// <summary>
		/// Setting DialogResult on a form shown with ShowDialog closes it.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// m_strText is taken from the box only here, so text edits are kept only when OK is
		/// pressed.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			m_strText = this.rtbText.Text;
			m_popText.m_FontColor = this.m_FontColor;
			m_popText.m_BgColor = this.m_BgColor;
			m_popText.m_BorderColor = this.m_BorderColor;
			m_popText.m_strText = this.m_strText;
			m_popText.m_FontStyle = this.m_FontStyle;
			m_popText.m_FontSize = this.m_FontSize;
			m_popText.m_FontName = this.m_FontName;
			m_popText.m_TextAlign = this.m_TextAlign;

			this.DialogResult = DialogResult.OK;
		}
		
		/// <summary>
		/// The values are loaded only when the object is non-null and has non-empty text; otherwise
		/// only m_popText is stored and the constructor defaults stay.
		/// </summary>
		public void setTextForEdit(TextEdit poptext)
		{
			string strCallFunction = "TextEditDialog!setTextForEdit";
			try
			{
				m_popText = poptext;
				if (m_popText != null && m_popText.m_strText != "" && m_popText.m_strText != null)
				{
					// Setting Text selects the matching list item and fires the combo handler,
					// which rebuilds rtbText.Font. A name or size not in the list leaves the
					// selection unchanged.
					this.cboFontName.Text = m_popText.m_FontName;
					this.cboFontSize.Text = m_popText.m_FontSize.ToString();
					this.m_FontColor = m_popText.m_FontColor;
					this.m_BgColor = m_popText.m_BgColor;
					this.m_BorderColor = m_popText.m_BorderColor;
					this.m_strText = m_popText.m_strText;
					this.m_FontSize = m_popText.m_FontSize;
					this.m_FontName = m_popText.m_FontName;
					this.m_TextAlign = m_popText.m_TextAlign;
					// The text must be in the box before the alignment buttons are set below,
					// because their handlers apply alignment to the existing text.
					this.rtbText.Text = m_strText;
					
					// Clearing all three first ensures that checking the stored one raises
					// CheckedChanged, so its alignment is applied to the loaded text.
					this.chkAlignLeft.Checked = false;
					this.chkAlignCenter.Checked = false;
					this.chkAlignRight.Checked = false;

					if (m_TextAlign == HorizontalAlignment.Left)
					{
						this.chkAlignLeft.Checked = true;
					}
					else if (m_TextAlign == HorizontalAlignment.Center)
					{
						this.chkAlignCenter.Checked = true;
					}
					else if (m_TextAlign == HorizontalAlignment.Right)
					{
						this.chkAlignRight.Checked = true;
					}
				
					this.cboFontSize.Text = this.m_FontSize.ToString();
					this.cboFontName.Text = this.m_FontName;
					// m_FontStyle is not copied directly. Each check box that changes fires
					// changeFontStyle, which derives m_FontStyle from the boxes and rebuilds the
					// font.
					this.chkBold.Checked = false;
					this.chkItalic.Checked = false;
					this.chkUnderline.Checked = false;
					if ((m_popText.m_FontStyle & FontStyle.Bold) == FontStyle.Bold)
					{
						this.chkBold.Checked = true;
					}
					if ((m_popText.m_FontStyle & FontStyle.Italic) == FontStyle.Italic)
					{
						this.chkItalic.Checked = true;
					}
					if ((m_popText.m_FontStyle & FontStyle.Underline) == FontStyle.Underline)
					{
						this.chkUnderline.Checked = true;
					}
					this.rtbText.ForeColor = m_FontColor;
					this.rtbText.BackColor = m_BgColor;
					this.rtbText.SelectionLength = 0;

					drawBorder();
				}
			}
			catch (Exception excep)
			{
				// Exceptions are logged and not rethrown, so the dialog may open with only part of
				// the values loaded.
				m_poErrLog.logError(strCallFunction, excep);
			}
		}

		/// <summary>
		/// On OK the colour is stored, and Refresh repaints the button so its colour strip shows
		/// the new choice.
		/// </summary>
		private void btnFontColor_Click(object sender, System.EventArgs e)
		{
			ColorDialog cd = new ColorDialog();
			cd.AllowFullOpen = true;
			cd.AnyColor = true;
			cd.SolidColorOnly = false;
			if(cd.ShowDialog() == DialogResult.OK)
			{
				m_FontColor = cd.Color;
				btnFontColor.Refresh();
				this.rtbText.ForeColor = m_FontColor;
				rtbText.Focus();
			}
		}

		/// <summary>
		/// Draws a colour strip across the button. With the 22-pixel width: 22 - 2*3 = 16 pixels
		/// wide, 3 high, at y = 16.
		/// </summary>
		private void btnFontColor_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			int leftBuffer = 3;
			int top = 16;
			int height = 3;
			int width = btnFontColor.Size.Width - 2 * leftBuffer;

            SolidBrush brush = new SolidBrush(m_FontColor);
			e.Graphics.FillRectangle(brush, leftBuffer, top, width, height);
			brush.Dispose();
		}

		/// <summary>
		/// Same pattern as the font colour button, applied to the text box's background.
		/// </summary>
		private void btnBgColor_Click(object sender, System.EventArgs e)
		{
			ColorDialog cd = new ColorDialog();
			cd.AllowFullOpen = true;
			cd.AnyColor = true;
			cd.SolidColorOnly = false;
			if(cd.ShowDialog() == DialogResult.OK)
			{
				m_BgColor = cd.Color;
				btnBgColor.Refresh();
				this.rtbText.BackColor = m_BgColor;
				rtbText.Focus();
			}
		}

		/// <summary>
		/// The border colour is not applied to a control; it is redrawn on the form around the text
		/// box.
		/// </summary>
		private void btnBorderColor_Click(object sender, System.EventArgs e)
		{
			ColorDialog cd = new ColorDialog();
			cd.AllowFullOpen = true;
			cd.AnyColor = true;
			cd.SolidColorOnly = false;
			if(cd.ShowDialog() == DialogResult.OK)
			{
				m_BorderColor = cd.Color;
				btnBorderColor.Refresh();

				drawBorder();
			}
		}

		/// <summary>
		/// Drawing through CreateGraphics is not kept by the form, so TextEditDialog_Paint calls
		/// this again on every repaint. With rtbText at (16,64) and size 488x142, the rectangle is
		/// (15,63) to (504,206), one pixel outside the box on every side.
		/// </summary>
		private void drawBorder()
		{
			Graphics g = CreateGraphics();
            Pen pen = new Pen(m_BorderColor);
            pen.Width = 1;
            g.DrawRectangle(pen, rtbText.Left - pen.Width, rtbText.Top - pen.Width, rtbText.Width + pen.Width, rtbText.Height  + pen.Width);
            pen.Dispose();
            g.Dispose();
		}

		/// <summary>
		/// Same 16-by-3 strip as the font colour button, in the background colour.
		/// </summary>
		private void btnBgColor_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			int leftBuffer = 3;
			int top = 16;
			int height = 3;
			int width = btnFontColor.Size.Width - 2 * leftBuffer;

			SolidBrush brush = new SolidBrush(m_BgColor);
			e.Graphics.FillRectangle(brush, leftBuffer, top, width, height);
			brush.Dispose();
		}

		/// <summary>
		/// Outlines a square inset 4 pixels with a 2-pixel pen. On the 22-pixel button that is a
		/// 14x14 rectangle at (4,4).
		/// </summary>
		private void btnBorderColor_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			int bufferPixels = 4;
			int top = bufferPixels;
			int left = bufferPixels;
			int penWidth = 2;
			int height = btnBorderColor.Height - 2 * bufferPixels;
			int width = btnBorderColor.Width - 2 * bufferPixels;

            Pen drawPen = new Pen(m_BorderColor);
			drawPen.Width = penWidth;
			e.Graphics.DrawRectangle(drawPen, left, top, width, height);
			drawPen.Dispose();
		}
		#endregion

		/// <summary>
		/// Restores the border each time the form is painted.
		/// </summary>
		private void TextEditDialog_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			drawBorder();
		}

		private void TextEditDialog_Load(object sender, System.EventArgs e)
		{
			// Applied on Load, after the constructor, so the shared constant overrides the
			// designer's form colour.
			this.BackColor = m_poConstant.FormBackgroundColor;
		}

	}
}
