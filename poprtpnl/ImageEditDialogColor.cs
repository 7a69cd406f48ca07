/*
 * Shows a color adjustment dialog with before and after previews of an image supplied by the
 * caller, plus five sliders for red, green and blue balance, hue and saturation. The caller sets
 * imgOriginal before the form loads. Load makes imgBefore, a copy shrunk to fit the 140 pixel
 * panels, and shows a second copy in the after box. Each slider handler stores its value in a
 * public field and calls changeEffect, which rebuilds the after preview from imgBefore. OK runs
 * the same steps on imgOriginal itself, changing the caller's image in place, and the dialog
 * result reports OK or Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using LEAD.Drawing.Imaging.ImageProcessing;
using poUtils;

namespace poprtpnl
{
	/// <summary>
	/// Summary description for ImageEditDialogColor.
	/// </summary>
	public class ImageEditDialogColor : System.Windows.Forms.Form
	{
		#region Class Constructor, Destructor, Finalizer

		public ImageEditDialogColor()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) 
		{
			if( disposing) 
			{
				// Both previews are created only in Load; the after box keeps its preview also on OK.
				if (imgBefore != null) imgBefore.Dispose();
				// The box's image is disposed rather than imgAfter, because after OK imgAfter
				// refers to the caller's imgOriginal.
				if (leadAfter.LEADImage != null) leadAfter.LEADImage.Dispose();
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Public Property and Method

		/// <summary>
		/// Set by the caller before the form loads; a successful OK modifies this image in place.
		/// </summary>
		public LEAD.Drawing.Image imgOriginal;	
		/// <summary>
		/// Preview-size copy made in Load and never adjusted afterwards, so every preview is
		/// rebuilt from it.
		/// </summary>
		private LEAD.Drawing.Image imgBefore;	
		/// <summary>
		/// Holds a preview copy while the sliders move; after OK it is the same reference as
		/// imgOriginal.
		/// </summary>
		public LEAD.Drawing.Image imgAfter;	
		/// <summary>
		/// Supplies the form background color used in Load.
		/// </summary>
		private poUtils.poConstants m_poConstant = new poConstants();
		/// <summary>
		/// Records exceptions caught in changeEffect.
		/// </summary>
		private poUtils.poErrLog m_poErrLog = new poErrLog();
		/// <summary>
		/// One shared processor used by Load for resizing and by changeEffect for every color pass.
		/// </summary>
		private LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing imageProcessing = new LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing();
		#endregion


		#region Class Private Variables, Properties and Methods
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ImageEditDialogColor));
			this.leadBefore = new LEAD.Windows.Forms.PictureBox();
			this.leadAfter = new LEAD.Windows.Forms.PictureBox();
			this.pnlBefore = new System.Windows.Forms.Panel();
			this.pnlAfter = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.gbxPreview = new System.Windows.Forms.GroupBox();
			this.gbxColorBalance = new System.Windows.Forms.GroupBox();
			this.lblChange3 = new System.Windows.Forms.Label();
			this.txtBlue = new System.Windows.Forms.TextBox();
			this.tbrBlue = new System.Windows.Forms.TrackBar();
			this.lblChange2 = new System.Windows.Forms.Label();
			this.txtGreen = new System.Windows.Forms.TextBox();
			this.tbrGreen = new System.Windows.Forms.TrackBar();
			this.lblChange1 = new System.Windows.Forms.Label();
			this.txtRed = new System.Windows.Forms.TextBox();
			this.tbrRed = new System.Windows.Forms.TrackBar();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabColor = new System.Windows.Forms.TabPage();
			this.tabHue = new System.Windows.Forms.TabPage();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.txtSaturation = new System.Windows.Forms.TextBox();
			this.tbrSaturation = new System.Windows.Forms.TrackBar();
			this.label5 = new System.Windows.Forms.Label();
			this.txtHue = new System.Windows.Forms.TextBox();
			this.tbrHue = new System.Windows.Forms.TrackBar();
			this.btnOK = new poUtils.poButton();
			this.btnCancel = new poUtils.poButton();
			this.pnlBefore.SuspendLayout();
			this.pnlAfter.SuspendLayout();
			this.gbxPreview.SuspendLayout();
			this.gbxColorBalance.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tbrBlue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbrGreen)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbrRed)).BeginInit();
			this.tabControl1.SuspendLayout();
			this.tabColor.SuspendLayout();
			this.tabHue.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tbrSaturation)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbrHue)).BeginInit();
			this.SuspendLayout();
			// 
			// leadBefore
			// 
			this.leadBefore.AutoRepaint = true;
			this.leadBefore.AutoResetRectangles = true;
			this.leadBefore.AutoResetScrollPosition = true;
			this.leadBefore.AutoResetZoom = true;
			this.leadBefore.AutoScroll = true;
			this.leadBefore.BackErase = true;
			this.leadBefore.BorderBottom = 0;
			this.leadBefore.BorderLeft = 0;
			this.leadBefore.BorderRight = 0;
			this.leadBefore.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.leadBefore.BorderTop = 0;
			this.leadBefore.DoubleBuffer = true;
			this.leadBefore.LEADImage = null;
			this.leadBefore.LeftButtonInteractiveMode = LEAD.Windows.Forms.PictureBox.InteractiveMode.None;
			this.leadBefore.Location = new System.Drawing.Point(27, 28);
			this.leadBefore.Name = "leadBefore";
			this.leadBefore.PanCursor = System.Windows.Forms.Cursors.Hand;
			this.leadBefore.RightButtonInteractiveMode = LEAD.Windows.Forms.PictureBox.InteractiveMode.ZoomOut;
			this.leadBefore.Size = new System.Drawing.Size(73, 90);
			this.leadBefore.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.Normal;
			this.leadBefore.SourceRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
			this.leadBefore.SystemImage = null;
			this.leadBefore.TabIndex = 2;
			this.leadBefore.Zoom = 1;
			// 
			// leadAfter
			// 
			this.leadAfter.AutoRepaint = true;
			this.leadAfter.AutoResetRectangles = true;
			this.leadAfter.AutoResetScrollPosition = true;
			this.leadAfter.AutoResetZoom = true;
			this.leadAfter.AutoScroll = true;
			this.leadAfter.BackErase = true;
			this.leadAfter.BorderBottom = 0;
			this.leadAfter.BorderLeft = 0;
			this.leadAfter.BorderRight = 0;
			this.leadAfter.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.leadAfter.BorderTop = 0;
			this.leadAfter.DoubleBuffer = true;
			this.leadAfter.LEADImage = null;
			this.leadAfter.LeftButtonInteractiveMode = LEAD.Windows.Forms.PictureBox.InteractiveMode.None;
			this.leadAfter.Location = new System.Drawing.Point(20, 21);
			this.leadAfter.Name = "leadAfter";
			this.leadAfter.PanCursor = System.Windows.Forms.Cursors.Hand;
			this.leadAfter.RightButtonInteractiveMode = LEAD.Windows.Forms.PictureBox.InteractiveMode.ZoomOut;
			this.leadAfter.Size = new System.Drawing.Size(87, 76);
			this.leadAfter.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.Normal;
			this.leadAfter.SourceRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
			this.leadAfter.SystemImage = null;
			this.leadAfter.TabIndex = 3;
			this.leadAfter.Zoom = 1;
			// 
			// pnlBefore
			// 
			this.pnlBefore.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlBefore.BackgroundImage")));
			this.pnlBefore.Controls.Add(this.leadBefore);
			this.pnlBefore.Location = new System.Drawing.Point(10, 21);
			this.pnlBefore.Name = "pnlBefore";
			this.pnlBefore.Size = new System.Drawing.Size(140, 140);
			this.pnlBefore.TabIndex = 9;
			// 
			// pnlAfter
			// 
			this.pnlAfter.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlAfter.BackgroundImage")));
			this.pnlAfter.Controls.Add(this.leadAfter);
			this.pnlAfter.Location = new System.Drawing.Point(158, 21);
			this.pnlAfter.Name = "pnlAfter";
			this.pnlAfter.Size = new System.Drawing.Size(140, 140);
			this.pnlAfter.TabIndex = 10;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(20, 166);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 21);
			this.label1.TabIndex = 12;
			this.label1.Text = "Before";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(167, 166);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(120, 21);
			this.label2.TabIndex = 13;
			this.label2.Text = "After";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// gbxPreview
			// 
			this.gbxPreview.Controls.Add(this.label2);
			this.gbxPreview.Controls.Add(this.label1);
			this.gbxPreview.Controls.Add(this.pnlAfter);
			this.gbxPreview.Controls.Add(this.pnlBefore);
			this.gbxPreview.Location = new System.Drawing.Point(13, 7);
			this.gbxPreview.Name = "gbxPreview";
			this.gbxPreview.Size = new System.Drawing.Size(307, 194);
			this.gbxPreview.TabIndex = 14;
			this.gbxPreview.TabStop = false;
			this.gbxPreview.Text = "Preview";
			// 
			// gbxColorBalance
			// 
			this.gbxColorBalance.Controls.Add(this.lblChange3);
			this.gbxColorBalance.Controls.Add(this.txtBlue);
			this.gbxColorBalance.Controls.Add(this.tbrBlue);
			this.gbxColorBalance.Controls.Add(this.lblChange2);
			this.gbxColorBalance.Controls.Add(this.txtGreen);
			this.gbxColorBalance.Controls.Add(this.tbrGreen);
			this.gbxColorBalance.Controls.Add(this.lblChange1);
			this.gbxColorBalance.Controls.Add(this.txtRed);
			this.gbxColorBalance.Controls.Add(this.tbrRed);
			this.gbxColorBalance.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbxColorBalance.Location = new System.Drawing.Point(0, 0);
			this.gbxColorBalance.Name = "gbxColorBalance";
			this.gbxColorBalance.Size = new System.Drawing.Size(304, 134);
			this.gbxColorBalance.TabIndex = 17;
			this.gbxColorBalance.TabStop = false;
			// 
			// lblChange3
			// 
			this.lblChange3.Location = new System.Drawing.Point(16, 88);
			this.lblChange3.Name = "lblChange3";
			this.lblChange3.Size = new System.Drawing.Size(49, 21);
			this.lblChange3.TabIndex = 14;
			this.lblChange3.Text = "Blue";
			// 
			// txtBlue
			// 
			this.txtBlue.Enabled = false;
			this.txtBlue.Location = new System.Drawing.Point(256, 80);
			this.txtBlue.Name = "txtBlue";
			this.txtBlue.Size = new System.Drawing.Size(32, 20);
			this.txtBlue.TabIndex = 13;
			this.txtBlue.Text = "";
			// 
			// tbrBlue
			// 
			this.tbrBlue.AutoSize = false;
			this.tbrBlue.Location = new System.Drawing.Point(72, 88);
			this.tbrBlue.Maximum = 100;
			this.tbrBlue.Minimum = -100;
			this.tbrBlue.Name = "tbrBlue";
			this.tbrBlue.Size = new System.Drawing.Size(176, 24);
			this.tbrBlue.TabIndex = 12;
			this.tbrBlue.TickFrequency = 50;
			this.tbrBlue.ValueChanged += new System.EventHandler(this.tbrBlue_ValueChanged);
			// 
			// lblChange2
			// 
			this.lblChange2.Location = new System.Drawing.Point(16, 56);
			this.lblChange2.Name = "lblChange2";
			this.lblChange2.Size = new System.Drawing.Size(49, 20);
			this.lblChange2.TabIndex = 11;
			this.lblChange2.Text = "Green";
			// 
			// txtGreen
			// 
			this.txtGreen.Enabled = false;
			this.txtGreen.Location = new System.Drawing.Point(256, 56);
			this.txtGreen.Name = "txtGreen";
			this.txtGreen.Size = new System.Drawing.Size(32, 20);
			this.txtGreen.TabIndex = 10;
			this.txtGreen.Text = "";
			// 
			// tbrGreen
			// 
			this.tbrGreen.AutoSize = false;
			this.tbrGreen.Location = new System.Drawing.Point(72, 56);
			this.tbrGreen.Maximum = 100;
			this.tbrGreen.Minimum = -100;
			this.tbrGreen.Name = "tbrGreen";
			this.tbrGreen.Size = new System.Drawing.Size(176, 24);
			this.tbrGreen.TabIndex = 9;
			this.tbrGreen.TickFrequency = 50;
			this.tbrGreen.ValueChanged += new System.EventHandler(this.tbrGreen_ValueChanged);
			// 
			// lblChange1
			// 
			this.lblChange1.Location = new System.Drawing.Point(16, 24);
			this.lblChange1.Name = "lblChange1";
			this.lblChange1.Size = new System.Drawing.Size(48, 21);
			this.lblChange1.TabIndex = 8;
			this.lblChange1.Text = "Red";
			// 
			// txtRed
			// 
			this.txtRed.Enabled = false;
			this.txtRed.Location = new System.Drawing.Point(256, 24);
			this.txtRed.Name = "txtRed";
			this.txtRed.Size = new System.Drawing.Size(32, 20);
			this.txtRed.TabIndex = 7;
			this.txtRed.Text = "";
			// 
			// tbrRed
			// 
			this.tbrRed.AutoSize = false;
			this.tbrRed.Location = new System.Drawing.Point(72, 24);
			this.tbrRed.Maximum = 100;
			this.tbrRed.Minimum = -100;
			this.tbrRed.Name = "tbrRed";
			this.tbrRed.Size = new System.Drawing.Size(176, 24);
			this.tbrRed.TabIndex = 6;
			this.tbrRed.TickFrequency = 50;
			this.tbrRed.ValueChanged += new System.EventHandler(this.tbrRed_ValueChanged);
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabColor);
			this.tabControl1.Controls.Add(this.tabHue);
			this.tabControl1.Location = new System.Drawing.Point(8, 216);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(312, 160);
			this.tabControl1.TabIndex = 18;
			// 
			// tabColor
			// 
			this.tabColor.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.gbxColorBalance});
			this.tabColor.Location = new System.Drawing.Point(4, 22);
			this.tabColor.Name = "tabColor";
			this.tabColor.Size = new System.Drawing.Size(304, 134);
			this.tabColor.TabIndex = 0;
			this.tabColor.Text = "Color Balance";
			// 
			// tabHue
			// 
			this.tabHue.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.groupBox1});
			this.tabHue.Location = new System.Drawing.Point(4, 22);
			this.tabHue.Name = "tabHue";
			this.tabHue.Size = new System.Drawing.Size(304, 134);
			this.tabHue.TabIndex = 1;
			this.tabHue.Text = "Hue/Saturation";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.label4,
																					this.txtSaturation,
																					this.tbrSaturation,
																					this.label5,
																					this.txtHue,
																					this.tbrHue});
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(304, 134);
			this.groupBox1.TabIndex = 18;
			this.groupBox1.TabStop = false;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(16, 72);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(56, 20);
			this.label4.TabIndex = 11;
			this.label4.Text = "Saturation";
			// 
			// txtSaturation
			// 
			this.txtSaturation.Enabled = false;
			this.txtSaturation.Location = new System.Drawing.Point(256, 72);
			this.txtSaturation.Name = "txtSaturation";
			this.txtSaturation.Size = new System.Drawing.Size(26, 20);
			this.txtSaturation.TabIndex = 10;
			this.txtSaturation.Text = "";
			// 
			// tbrSaturation
			// 
			this.tbrSaturation.AutoSize = false;
			this.tbrSaturation.Location = new System.Drawing.Point(72, 72);
			this.tbrSaturation.Maximum = 100;
			this.tbrSaturation.Minimum = -100;
			this.tbrSaturation.Name = "tbrSaturation";
			this.tbrSaturation.Size = new System.Drawing.Size(176, 24);
			this.tbrSaturation.TabIndex = 9;
			this.tbrSaturation.TickFrequency = 50;
			this.tbrSaturation.ValueChanged += new System.EventHandler(this.tbrSaturation_ValueChanged);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(16, 40);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(56, 21);
			this.label5.TabIndex = 8;
			this.label5.Text = "Hue";
			// 
			// txtHue
			// 
			this.txtHue.Enabled = false;
			this.txtHue.Location = new System.Drawing.Point(256, 40);
			this.txtHue.Name = "txtHue";
			this.txtHue.Size = new System.Drawing.Size(26, 20);
			this.txtHue.TabIndex = 7;
			this.txtHue.Text = "";
			// 
			// tbrHue
			// 
			this.tbrHue.AutoSize = false;
			this.tbrHue.Location = new System.Drawing.Point(72, 40);
			this.tbrHue.Maximum = 180;
			this.tbrHue.Minimum = -180;
			this.tbrHue.Name = "tbrHue";
			this.tbrHue.Size = new System.Drawing.Size(176, 24);
			this.tbrHue.TabIndex = 6;
			this.tbrHue.TickFrequency = 90;
			this.tbrHue.ValueChanged += new System.EventHandler(this.tbrHue_ValueChanged);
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
			this.btnOK.DefaultHighlight = false;
			this.btnOK.Disabled = false;
			this.btnOK.Location = new System.Drawing.Point(144, 384);
			this.btnOK.Name = "btnOK";
			this.btnOK.Pushed = false;
			this.btnOK.Size = new System.Drawing.Size(76, 33);
			this.btnOK.TabIndex = 20;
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
			this.btnCancel.Location = new System.Drawing.Point(224, 384);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Pushed = false;
			this.btnCancel.Size = new System.Drawing.Size(76, 33);
			this.btnCancel.TabIndex = 22;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// ImageEditDialogColor
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(330, 430);
			this.ControlBox = false;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.gbxPreview);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "ImageEditDialogColor";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Adjust Color";
			this.Load += new System.EventHandler(this.ImageEditDialogColor_Load);
			this.pnlBefore.ResumeLayout(false);
			this.pnlAfter.ResumeLayout(false);
			this.gbxPreview.ResumeLayout(false);
			this.gbxColorBalance.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.tbrBlue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbrGreen)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbrRed)).EndInit();
			this.tabControl1.ResumeLayout(false);
			this.tabColor.ResumeLayout(false);
			this.tabHue.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.tbrSaturation)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbrHue)).EndInit();
			this.ResumeLayout(false);

		}
		private void ImageEditDialogColor_Load(object sender, System.EventArgs e)
		{
			this.BackColor = m_poConstant.FormBackgroundColor;

			// imgOriginal must be set before the form loads. It is cloned so the preview can be
			// shrunk without touching it.
			this.imgBefore = (LEAD.Drawing.Image)this.imgOriginal.Clone();
			Size sizeMax;
			// Only the longer side is given as 140. The other side is passed as 0.
			if (this.imgBefore.Width > this.imgBefore.Height)
				sizeMax = new Size(m_MaxImageSize, 0);
			else
				sizeMax = new Size(0, m_MaxImageSize);

			LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.ResizeConstants resizeConstants = 0;
			imageProcessing.Size(this.imgBefore, sizeMax, resizeConstants);

			// The after box starts as an unadjusted copy, so both previews match until a slider
			// moves.
			this.imgAfter = (LEAD.Drawing.Image)this.imgBefore.Clone();

			this.leadBefore.LEADImage = this.imgBefore;
			// The box is set to the 140 square before switching to Fit, so ImageRectangle is
			// computed against that square. It is then shrunk to the image and centred in the 140
			// by 140 panel.
			this.leadBefore.Height=m_MaxImageSize;
			this.leadBefore.Width=m_MaxImageSize;
			this.leadBefore.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.Fit;
			this.leadBefore.Height = this.leadBefore.ImageRectangle.Height;
			this.leadBefore.Width = this.leadBefore.ImageRectangle.Width;
			this.leadBefore.Top = (this.pnlBefore.Height-this.leadBefore.Height)/2;
			this.leadBefore.Left = (this.pnlBefore.Width-this.leadBefore.Width)/2;

			this.leadAfter.Height=m_MaxImageSize;
			this.leadAfter.Width=m_MaxImageSize;
			this.leadAfter.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.Fit;
			this.leadAfter.LEADImage = this.imgAfter;
			this.leadAfter.Height = this.leadAfter.ImageRectangle.Height;
			this.leadAfter.Width = this.leadAfter.ImageRectangle.Width;
			// Centring uses pnlBefore's size, which gives the same result because both panels are
			// 140 by 140.
			this.leadAfter.Top = (this.pnlBefore.Height-this.leadAfter.Height)/2;
			this.leadAfter.Left = (this.pnlBefore.Width-this.leadAfter.Width)/2;
		}

		/// <summary>
		/// The five slider values, written by the handlers and read by changeEffect. The track bar
		/// limits keep red, green, blue and saturation in -100..100 and hue in -180..180.
		/// </summary>
		public int m_intRed = 0;
		public int m_intGreen = 0;
		public int m_intBlue = 0;
		public int m_intHue = 0;
		public int m_intSaturation = 0;
		/// <summary>
		/// This matches the 140 by 140 preview panels.
		/// </summary>
		private const int m_MaxImageSize = 140;

		/// <summary>
		/// With false, rebuilds the after preview from a fresh copy of imgBefore. With true,
		/// applies the same settings to imgOriginal and leaves the after box showing the last
		/// preview.
		/// </summary>
		private void changeEffect(bool bUpdateOriginal)
		{
			string strMethodName = "ImageEditDialogColor!changeEffect";
			try 
			{
				// On OK the preview stays shown in the after box until Dispose.
				if(this.imgAfter != null && !bUpdateOriginal)
					this.imgAfter.Dispose();
				if (!bUpdateOriginal)
				{
					// Each preview starts from a fresh copy of imgBefore, so all five slider
					// values are reapplied from scratch and earlier changes never accumulate.
					this.imgAfter = (LEAD.Drawing.Image)this.imgBefore.Clone();
					this.leadAfter.LEADImage = this.imgAfter;
					// Restoring the 140 square before the passes lets the ImageRectangle read at
					// the end be computed for the new image, as in Load.
					this.leadAfter.Height=m_MaxImageSize;
					this.leadAfter.Width=m_MaxImageSize;
				}
				else
				{
					// On confirm the effects are applied in place to imgOriginal itself, so
					// imgAfter ends up pointing at the caller's image rather than at a copy.
					this.imgAfter = this.imgOriginal;
				}
			
				//balance color

				int irl, igl, ibl;

				// Halving maps each -100..100 slider to -50..50, so 100 gives 50; integer division
				// truncates toward zero, so -3 gives -1.
				int ir = this.m_intRed/2;
				int ig = this.m_intGreen/2;
				int ib = this.m_intBlue/2;

				LEAD.Drawing.Imaging.ImageProcessing.ColorFactor colorFactorRed = new LEAD.Drawing.Imaging.ImageProcessing.ColorFactor();
				LEAD.Drawing.Imaging.ImageProcessing.ColorFactor colorFactorGreen = new LEAD.Drawing.Imaging.ImageProcessing.ColorFactor();
				LEAD.Drawing.Imaging.ImageProcessing.ColorFactor colorFactorBlue = new LEAD.Drawing.Imaging.ImageProcessing.ColorFactor();

				// Worked example: red 100, green 0, blue 0 gives ir 50 and ig 0, so ibl is 50, irl
				// is -25 and igl is -25.
				ibl = ir-ig/2-ib/2;
				// Each level is one halved slider minus half of each of the other two. Raising one
				// slider therefore pushes the other two levels down, and only negative levels
				// survive the clamp.
				irl = -ir/2+ig-ib/2;
				igl = -ir/2-ig/2+ib;

				// Each level is kept in -100..0. Example levels turn into 100, 0, 0 for
				// colorFactorRed and 12, 75, 12 for colorFactorGreen, because -(-25/2) truncates
				// to 12.
				if (ibl >= 0) ibl = 0; else if (ibl < -100) ibl = -100;
				if (irl >= 0) irl = 0; else if (irl < -100) irl = -100;
				if (igl >= 0) igl = 0; else if (igl < -100) igl = -100;

				// Each factor keeps its diagonal in 0..100 and its other two entries in 0..50.
				colorFactorRed.Red		= 100 + ibl; 
				// Each factor's three entries sum to 100 for an even level and to 99 for an odd
				// one: -25 gives 75, 12 and 12.
				colorFactorRed.Green	= -(ibl/2);
				colorFactorRed.Blue		= -(ibl/2);

				colorFactorGreen.Red	= -(irl/2);
				colorFactorGreen.Green	= 100 + irl;
				colorFactorGreen.Blue	= -(irl/2);

				colorFactorBlue.Red		= -(igl/2);
				colorFactorBlue.Green	= -(igl/2);
				colorFactorBlue.Blue	= 100 + igl;

				this.imageProcessing.BalanceColors(this.imgAfter, colorFactorRed, colorFactorGreen, colorFactorBlue);

				// A zero hue or saturation skips that pass entirely.
				if (this.m_intHue != 0) 
					this.imageProcessing.Hue(this.imgAfter, this.m_intHue);

				// Saturation is multiplied by 10, so a slider value of 50 passes 500; hue is
				// passed unscaled.
				if (this.m_intSaturation != 0)
					this.imageProcessing.Saturation(this.imgAfter, this.m_intSaturation * 10);

				// Shrinks the after box to the fitted image and centres it in its panel.
				this.leadAfter.Height = this.leadAfter.ImageRectangle.Height;
				this.leadAfter.Width = this.leadAfter.ImageRectangle.Width;
				this.leadAfter.Top = (this.pnlAfter.Height-this.leadAfter.Height)/2;
				this.leadAfter.Left = (this.pnlAfter.Width-this.leadAfter.Width)/2;

			}
			catch (Exception e)
			{
				// A failed preview leaves the dialog open. A failure on OK sets Cancel, which
				// btnOK_Click checks before choosing OK.
				System.Windows.Forms.MessageBox.Show("Failed to perform the required process. " + e.Message.ToString());
				m_poErrLog.logError(strMethodName, e);
				if (bUpdateOriginal) this.DialogResult = DialogResult.Cancel;
			}
		}
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// imgOriginal is changed only by changeEffect(true), so cancelling leaves the caller's
			// image as it was.
			this.DialogResult = DialogResult.Cancel;		
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The cursor is saved so it can be restored even when processing fails, since
			// changeEffect catches its own exceptions.
			Cursor orgCursor = this.Cursor;
			// The wait cursor covers processing of the full-size image.
			this.Cursor = Cursors.WaitCursor;
			this.changeEffect(true);
			// changeEffect sets Cancel when processing the full-size image fails.
			if (this.DialogResult != DialogResult.Cancel) this.DialogResult = DialogResult.OK;
			this.Cursor = orgCursor;
		}

		private void tbrRed_ValueChanged(object sender, System.EventArgs e)
		{
			// The disabled text box only displays the value; the user cannot edit it.
			this.txtRed.Text = this.tbrRed.Value.ToString();
			// The value is read back from the text box, and changeEffect reads these fields.
			this.m_intRed = int.Parse(this.txtRed.Text);			
			this.changeEffect(false);
		}

		private void tbrGreen_ValueChanged(object sender, System.EventArgs e)
		{
			this.txtGreen.Text = this.tbrGreen.Value.ToString();
			// Same steps as the red handler; every slider reruns the full pipeline with all five
			// values.
			this.m_intGreen = int.Parse(this.txtGreen.Text);			
			this.changeEffect(false);	
		}

		private void tbrBlue_ValueChanged(object sender, System.EventArgs e)
		{
			this.txtBlue.Text = this.tbrBlue.Value.ToString();
			this.m_intBlue = int.Parse(this.txtBlue.Text);			
			this.changeEffect(false);
		}

		private void tbrHue_ValueChanged(object sender, System.EventArgs e)
		{
			this.txtHue.Text = this.tbrHue.Value.ToString();
			// Hue keeps its -180..180 range here; changeEffect passes it to the hue pass without
			// scaling.
			this.m_intHue = int.Parse(this.txtHue.Text);			
			this.changeEffect(false);	
		}

		private void tbrSaturation_ValueChanged(object sender, System.EventArgs e)
		{
			this.txtSaturation.Text = this.tbrSaturation.Value.ToString();
			// Saturation is stored in -100..100 and scaled by 10 only inside changeEffect.
			this.m_intSaturation = int.Parse(this.txtSaturation.Text);			
			this.changeEffect(false);	
		}
		#endregion

		/// <summary>
		/// Both picture boxes sit inside the 140 by 140 panels and are resized and centred in Load
		/// and changeEffect.
		/// </summary>
		private LEAD.Windows.Forms.PictureBox leadBefore;
		private LEAD.Windows.Forms.PictureBox leadAfter;
		private System.Windows.Forms.Panel pnlBefore;
		private System.Windows.Forms.Panel pnlAfter;
		private System.Windows.Forms.GroupBox gbxPreview;
		private GroupBox gbxColorBalance;
		private Label lblChange3;
		private TextBox txtBlue;
		private TrackBar tbrBlue;
		private Label lblChange2;
		private TextBox txtGreen;
		private TrackBar tbrGreen;
		private Label lblChange1;
		private TextBox txtRed;
		private TrackBar tbrRed;
		private TabControl tabControl1;
		private TabPage tabColor;
		private TabPage tabHue;
		private GroupBox groupBox1;
		private Label label4;
		private TextBox txtSaturation;
		private TrackBar tbrSaturation;
		private Label label5;
		private TextBox txtHue;
		private TrackBar tbrHue;
		private poButton btnOK;
		private poButton btnCancel;
		/// <summary>
		/// Dispose checks this for null before disposing it.
		/// </summary>
		private System.ComponentModel.Container components = null;
	}
}
