/*
 * Previews one of eight image effects on a copy of imgOriginal shrunk to fit 140 pixels, and
 * applies the chosen effect to imgOriginal itself when OK is pressed. The caller sets imgOriginal
 * before the form loads, and Load builds the small before image and the first after copy. Choosing
 * an effect calls setEffectTypeEntry, which sets the slider range and captions and then redraws
 * through tbrChange_ValueChanged and changeEffect(false); that rebuilds the preview from the small
 * image each time. btnOK calls changeEffect(true) on the full-size image and sets DialogResult to
 * OK, or to Cancel if processing failed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

using poUtils;
using poFrames;

using LEAD.Windows.Forms;
using LEAD.Drawing.Imaging.ImageProcessing;

using LEAD.Drawing.Imaging.Codecs;
using LEAD.Drawing;

namespace poprtpnl
{
	/// <summary>
	/// Summary description for ImageEditDialogEffect.
	/// </summary>
	public class ImageEditDialogEffect : System.Windows.Forms.Form
	{
		#region Initialization
		private poConstants m_poConstant = new poConstants();
		private poErrLog m_poErrLog = new poErrLog();

		/// <summary>
		/// Longest side, in pixels, of the preview images; it equals the 140 by 140 size of both
		/// panels that hold the picture boxes.
		/// </summary>
		private const int m_MaxImageSize = 140;

		/// <summary>
		/// One processing instance shared by the resize in Load and every effect in changeEffect.
		/// </summary>
		private LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing imageProcessing = new LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing();

    /// <summary>
    /// Must be set by the caller before the form loads, since Load clones it. On OK, changeEffect
    /// applies the effect to this same object, so the caller reads the result here.
    /// </summary>
    public LEAD.Drawing.Image imgOriginal;

		/// <summary>
		/// Copy of imgOriginal resized in Load; each preview starts from a fresh clone of it, so
		/// effects never stack.
		/// </summary>
		private LEAD.Drawing.Image imgBefore;
    /// <summary>
    /// Holds the current preview clone, or after OK the same object as imgOriginal.
    /// </summary>
    public LEAD.Drawing.Image imgAfter;

    /// <summary>
    /// Text of the selected effect, compared with the combo strings in changeEffect and
    /// setEffectTypeEntry. While it is null no branch matches, so OK returns imgOriginal unchanged.
    /// </summary>
    public string m_strEffectType;

		private LEAD.Windows.Forms.PictureBox leadBefore;
		private LEAD.Windows.Forms.PictureBox leadAfter;
		private System.Windows.Forms.Panel pnlBefore;
		private System.Windows.Forms.Panel pnlAfter;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox gbxPreview;
		private System.Windows.Forms.ComboBox cboEffectType;
		private System.Windows.Forms.GroupBox gbxChange;
		private System.Windows.Forms.ComboBox cboChangeType;
		private System.Windows.Forms.TextBox txtChange;
		private System.Windows.Forms.TrackBar tbrChange;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label lblChangeType;

		private poButton btnOK;
		private poButton btnCancel;
		private System.Windows.Forms.Label label5;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		public ImageEditDialogEffect()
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
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ImageEditDialogEffect));
			this.leadBefore = new LEAD.Windows.Forms.PictureBox();
			this.leadAfter = new LEAD.Windows.Forms.PictureBox();
			this.pnlBefore = new System.Windows.Forms.Panel();
			this.pnlAfter = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.gbxPreview = new System.Windows.Forms.GroupBox();
			this.cboEffectType = new System.Windows.Forms.ComboBox();
			this.gbxChange = new System.Windows.Forms.GroupBox();
			this.lblChangeType = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.cboChangeType = new System.Windows.Forms.ComboBox();
			this.txtChange = new System.Windows.Forms.TextBox();
			this.tbrChange = new System.Windows.Forms.TrackBar();
			this.label5 = new System.Windows.Forms.Label();
			this.btnOK = new poUtils.poButton();
			this.btnCancel = new poUtils.poButton();
			this.pnlBefore.SuspendLayout();
			this.pnlAfter.SuspendLayout();
			this.gbxPreview.SuspendLayout();
			this.gbxChange.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tbrChange)).BeginInit();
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
			this.leadBefore.LeftButtonInteractiveMode = LEAD.Windows.Forms.PictureBox.InteractiveMode.Pan;
			this.leadBefore.Location = new System.Drawing.Point(27, 28);
			this.leadBefore.Name = "leadBefore";
			this.leadBefore.PanCursor = System.Windows.Forms.Cursors.Hand;
			this.leadBefore.RightButtonInteractiveMode = LEAD.Windows.Forms.PictureBox.InteractiveMode.Zoom;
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
			this.leadAfter.LeftButtonInteractiveMode = LEAD.Windows.Forms.PictureBox.InteractiveMode.Pan;
			this.leadAfter.Location = new System.Drawing.Point(20, 21);
			this.leadAfter.Name = "leadAfter";
			this.leadAfter.PanCursor = System.Windows.Forms.Cursors.Hand;
			this.leadAfter.RightButtonInteractiveMode = LEAD.Windows.Forms.PictureBox.InteractiveMode.Zoom;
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
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(167, 166);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(120, 21);
			this.label2.TabIndex = 13;
			this.label2.Text = "After";
			this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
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
			// cboEffectType
			// 
			this.cboEffectType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboEffectType.Items.AddRange(new object[] {
																											 "Posterize",
																											 "Mosaic",
																											 "Blur",
																											 "Sharpen",
																											 "AddNoise",
																											 "Emboss",
																											 "Sepia",
																											 "Solarize"});
			this.cboEffectType.Location = new System.Drawing.Point(128, 216);
			this.cboEffectType.Name = "cboEffectType";
			this.cboEffectType.Size = new System.Drawing.Size(136, 21);
			this.cboEffectType.TabIndex = 18;
			this.cboEffectType.SelectedIndexChanged += new System.EventHandler(this.cboEffectType_SelectedIndexChanged);
			// 
			// gbxChange
			// 
			this.gbxChange.Controls.Add(this.lblChangeType);
			this.gbxChange.Controls.Add(this.label4);
			this.gbxChange.Controls.Add(this.label3);
			this.gbxChange.Controls.Add(this.cboChangeType);
			this.gbxChange.Controls.Add(this.txtChange);
			this.gbxChange.Controls.Add(this.tbrChange);
			this.gbxChange.Location = new System.Drawing.Point(16, 248);
			this.gbxChange.Name = "gbxChange";
			this.gbxChange.Size = new System.Drawing.Size(296, 120);
			this.gbxChange.TabIndex = 19;
			this.gbxChange.TabStop = false;
			// 
			// lblChangeType
			// 
			this.lblChangeType.Location = new System.Drawing.Point(24, 80);
			this.lblChangeType.Name = "lblChangeType";
			this.lblChangeType.Size = new System.Drawing.Size(120, 16);
			this.lblChangeType.TabIndex = 11;
			this.lblChangeType.Text = "Light Direction From:";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(16, 16);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(32, 16);
			this.label4.TabIndex = 10;
			this.label4.Text = "Less";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(192, 16);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(32, 16);
			this.label3.TabIndex = 9;
			this.label3.Text = "More";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cboChangeType
			// 
			this.cboChangeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboChangeType.Location = new System.Drawing.Point(160, 80);
			this.cboChangeType.Name = "cboChangeType";
			this.cboChangeType.Size = new System.Drawing.Size(120, 21);
			this.cboChangeType.TabIndex = 8;
			// 
			// txtChange
			// 
			this.txtChange.Enabled = false;
			this.txtChange.Location = new System.Drawing.Point(248, 32);
			this.txtChange.Name = "txtChange";
			this.txtChange.Size = new System.Drawing.Size(32, 20);
			this.txtChange.TabIndex = 7;
			this.txtChange.Text = "";
			// 
			// tbrChange
			// 
			this.tbrChange.AutoSize = false;
			this.tbrChange.Location = new System.Drawing.Point(8, 32);
			this.tbrChange.Maximum = 64;
			this.tbrChange.Minimum = 2;
			this.tbrChange.Name = "tbrChange";
			this.tbrChange.Size = new System.Drawing.Size(224, 32);
			this.tbrChange.TabIndex = 6;
			this.tbrChange.Value = 2;
			this.tbrChange.ValueChanged += new System.EventHandler(this.tbrChange_ValueChanged);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(16, 216);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(88, 16);
			this.label5.TabIndex = 20;
			this.label5.Text = "Select Effect:";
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
			this.btnOK.Location = new System.Drawing.Point(136, 376);
			this.btnOK.Name = "btnOK";
			this.btnOK.Pushed = false;
			this.btnOK.Size = new System.Drawing.Size(76, 33);
			this.btnOK.TabIndex = 22;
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
			this.btnCancel.Location = new System.Drawing.Point(224, 376);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Pushed = false;
			this.btnCancel.Size = new System.Drawing.Size(76, 33);
			this.btnCancel.TabIndex = 21;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// ImageEditDialogEffect
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(338, 422);
			this.ControlBox = false;
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.gbxChange);
			this.Controls.Add(this.cboEffectType);
			this.Controls.Add(this.gbxPreview);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Name = "ImageEditDialogEffect";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Effect";
			this.Load += new System.EventHandler(this.ImageEditDialogEffect_Load);
			this.pnlBefore.ResumeLayout(false);
			this.pnlAfter.ResumeLayout(false);
			this.gbxPreview.ResumeLayout(false);
			this.gbxChange.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.tbrChange)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		#region Form Events
		/// <summary>
		/// A null imgOriginal fails at the first Clone and no preview is built.
		/// </summary>
		private void ImageEditDialogEffect_Load(object sender, System.EventArgs e)
		{
			this.BackColor = m_poConstant.FormBackgroundColor;

			imgBefore = (LEAD.Drawing.Image)imgOriginal.Clone();
			Size newSize;

			// The longer side becomes 140 and the other is passed as 0; for example 700 by 350
			// gives Size(140, 0).
			if(imgBefore.Width > imgBefore.Height)
				newSize = new Size(m_MaxImageSize, 0);
			else
				newSize = new Size(0, m_MaxImageSize);

			
			LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.ResizeConstants flag = LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.ResizeConstants.Default;
			imageProcessing.Size(imgBefore, newSize, flag);
			
			// The first after image is an unprocessed copy, so both boxes match until an effect is
			// chosen.
			imgAfter = (LEAD.Drawing.Image)imgBefore.Clone();

			leadBefore.LEADImage = imgBefore;
			// The box is first made 140 square so FitIfBigger has a bound, then shrunk to the
			// rectangle the image occupies and centred in its panel.
			leadBefore.Height = m_MaxImageSize;
			leadBefore.Width = m_MaxImageSize;
			leadBefore.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.FitIfBigger;
			leadBefore.Height = leadBefore.ImageRectangle.Height;
			leadBefore.Width = leadBefore.ImageRectangle.Width;
			leadBefore.Top = (pnlBefore.Height - leadBefore.Height) / 2;
			leadBefore.Left = (pnlBefore.Width - leadBefore.Width) / 2;
            
			leadAfter.Height = m_MaxImageSize;
			leadAfter.Width = m_MaxImageSize;
			leadAfter.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.FitIfBigger;
			leadAfter.LEADImage = imgAfter;
			leadAfter.Height = leadAfter.ImageRectangle.Height ;
			leadAfter.Width = leadAfter.ImageRectangle.Width;
			// pnlBefore's size is used here; both panels are 140 by 140, so the offsets are the
			// same.
			leadAfter.Top = (pnlBefore.Height - leadAfter.Height) / 2;
			leadAfter.Left = (pnlBefore.Width - leadAfter.Width) / 2;
		}
		#endregion

		/// <summary>
		/// With false, rebuilds the preview from imgBefore; with true, processes imgOriginal in
		/// place at full size. Errors are shown and logged, and on the full-size path they also set
		/// DialogResult to Cancel, which btnOK_Click checks.
		/// </summary>
		private void changeEffect(bool bUpdateOriginal)
		{
			string strFunctionName = "ImageEditDialogEffect!changeEffect";

			try
			{

				int effectValue = tbrChange.Value;

                // The previous result is released before a new image replaces it; on OK it stays
                // shown in the after box until Dispose.
                if(imgAfter != null && !bUpdateOriginal)
                    imgAfter.Dispose();

				float scale;
				if(bUpdateOriginal == true)
				{
					// No clone here: the effect changes the caller's image, while leadAfter keeps
					// showing the last preview.
					imgAfter = imgOriginal;
					scale = 1f;
				}
				else
				{
					imgAfter = (LEAD.Drawing.Image)imgBefore.Clone();
					leadAfter.LEADImage = imgAfter;
					leadAfter.Height = m_MaxImageSize;
					leadAfter.Width = m_MaxImageSize;
					// Ratio of preview width to original width; for 140 against 700 it is 0.2.
					scale = (float)imgBefore.Width / (float)imgOriginal.Width;
				}

				if(m_strEffectType == "Posterize")
				{
					imageProcessing.Posterize(imgAfter, effectValue);
				}
				else if(m_strEffectType == "Mosaic")
				{
					// The tile size is scaled so the preview matches the full-size result. With
					// slider 20 and scale 0.2 the preview uses 4, while OK uses 20. The value is
					// then clamped to 2..64, the Mosaic slider range.
					effectValue = (int)(effectValue * scale);
					if(effectValue < 2)
						effectValue = 2;
					if(effectValue > 64)
						effectValue = 64;
					imageProcessing.Mosaic(imgAfter, effectValue);
				}
				else if(m_strEffectType == "Blur")
				{
					// Blur size is scaled the same way and clamped to 3..255. Slider 10 with scale
					// 0.2 gives 2, which is raised to 3.
					effectValue = (int)(effectValue * scale);
					if(effectValue < 3)
						effectValue = 3;
					if(effectValue > 255)
						effectValue = 255;
					imageProcessing.Average(imgAfter, effectValue);
				}
				else if(m_strEffectType == "Sharpen")
				{
					imageProcessing.Sharpen(imgAfter, effectValue);
				}
				else if(m_strEffectType == "AddNoise")
				{
					LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.ChannelConstants e = LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.ChannelConstants.All;

					imageProcessing.AddNoise(imgAfter, effectValue, e);
				}
				else if(m_strEffectType == "Emboss")
				{
					LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.DirectionConstants e = LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.DirectionConstants.ValueLeft;
					// cboChangeType has no change handler wired, so a new direction shows only at
					// the next slider move or on OK. Text that matches no entry keeps ValueLeft.
					string strType = cboChangeType.Text;

					if(strType == "Left")
						e = LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.DirectionConstants.ValueLeft;
					else if(strType == "Top")
						e = LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.DirectionConstants.ValueTop;
					else if(strType == "Upper Left")
						e = LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.DirectionConstants.ValueTopLeft;
					else if(strType == "Upper Right")
						e = LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.DirectionConstants.ValueTopRight;
					else if(strType == "Bottom")
						e = LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.DirectionConstants.ValueBottom;
					else if(strType == "Lower Left")
						e = LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.DirectionConstants.ValueBottomLeft;
					else if(strType == "Lower Right")
						e = LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.DirectionConstants.ValueBottomRight;
					else if(strType == "Right")
						e = LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.DirectionConstants.ValueRight;

					imageProcessing.Emboss(imgAfter, e, effectValue);
				}
				else if(m_strEffectType == "Solarize")
				{
					imageProcessing.Solarize(imgAfter, effectValue);
				}
				else if(m_strEffectType == "Sepia")
				{
					//Create source and target color factors
					LEAD.Drawing.Imaging.ImageProcessing.ColorFactor firstColor = new LEAD.Drawing.Imaging.ImageProcessing.ColorFactor();
					// Sepia takes no slider value; the two fixed factors are passed to
					// ConvertToColoredGray.
					firstColor.Red		= 300;
					firstColor.Green	= 590;
					firstColor.Blue		= 110;
					LEAD.Drawing.Imaging.ImageProcessing.ColorFactor secondColor = new LEAD.Drawing.Imaging.ImageProcessing.ColorFactor();
					secondColor.Red		= 500;
					secondColor.Green	= 300;
					secondColor.Blue	= 200;

					//Convert to Sepia
					imageProcessing.ConvertToColoredGray(imgAfter, firstColor, secondColor);
				}

				// The after box is refitted to its image and centred in pnlAfter. On the OK path
				// this measures the preview still shown, not the full-size image.
				leadAfter.Height = leadAfter.ImageRectangle.Height ;
				leadAfter.Width = leadAfter.ImageRectangle.Width;
				leadAfter.Top = (pnlAfter.Height - leadAfter.Height) / 2;
				leadAfter.Left = (pnlAfter.Width - leadAfter.Width) / 2;
			}
			catch	(System.Exception eErr)
			{
				MessageBox.Show("Failed to perform the required process. " + eErr.Message.ToString());
				m_poErrLog.logError(strFunctionName, eErr);	
				if(bUpdateOriginal) DialogResult = DialogResult.Cancel;
			}
		}

		#region Button Events
		/// <summary>
		/// Setting DialogResult closes the modal form, and imgOriginal stays unchanged because
		/// previews only touch clones.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The wait cursor covers the full-size processing in changeEffect(true), and the saved
			// cursor is put back afterwards.
			Cursor currCursor = this.Cursor;
			this.Cursor = Cursors.WaitCursor;

			changeEffect(true);
			// changeEffect sets Cancel when processing the full-size image fails.
			if(DialogResult != DialogResult.Cancel) DialogResult = DialogResult.OK;
			this.Cursor = currCursor;
		}
		#endregion

		/// <summary>
		/// Sets the slider range, step, ticks and group caption for m_strEffectType, shows the
		/// direction controls only for Emboss, and redraws the preview. For Sepia, and for a name
		/// that matches no branch, the range stays 0..0.
		/// </summary>
		private void setEffectTypeEntry()
		{
			int minValue = 0;
			int maxValue = 0;
			int smallChange = 0;
			
			// Direction controls start hidden here and are shown again only in the Emboss branch.
			cboChangeType.Visible = false;
			lblChangeType.Visible = false;
			gbxChange.Visible = true;
 
			if(m_strEffectType == "Posterize")
			{
				minValue = 2;
				maxValue = 64;
				smallChange = 2;

				tbrChange.TickFrequency = 8;
				gbxChange.Text = "Level Per Color Plane";
			}
			else if(m_strEffectType == "Mosaic")
			{
				minValue = 2;
				maxValue = 64;
				smallChange = 2;

				tbrChange.TickFrequency = 8;
				gbxChange.Text = "Mosaic";
			}
			else if(m_strEffectType == "Blur")
			{
				minValue = 3;
				maxValue = 255;
				smallChange = 2;

				tbrChange.TickFrequency = 50;
				gbxChange.Text = "Blur";
			}
			else if(m_strEffectType == "Sharpen")
			{
				// Sharpen passes the slider value unscaled, so the effect receives anything from
				// -1000 to 1000.
				minValue = -1000;
				maxValue = 1000;
				smallChange = 2;

				tbrChange.TickFrequency = 500;
				gbxChange.Text = "Sharpen";
			}
			else if(m_strEffectType == "AddNoise")
			{
				minValue = 0;
				maxValue = 1000;
				smallChange = 2;

				tbrChange.TickFrequency = 250;
				gbxChange.Text = "Add Noise";
			}
			else if(m_strEffectType == "Emboss")
			{
				minValue = 0;
				maxValue = 1000;
				smallChange = 2;

				tbrChange.TickFrequency = 250;
				gbxChange.Text = "Emboss";
				// The items are rebuilt each time Emboss is chosen so they do not repeat, and the
				// direction resets to Left.
				cboChangeType.Items.Clear();
				cboChangeType.Items.Add("Left");
				cboChangeType.Items.Add("Top");
				cboChangeType.Items.Add("Upper Left");
				cboChangeType.Items.Add("Upper Right");
				cboChangeType.Items.Add("Bottom");
				cboChangeType.Items.Add("Lower Left");
				cboChangeType.Items.Add("Lower Right");
				cboChangeType.Items.Add("Right");
				cboChangeType.Text = "Left";
				cboChangeType.Visible = true;
				lblChangeType.Visible = true;
			}
			else if(m_strEffectType == "Solarize")
			{
				minValue = 0;
				maxValue = 255;
				smallChange = 1;

				tbrChange.TickFrequency = 50;
				gbxChange.Text = "Solarize";
			}
			else if(m_strEffectType == "Sepia")
			{
				// Sepia has no parameter, so the slider group is hidden and the preview is drawn
				// here; the shared code below then sets the range to 0..0.
				gbxChange.Visible = false;
				changeEffect(false);
			}

			// Setting the range after the branches pulls the TrackBar's Value inside the new range
			// (Mono's TrackBar does not, hence the third line). ValueChanged fires only when that
			// changes Value, so its handler is called here too, to show the new effect.
			tbrChange.Minimum = minValue;
			tbrChange.Maximum = maxValue;
			tbrChange.Value = Math.Min(Math.Max(tbrChange.Value, minValue), maxValue);
			tbrChange.SmallChange = smallChange;
			tbrChange_ValueChanged(tbrChange, EventArgs.Empty);
		}

		/// <summary>
		/// The combo text must match the effect strings in setEffectTypeEntry and changeEffect
		/// exactly.
		/// </summary>
		private void cboEffectType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			m_strEffectType = cboEffectType.Text;
			setEffectTypeEntry();
		}

		/// <summary>
		/// Every slider change re-runs the effect on a fresh clone of imgBefore; the disabled text
		/// box only mirrors the value.
		/// </summary>
		private void tbrChange_ValueChanged(object sender, System.EventArgs e)
		{
			txtChange.Text = tbrChange.Value.ToString();
			changeEffect(false);
		}
	}
}
