/*
 * A dialog that previews rotating an image and, on OK, applies the same rotation to the image the
 * caller supplied. The caller sets imgOriginal before showing the dialog. Load clones it, scales
 * the clone to fit a 140-pixel panel, and clones that again for the "after" preview. The slider,
 * the preset radio buttons, the resize check box and the colour button each store their setting in
 * a public field and call changeEffect(false), which rebuilds the preview. OK calls
 * changeEffect(true), which passes imgOriginal itself to Rotate with the same angle, flags and
 * colour.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using poUtils;
using poFrames;

using LEAD.Drawing;
using LEAD.Drawing.Imaging;
using LEAD.Windows.Forms;
using LEAD.Drawing.Imaging.ImageProcessing;

using Image = LEAD.Drawing.Image;

namespace poprtpnl
{
	/// <summary>
	/// Summary description for ImageEditDialogRotate.
	/// </summary>
	public class ImageEditDialogRotate : Form
	{
		/// <summary>
		/// Must be assigned before the form loads, because Load clones it straight away. On OK,
		/// this full-size object is the one handed to Rotate, and imgAfter then refers to it as
		/// well.
		/// </summary>
		public Image imgOriginal;

		/// <summary>
		/// Matches the 140x140 size of pnlBefore and pnlAfter, so the longer side of a preview
		/// fills its panel.
		/// </summary>
		const int m_MaxImageSize = 140;

		private poConstants m_poConstant = new poConstants();
		private poErrLog m_poErrLog = new poErrLog();

		private Image imgBefore;		// Default Image
		public Image imgAfter;		// Instance Image
		private LEAD.Windows.Forms.PictureBox leadBefore;
		private LEAD.Windows.Forms.PictureBox leadAfter;
		private System.Windows.Forms.Panel pnlBefore;
		private System.Windows.Forms.Panel pnlAfter;

		private LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing imageProcessing = new LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing();
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox gbxPreview;
		private poButton btnOK;
		private poButton btnCancel;
		private System.Windows.Forms.GroupBox gbxRotate;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox chkRotateResize;
		private System.Windows.Forms.Button btnRotateColor;
		private System.Windows.Forms.TrackBar tbrRotate;

		/// <summary>
		/// These three settings are read by every changeEffect call. They stay public so the caller
		/// can read the chosen values after the dialog closes; at start they are white fill, no
		/// resize and 0 degrees.
		/// </summary>
		public Color m_RotateColor = Color.White; // Rotation Color
		public bool m_bRotateResize = false;	// Resize after rotation?
		public int m_intRotateAngle = 0;		// Rotation Angle

		private System.Windows.Forms.RadioButton rdoAngle0;
		private System.Windows.Forms.RadioButton rdoAngle180;
		private System.Windows.Forms.RadioButton rdoAngle90;
		private System.Windows.Forms.RadioButton rdoAngle270;
		private System.Windows.Forms.RadioButton rdoAngle45;
		private System.Windows.Forms.Label lblAngle;
		private System.Windows.Forms.RadioButton rdoAngle135;
		private System.Windows.Forms.RadioButton rdoAngle225;
		private System.Windows.Forms.RadioButton rdoAngle315;
		private System.Windows.Forms.Panel pnlRotateControl;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Only builds the controls; no image work happens until Load, so imgOriginal can still be
		/// set after construction.
		/// </summary>
		public ImageEditDialogRotate()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Both previews are created in Load; the after box keeps its preview also on OK.
				if (imgBefore != null) imgBefore.Dispose();
				if (leadAfter.LEADImage != null) leadAfter.LEADImage.Dispose();
				if (components != null)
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
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ImageEditDialogRotate));
			this.leadBefore = new LEAD.Windows.Forms.PictureBox();
			this.leadAfter = new LEAD.Windows.Forms.PictureBox();
			this.pnlBefore = new System.Windows.Forms.Panel();
			this.pnlAfter = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.gbxPreview = new System.Windows.Forms.GroupBox();
			this.btnOK = new poUtils.poButton();
			this.btnCancel = new poUtils.poButton();
			this.gbxRotate = new System.Windows.Forms.GroupBox();
			this.pnlRotateControl = new System.Windows.Forms.Panel();
			this.lblAngle = new System.Windows.Forms.Label();
			this.rdoAngle315 = new System.Windows.Forms.RadioButton();
			this.rdoAngle225 = new System.Windows.Forms.RadioButton();
			this.rdoAngle135 = new System.Windows.Forms.RadioButton();
			this.rdoAngle45 = new System.Windows.Forms.RadioButton();
			this.rdoAngle270 = new System.Windows.Forms.RadioButton();
			this.rdoAngle90 = new System.Windows.Forms.RadioButton();
			this.rdoAngle180 = new System.Windows.Forms.RadioButton();
			this.rdoAngle0 = new System.Windows.Forms.RadioButton();
			this.label3 = new System.Windows.Forms.Label();
			this.chkRotateResize = new System.Windows.Forms.CheckBox();
			this.btnRotateColor = new System.Windows.Forms.Button();
			this.tbrRotate = new System.Windows.Forms.TrackBar();
			this.pnlBefore.SuspendLayout();
			this.pnlAfter.SuspendLayout();
			this.gbxPreview.SuspendLayout();
			this.gbxRotate.SuspendLayout();
			this.pnlRotateControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tbrRotate)).BeginInit();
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
			this.leadBefore.RightButtonInteractiveMode = LEAD.Windows.Forms.PictureBox.InteractiveMode.Pan;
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
			this.leadAfter.RightButtonInteractiveMode = LEAD.Windows.Forms.PictureBox.InteractiveMode.Pan;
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
			this.gbxPreview.Location = new System.Drawing.Point(16, 7);
			this.gbxPreview.Name = "gbxPreview";
			this.gbxPreview.Size = new System.Drawing.Size(307, 194);
			this.gbxPreview.TabIndex = 14;
			this.gbxPreview.TabStop = false;
			this.gbxPreview.Text = "Preview";
			// 
			// btnOK
			// 
			this.btnOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnOK.BackgroundImage")));
			this.btnOK.ButtonImage = null;
			this.btnOK.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
			this.btnOK.ButtonText = "OK";
			this.btnOK.ButtonType = poUtils.enmButtonType.Text;
			this.btnOK.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnOK.DefaultHighlight = false;
			this.btnOK.Disabled = false;
			this.btnOK.Location = new System.Drawing.Point(144, 400);
			this.btnOK.Name = "btnOK";
			this.btnOK.Pushed = false;
			this.btnOK.Size = new System.Drawing.Size(76, 33);
			this.btnOK.TabIndex = 16;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnCancel.BackgroundImage")));
			this.btnCancel.ButtonImage = null;
			this.btnCancel.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
			this.btnCancel.ButtonText = "Cancel";
			this.btnCancel.ButtonType = poUtils.enmButtonType.Text;
			this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnCancel.DefaultHighlight = false;
			this.btnCancel.Disabled = false;
			this.btnCancel.Location = new System.Drawing.Point(232, 400);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Pushed = false;
			this.btnCancel.Size = new System.Drawing.Size(76, 33);
			this.btnCancel.TabIndex = 15;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// gbxRotate
			// 
			this.gbxRotate.Controls.Add(this.pnlRotateControl);
			this.gbxRotate.Controls.Add(this.label3);
			this.gbxRotate.Controls.Add(this.chkRotateResize);
			this.gbxRotate.Controls.Add(this.btnRotateColor);
			this.gbxRotate.Controls.Add(this.tbrRotate);
			this.gbxRotate.Location = new System.Drawing.Point(16, 208);
			this.gbxRotate.Name = "gbxRotate";
			this.gbxRotate.Size = new System.Drawing.Size(307, 184);
			this.gbxRotate.TabIndex = 17;
			this.gbxRotate.TabStop = false;
			this.gbxRotate.Text = "Rotation";
			// 
			// pnlRotateControl
			// 
			this.pnlRotateControl.Controls.Add(this.lblAngle);
			this.pnlRotateControl.Controls.Add(this.rdoAngle315);
			this.pnlRotateControl.Controls.Add(this.rdoAngle225);
			this.pnlRotateControl.Controls.Add(this.rdoAngle135);
			this.pnlRotateControl.Controls.Add(this.rdoAngle45);
			this.pnlRotateControl.Controls.Add(this.rdoAngle270);
			this.pnlRotateControl.Controls.Add(this.rdoAngle90);
			this.pnlRotateControl.Controls.Add(this.rdoAngle180);
			this.pnlRotateControl.Controls.Add(this.rdoAngle0);
			this.pnlRotateControl.Location = new System.Drawing.Point(113, 16);
			this.pnlRotateControl.Name = "pnlRotateControl";
			this.pnlRotateControl.Size = new System.Drawing.Size(80, 80);
			this.pnlRotateControl.TabIndex = 11;
			this.pnlRotateControl.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlRotateControl_Paint);
			// 
			// lblAngle
			// 
			this.lblAngle.Location = new System.Drawing.Point(24, 32);
			this.lblAngle.Name = "lblAngle";
			this.lblAngle.Size = new System.Drawing.Size(32, 16);
			this.lblAngle.TabIndex = 8;
			this.lblAngle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// rdoAngle315
			// 
			this.rdoAngle315.BackColor = System.Drawing.Color.Transparent;
			this.rdoAngle315.Location = new System.Drawing.Point(10, 10);
			this.rdoAngle315.Name = "rdoAngle315";
			this.rdoAngle315.Size = new System.Drawing.Size(16, 16);
			this.rdoAngle315.TabIndex = 7;
			this.rdoAngle315.Text = "radioButton8";
			this.rdoAngle315.Click += new System.EventHandler(this.rdoAngle315_Click);
			// 
			// rdoAngle225
			// 
			this.rdoAngle225.BackColor = System.Drawing.Color.Transparent;
			this.rdoAngle225.Location = new System.Drawing.Point(10, 54);
			this.rdoAngle225.Name = "rdoAngle225";
			this.rdoAngle225.Size = new System.Drawing.Size(16, 16);
			this.rdoAngle225.TabIndex = 6;
			this.rdoAngle225.Text = "radioButton7";
			this.rdoAngle225.Click += new System.EventHandler(this.rdoAngle225_Click);
			// 
			// rdoAngle135
			// 
			this.rdoAngle135.BackColor = System.Drawing.Color.Transparent;
			this.rdoAngle135.Location = new System.Drawing.Point(54, 54);
			this.rdoAngle135.Name = "rdoAngle135";
			this.rdoAngle135.Size = new System.Drawing.Size(16, 16);
			this.rdoAngle135.TabIndex = 5;
			this.rdoAngle135.Text = "radioButton6";
			this.rdoAngle135.Click += new System.EventHandler(this.rdoAngle135_Click);
			// 
			// rdoAngle45
			// 
			this.rdoAngle45.BackColor = System.Drawing.Color.Transparent;
			this.rdoAngle45.Location = new System.Drawing.Point(54, 10);
			this.rdoAngle45.Name = "rdoAngle45";
			this.rdoAngle45.Size = new System.Drawing.Size(16, 16);
			this.rdoAngle45.TabIndex = 4;
			this.rdoAngle45.Text = "radioButton5";
			this.rdoAngle45.Click += new System.EventHandler(this.rdoAngle45_Click);
			// 
			// rdoAngle270
			// 
			this.rdoAngle270.BackColor = System.Drawing.Color.Transparent;
			this.rdoAngle270.Location = new System.Drawing.Point(0, 32);
			this.rdoAngle270.Name = "rdoAngle270";
			this.rdoAngle270.Size = new System.Drawing.Size(16, 16);
			this.rdoAngle270.TabIndex = 3;
			this.rdoAngle270.Text = "radioButton4";
			this.rdoAngle270.Click += new System.EventHandler(this.rdoAngle270_Click);
			// 
			// rdoAngle90
			// 
			this.rdoAngle90.BackColor = System.Drawing.Color.Transparent;
			this.rdoAngle90.Location = new System.Drawing.Point(64, 32);
			this.rdoAngle90.Name = "rdoAngle90";
			this.rdoAngle90.Size = new System.Drawing.Size(16, 16);
			this.rdoAngle90.TabIndex = 2;
			this.rdoAngle90.Text = "radioButton3";
			this.rdoAngle90.Click += new System.EventHandler(this.rdoAngle90_Click);
			// 
			// rdoAngle180
			// 
			this.rdoAngle180.BackColor = System.Drawing.Color.Transparent;
			this.rdoAngle180.Location = new System.Drawing.Point(32, 64);
			this.rdoAngle180.Name = "rdoAngle180";
			this.rdoAngle180.Size = new System.Drawing.Size(16, 16);
			this.rdoAngle180.TabIndex = 1;
			this.rdoAngle180.Text = "radioButton2";
			this.rdoAngle180.Click += new System.EventHandler(this.rdoAngle180_Click);
			// 
			// rdoAngle0
			// 
			this.rdoAngle0.BackColor = System.Drawing.Color.Transparent;
			this.rdoAngle0.Location = new System.Drawing.Point(32, 0);
			this.rdoAngle0.Name = "rdoAngle0";
			this.rdoAngle0.Size = new System.Drawing.Size(16, 16);
			this.rdoAngle0.TabIndex = 0;
			this.rdoAngle0.Text = "radioButton1";
			this.rdoAngle0.Click += new System.EventHandler(this.rdoAngle0_Click);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(24, 152);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(104, 14);
			this.label3.TabIndex = 10;
			this.label3.Text = "Background Color";
			// 
			// chkRotateResize
			// 
			this.chkRotateResize.Location = new System.Drawing.Point(24, 128);
			this.chkRotateResize.Name = "chkRotateResize";
			this.chkRotateResize.Size = new System.Drawing.Size(192, 21);
			this.chkRotateResize.TabIndex = 9;
			this.chkRotateResize.Text = "Resize Canvas to Fit";
			this.chkRotateResize.CheckedChanged += new System.EventHandler(this.chkRotateResize_CheckedChanged);
			// 
			// btnRotateColor
			// 
			this.btnRotateColor.Location = new System.Drawing.Point(144, 152);
			this.btnRotateColor.Name = "btnRotateColor";
			this.btnRotateColor.Size = new System.Drawing.Size(67, 21);
			this.btnRotateColor.TabIndex = 8;
			this.btnRotateColor.Click += new System.EventHandler(this.btnRotateColor_Click);
			this.btnRotateColor.Paint += new System.Windows.Forms.PaintEventHandler(this.btnRotateColor_Paint);
			// 
			// tbrRotate
			// 
			this.tbrRotate.AutoSize = false;
			this.tbrRotate.LargeChange = 50;
			this.tbrRotate.Location = new System.Drawing.Point(21, 96);
			this.tbrRotate.Maximum = 180;
			this.tbrRotate.Minimum = -180;
			this.tbrRotate.Name = "tbrRotate";
			this.tbrRotate.Size = new System.Drawing.Size(264, 24);
			this.tbrRotate.TabIndex = 7;
			this.tbrRotate.TickFrequency = 10;
			this.tbrRotate.ValueChanged += new System.EventHandler(this.tbrRotate_ValueChanged);
			// 
			// ImageEditDialogRotate
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(338, 446);
			this.ControlBox = false;
			this.Controls.Add(this.gbxRotate);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.gbxPreview);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "ImageEditDialogRotate";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Rotate";
			this.Load += new System.EventHandler(this.ImageEditDialogRotate_Load);
			this.pnlBefore.ResumeLayout(false);
			this.pnlAfter.ResumeLayout(false);
			this.gbxPreview.ResumeLayout(false);
			this.gbxRotate.ResumeLayout(false);
			this.pnlRotateControl.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.tbrRotate)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Builds both previews from imgOriginal. The preview handlers depend on imgBefore and
		/// imgAfter being set here.
		/// </summary>
		private void ImageEditDialogRotate_Load(object sender, System.EventArgs e)
		{
			this.BackColor = m_poConstant.FormBackgroundColor;
			// Scaling works on a clone, so the caller's full-size image is not shrunk by the
			// preview.
			imgBefore = (Image)imgOriginal.Clone();

			System.Drawing.Size ScaleSize;
			// Only the longer side is fixed to 140 pixels; the zero for the other side is passed
			// as is, with the library expected to keep the aspect ratio, so a 1000x500 image
			// previews at 140x70.
			if (imgBefore.Width > imgBefore.Height) ScaleSize = new Size(m_MaxImageSize, 0);
			else ScaleSize = new Size(0, m_MaxImageSize);

			LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.ResizeConstants dwInterpolation = LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.ResizeConstants.Normal;
			// Resizes imgBefore itself, so every later clone of it is already at preview size.
			imageProcessing.Size(imgBefore, ScaleSize, dwInterpolation);

			// The "after" preview gets its own copy so rotating it leaves the scaled "before"
			// image untouched.
			imgAfter = (Image)imgBefore.Clone();

			// Load and resize(to fit to panel)
			leadBefore.LEADImage = imgBefore;
			leadBefore.Height = m_MaxImageSize;
			leadBefore.Width = m_MaxImageSize;

			// The box is first set to the full 140x140 and then switched to AutoSize, so
			// ImageRectangle reports the image's own size and the box can be shrunk to fit it.
			leadBefore.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.AutoSize;
			leadBefore.Height = leadBefore.ImageRectangle.Height;
			leadBefore.Width = leadBefore.ImageRectangle.Width;

			// Centres the preview inside its 140x140 panel; a 140x70 image gets Top 35 and Left 0.
			leadBefore.Top = (pnlBefore.Height - leadBefore.Height)/2;
			leadBefore.Left = (pnlBefore.Width - leadBefore.Width)/2;

			// Load and resize(to fit to panel)
			leadAfter.Height = m_MaxImageSize;
			leadAfter.Width = m_MaxImageSize;
			// Here the size mode is switched before the image is assigned, the reverse of the
			// before box; the size is read only after both steps.
			leadAfter.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.AutoSize;

			leadAfter.LEADImage = imgAfter;
			leadAfter.Height = leadAfter.ImageRectangle.Height;
			leadAfter.Width = leadAfter.ImageRectangle.Width;

			// Measured against pnlBefore, which has the same 140x140 size as pnlAfter.
			leadAfter.Top = (pnlBefore.Height - leadAfter.Height)/2;
			leadAfter.Left = (pnlBefore.Width - leadAfter.Width)/2;
		}

		/// <summary>
		/// Fires for user drags and also when clickQuickRotate sets Value, as long as the value
		/// actually changes.
		/// </summary>
		private void tbrRotate_ValueChanged(object sender, System.EventArgs e)
		{
			int pos = tbrRotate.Value;
			// The slider range is -180..180, so the modulo never changes the value; it only guards
			// a wider range, keeping the sign so -90 stays -90 rather than 270.
			pos %= 360;
			// Appends a degree sign, so a value of 45 shows as "45°".
			lblAngle.Text = pos.ToString() + System.Convert.ToString((char)176);

			m_intRotateAngle = pos;
			changeEffect(false);
			changeRdoAngleValue(m_intRotateAngle);
		}

		/// <summary>
		/// Clears all eight presets and then checks at most one. An angle that is not a multiple of
		/// 45, such as 30, leaves none checked.
		/// </summary>
		private void changeRdoAngleValue(int intAngle)
		{
			rdoAngle0.Checked = false;
			rdoAngle45.Checked = false;
			rdoAngle90.Checked = false;
			rdoAngle135.Checked = false;
			rdoAngle180.Checked = false;
			rdoAngle225.Checked = false;
			rdoAngle270.Checked = false;
			rdoAngle315.Checked = false;

			if (intAngle == 0) rdoAngle0.Checked = true;
			if (intAngle == 45) rdoAngle45.Checked = true;
			if (intAngle == 90) rdoAngle90.Checked = true;
			if (intAngle == 135) rdoAngle135.Checked = true;
			// The slider can reach both ends, so -180 and 180 both select the 180 button.
			if ((intAngle == 180) || (intAngle == -180)) rdoAngle180.Checked = true;
			// Presets on the left half are stored as negative angles to stay inside the slider
			// range: 225 is -135, 270 is -90, 315 is -45.
			if (intAngle == -135) rdoAngle225.Checked = true;
			if (intAngle == -90) rdoAngle270.Checked = true;
			if (intAngle == -45) rdoAngle315.Checked = true;
		}

		/// <summary>
		/// With false it rebuilds the preview from imgBefore; with true it rotates imgOriginal at
		/// full size for OK. Either way the after box is then resized and centred on whatever image
		/// it currently shows.
		/// </summary>
		private void changeEffect(bool bUpdateOriginal)
		{
			// Passed to the error log so a failure can be traced to this method.
			string strFunctionName = "ImageEditDialogRotate!changeEffect";

			try
			{
				// The previous preview is released before another replaces it; on the OK path it
				// stays shown in the after box until Dispose.
				if (imgAfter != null && !bUpdateOriginal) imgAfter.Dispose();

				// In the OK path the preview box keeps its last preview image, and only
				// imgOriginal is rotated.
				if (bUpdateOriginal == false)
				{
					// Every preview rotation starts from a fresh copy of the scaled "before"
					// image, so changes do not accumulate; rotating the previous result again
					// would compound the angle and the fill.
					imgAfter = (Image)imgBefore.Clone();

					leadAfter.LEADImage = imgAfter;
					leadAfter.Height = m_MaxImageSize;
					leadAfter.Width = m_MaxImageSize;
				}
				else imgAfter = imgOriginal;

				LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.RotateConstants dwFlags;
				// AllWhenRotated lets the canvas grow to hold the rotated image; None keeps the
				// original size and clips the corners.
				if (m_bRotateResize) dwFlags = LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.RotateConstants.AllWhenRotated;
				else dwFlags = LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.RotateConstants.None;
				// The angle is passed in hundredths of a degree, so 45 becomes 4500 and -90
				// becomes -9000.
				imageProcessing.Rotate(imgAfter, m_intRotateAngle*100, dwFlags, m_RotateColor); // angle*FixedPointFactor=angle*100

				// With "Resize Canvas to Fit" on, the rotated image can be larger than the panel,
				// so the box is resized and re-centred after every rotation.
				leadAfter.Height = leadAfter.ImageRectangle.Height;
				leadAfter.Width = leadAfter.ImageRectangle.Width;

				// Centres on pnlAfter. With resize on, a preview larger than 140 gets a negative
				// offset and overflows the panel evenly on both sides.
				leadAfter.Top = (pnlAfter.Height - leadAfter.Height)/2;
				leadAfter.Left = (pnlAfter.Width - leadAfter.Width)/2;
			}
			catch(Exception Ex)
			{
				// The failure is reported and logged. In preview mode the dialog stays open with
				// whatever preview state was reached.
				MessageBox.Show("Failed to perform the required process. " + Ex.Message.ToString());
				m_poErrLog.logError(strFunctionName, Ex);
				if (bUpdateOriginal) DialogResult = DialogResult.Cancel;
			}
		}

		/// <summary>
		/// Only copies were rotated so far, so cancelling leaves imgOriginal as it was passed in.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Rotating the full-size image can be slow, so a wait cursor is shown and the previous
			// cursor is kept to restore afterwards.
			Cursor cr = this.Cursor;
			this.Cursor = Cursors.WaitCursor;

			changeEffect(true);
			// changeEffect sets Cancel when processing the full-size image fails.
			if (DialogResult != DialogResult.Cancel) DialogResult = DialogResult.OK;

			// The cursor is restored only if changeEffect returns, and it catches its own
			// exceptions.
			this.Cursor = cr;
		}

		/// <summary>
		/// Toggling the check box rebuilds the preview at once with the new flag.
		/// </summary>
		private void chkRotateResize_CheckedChanged(object sender, System.EventArgs e)
		{
			m_bRotateResize = chkRotateResize.Checked;
			changeEffect(false);
		}

		private void btnRotateColor_Click(object sender, System.EventArgs e)
		{
			// A new dialog is created on each click and disposed at the end. When the user
			// cancels, the colour and the preview are left unchanged.
			ColorDialog colorDialog = new ColorDialog();
			colorDialog.AllowFullOpen = true;
			colorDialog.AnyColor = true;
			colorDialog.SolidColorOnly = false;

			if (colorDialog.ShowDialog() == DialogResult.OK)
			{
				m_RotateColor = colorDialog.Color;
				// Repaints the button at once so its swatch shows the new colour before the
				// preview is rebuilt.
				btnRotateColor.Refresh();

				changeEffect(false);
			}
			colorDialog.Dispose();
		}

		/// <summary>
		/// Fills a padded swatch with the given colour and outlines it in gray. For the 67x21
		/// button this gives a 57x11 swatch at (4,4).
		/// </summary>
		private void drawButtonColor(System.Drawing.Graphics g, System.Windows.Forms.Button button, Color color) 
		{
			int intPadding = 4;

			int top    = button.ClientRectangle.Top    + intPadding;
			int left   = button.ClientRectangle.Left   + intPadding;            
			// Subtracting the padding on both sides plus 2 pixels keeps the swatch and its 1-pixel
			// gray border inside the button's own edges.
			int height = button.Size.Height - 2*intPadding - 2;            
			int width  = button.Size.Width  - 2*intPadding - 2;                

			System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(color);
			g.FillRectangle(brush, left, top, width, height);

			System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Gray, 1.0f);
			System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(left, top, width, height);
			g.DrawRectangle(pen, rectangle); 

			brush.Dispose();
			pen.Dispose();
		}

		/// <summary>
		/// Runs on every repaint of the button and draws the swatch over its normal face, so the
		/// swatch always shows the current m_RotateColor.
		/// </summary>
		private void btnRotateColor_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			drawButtonColor(e.Graphics, (Button)sender, m_RotateColor);
		}

		/// <summary>
		/// Each preset button passes a fixed angle to clickQuickRotate. Presets past 180 use the
		/// negative equivalents that changeRdoAngleValue expects.
		/// </summary>
		private void rdoAngle0_Click(object sender, System.EventArgs e)
		{
			clickQuickRotate(0);
		}

		/// <summary>
		/// If the slider already holds intAngle, ValueChanged does not fire, and only the call
		/// below rebuilds the preview.
		/// </summary>
		private void clickQuickRotate(int intAngle)
		{
			m_intRotateAngle = intAngle;
			// Setting the slider value raises ValueChanged when the value differs, which already
			// refreshes the preview and the radio buttons; the call below then rotates the preview
			// a second time.
			tbrRotate.Value = m_intRotateAngle;
			changeEffect(false);
		}

		private void rdoAngle45_Click(object sender, System.EventArgs e)
		{
			clickQuickRotate(45);
		}

		private void rdoAngle90_Click(object sender, System.EventArgs e)
		{
			clickQuickRotate(90);
		}

		private void rdoAngle135_Click(object sender, System.EventArgs e)
		{
			clickQuickRotate(135);
		}

		private void rdoAngle180_Click(object sender, System.EventArgs e)
		{
			clickQuickRotate(180);
		}

		private void rdoAngle225_Click(object sender, System.EventArgs e)
		{
			// 225 degrees is sent as -135 because the slider only accepts -180 to 180.
			clickQuickRotate(-135);
		}

		private void rdoAngle270_Click(object sender, System.EventArgs e)
		{
			clickQuickRotate(-90);
		}

		private void rdoAngle315_Click(object sender, System.EventArgs e)
		{
			clickQuickRotate(-45);
		}

		/// <summary>
		/// Draws the circle behind the eight preset buttons. For the 80x80 panel the padding of 8
		/// gives a 64x64 ellipse at (5,6).
		/// </summary>
		private void pnlRotateControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			int intPadding = 8;
			int intLeft = 5;
			int intTop = 6;

			int height = pnlRotateControl.Height - 2*intPadding;            
			int width = pnlRotateControl.Width - 2*intPadding;                

			System.Drawing.Pen pen1 = new System.Drawing.Pen(System.Drawing.Color.White, 1.0f);
			// The white ellipse is drawn one pixel down and right of the gray one, giving an inset
			// look to the dial behind the preset buttons.
			System.Drawing.Rectangle rectangle1 = new System.Drawing.Rectangle(intLeft+1, intTop+1, width, height);
			e.Graphics.DrawEllipse(pen1, rectangle1); 

			System.Drawing.Pen pen2 = new System.Drawing.Pen(System.Drawing.Color.Gray, 1.0f);
			System.Drawing.Rectangle rectangle2 = new System.Drawing.Rectangle(intLeft, intTop, width, height);
			e.Graphics.DrawEllipse(pen2, rectangle2); 
			pen1.Dispose();
			pen2.Dispose();
		}
	}
}
