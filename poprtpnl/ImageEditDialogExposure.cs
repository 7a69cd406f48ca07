/*
 * Lets the user adjust an image's brightness, contrast and gamma with three sliders, showing an
 * unchanged thumbnail beside a live preview. Load clones imgOriginal, shrinks the clone to fit a
 * 140-pixel panel as imgBefore, and clones that again as imgAfter. Each slider move stores its
 * value in a public field and calls changeEffect(false), which rebuilds imgAfter from imgBefore.
 * OK calls changeEffect(true) to apply the same three fields to imgOriginal and then sets
 * DialogResult. The caller must set imgOriginal before the form loads, because Load clones it
 * without a null check.
 */
using LEAD;
using LEAD.Drawing;
using LEAD.Drawing.Imaging.ImageProcessing;
using LEAD.Windows.Forms;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace poprtpnl
{
	// Exposure dialog.

	public class ImageEditDialogExposure : Form
	{
		/// <summary>
		/// Longest side, in pixels, of both thumbnails. It is also the full box size used before
		/// fitting, and it matches the 140x140 panels.
		/// </summary>
		private const int m_MaxImageSize = 140;

		/// <summary>
		/// Full-size image supplied by the caller. Only changeEffect(true), reached from OK,
		/// changes it.
		/// </summary>
		public LEAD.Drawing.Image imgOriginal;
		private LEAD.Drawing.Image imgBefore;
		/// <summary>
		/// Preview image, always a processed clone of imgBefore while the dialog is open. After OK
		/// it refers to imgOriginal.
		/// </summary>
		public LEAD.Drawing.Image imgAfter;
		private LEAD.Windows.Forms.PictureBox leadBefore;
		private LEAD.Windows.Forms.PictureBox leadAfter;
		private Panel pnlBefore;
		private Panel pnlAfter;
		private Label label1;
		private Label label2;
		private GroupBox gbxPreview;
		
		private poUtils.poConstants m_poConstant = new poUtils.poConstants();

		private poUtils.poButton btnOK;
		private poUtils.poButton btnCancel;
		private poUtils.poErrLog m_poErrLog = new poUtils.poErrLog();
		private GroupBox gbxChangeMultiple;
		private Label lblChange3;
		private TextBox txtGamma;
		private TrackBar tbrGamma;
		private Label lblChange2;
		private TextBox txtContrast;
		private TrackBar tbrContrast;
		private Label lblChange1;
		private TextBox txtBrightness;
		private TrackBar tbrBrightness;
		/// <summary>
		/// The start values match the sliders' designer defaults: 0 for brightness and contrast,
		/// and 100 for gamma, which tbrGamma's start value of -100 maps to. The caller can read all
		/// three after OK.
		/// </summary>
		public int m_intBrightness = 0;
		public int m_intContrast = 0;
		public int m_intGamma = 100;
		private ImageProcessing imageProcessing = new ImageProcessing();

		private System.ComponentModel.Container components = null;

		public ImageEditDialogExposure()
		{
			InitializeComponent();
		}
		

		protected override void Dispose( bool disposing )
		{			
			if( disposing )
			{
				// Both previews come from Load; the after box keeps its preview also on OK.
				if (imgBefore != null) imgBefore.Dispose();
				// leadAfter.LEADImage is only ever given preview clones and never imgOriginal, so
				// this does not dispose the caller's image.
				if (leadAfter.LEADImage != null) leadAfter.LEADImage.Dispose();
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Each slider's ValueChanged handler is attached after its Value is set, so no handler
		/// runs, and changeEffect never sees a null imgBefore, before Load.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ImageEditDialogExposure));
			this.leadBefore = new LEAD.Windows.Forms.PictureBox();
			this.leadAfter = new LEAD.Windows.Forms.PictureBox();
			this.pnlBefore = new System.Windows.Forms.Panel();
			this.pnlAfter = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.gbxPreview = new System.Windows.Forms.GroupBox();
			this.btnOK = new poUtils.poButton();
			this.btnCancel = new poUtils.poButton();
			this.gbxChangeMultiple = new System.Windows.Forms.GroupBox();
			this.lblChange3 = new System.Windows.Forms.Label();
			this.txtGamma = new System.Windows.Forms.TextBox();
			this.tbrGamma = new System.Windows.Forms.TrackBar();
			this.lblChange2 = new System.Windows.Forms.Label();
			this.txtContrast = new System.Windows.Forms.TextBox();
			this.tbrContrast = new System.Windows.Forms.TrackBar();
			this.lblChange1 = new System.Windows.Forms.Label();
			this.txtBrightness = new System.Windows.Forms.TextBox();
			this.tbrBrightness = new System.Windows.Forms.TrackBar();
			this.pnlBefore.SuspendLayout();
			this.pnlAfter.SuspendLayout();
			this.gbxPreview.SuspendLayout();
			this.gbxChangeMultiple.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tbrGamma)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbrContrast)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbrBrightness)).BeginInit();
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
			this.leadBefore.LeftButtonInteractiveMode = LEAD.Windows.Forms.PictureBox.InteractiveMode.ScrollPan;
			this.leadBefore.Location = new System.Drawing.Point(27, 28);
			this.leadBefore.Name = "leadBefore";
			this.leadBefore.PanCursor = System.Windows.Forms.Cursors.Hand;
			this.leadBefore.RightButtonInteractiveMode = LEAD.Windows.Forms.PictureBox.InteractiveMode.MagnifyingGlass;
			this.leadBefore.Size = new System.Drawing.Size(73, 90);
			this.leadBefore.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.CropImage;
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
			this.leadAfter.LeftButtonInteractiveMode = LEAD.Windows.Forms.PictureBox.InteractiveMode.ScrollPan;
			this.leadAfter.Location = new System.Drawing.Point(20, 21);
			this.leadAfter.Name = "leadAfter";
			this.leadAfter.PanCursor = System.Windows.Forms.Cursors.Hand;
			this.leadAfter.RightButtonInteractiveMode = LEAD.Windows.Forms.PictureBox.InteractiveMode.MagnifyingGlass;
			this.leadAfter.Size = new System.Drawing.Size(87, 76);
			this.leadAfter.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.CropImage;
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
			this.btnOK.Location = new System.Drawing.Point(144, 368);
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
			this.btnCancel.Location = new System.Drawing.Point(232, 368);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Pushed = false;
			this.btnCancel.Size = new System.Drawing.Size(76, 33);
			this.btnCancel.TabIndex = 15;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// gbxChangeMultiple
			// 
			this.gbxChangeMultiple.Controls.Add(this.lblChange3);
			this.gbxChangeMultiple.Controls.Add(this.txtGamma);
			this.gbxChangeMultiple.Controls.Add(this.tbrGamma);
			this.gbxChangeMultiple.Controls.Add(this.lblChange2);
			this.gbxChangeMultiple.Controls.Add(this.txtContrast);
			this.gbxChangeMultiple.Controls.Add(this.tbrContrast);
			this.gbxChangeMultiple.Controls.Add(this.lblChange1);
			this.gbxChangeMultiple.Controls.Add(this.txtBrightness);
			this.gbxChangeMultiple.Controls.Add(this.tbrBrightness);
			this.gbxChangeMultiple.Location = new System.Drawing.Point(16, 224);
			this.gbxChangeMultiple.Name = "gbxChangeMultiple";
			this.gbxChangeMultiple.Size = new System.Drawing.Size(304, 125);
			this.gbxChangeMultiple.TabIndex = 17;
			this.gbxChangeMultiple.TabStop = false;
			// 
			// lblChange3
			// 
			this.lblChange3.Location = new System.Drawing.Point(7, 83);
			this.lblChange3.Name = "lblChange3";
			this.lblChange3.Size = new System.Drawing.Size(53, 21);
			this.lblChange3.TabIndex = 14;
			this.lblChange3.Text = "Gamma";
			// 
			// txtGamma
			// 
			this.txtGamma.Enabled = false;
			this.txtGamma.Location = new System.Drawing.Point(256, 76);
			this.txtGamma.Name = "txtGamma";
			this.txtGamma.Size = new System.Drawing.Size(32, 20);
			this.txtGamma.TabIndex = 13;
			this.txtGamma.Text = "";
			// 
			// tbrGamma
			// 
			this.tbrGamma.AutoSize = false;
			this.tbrGamma.Location = new System.Drawing.Point(72, 80);
			this.tbrGamma.Maximum = 100;
			this.tbrGamma.Minimum = -100;
			this.tbrGamma.Name = "tbrGamma";
			this.tbrGamma.Size = new System.Drawing.Size(176, 24);
			this.tbrGamma.TabIndex = 12;
			this.tbrGamma.TickFrequency = 50;
			this.tbrGamma.Value = -100;
			this.tbrGamma.ValueChanged += new System.EventHandler(this.tbrGamma_ValueChanged);
			// 
			// lblChange2
			// 
			this.lblChange2.Location = new System.Drawing.Point(7, 49);
			this.lblChange2.Name = "lblChange2";
			this.lblChange2.Size = new System.Drawing.Size(53, 20);
			this.lblChange2.TabIndex = 11;
			this.lblChange2.Text = "Contrast";
			// 
			// txtContrast
			// 
			this.txtContrast.Enabled = false;
			this.txtContrast.Location = new System.Drawing.Point(256, 48);
			this.txtContrast.Name = "txtContrast";
			this.txtContrast.Size = new System.Drawing.Size(32, 20);
			this.txtContrast.TabIndex = 10;
			this.txtContrast.Text = "";
			// 
			// tbrContrast
			// 
			this.tbrContrast.AutoSize = false;
			this.tbrContrast.Location = new System.Drawing.Point(72, 48);
			this.tbrContrast.Maximum = 100;
			this.tbrContrast.Minimum = -100;
			this.tbrContrast.Name = "tbrContrast";
			this.tbrContrast.Size = new System.Drawing.Size(176, 24);
			this.tbrContrast.TabIndex = 9;
			this.tbrContrast.TickFrequency = 50;
			this.tbrContrast.ValueChanged += new System.EventHandler(this.tbrContrast_ValueChanged);
			// 
			// lblChange1
			// 
			this.lblChange1.Location = new System.Drawing.Point(7, 21);
			this.lblChange1.Name = "lblChange1";
			this.lblChange1.Size = new System.Drawing.Size(65, 21);
			this.lblChange1.TabIndex = 8;
			this.lblChange1.Text = "Brightness";
			// 
			// txtBrightness
			// 
			this.txtBrightness.Enabled = false;
			this.txtBrightness.Location = new System.Drawing.Point(256, 21);
			this.txtBrightness.Name = "txtBrightness";
			this.txtBrightness.Size = new System.Drawing.Size(32, 20);
			this.txtBrightness.TabIndex = 7;
			this.txtBrightness.Text = "";
			// 
			// tbrBrightness
			// 
			this.tbrBrightness.AutoSize = false;
			this.tbrBrightness.Location = new System.Drawing.Point(72, 16);
			this.tbrBrightness.Maximum = 100;
			this.tbrBrightness.Minimum = -100;
			this.tbrBrightness.Name = "tbrBrightness";
			this.tbrBrightness.Size = new System.Drawing.Size(176, 24);
			this.tbrBrightness.TabIndex = 6;
			this.tbrBrightness.TickFrequency = 50;
			this.tbrBrightness.ValueChanged += new System.EventHandler(this.tbrBrightness_ValueChanged);
			// 
			// ImageEditDialogExposure
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(338, 414);
			this.ControlBox = false;
			this.Controls.Add(this.gbxChangeMultiple);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.gbxPreview);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "ImageEditDialogExposure";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Adjust Exposure";
			this.Load += new System.EventHandler(this.ImageEditDialogExposure_Load);
			this.pnlBefore.ResumeLayout(false);
			this.pnlAfter.ResumeLayout(false);
			this.gbxPreview.ResumeLayout(false);
			this.gbxChangeMultiple.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.tbrGamma)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbrContrast)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbrBrightness)).EndInit();
			this.ResumeLayout(false);

		}

		private void ImageEditDialogExposure_Load(object sender, System.EventArgs e)
		{
			this.BackColor = m_poConstant.FormBackgroundColor;
			// Work on a clone so the slider previews never touch imgOriginal; only OK writes to
			// it.
			imgBefore = (LEAD.Drawing.Image)this.imgOriginal.Clone();
			System.Drawing.Size size;
			// Only the longer side is set to m_MaxImageSize and the other is passed as 0, so the
			// thumbnail fits the 140x140 panels.
			if (imgBefore.Width > imgBefore.Height)
				size = new System.Drawing.Size(ImageEditDialogExposure.m_MaxImageSize, 0);
			else
				size = new System.Drawing.Size(0, ImageEditDialogExposure.m_MaxImageSize);
			ImageProcessing.ResizeConstants constants = default(ImageProcessing.ResizeConstants);
			this.imageProcessing.Size(this.imgBefore, size, constants);
			// Cloned after the resize, so all preview processing runs on the small image rather
			// than the full-size one.
			this.imgAfter = (LEAD.Drawing.Image) this.imgBefore.Clone();
			this.leadBefore.LEADImage = this.imgBefore;
			// Widen the box to the full panel size before ZoomToFit, then shrink it to the fitted
			// image rectangle so no border is left around the picture.
			this.leadBefore.Height = ImageEditDialogExposure.m_MaxImageSize;
			this.leadBefore.Width = ImageEditDialogExposure.m_MaxImageSize;
			this.leadBefore.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.ZoomToFit;
			this.leadBefore.Height = this.leadBefore.ImageRectangle.Height;
			this.leadBefore.Width = this.leadBefore.ImageRectangle.Width;
			// Centre the thumbnail in its panel, e.g. a 140x93 image gets Top = (140 - 93) / 2 =
			// 23.
			this.leadBefore.Top = (this.pnlBefore.Height - this.leadBefore.Height) / 2;
			this.leadBefore.Left = (this.pnlBefore.Width - this.leadBefore.Width) / 2;
			this.leadAfter.Height = ImageEditDialogExposure.m_MaxImageSize;
			this.leadAfter.Width = ImageEditDialogExposure.m_MaxImageSize;
			this.leadAfter.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.ZoomToFit;
			this.leadAfter.LEADImage = this.imgAfter;
			this.leadAfter.Height = this.leadAfter.ImageRectangle.Height;
			this.leadAfter.Width = this.leadAfter.ImageRectangle.Width;
			// pnlBefore is read here but has the same 140x140 size as pnlAfter, so the centring is
			// the same.
			this.leadAfter.Top = (this.pnlBefore.Height - this.leadAfter.Height) / 2;
			this.leadAfter.Left = (this.pnlBefore.Width - this.leadAfter.Width) / 2;
		}

		/// <summary>
		/// Rebuilds the preview from a fresh clone of imgBefore each time, so settings are applied
		/// once and never stack up. With bUpdateOriginal true the same settings go onto imgOriginal
		/// in place, and imgAfter then refers to the original image.
		/// </summary>
		private void changeEffect(bool bUpdateOriginal)
		{
			string strFunctionName = "ImageEditDialogExposure!changeEffect";
			try
			{
				// The previous preview is released before another replaces it; on OK it stays
				// shown in the after box until Dispose, and imgOriginal is never disposed here.
				if(this.imgAfter != null && !bUpdateOriginal)
				{
					this.imgAfter.Dispose();
				}
				
				if (!bUpdateOriginal)
				{
					this.imgAfter = (LEAD.Drawing.Image) this.imgBefore.Clone();
					this.leadAfter.LEADImage = this.imgAfter;
					// As in Load, the box goes back to full panel size before the fitted rectangle
					// is read below.
					this.leadAfter.Height = ImageEditDialogExposure.m_MaxImageSize;
					this.leadAfter.Width = ImageEditDialogExposure.m_MaxImageSize;
				}
				else
				{
					// On this path leadAfter keeps its last preview clone, so the layout lines
					// below still size the box from that clone while imgOriginal is processed at
					// full size.
					this.imgAfter = this.imgOriginal;
				}
				// Steps always run in this order: brightness, then contrast, then gamma.
				this.imageProcessing.Intensity(this.imgAfter, this.m_intBrightness);
				this.imageProcessing.Contrast(this.imgAfter, this.m_intContrast);
				this.imageProcessing.GammaCorrect(this.imgAfter, this.m_intGamma);
				
				// Resize and recentre after processing so the preview matches the new image
				// rectangle.
				this.leadAfter.Height = this.leadAfter.ImageRectangle.Height;
				this.leadAfter.Width = this.leadAfter.ImageRectangle.Width;
				this.leadAfter.Top = (this.pnlAfter.Height - this.leadAfter.Height) / 2;
				this.leadAfter.Left = (this.pnlAfter.Width - this.leadAfter.Width) / 2;
			}
			catch (Exception objException)
			{
				// On the preview path the error is only shown and logged, and the dialog stays
				// open.
				MessageBox.Show("Failed to perform the required process. " + objException.Message.ToString());
				m_poErrLog.logError(strFunctionName, objException);
				// btnOK_Click checks for this Cancel and so does not report OK.
				if (bUpdateOriginal) this.DialogResult = DialogResult.Cancel;
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// imgOriginal is left untouched because only changeEffect(true) writes to it.
			this.DialogResult = DialogResult.Cancel;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The wait cursor covers the full-size processing, which can be slow on large images.
			Cursor currentCursor = this.Cursor;
			this.Cursor = Cursors.WaitCursor;
			
			changeEffect(true);
			
			// changeEffect sets Cancel when processing the full-size image fails.
			if (this.DialogResult != DialogResult.Cancel) this.DialogResult = DialogResult.OK;
			
			// changeEffect catches its own exceptions, so the cursor is restored after a failed
			// process too.
			this.Cursor = currentCursor;
		}

		private void tbrBrightness_ValueChanged(object sender, System.EventArgs e)
		{
			txtBrightness.Text = tbrBrightness.Value.ToString();
			m_intBrightness = int.Parse(txtBrightness.Text);
			// Every move reruns all three steps, so a brightness of 20 with a contrast of -10 both
			// show in the preview.
			changeEffect(false);
		}

		private void tbrContrast_ValueChanged(object sender, System.EventArgs e)
		{
			txtContrast.Text = tbrContrast.Value.ToString();
			m_intContrast = int.Parse(txtContrast.Text);
			changeEffect(false);
		}

		private void tbrGamma_ValueChanged(object sender, System.EventArgs e)
		{
			// Maps the slider range -100..100 onto 100..300. The designer default of -100 gives
			// 100, which matches the initial m_intGamma.
			txtGamma.Text = (tbrGamma.Value + 200).ToString();
			// For example, a slider at 0 gives a gamma of 200, and a slider at 100 gives 300.
			m_intGamma = int.Parse(txtGamma.Text);
			changeEffect(false);
		}

	}
}
