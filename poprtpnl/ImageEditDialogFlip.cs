/*
 * A modal dialog that lets the user preview a vertical flip and a horizontal reverse on a
 * scaled-down copy of imgOriginal, then applies the chosen operations to imgOriginal itself on OK.
 * Load clones and shrinks the original into imgBefore, then clones that into imgAfter. The Flip
 * and Reverse buttons change imgAfter at once and toggle a flag each. OK applies only the flags
 * still set, so imgOriginal changes only when the user confirms.
 */
namespace poprtpnl
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using LEAD.Drawing;

	/// <summary>
	/// Summary description for ImageEditDialog.
	/// </summary>
	public class ImageEditDialogFlip : System.Windows.Forms.Form
	{
		private poUtils.poConstants m_poConstant = new poUtils.poConstants();
		private poUtils.poErrLog m_poErrLog = new poUtils.poErrLog();
		/// <summary>
		/// Preview size in pixels, equal to the 140x140 preview panels so a resized image fits
		/// inside them.
		/// </summary>
		private const int m_MaxImageSize = 140;
		/// <summary>
		/// Must be set by the caller before the form loads, since Load clones it without a null
		/// check.
		/// </summary>
		public LEAD.Drawing.Image imgOriginal;
		private LEAD.Drawing.Image imgBefore;
		public LEAD.Drawing.Image imgAfter;
		private LEAD.Windows.Forms.PictureBox leadBefore;
		private LEAD.Windows.Forms.PictureBox leadAfter;
		private System.Windows.Forms.GroupBox gbxFlip;
		private System.Windows.Forms.Button btnFlip;
		private System.Windows.Forms.Button btnReverse;
		private System.Windows.Forms.Panel pnlBefore;
		private System.Windows.Forms.Panel pnlAfter;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox gbxPreview;
		private poUtils.poButton btnOK;
		private poUtils.poButton btnCancel;

		/// <summary>
		/// Each click toggles the flag, and two flips cancel out, so OK applies only the net
		/// result.
		/// </summary>
		public bool m_bFlip = false;
		public bool m_bReverse = false;

		LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing imageProcessing =
			new LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing();

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ImageEditDialogFlip()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Only imgBefore is released here; the public images imgAfter and imgOriginal are
				// not disposed by this form.
				if (imgBefore != null)
				{
					imgBefore.Dispose();
				}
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ImageEditDialogFlip));
			this.leadBefore = new LEAD.Windows.Forms.PictureBox();
			this.leadAfter = new LEAD.Windows.Forms.PictureBox();
			this.gbxFlip = new System.Windows.Forms.GroupBox();
			this.btnReverse = new System.Windows.Forms.Button();
			this.btnFlip = new System.Windows.Forms.Button();
			this.pnlBefore = new System.Windows.Forms.Panel();
			this.pnlAfter = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.gbxPreview = new System.Windows.Forms.GroupBox();
			this.btnOK = new poUtils.poButton();
			this.btnCancel = new poUtils.poButton();
			this.gbxFlip.SuspendLayout();
			this.pnlBefore.SuspendLayout();
			this.pnlAfter.SuspendLayout();
			this.gbxPreview.SuspendLayout();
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
			this.leadAfter.LeftButtonInteractiveMode = LEAD.Windows.Forms.PictureBox.InteractiveMode.None;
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
			// gbxFlip
			// 
			this.gbxFlip.Controls.Add(this.btnReverse);
			this.gbxFlip.Controls.Add(this.btnFlip);
			this.gbxFlip.Location = new System.Drawing.Point(16, 216);
			this.gbxFlip.Name = "gbxFlip";
			this.gbxFlip.Size = new System.Drawing.Size(304, 80);
			this.gbxFlip.TabIndex = 7;
			this.gbxFlip.TabStop = false;
			this.gbxFlip.Text = "Flip/Reverse";
			// 
			// btnReverse
			// 
			this.btnReverse.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnReverse.Image = ((System.Drawing.Image)(resources.GetObject("btnReverse.Image")));
			this.btnReverse.Location = new System.Drawing.Point(48, 24);
			this.btnReverse.Name = "btnReverse";
			this.btnReverse.Size = new System.Drawing.Size(60, 35);
			this.btnReverse.TabIndex = 1;
			this.btnReverse.Click += new System.EventHandler(this.btnReverse_Click);
			// 
			// btnFlip
			// 
			this.btnFlip.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnFlip.Image = ((System.Drawing.Image)(resources.GetObject("btnFlip.Image")));
			this.btnFlip.Location = new System.Drawing.Point(192, 24);
			this.btnFlip.Name = "btnFlip";
			this.btnFlip.Size = new System.Drawing.Size(60, 35);
			this.btnFlip.TabIndex = 0;
			this.btnFlip.Click += new System.EventHandler(this.btnFlip_Click);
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
			this.btnOK.ButtonImageDisabled = null;
			this.btnOK.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
			this.btnOK.ButtonText = "OK";
			this.btnOK.ButtonType = poUtils.enmButtonType.Text;
			this.btnOK.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnOK.DefaultHighlight = false;
			this.btnOK.Disabled = false;
			this.btnOK.Location = new System.Drawing.Point(136, 304);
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
			this.btnCancel.ButtonImageDisabled = null;
			this.btnCancel.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
			this.btnCancel.ButtonText = "Cancel";
			this.btnCancel.ButtonType = poUtils.enmButtonType.Text;
			this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnCancel.DefaultHighlight = false;
			this.btnCancel.Disabled = false;
			this.btnCancel.Location = new System.Drawing.Point(224, 304);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Pushed = false;
			this.btnCancel.Size = new System.Drawing.Size(76, 33);
			this.btnCancel.TabIndex = 15;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// ImageEditDialogFlip
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(338, 350);
			this.ControlBox = false;
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.gbxPreview);
			this.Controls.Add(this.gbxFlip);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "ImageEditDialogFlip";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Flip";
			this.Load += new System.EventHandler(this.ImageEditDialogFlip_Load);
			this.gbxFlip.ResumeLayout(false);
			this.pnlBefore.ResumeLayout(false);
			this.pnlAfter.ResumeLayout(false);
			this.gbxPreview.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void ImageEditDialogFlip_Load(object sender, System.EventArgs e)
		{
			this.BackColor = m_poConstant.FormBackgroundColor;
			imgBefore = (LEAD.Drawing.Image)imgOriginal.Clone();
			System.Drawing.Size relatedSize;
			// The longer side is set to the maximum size and the other is passed as 0; a 300x200
			// image gets (140, 0), and a square image takes the else branch.
			if(imgBefore.Width > imgBefore.Height)
				relatedSize = new Size(m_MaxImageSize,0);
			else
				relatedSize = new Size(0,m_MaxImageSize);

			LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.ResizeConstants resizeConstants =
				LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.ResizeConstants.Default;
			imageProcessing.Size(imgBefore, relatedSize, resizeConstants);

			imgAfter = (LEAD.Drawing.Image)imgBefore.Clone();

			leadBefore.LEADImage = imgBefore;
			// The box is enlarged to the maximum size before SizeImage, so ImageRectangle reports
			// the fitted image size, which the box then shrinks to.
			leadBefore.Height = m_MaxImageSize;
			leadBefore.Width = m_MaxImageSize;
			leadBefore.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.SizeImage;
			leadBefore.Height = leadBefore.ImageRectangle.Height;
			leadBefore.Width = leadBefore.ImageRectangle.Width;
			// Centres the box in the panel; a height of 93 gives Top = (140 - 93) / 2 = 23.
			leadBefore.Top = ( pnlBefore.Height - leadBefore.Height) / 2;
			leadBefore.Left = (pnlBefore.Width  - leadBefore.Width) / 2;

			leadAfter.Height = m_MaxImageSize;
			leadAfter.Width = m_MaxImageSize;
			leadAfter.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.SizeImage;
			leadAfter.LEADImage = imgAfter;
			leadAfter.Height = leadAfter.ImageRectangle.Height;
			leadAfter.Width = leadAfter.ImageRectangle.Width;
			// Uses pnlBefore's size; both panels are 140x140, so the result matches centring in
			// pnlAfter.
			leadAfter.Top = (pnlBefore.Height - leadAfter.Height) / 2;
			leadAfter.Left = (pnlBefore.Width - leadAfter.Width) / 2;
		}

		private void btnFlip_Click(object sender, System.EventArgs e)
		{
			m_bFlip = !m_bFlip;
			imageProcessing.Flip(imgAfter);
		}

		private void btnReverse_Click(object sender, System.EventArgs e)
		{
			m_bReverse = !m_bReverse;
			imageProcessing.Reverse(imgAfter);
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			Cursor oldCursor = this.Cursor;    
			this.Cursor = Cursors.WaitCursor;
			// The operations are replayed on the full-size original, since the buttons only
			// changed the preview.
			if(m_bFlip)
				imageProcessing.Flip(this.imgOriginal);
			if(m_bReverse)
				imageProcessing.Reverse(this.imgOriginal);

			// Setting DialogResult closes the modal dialog after this handler returns, so the
			// cursor is still restored.
			this.DialogResult = DialogResult.OK;

			this.Cursor = oldCursor;    
		}
	}
}
