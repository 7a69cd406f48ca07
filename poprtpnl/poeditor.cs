/*
 * A Windows Forms dialog for editing one LEAD image. Toolbar buttons either open flip, rotate,
 * exposure, color and effect dialogs, or start a mouse selection that is cropped to (rectangle) or
 * passed to red-eye removal (ellipse). m_CurrentImage is the working image. picMain shows either
 * that image or, during a rectangle selection, a preview: a grayed copy with the selected area
 * copied back in color. Before an edit, resetEditImage puts the working image back into picMain,
 * and setUndoImage then reads it from there and keeps one clone for a single-step undo. Zoom names
 * drive SelectMenuItemByMenuName, which sizes picMain and centers it in pnlMain; m_strZoom holds
 * the last named zoom so edits can apply it again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using LEAD.Drawing;
using LEAD.Drawing.Imaging;
using LEAD.Drawing.Imaging.ImageProcessing;
using LEAD.Windows.Forms;
using poUtils;
using System.Resources;

namespace poprtpnl
{
	public class poeditor : System.Windows.Forms.Form
	{
		/// <summary>
		/// Most handlers below log exceptions through m_poErrLog and carry on, so a failed step
		/// leaves the form in whatever state it had reached.
		/// </summary>
		private poUtils.poConstants		m_poConstant = new poUtils.poConstants();
		private poUtils.poErrLog		m_poErrLog = new poUtils.poErrLog();
		/// <summary>
		/// True while a selection mode is on; the tracking handler and the Paint outline do nothing
		/// while it is false. Crop Image and Fix Red Eye set it back to true after
		/// cancelRubberband, so another selection can be drawn.
		/// </summary>
		private bool					m_bDrawRubberband = false;
		RubberBand						m_rubberband = new RubberBand();
		/// <summary>
		/// Pixels held back from the panel width in the FitWidth zoom. For example, an 825-pixel
		/// client width and a 1600-pixel-wide image give (825-25)/1600 = 0.5.
		/// </summary>
		private int						SCROOLBARSPACE = 25;
		private string					m_title = "DranoRen Image Editor";
		/// <summary>
		/// RectangleFormat is set by Crop and EllipseFormat by Red Eye. It decides whether a grayed
		/// preview is built when a selection ends and which shape the Paint outline uses.
		/// </summary>
		private RubberbandFormat		m_RubberbandFormat = RubberbandFormat.RectangleFormat;
		/// <summary>
		/// One-step undo copy, owned by this form. It is disposed when replaced and in Dispose.
		/// </summary>
		private LEAD.Drawing.Image m_imageUndo;
		private LEAD.Drawing.Image		m_imageRedo;
		/// <summary>
		/// Working image that edits read and that dialog results replace.
		/// </summary>
		public LEAD.Drawing.Image		m_CurrentImage;
		/// <summary>
		/// Grayed copy of the working image, rebuilt by startRubberBand and after a crop, used as
		/// the backdrop of the selection preview.
		/// </summary>
		public LEAD.Drawing.Image		m_CurrentImageBgGray;
		/// <summary>
		/// Preview shown in picMain while a rectangle selection exists; it is never the working
		/// image itself.
		/// </summary>
		public LEAD.Drawing.Image		m_CurrentImageWithRubberband;
		public ImageEdit				m_ImageEdit;
		/// <summary>
		/// Selection in image pixel coordinates, made by dividing picture-box coordinates by the
		/// zoom factors.
		/// </summary>
		private System.Drawing.Rectangle		m_rectSelection;
		/// <summary>
		/// Name of the last named zoom applied. The constructor's BestFit call sets it first;
		/// View_ZoomIn and View_ZoomOut leave it unchanged.
		/// </summary>
		private string m_strZoom;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel pnlMain;
		private LEAD.Windows.Forms.PictureBox picMain;
		private System.Windows.Forms.Panel pnlEditControl;
		private System.Windows.Forms.Panel pnlCropImage;
		private System.Windows.Forms.Panel pnlRedEye;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;
		private poButton btnZoom;
		private poButton btnRedEye;
		private poButton btnEffect;
		private poButton btnCrop;
		private poButton btnExposure;
		private poButton btnColor;
		private poButton btnRotate;
		private poButton btnUndo;
		private poButton btnOK;
		private poButton btnCancel;
		private poButton btnCropImage;
		private poButton btnFixRedEye;
		/// <summary>
		/// Shared by all instances; GetIcon reads from it.
		/// </summary>
		private static ResourceManager rm = new ResourceManager(typeof(poeditor));
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.PictureBox pictureBox2;
		private poButton btnFlip;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Takes the caller's image as the working image without cloning it, so crop and red-eye
		/// fixes, which change m_CurrentImage in place, also change the caller's object. The gray
		/// background copy is built where a selection begins (startRubberBand), from the image as
		/// it is then.
		/// </summary>
		public poeditor(LEAD.Drawing.Image img)
		{
			m_CurrentImage = img;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.Text = m_title;
			this.pnlEditControl.Visible  = false;
			// SizeMode is stretched here, but the BestFit call just after switches it to Fit and
			// also sets m_strZoom.
			this.picMain.LEADImage = m_CurrentImage;
			this.picMain.Zoom = 1.0;
			this.picMain.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.StretchImage;

			this.SelectMenuItemByMenuName("BestFit");
			// picMain is spread over the whole panel client area again so that positionImage can
			// shrink it to the image rectangle it draws and center it.
			this.picMain.Top = 0;
			this.picMain.Left = 0;
			this.picMain.Height= this.pnlMain.ClientRectangle.Height;
			this.picMain.Width=this.pnlMain.ClientRectangle.Width;
			this.positionImage();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// m_CurrentImage is not disposed here; only the copies built inside the form are.
			if( disposing )
			{
				if(m_imageUndo != null)
				{
					m_imageUndo.Dispose();
				}
				if(m_imageRedo != null)
				{
					m_imageRedo.Dispose();
				}
				if(m_CurrentImageBgGray != null)
				{
					m_CurrentImageBgGray.Dispose();
				}
				if(m_CurrentImageWithRubberband != null)
				{
					m_CurrentImageWithRubberband.Dispose();
				}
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(poeditor));
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnOK = new poButton();
			this.btnCancel = new poButton();
			this.panel2 = new System.Windows.Forms.Panel();
			this.btnFlip = new poButton();
			this.btnZoom = new poButton();
			this.btnRedEye = new poButton();
			this.btnEffect = new poButton();
			this.btnCrop = new poButton();
			this.btnExposure = new poButton();
			this.btnColor = new poButton();
			this.btnRotate = new poButton();
			this.btnUndo = new poButton();
			this.pnlMain = new System.Windows.Forms.Panel();
			this.picMain = new LEAD.Windows.Forms.PictureBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.pnlEditControl = new System.Windows.Forms.Panel();
			this.pnlRedEye = new System.Windows.Forms.Panel();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.btnFixRedEye = new poButton();
			this.label2 = new System.Windows.Forms.Label();
			this.pnlCropImage = new System.Windows.Forms.Panel();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.btnCropImage = new poButton();
			this.label1 = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.pnlMain.SuspendLayout();
			this.pnlEditControl.SuspendLayout();
			this.pnlRedEye.SuspendLayout();
			this.pnlCropImage.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnOK);
			this.panel1.Controls.Add(this.btnCancel);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 517);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(840, 48);
			this.panel1.TabIndex = 7;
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
			this.btnOK.Location = new System.Drawing.Point(338, 8);
			this.btnOK.Name = "btnOK";
			this.btnOK.Pushed = false;
			this.btnOK.Size = new System.Drawing.Size(76, 33);
			this.btnOK.TabIndex = 18;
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
			this.btnCancel.Location = new System.Drawing.Point(426, 8);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Pushed = false;
			this.btnCancel.Size = new System.Drawing.Size(76, 33);
			this.btnCancel.TabIndex = 17;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.Color.Transparent;
			this.panel2.Controls.Add(this.btnFlip);
			this.panel2.Controls.Add(this.btnZoom);
			this.panel2.Controls.Add(this.btnRedEye);
			this.panel2.Controls.Add(this.btnEffect);
			this.panel2.Controls.Add(this.btnCrop);
			this.panel2.Controls.Add(this.btnExposure);
			this.panel2.Controls.Add(this.btnColor);
			this.panel2.Controls.Add(this.btnRotate);
			this.panel2.Controls.Add(this.btnUndo);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(840, 72);
			this.panel2.TabIndex = 19;
			// 
			// btnFlip
			// 
			this.btnFlip.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnFlip.BackgroundImage")));
			this.btnFlip.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnFlip.ButtonImage")));
			this.btnFlip.ButtonImageDisabled = null;
			this.btnFlip.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
			this.btnFlip.ButtonText = "Flip";
			this.btnFlip.ButtonType = poUtils.enmButtonType.Toolbar;
			this.btnFlip.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnFlip.DefaultHighlight = false;
			this.btnFlip.Disabled = false;
			this.btnFlip.Location = new System.Drawing.Point(96, 8);
			this.btnFlip.Name = "btnFlip";
			this.btnFlip.Pushed = false;
			this.btnFlip.Size = new System.Drawing.Size(75, 60);
			this.btnFlip.TabIndex = 38;
			this.btnFlip.Click += new System.EventHandler(this.btnFlip_Click);
			// 
			// btnZoom
			// 
			this.btnZoom.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnZoom.BackgroundImage")));
			this.btnZoom.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnZoom.ButtonImage")));
			this.btnZoom.ButtonImageDisabled = null;
			this.btnZoom.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
			this.btnZoom.ButtonText = "Zoom";
			this.btnZoom.ButtonType = poUtils.enmButtonType.Toolbar;
			this.btnZoom.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnZoom.DefaultHighlight = false;
			this.btnZoom.Disabled = false;
			this.btnZoom.Location = new System.Drawing.Point(715, 7);
			this.btnZoom.Name = "btnZoom";
			this.btnZoom.Pushed = false;
			this.btnZoom.Size = new System.Drawing.Size(75, 60);
			this.btnZoom.TabIndex = 37;
			this.btnZoom.Click += new System.EventHandler(this.btnZoom_Click);
			// 
			// btnRedEye
			// 
			this.btnRedEye.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRedEye.BackgroundImage")));
			this.btnRedEye.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnRedEye.ButtonImage")));
			this.btnRedEye.ButtonImageDisabled = null;
			this.btnRedEye.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
			this.btnRedEye.ButtonText = "Red Eye";
			this.btnRedEye.ButtonType = poUtils.enmButtonType.Toolbar;
			this.btnRedEye.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnRedEye.DefaultHighlight = false;
			this.btnRedEye.Disabled = false;
			this.btnRedEye.Location = new System.Drawing.Point(587, 7);
			this.btnRedEye.Name = "btnRedEye";
			this.btnRedEye.Pushed = false;
			this.btnRedEye.Size = new System.Drawing.Size(75, 60);
			this.btnRedEye.TabIndex = 36;
			this.btnRedEye.Click += new System.EventHandler(this.btnRedeye_Click);
			// 
			// btnEffect
			// 
			this.btnEffect.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnEffect.BackgroundImage")));
			this.btnEffect.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnEffect.ButtonImage")));
			this.btnEffect.ButtonImageDisabled = null;
			this.btnEffect.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
			this.btnEffect.ButtonText = "Effect";
			this.btnEffect.ButtonType = poUtils.enmButtonType.Toolbar;
			this.btnEffect.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnEffect.DefaultHighlight = false;
			this.btnEffect.Disabled = false;
			this.btnEffect.Location = new System.Drawing.Point(504, 7);
			this.btnEffect.Name = "btnEffect";
			this.btnEffect.Pushed = false;
			this.btnEffect.Size = new System.Drawing.Size(75, 60);
			this.btnEffect.TabIndex = 35;
			this.btnEffect.Click += new System.EventHandler(this.btnEffect_Click);
			// 
			// btnCrop
			// 
			this.btnCrop.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnCrop.BackgroundImage")));
			this.btnCrop.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnCrop.ButtonImage")));
			this.btnCrop.ButtonImageDisabled = null;
			this.btnCrop.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
			this.btnCrop.ButtonText = "Crop";
			this.btnCrop.ButtonType = poUtils.enmButtonType.Toolbar;
			this.btnCrop.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnCrop.DefaultHighlight = false;
			this.btnCrop.Disabled = false;
			this.btnCrop.Location = new System.Drawing.Point(424, 5);
			this.btnCrop.Name = "btnCrop";
			this.btnCrop.Pushed = false;
			this.btnCrop.Size = new System.Drawing.Size(75, 60);
			this.btnCrop.TabIndex = 34;
			this.btnCrop.Click += new System.EventHandler(this.btnCrop_Click);
			// 
			// btnExposure
			// 
			this.btnExposure.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnExposure.BackgroundImage")));
			this.btnExposure.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnExposure.ButtonImage")));
			this.btnExposure.ButtonImageDisabled = null;
			this.btnExposure.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
			this.btnExposure.ButtonText = "Exposure";
			this.btnExposure.ButtonType = poUtils.enmButtonType.Toolbar;
			this.btnExposure.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnExposure.DefaultHighlight = false;
			this.btnExposure.Disabled = false;
			this.btnExposure.Location = new System.Drawing.Point(344, 8);
			this.btnExposure.Name = "btnExposure";
			this.btnExposure.Pushed = false;
			this.btnExposure.Size = new System.Drawing.Size(75, 60);
			this.btnExposure.TabIndex = 33;
			this.btnExposure.Click += new System.EventHandler(this.btnExposure_Click);
			// 
			// btnColor
			// 
			this.btnColor.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnColor.BackgroundImage")));
			this.btnColor.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnColor.ButtonImage")));
			this.btnColor.ButtonImageDisabled = null;
			this.btnColor.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
			this.btnColor.ButtonText = "Color";
			this.btnColor.ButtonType = poUtils.enmButtonType.Toolbar;
			this.btnColor.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnColor.DefaultHighlight = false;
			this.btnColor.Disabled = false;
			this.btnColor.Location = new System.Drawing.Point(264, 8);
			this.btnColor.Name = "btnColor";
			this.btnColor.Pushed = false;
			this.btnColor.Size = new System.Drawing.Size(75, 60);
			this.btnColor.TabIndex = 32;
			this.btnColor.Click += new System.EventHandler(this.btnColor_Click);
			// 
			// btnRotate
			// 
			this.btnRotate.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRotate.BackgroundImage")));
			this.btnRotate.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnRotate.ButtonImage")));
			this.btnRotate.ButtonImageDisabled = null;
			this.btnRotate.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
			this.btnRotate.ButtonText = "Rotate";
			this.btnRotate.ButtonType = poUtils.enmButtonType.Toolbar;
			this.btnRotate.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnRotate.DefaultHighlight = false;
			this.btnRotate.Disabled = false;
			this.btnRotate.Location = new System.Drawing.Point(184, 8);
			this.btnRotate.Name = "btnRotate";
			this.btnRotate.Pushed = false;
			this.btnRotate.Size = new System.Drawing.Size(75, 60);
			this.btnRotate.TabIndex = 31;
			this.btnRotate.Click += new System.EventHandler(this.btnRotate_Click);
			// 
			// btnUndo
			// 
			this.btnUndo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnUndo.BackgroundImage")));
			this.btnUndo.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnUndo.ButtonImage")));
			this.btnUndo.ButtonImageDisabled = null;
			this.btnUndo.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
			this.btnUndo.ButtonText = "Undo";
			this.btnUndo.ButtonType = poUtils.enmButtonType.Toolbar;
			this.btnUndo.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnUndo.DefaultHighlight = false;
			this.btnUndo.Disabled = false;
			this.btnUndo.Location = new System.Drawing.Point(16, 8);
			this.btnUndo.Name = "btnUndo";
			this.btnUndo.Pushed = false;
			this.btnUndo.Size = new System.Drawing.Size(75, 60);
			this.btnUndo.TabIndex = 30;
			this.btnUndo.Click += new System.EventHandler(this.btnUndo_Click);
			// 
			// pnlMain
			// 
			this.pnlMain.AutoScroll = true;
			this.pnlMain.BackColor = System.Drawing.SystemColors.ControlDark;
			this.pnlMain.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlMain.Controls.Add(this.picMain);
			this.pnlMain.Controls.Add(this.pictureBox1);
			this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlMain.Location = new System.Drawing.Point(176, 72);
			this.pnlMain.Name = "pnlMain";
			this.pnlMain.Size = new System.Drawing.Size(664, 445);
			this.pnlMain.TabIndex = 21;
			// 
			// picMain
			// 
			this.picMain.AutoRepaint = true;
			this.picMain.AutoResetRectangles = true;
			this.picMain.AutoResetScrollPosition = false;
			this.picMain.AutoResetZoom = true;
			this.picMain.AutoScroll = true;
			this.picMain.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.picMain.BackErase = true;
			this.picMain.BorderBottom = 0;
			this.picMain.BorderLeft = 0;
			this.picMain.BorderRight = 0;
			this.picMain.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.picMain.BorderTop = 0;
			this.picMain.DoubleBuffer = true;
			this.picMain.LEADImage = null;
			this.picMain.LeftButtonInteractiveMode = LEAD.Windows.Forms.PictureBox.InteractiveMode.Pan;
			this.picMain.Location = new System.Drawing.Point(173, 125);
			this.picMain.Name = "picMain";
			this.picMain.PanCursor = System.Windows.Forms.Cursors.Hand;
			this.picMain.RightButtonInteractiveMode = LEAD.Windows.Forms.PictureBox.InteractiveMode.Zoom;
			this.picMain.Size = new System.Drawing.Size(227, 159);
			this.picMain.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.Normal;
			this.picMain.SourceRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
			this.picMain.SystemImage = null;
			this.picMain.TabIndex = 4;
			this.picMain.Zoom = 1;
			this.picMain.Paint += new System.Windows.Forms.PaintEventHandler(this.picMain_Paint);
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.SystemColors.ControlDark;
			this.pictureBox1.Location = new System.Drawing.Point(13, 97);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(94, 62);
			this.pictureBox1.TabIndex = 5;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Visible = false;
			// 
			// pnlEditControl
			// 
			this.pnlEditControl.BackColor = System.Drawing.Color.Transparent;
			this.pnlEditControl.Controls.Add(this.pnlRedEye);
			this.pnlEditControl.Controls.Add(this.pnlCropImage);
			this.pnlEditControl.Dock = System.Windows.Forms.DockStyle.Left;
			this.pnlEditControl.Location = new System.Drawing.Point(0, 72);
			this.pnlEditControl.Name = "pnlEditControl";
			this.pnlEditControl.Size = new System.Drawing.Size(176, 445);
			this.pnlEditControl.TabIndex = 20;
			// 
			// pnlRedEye
			// 
			this.pnlRedEye.Controls.Add(this.pictureBox3);
			this.pnlRedEye.Controls.Add(this.btnFixRedEye);
			this.pnlRedEye.Controls.Add(this.label2);
			this.pnlRedEye.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlRedEye.Location = new System.Drawing.Point(0, 232);
			this.pnlRedEye.Name = "pnlRedEye";
			this.pnlRedEye.Size = new System.Drawing.Size(176, 208);
			this.pnlRedEye.TabIndex = 18;
			// 
			// pictureBox3
			// 
			this.pictureBox3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox3.BackgroundImage")));
			this.pictureBox3.Location = new System.Drawing.Point(16, 16);
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new System.Drawing.Size(96, 64);
			this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBox3.TabIndex = 22;
			this.pictureBox3.TabStop = false;
			// 
			// btnFixRedEye
			// 
			this.btnFixRedEye.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnFixRedEye.BackgroundImage")));
			this.btnFixRedEye.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnFixRedEye.ButtonImage")));
			this.btnFixRedEye.ButtonImageDisabled = null;
			this.btnFixRedEye.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
			this.btnFixRedEye.ButtonText = "Fix Red Eye";
			this.btnFixRedEye.ButtonType = poUtils.enmButtonType.Panel;
			this.btnFixRedEye.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnFixRedEye.DefaultHighlight = true;
			this.btnFixRedEye.Disabled = false;
			this.btnFixRedEye.Location = new System.Drawing.Point(13, 168);
			this.btnFixRedEye.Name = "btnFixRedEye";
			this.btnFixRedEye.Pushed = false;
			this.btnFixRedEye.Size = new System.Drawing.Size(144, 33);
			this.btnFixRedEye.TabIndex = 21;
			this.btnFixRedEye.Click += new System.EventHandler(this.btnFixRedEye_Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 96);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(152, 64);
			this.label2.TabIndex = 17;
			this.label2.Text = "Drag the mouse pointer across the eye to create a selection, then click \"Fix Red E" +
				"ye\" button below.";
			// 
			// pnlCropImage
			// 
			this.pnlCropImage.Controls.Add(this.pictureBox2);
			this.pnlCropImage.Controls.Add(this.btnCropImage);
			this.pnlCropImage.Controls.Add(this.label1);
			this.pnlCropImage.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlCropImage.Location = new System.Drawing.Point(0, 0);
			this.pnlCropImage.Name = "pnlCropImage";
			this.pnlCropImage.Size = new System.Drawing.Size(176, 232);
			this.pnlCropImage.TabIndex = 17;
			// 
			// pictureBox2
			// 
			this.pictureBox2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox2.BackgroundImage")));
			this.pictureBox2.Location = new System.Drawing.Point(16, 16);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(96, 72);
			this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBox2.TabIndex = 21;
			this.pictureBox2.TabStop = false;
			// 
			// btnCropImage
			// 
			this.btnCropImage.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnCropImage.BackgroundImage")));
			this.btnCropImage.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnCropImage.ButtonImage")));
			this.btnCropImage.ButtonImageDisabled = null;
			this.btnCropImage.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
			this.btnCropImage.ButtonText = "Crop Image";
			this.btnCropImage.ButtonType = poUtils.enmButtonType.Panel;
			this.btnCropImage.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnCropImage.DefaultHighlight = true;
			this.btnCropImage.Disabled = false;
			this.btnCropImage.Location = new System.Drawing.Point(8, 184);
			this.btnCropImage.Name = "btnCropImage";
			this.btnCropImage.Pushed = false;
			this.btnCropImage.Size = new System.Drawing.Size(144, 33);
			this.btnCropImage.TabIndex = 20;
			this.btnCropImage.Click += new System.EventHandler(this.btnCropImage_Click);
			this.btnCropImage.Load += new System.EventHandler(this.btnCropImage_Load);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(8, 96);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(152, 72);
			this.label1.TabIndex = 17;
			this.label1.Text = "To crop the image, using the mouse, draw a selection you want to keep on the image" +
				", and then click \"Crop Image\" button below.";
			// 
			// poeditor
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(840, 565);
			this.Controls.Add(this.pnlMain);
			this.Controls.Add(this.pnlEditControl);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "poeditor";
			this.Text = "DranoRen Editor";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Resize += new System.EventHandler(this.poeditor_Resize);
			this.Load += new System.EventHandler(this.poeditor_Load);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.pnlMain.ResumeLayout(false);
			this.pnlEditControl.ResumeLayout(false);
			this.pnlRedEye.ResumeLayout(false);
			this.pnlCropImage.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region event
		private void poeditor_Load(object sender, System.EventArgs e)
		{
			this.BackColor = m_poConstant.FormBackgroundColor;
			this.pnlMain.BackColor = m_poConstant.FormContentBackgroundColor;
			this.picMain.BackColor = m_poConstant.FormContentBackgroundColor; 

			// The zoom menu lives on the button's ContextMenu, and btnZoom_Click shows it under
			// the button.
			btnZoom.ContextMenu = new ContextMenu(CreateZoomMenu());

			// Uses 100% only when the whole image already fits inside the picture box on both
			// axes. Otherwise the image is shrunk to fit, keeping its shape.
			if(m_CurrentImage.Height<picMain.Height && m_CurrentImage.Width<picMain.Width)
			{
				// For example, a 300 by 200 image in a 400 by 300 box passes. An image exactly as
				// wide as the box goes to BestFit, because both tests are strict.
				SelectMenuItemByMenuName("100%");
			}
			else
			{
				SelectMenuItemByMenuName("BestFit");
			}

		}

		private void poeditor_Resize(object sender, System.EventArgs e)
		{			
		}
		#endregion

		#region function
		#region Photo Editing
		/// <summary>
		/// Returns a clone, or null when Clone throws, after logging it. Callers store the result
		/// as is; a null undo copy makes btnUndo_Click return early.
		/// </summary>
		private LEAD.Drawing.Image CloneImage(LEAD.Drawing.Image image)
		{
			string			strFunctionName = "poeditor!CloneImage";
			LEAD.Drawing.Image	newImage = null;

			try
			{
				newImage = (LEAD.Drawing.Image)image.Clone();
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunctionName, ex);
			}
			return newImage;
		}
		#endregion

		/// <summary>
		/// Fetches a named resource and casts it to Bitmap. A name that is not found gives null,
		/// and a resource of another type makes the cast throw.
		/// </summary>
		public System.Drawing.Bitmap GetIcon(string iconName)
		{
			return (System.Drawing.Bitmap)rm.GetObject(iconName);
		}
		/// <summary>
		/// Shrinks picMain to the image rectangle it draws and centers it in pnlMain. A negative
		/// offset is pinned to 0 so the top-left edge stays in the panel when the image is larger
		/// than it. For example, a 600-high panel and a 400-high image give Top = 100; an 800-high
		/// image gives -100, which becomes 0. AutoScroll is off while picMain moves and back on
		/// afterwards.
		/// </summary>
		private void positionImage()
		{
			this.pnlMain.AutoScroll = false;
			picMain.Height=picMain.ImageRectangle.Height;
			picMain.Width=picMain.ImageRectangle.Width;
			picMain.Top=(pnlMain.ClientRectangle.Height - picMain.Height)/2;
			if(picMain.Top < 0)
			{
				picMain.Top = 0;
			}
			picMain.Left=(pnlMain.ClientRectangle.Width - picMain.Width)/2;
			if(picMain.Left < 0)
			{
				picMain.Left = 0;
			}
			this.pnlMain.AutoScroll = true;
		}
		public MenuItem[] CreateZoomMenu()
		{
			// Each item's Name is one of the keys SelectMenuItemByMenuName tests; View_ZoomIn and
			// View_ZoomOut are not in this menu.
			MenuItem[] subitems = new MenuItem[8];

			subitems[0]=ProcessMenuItem("BestFit",  "Best Fit");
			subitems[1]=ProcessMenuItem("FitWidth",  "Fit Width");

			subitems[2]=ProcessMenuItem("25%",  "25%");
			subitems[3]=ProcessMenuItem("50%",  "50%");
			subitems[4]=ProcessMenuItem("75%",  "75%");
			subitems[5]=ProcessMenuItem("100%",  "100%");
			subitems[6]=ProcessMenuItem("200%",  "200%");
			subitems[7]=ProcessMenuItem("400%",  "400%");

			return subitems;
		}

		public MenuItem ProcessMenuItem(string strName,string strText)
		{
			// Turns the escaped "&amp;" back into a single "&". The check on "&" only skips the
			// Replace call when the text has none.
			if (strText.IndexOf("&")!=-1) 
			{
				strText = strText.Replace("&amp;","&");
			}
			// The Name carries the key that SelectMenuItem passes on, while the Text is only the
			// label.
			poMenuItem tempMenuItem = new poMenuItem(strText, new EventHandler(this.SelectMenuItem), Shortcut.None);
			tempMenuItem.Name = strName;
			return tempMenuItem;
		}
		public void SelectMenuItem(object sender, EventArgs e)
		{
			// Senders that are not poMenuItem are ignored.
			if (typeof(poMenuItem).IsInstanceOfType(sender)) 
			{
				poMenuItem menu = (poMenuItem) sender;
				SelectMenuItemByMenuName(menu.Name);
			}			
		}
		/// <summary>
		/// Applies a zoom by name. The named percentages, BestFit and FitWidth first spread picMain
		/// over the panel, then set Zoom and SizeMode, then let positionImage shrink and center it.
		/// View_ZoomIn and View_ZoomOut instead double or halve picMain itself in StretchImage
		/// mode.
		/// </summary>
		public void SelectMenuItemByMenuName (string menuName)
		{
			System.Windows.Forms.Cursor tmpCursor = this.Cursor;

				if (menuName=="View_ZoomIn") 
				{
				// The limit is checked before doubling, so 3000 by 2000 still doubles to 6000 by
				// 4000, and only the next call stops.
				if(picMain.Height>5000 || picMain.Width >5000)
				{
					return;
				}
					picMain.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.StretchImage;
					picMain.Height *= 2;
					picMain.Width *= 2;
					this.positionImage();
				}
				else if(menuName=="View_ZoomOut") 
				{
				// Stops halving once either side is under 10 pixels; 18 becomes 9, and the next
				// call returns at once.
				if(picMain.Height<10 || picMain.Width <10)
				{
					return;
				}
					picMain.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.StretchImage;
					picMain.Height /= 2;
					picMain.Width /= 2;
					this.positionImage();
				}

				else if(menuName=="25%") 
				{
				// As in the 50%, 75% and 200% branches, this tests picMain's current size before
				// the reset below; 100% and 400% have no such test.
				if(picMain.Height<10 || picMain.Width <10)
				{
					return;
				}
					picMain.Zoom=0.25;
					picMain.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.Normal;
					picMain.Top=0;
					picMain.Left=0;
					// picMain must fill the panel before positionImage, because the image
					// rectangle it reads is laid out inside picMain's current bounds.
					picMain.Height=pnlMain.ClientRectangle.Height;
					picMain.Width=pnlMain.ClientRectangle.Width;
					this.positionImage();
					m_strZoom = menuName;
				}
				else if(menuName=="50%") 
				{
				if(picMain.Height<10 || picMain.Width <10)
				{
					return;
				}
					picMain.Zoom=0.5;
					picMain.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.Normal;
					picMain.Top=0;
					picMain.Left=0;
					picMain.Height=pnlMain.ClientRectangle.Height;
					picMain.Width=pnlMain.ClientRectangle.Width;
					this.positionImage();
					m_strZoom = menuName;
				}
				else if(menuName=="75%") 
				{
				if(picMain.Height<10 || picMain.Width <10)
				{
					return;
				}
					picMain.Zoom=0.75;
					picMain.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.Normal;
					picMain.Top=0;
					picMain.Left=0;
					picMain.Height=pnlMain.ClientRectangle.Height;
					picMain.Width=pnlMain.ClientRectangle.Width;
					this.positionImage();
					m_strZoom = menuName;
				}

				else if(menuName=="100%") 
				{
					picMain.Zoom=1;
					picMain.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.Normal;
					picMain.Top=0;
					picMain.Left=0;
					picMain.Height=pnlMain.ClientRectangle.Height;
					picMain.Width=pnlMain.ClientRectangle.Width;
					this.positionImage();
					m_strZoom = menuName;
				}
				else if(menuName=="200%") 
				{
				if(picMain.Height<10 || picMain.Width <10)
				{
					return;
				}
					picMain.Zoom=2;
					picMain.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.Normal;
					picMain.Top=0;
					picMain.Left=0;
					picMain.Height=pnlMain.ClientRectangle.Height;
					picMain.Width=pnlMain.ClientRectangle.Width;
					this.positionImage();
					m_strZoom = menuName;
				}
				else if(menuName=="400%") 
				{
					picMain.Zoom=4;
					picMain.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.Normal;
					picMain.Top=0;
					picMain.Left=0;
					picMain.Height=pnlMain.ClientRectangle.Height;
					picMain.Width=pnlMain.ClientRectangle.Width;
					this.positionImage();
					m_strZoom = menuName;
				}
				else if(menuName=="BestFit")
				{
					// Zoom is reset to 1 before Fit mode does the scaling, so a zoom left over
					// from an earlier choice does not apply.
					picMain.Zoom=1;
						picMain.Top=0;
					picMain.Left=0;
					picMain.Height=pnlMain.ClientRectangle.Height;
					picMain.Width=pnlMain.ClientRectangle.Width;
					picMain.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.Fit;
					this.positionImage();
					m_strZoom = menuName;
				}
				else if(menuName=="FitWidth")
				{
					// Scales the image width to the panel width minus SCROOLBARSPACE. Height is
					// not considered, so a tall image scrolls vertically.
					float tmpZoom = (float)(pnlMain.ClientRectangle.Width - SCROOLBARSPACE)/(float)picMain.LEADImage.Width; 
					picMain.Zoom = (Double)tmpZoom;
					picMain.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.Normal;

						picMain.Top=0;
					picMain.Left=0;
					picMain.Height=pnlMain.ClientRectangle.Height;
					picMain.Width=pnlMain.ClientRectangle.Width;
					this.positionImage();
					m_strZoom = menuName;
				}
				else
				{
					// Any name outside the list above ends here and is shown in a message box.
					MessageBox.Show(menuName);
				}
			this.Cursor = tmpCursor;
		}

		private void btnFlip_Click(object sender, System.EventArgs e)
		{         
			string			strFunctionName = "poeditor!btnFlip_Click";

			try
			{
				// As for the other edit buttons, resetEditImage puts the real image back into
				// picMain before setUndoImage reads it, not the grayed rubberband preview.
				resetEditImage();
				setUndoImage();
				ImageEditDialogFlip dlg=new ImageEditDialogFlip();
				// On OK the dialog's imgOriginal becomes the working image; on Cancel the working
				// image is kept as it was.
				dlg.imgOriginal=m_CurrentImage;
				if(dlg.ShowDialog()==DialogResult.OK)
				{
					m_CurrentImage=dlg.imgOriginal;
					picMain.LEADImage=m_CurrentImage;
					// A selection still on gets a backdrop of the flipped picture.
					if(m_bDrawRubberband)
					{
						this.startRubberBand();
					}
				}
				dlg.Dispose();
		}
		catch(Exception ex)
		{
			m_poErrLog.logError(strFunctionName, ex);
		}
		}

		private void btnRotate_Click(object sender, System.EventArgs e)
		{         
			string			strFunctionName = "poeditor!btnRotate_Click";

			try
			{
				// Unlike Flip, Rotate also leaves selection mode and hides the side tools.
				resetEditImage();
				hideCropAndRedEyeToolPanel();
				setUndoImage();
				ImageEditDialogRotate dlg=new ImageEditDialogRotate();
				dlg.imgOriginal=m_CurrentImage;
				if(dlg.ShowDialog()==DialogResult.OK)
				{
					m_CurrentImage=dlg.imgOriginal;
					picMain.LEADImage=m_CurrentImage;
					// A rotated image can have other dimensions, so the last zoom is applied again
					// to resize picMain.
					this.SelectMenuItemByMenuName(m_strZoom);
				}
				dlg.Dispose();
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunctionName, ex);
			}
		}

		private void btnExposure_Click(object sender, System.EventArgs e)
		{         
			string			strFunctionName = "poeditor!btnExposure_Click";

			try
			{
				resetEditImage();
				hideCropAndRedEyeToolPanel();
				setUndoImage();
				ImageEditDialogExposure dlg=new ImageEditDialogExposure();
				dlg.imgOriginal=m_CurrentImage;
				if(dlg.ShowDialog()==DialogResult.OK)
				{
					m_CurrentImage=dlg.imgOriginal;
					picMain.LEADImage=m_CurrentImage;
				}
				dlg.Dispose();
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunctionName, ex);
			}
		}
		/// <summary>
		/// Puts the working image back into picMain, disposes the selection preview and applies the
		/// last zoom again. Edit handlers call it before setUndoImage, which reads picMain.
		/// </summary>
		private void resetEditImage()
		{
			string strFunctionName = "poeditor!resetEditImage";
			try
			{
				picMain.LEADImage = m_CurrentImage;
				if(m_CurrentImageWithRubberband != null)
				{
					m_CurrentImageWithRubberband.Dispose();
				}
				this.SelectMenuItemByMenuName(m_strZoom);
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunctionName, ex);
			}
		}
		private void btnColor_Click(object sender, System.EventArgs e)
		{         
			string strFunctionName = "poeditor!btnColor_Click";
			try
			{
				resetEditImage();
				hideCropAndRedEyeToolPanel();
				setUndoImage();
				ImageEditDialogColor dlg=new ImageEditDialogColor();
				dlg.imgOriginal=m_CurrentImage;
				if(dlg.ShowDialog()==DialogResult.OK)
				{
					m_CurrentImage=dlg.imgOriginal;
					picMain.LEADImage=m_CurrentImage;
				}
				dlg.Dispose();
				return;
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunctionName, ex);
			}
		}

		private void btnEffect_Click(object sender, System.EventArgs e)
		{         
			string strFunctionName = "poeditor!btnEffect_Click";
			try
			{
				resetEditImage();
				hideCropAndRedEyeToolPanel();
				setUndoImage();
				ImageEditDialogEffect dlg=new ImageEditDialogEffect();
				dlg.imgOriginal=m_CurrentImage;
				if(dlg.ShowDialog()==DialogResult.OK)
				{
					m_CurrentImage=dlg.imgOriginal;
					picMain.LEADImage=m_CurrentImage;
				}
				dlg.Dispose();
				return;
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunctionName, ex);
			}
		}

		/// <summary>
		/// The undo copy is taken when crop mode starts, so Undo after Crop Image returns the
		/// picture from before the crop. Crop Image stays disabled until a selection with size
		/// ends.
		/// </summary>
		private void btnCrop_Click(object sender, System.EventArgs e)
		{         
			string			strFunctionName = "poeditor!btnCrop_Click";

			try
			{
				resetEditImage();
				setUndoImage();

				this.btnCropImage.Disabled = true;

				this.pnlCropImage.Visible = true;
				this.pnlRedEye.Visible = false;
				this.pnlEditControl.Visible  = true;

				this.startRubberBand();
				// The format is set after startRubberBand, which does not read it; it is only used
				// by the tracking and Paint handlers.
				m_RubberbandFormat = RubberbandFormat.RectangleFormat;
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunctionName, ex);
			}
		}
		/// <summary>
		/// Sets up left-button dashed rubberband tracking on picMain, confined to its client area
		/// and drawn by this form.
		/// </summary>
		private void startRubberBand()
		{
			string 		strFunctionName = "poeditor!startRubberBand";

			try
			{
				this.btnCropImage.Disabled = true;
				// The gray backdrop of the selection preview is made from the picture as it is now.
				if(m_CurrentImageBgGray != null)
				{
					m_CurrentImageBgGray.Dispose();
				}
				m_CurrentImageBgGray = getBackgroundGrayImage(m_CurrentImage);
				//
				// Enable RubberBand feature for left mouse
				// button.
				RubberBandButtonOptions rbOptions = new RubberBandButtonOptions();
				rbOptions.Enabled = true;
				rbOptions.FrameStyle = FrameStyle.Dashed;
				m_rubberband[MouseButtons.Left] = rbOptions;
				//
				// Confine tracking to the picture box.
				m_rubberband.ClipRectangle = picMain.ClientRectangle;
				m_rubberband.Owner = this.picMain;
				m_rubberband.OwnerDraw = true;
				//
				// Add an event handler to detect end of
				// tracking.
				m_rubberband.OnTracking -=new RubberBand.Tracking(this.OnPicMainRubberbandTracking);
				m_rubberband.OnTracking +=new RubberBand.Tracking(this.OnPicMainRubberbandTracking);
				m_bDrawRubberband = true;

			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunctionName, ex);
			}
		}
		/// <summary>
		/// Leaves the side panel showing and ends tracking; callers that want another selection set
		/// m_bDrawRubberband back to true themselves.
		/// </summary>
		private void cancelRubberband()
		{
			this.m_bDrawRubberband = false;
			this.pnlEditControl.Visible  = true;
			this.picMain.RubberBand.Cancel();

			this.btnCropImage.Disabled = true;
		}
		/// <summary>
		/// Hides the whole side panel and leaves selection mode. Rotate, Exposure, Color, Effect
		/// and Zoom call it; Flip does not.
		/// </summary>
		private void hideCropAndRedEyeToolPanel()
		{
			this.pnlCropImage.Visible = true;
			this.pnlRedEye.Visible = false;
			this.pnlEditControl.Visible  = false;

			this.btnCropImage.Disabled = true;
			this.m_bDrawRubberband = false;
			this.picMain.RubberBand.Cancel();
		}
		private void btnCropImage_Click(object sender, System.EventArgs e)
		{         
			string			strFunctionName = "poeditor!btnCropImage_Click";

			try
			{
				ImageProcessing imgProcessing = new ImageProcessing();
				// Trim works on m_CurrentImage in place, using the selection in image pixels.
				imgProcessing.Trim(m_CurrentImage,m_rectSelection);

				picMain.LEADImage = m_CurrentImage;

				if(m_CurrentImageWithRubberband != null)
				{
					m_CurrentImageWithRubberband.Dispose();
				}

				if(m_CurrentImageBgGray != null)
				{
					m_CurrentImageBgGray.Dispose();
				}
				// The backdrop is rebuilt from the cropped image so that its size matches the next
				// preview.
				m_CurrentImageBgGray = getBackgroundGrayImage(m_CurrentImage);

				this.cancelRubberband();

				this.SelectMenuItemByMenuName(m_strZoom);


				picMain.Refresh();
				m_bDrawRubberband = true;
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunctionName, ex);
			}
		}
		/// <summary>
		/// Called by the rubberband. While dragging (Track), it updates the selection and repaints
		/// the outline. When tracking ends (End), it keeps the final selection, shows the grayed
		/// preview for a rectangle, and turns the Crop Image and Fix Red Eye buttons on or off.
		/// </summary>
		public void OnPicMainRubberbandTracking(Object Sender, RubberBandEventArgs e) 
		{
			string			strFunctionName = "poeditor!OnPicMainRubberbandTracking";

			try
			{
				switch(e.Status)
				{
					case RubberBandEventArgs.TrackingStatus.End:
						if(this.m_bDrawRubberband)
						{
							Rectangle rubberbandRect = RubberBand.UnmangleRectangle(e.Rectangle);
							// For example, at zoom factors of 0.5 a 100 by 60 drag at (40, 20)
							// becomes (80, 40, 200, 120) in image pixels.
							Rectangle rectSelection = this.convertToImageRectangle(rubberbandRect);	
							this.m_rectSelection= rectSelection;

							if(rectSelection.Height>0 && rectSelection.Width>0)
							{
								if(this.m_RubberbandFormat == RubberbandFormat.RectangleFormat)
								{
									if(this.m_CurrentImageWithRubberband != null)
									{
										m_CurrentImageWithRubberband.Dispose();
									}
									m_CurrentImageWithRubberband = getRubberbandImage(m_CurrentImage, rectSelection, m_CurrentImageBgGray);
									picMain.LEADImage = m_CurrentImageWithRubberband;

								}
								this.btnCropImage.Disabled = false;
								this.btnFixRedEye.Disabled = false;
								this.SelectMenuItemByMenuName(m_strZoom);
							}
							else if(picMain.LEADImage != m_CurrentImage)
							{
								picMain.LEADImage = m_CurrentImage;
								if(m_CurrentImageWithRubberband != null)
								{
									m_CurrentImageWithRubberband.Dispose();
								}
								this.btnCropImage.Disabled = true;
								this.btnFixRedEye.Disabled = true;
								this.SelectMenuItemByMenuName(m_strZoom);
							}
						}
						break;
					case RubberBandEventArgs.TrackingStatus.Track :
						if(this.m_bDrawRubberband)
						{
							Rectangle rubberbandRect = RubberBand.UnmangleRectangle(e.Rectangle);
							this.m_rectSelection = this.convertToImageRectangle(rubberbandRect);
							// Refresh raises picMain's Paint, which draws the outline from
							// m_rectSelection.
							picMain.Refresh();
							// A drag that has collapsed to zero size is cancelled while still
							// tracking; one made up or to the left goes on.
							if(rubberbandRect.Height<=0 || rubberbandRect.Width<=0)
							{
								picMain.RubberBand.Cancel();
							}
						}

						break;
				}
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunctionName, ex);
			}
		}
		private Rectangle convertToImageRectangle(Rectangle rubberbandRect)
		{
			// Convert.ToInt32 rounds halves to even, so 5 / 2 = 2.5 becomes 2 and 7 / 2 = 3.5
			// becomes 4.
			int pLeft = System.Convert.ToInt32(rubberbandRect.Left  / this.picMain.XZoomFactor);
			int pWidth = System.Convert.ToInt32(rubberbandRect.Width  / this.picMain.XZoomFactor);
			int pTop = System.Convert.ToInt32(rubberbandRect.Top  / this.picMain.YZoomFactor);
			int pHeight = System.Convert.ToInt32(rubberbandRect.Height  / this.picMain.YZoomFactor);
			return new Rectangle(pLeft,pTop,pWidth,pHeight);
		}
		/// <summary>
		/// Inverse of convertToImageRectangle, used to draw the outline in picture-box coordinates.
		/// </summary>
		private Rectangle convertToRubberbandRectangle(Rectangle imageRect)
		{
			int pLeft = System.Convert.ToInt32(imageRect.Left  * this.picMain.XZoomFactor);
			int pWidth = System.Convert.ToInt32(imageRect.Width  * this.picMain.XZoomFactor);
			int pTop = System.Convert.ToInt32(imageRect.Top  * this.picMain.YZoomFactor);
			int pHeight = System.Convert.ToInt32(imageRect.Height  * this.picMain.YZoomFactor);
			return new Rectangle(pLeft,pTop,pWidth,pHeight);
		}

		/// <summary>
		/// Clones the gray backdrop and copies the selected area of srcImage onto it at the same
		/// position, so only the selection shows in color. The caller owns the result; on failure
		/// it logs and returns null.
		/// </summary>
		private LEAD.Drawing.Image getRubberbandImage(LEAD.Drawing.Image srcImage, Rectangle rect, LEAD.Drawing.Image bgImage)
		{
			string			strFunctionName = "poeditor!getRubberbandImage";
			LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing imgProcess;
			try
			{
				imgProcess = new ImageProcessing();
				LEAD.Drawing.Image newImg = (LEAD.Drawing.Image)bgImage.Clone();
				Point pt=new Point(rect.Left,rect.Top);
				imgProcess.Combine(newImg,rect,srcImage,pt,LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.CombineConstants.Overlap);
				return newImg;
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunctionName, ex);
				return null;
			}


		}
		/// <summary>
		/// Returns a new clone with its color stripped by a saturation change and a gamma
		/// correction; srcImage is not changed. The caller owns the result, and on failure it gets
		/// null.
		/// </summary>
		private LEAD.Drawing.Image getBackgroundGrayImage(LEAD.Drawing.Image srcImage)
		{
			string			strFunctionName = "poeditor!getBackgroundGrayImage";
			LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing imgProcess;
			try
			{
				imgProcess = new ImageProcessing();
				LEAD.Drawing.Image newImg = (LEAD.Drawing.Image)srcImage.Clone();
				imgProcess.Saturation(newImg, -1000);
				imgProcess.GammaCorrect(newImg, 200);
				return newImg;
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunctionName, ex);
				return null;
			}

		}
		private void drawRubberbandSelection(System.Drawing.Graphics g)
		{
			string			strFunctionName = "poeditor!drawRubberbandSelection";

			try
			{
				if(!this.m_bDrawRubberband)
					return;

				
				int	zoomedPenWidth = 1;
				// The outline is drawn twice, first solid white and then dashed gray over it, so
				// the gaps between the gray dashes show white.
				Pen pen = new Pen(Color.White,zoomedPenWidth);
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
				
				Rectangle rect = convertToRubberbandRectangle(this.m_rectSelection);

				if(m_RubberbandFormat == RubberbandFormat.RectangleFormat)
				{
					g.DrawRectangle(pen, rect);
				}
				else
				{
					g.DrawEllipse(pen, rect);
				}

				pen.Dispose();
				pen = new Pen(Color.Gray,zoomedPenWidth);
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
				if(m_RubberbandFormat == RubberbandFormat.RectangleFormat)
				{
					g.DrawRectangle(pen, rect);
				}
				else
				{
					g.DrawEllipse(pen, rect);
				}

				pen.Dispose();

			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunctionName, ex);
			}
		}
		private void picMain_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Runs after each refresh of picMain, so the outline is drawn on top of the image.
			this.drawRubberbandSelection(e.Graphics);
		}


		/// <summary>
		/// Same set-up as Crop, but shows the red-eye panel and uses an ellipse selection.
		/// </summary>
		private void btnRedeye_Click(object sender, System.EventArgs e)
		{         
			this.resetEditImage();
			this.setUndoImage();
			this.pnlCropImage.Visible = false;
			this.btnFixRedEye.Disabled = true;
			this.pnlRedEye.Visible = true;
			this.pnlEditControl.Visible  = true;

			this.startRubberBand();
			m_RubberbandFormat = RubberbandFormat.EllipseFormat;

		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// When the form is shown with ShowDialog, setting DialogResult closes it with that
			// result.
			this.DialogResult = DialogResult.Cancel;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}	

		private void btnZoom_Click(object sender, System.EventArgs e)
		{	
			hideCropAndRedEyeToolPanel();
			// Opens the zoom menu just below the button's bottom-left corner.
			btnZoom.ContextMenu.Show(this.btnZoom,new Point(0,btnZoom.Height));
		}

		private void btnUndo_Click(object sender, System.EventArgs e)
		{
			string			strFunctionName = "poeditor!btnUndo_Click";
			try
			{
				if(m_imageUndo == null)
				{
					return;
				}
				// Restores picMain first, so any preview is disposed before the working image is
				// replaced.
				resetEditImage();
				if(m_CurrentImage != null)
				{
					m_CurrentImage.Dispose();
				}
				// A fresh clone is used, so m_imageUndo stays owned by the form until the next
				// setUndoImage replaces it.
				m_CurrentImage =  CloneImage(m_imageUndo);
				picMain.LEADImage = m_CurrentImage;
				this.SelectMenuItemByMenuName(m_strZoom);
				// A selection still on gets a backdrop of the undone picture.
				if(m_bDrawRubberband)
				{
					this.startRubberBand();
				}
				// Only one step can be undone; the next edit turns Undo on again through
				// setUndoImage.
				this.btnUndo.Enabled = false;
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunctionName, ex);
			}
		}
		private void setUndoImage()
		{
			string			strFunctionName = "poeditor!setUndoImage";
			try
			{
				// Reads the working image from picMain, so resetEditImage must run first or the
				// grayed preview would become the working image.
				m_CurrentImage = picMain.LEADImage;
				if(m_imageUndo != null)
				{
					m_imageUndo.Dispose();
				}
				m_imageUndo = CloneImage(m_CurrentImage);
				this.btnUndo.Enabled = true;
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunctionName, ex);
			}
		}
		private void btnFixRedEye_Click(object sender, System.EventArgs e)
		{
			string strFunctionName = "poeditor!btnFixRedEye_Click";
			try
			{
				LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing imgProc = new LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing(); 
				// Opaque black is passed as the color argument of RemoveRedEye.
				Color removeColor = Color.FromArgb(0,0,0);

				LEAD.Drawing.Bitmap image = (LEAD.Drawing.Bitmap)m_CurrentImage;
				
				// The ellipse inside the selection becomes the image's region, and RemoveRedEye
				// then works within it on the working image in place.
				image.AddEllipseToRegion(this.m_rectSelection, LEAD.Drawing.Drawing2D.RegionCombineMode.Union, 
					LEAD.Drawing.Drawing2D.RegionXForm.Default(image.ViewPerspective));

				imgProc.RemoveRedEye(image, removeColor, 140, 100);
				// Emptying the working region lets later processing again cover the whole image
				// and the next fix start with its own selection alone.
				image.MakeRegionEmpty();

				// Assigned again so picMain shows the changed image rather than the preview.
				picMain.LEADImage = m_CurrentImage;
				this.cancelRubberband();


				this.SelectMenuItemByMenuName(m_strZoom);


				picMain.Refresh();
				m_bDrawRubberband = true;

			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunctionName, ex);
			}
		}

		private void btnCropImage_Load(object sender, System.EventArgs e)
		{
		
		}

		#endregion

	}
}
