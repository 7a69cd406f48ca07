/*
 * A modal dialog that gathers settings for exporting the project as JPG images: image quality,
 * page range and a save path. The quality radio handlers rewrite the description label, and the
 * page range handlers keep m_bExportCurrentPage in step as the user clicks. Browse fills the path
 * box from a save dialog, or the user types a path there. OK copies the quality and the path into
 * public fields and sets DialogResult, which closes the form. Cancel closes it the same way,
 * without copying either.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DranoRenPrint
{
	/// <summary>
	/// Summary description for Export.
	/// </summary>
	public class Export : System.Windows.Forms.Form
	{
		#region Constant and Global member variables
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox gbxChange;
		/// <summary>
		/// The three quality buttons share gbxChange, so checking one unchecks the other two.
		/// </summary>
		private System.Windows.Forms.RadioButton rdoGood;
		private System.Windows.Forms.RadioButton rdoBetter;
		private System.Windows.Forms.RadioButton rdoBest;
		private System.Windows.Forms.Label lblQualityDesc;
		private System.Windows.Forms.GroupBox groupBox1;
		/// <summary>
		/// Read only in btnOK_Click; its text may come from Browse or be typed directly.
		/// </summary>
		private System.Windows.Forms.TextBox txtFileName;
		private poUtils.poButton btnCancel;
		private poUtils.poButton btnOK;
		private poUtils.poButton btnBrowse;
		private System.Windows.Forms.GroupBox groupBox2;
		/// <summary>
		/// The page range buttons sit in groupBox2, so they are exclusive only with each other and
		/// not with the quality buttons.
		/// </summary>
		private System.Windows.Forms.RadioButton rdoCurrentPage;
		private System.Windows.Forms.RadioButton rdoAllPages;

		/// <summary>
		/// Only used on load, to supply the form background color.
		/// </summary>
		private poUtils.poConstants m_poConstant = new poUtils.poConstants();
		private poUtils.poErrLog m_poErrLog = new poUtils.poErrLog();

		/// <summary>
		/// Set only when OK is clicked, so it stays null after Cancel.
		/// </summary>
		public string m_strExportFileName;
		/// <summary>
		/// Holds "Good", "Better" or "Best" once OK is clicked; callers compare against these exact
		/// strings.
		/// </summary>
		public string m_ImageQuality = "Good";
		/// <summary>
		/// True means current page only; both page range handlers keep this in step with the radio
		/// buttons.
		/// </summary>
		public bool m_bExportCurrentPage = true;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion
		
		#region Constructor, destructor and events
		/// <summary>
		/// Only builds the controls; the background color and the Best default wait for the Load
		/// event.
		/// </summary>
		public Export()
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
			// False means the call came from the finalizer, where only the base cleanup runs.
			if ( disposing )
			{
				// Nothing in InitializeComponent assigns components, so it can still be null here.
				if ( null != components )
					components.Dispose();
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Export));
            this.label1 = new System.Windows.Forms.Label();
            this.gbxChange = new System.Windows.Forms.GroupBox();
            this.rdoBest = new System.Windows.Forms.RadioButton();
            this.rdoBetter = new System.Windows.Forms.RadioButton();
            this.rdoGood = new System.Windows.Forms.RadioButton();
            this.lblQualityDesc = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnBrowse = new poUtils.poButton();
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.btnCancel = new poUtils.poButton();
            this.btnOK = new poUtils.poButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rdoCurrentPage = new System.Windows.Forms.RadioButton();
            this.rdoAllPages = new System.Windows.Forms.RadioButton();
            this.gbxChange.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.33F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(440, 56);
            this.label1.TabIndex = 0;
            this.label1.Text = "Export the project to JPG images. Share your album, collage or scrapbook with yo" +
                "ur friends or print them from a professional photo lab.";
            // 
            // gbxChange
            // 
            this.gbxChange.Controls.Add(this.rdoBest);
            this.gbxChange.Controls.Add(this.rdoBetter);
            this.gbxChange.Controls.Add(this.rdoGood);
            this.gbxChange.Controls.Add(this.lblQualityDesc);
            this.gbxChange.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.33F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
            this.gbxChange.Location = new System.Drawing.Point(16, 80);
            this.gbxChange.Name = "gbxChange";
            this.gbxChange.Size = new System.Drawing.Size(440, 88);
            this.gbxChange.TabIndex = 20;
            this.gbxChange.TabStop = false;
            this.gbxChange.Text = "Select the exported image quality";
            // 
            // rdoBest
            // 
            this.rdoBest.Checked = true;
            this.rdoBest.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.33F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.rdoBest.Location = new System.Drawing.Point(296, 24);
            this.rdoBest.Name = "rdoBest";
            this.rdoBest.Size = new System.Drawing.Size(72, 24);
            this.rdoBest.TabIndex = 2;
            this.rdoBest.TabStop = true;
            this.rdoBest.Text = "Best";
            this.rdoBest.CheckedChanged += new System.EventHandler(this.rdoBest_CheckedChanged);
            // 
            // rdoBetter
            // 
            this.rdoBetter.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.33F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.rdoBetter.Location = new System.Drawing.Point(160, 24);
            this.rdoBetter.Name = "rdoBetter";
            this.rdoBetter.Size = new System.Drawing.Size(72, 24);
            this.rdoBetter.TabIndex = 1;
            this.rdoBetter.Text = "Better";
            this.rdoBetter.CheckedChanged += new System.EventHandler(this.rdoBetter_CheckedChanged);
            // 
            // rdoGood
            // 
            this.rdoGood.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.33F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
            this.rdoGood.Location = new System.Drawing.Point(32, 24);
            this.rdoGood.Name = "rdoGood";
            this.rdoGood.Size = new System.Drawing.Size(80, 24);
            this.rdoGood.TabIndex = 0;
            this.rdoGood.Text = "Good";
            this.rdoGood.CheckedChanged += new System.EventHandler(this.rdoGood_CheckedChanged);
            // 
            // lblQualityDesc
            // 
            this.lblQualityDesc.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.33F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblQualityDesc.Location = new System.Drawing.Point(16, 56);
            this.lblQualityDesc.Name = "lblQualityDesc";
            this.lblQualityDesc.Size = new System.Drawing.Size(416, 24);
            this.lblQualityDesc.TabIndex = 21;
            this.lblQualityDesc.Text = "\'Best\' quality image has highest resolution of at least 300 dpi.";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnBrowse);
            this.groupBox1.Controls.Add(this.txtFileName);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.33F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(16, 256);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(440, 64);
            this.groupBox1.TabIndex = 22;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Where do you want to save the exported images:";
            // 
            // btnBrowse
            // 
            this.btnBrowse.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnBrowse.BackgroundImage")));
            this.btnBrowse.ButtonImage = null;
            this.btnBrowse.ButtonImageDisabled = null;
            this.btnBrowse.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
            this.btnBrowse.ButtonText = "Browse";
            this.btnBrowse.ButtonType = poUtils.enmButtonType.Text;
            this.btnBrowse.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBrowse.DefaultHighlight = false;
            this.btnBrowse.Disabled = false;
            this.btnBrowse.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
            this.btnBrowse.Location = new System.Drawing.Point(352, 24);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Pushed = false;
            this.btnBrowse.Size = new System.Drawing.Size(76, 33);
            this.btnBrowse.TabIndex = 25;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // txtFileName
            // 
            this.txtFileName.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.33F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtFileName.Location = new System.Drawing.Point(16, 32);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.Size = new System.Drawing.Size(328, 23);
            this.txtFileName.TabIndex = 0;
            this.txtFileName.Text = "";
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
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(368, 336);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Pushed = false;
            this.btnCancel.Size = new System.Drawing.Size(76, 33);
            this.btnCancel.TabIndex = 24;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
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
            this.btnOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
            this.btnOK.Location = new System.Drawing.Point(280, 336);
            this.btnOK.Name = "btnOK";
            this.btnOK.Pushed = false;
            this.btnOK.Size = new System.Drawing.Size(76, 33);
            this.btnOK.TabIndex = 23;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rdoCurrentPage);
            this.groupBox2.Controls.Add(this.rdoAllPages);
            this.groupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.33F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
            this.groupBox2.Location = new System.Drawing.Point(16, 176);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(440, 57);
            this.groupBox2.TabIndex = 25;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Page range to export";
            // 
            // rdoCurrentPage
            // 
            this.rdoCurrentPage.Checked = true;
            this.rdoCurrentPage.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.33F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.rdoCurrentPage.Location = new System.Drawing.Point(160, 24);
            this.rdoCurrentPage.Name = "rdoCurrentPage";
            this.rdoCurrentPage.Size = new System.Drawing.Size(128, 24);
            this.rdoCurrentPage.TabIndex = 2;
            this.rdoCurrentPage.TabStop = true;
            this.rdoCurrentPage.Text = "Current Page";
            this.rdoCurrentPage.CheckedChanged += new System.EventHandler(this.rdoCurrentPage_CheckedChanged);
            // 
            // rdoAllPages
            // 
            this.rdoAllPages.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.33F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.rdoAllPages.Location = new System.Drawing.Point(32, 24);
            this.rdoAllPages.Name = "rdoAllPages";
            this.rdoAllPages.TabIndex = 1;
            this.rdoAllPages.Text = "All pages";
            this.rdoAllPages.CheckedChanged += new System.EventHandler(this.rdoAllPages_CheckedChanged);
            // 
            // Export
            // 
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(474, 382);
            this.ControlBox = false;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.gbxChange);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Export";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Export";
            this.Load += new System.EventHandler(this.Export_Load);
            this.gbxChange.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// On Export form load.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Export_Load(object sender, System.EventArgs e)
		{
            // Set at load time from poConstants rather than fixed in the designer code.
            this.BackColor = this.m_poConstant.FormBackgroundColor;

            // Best is the default on every load, matching the description text set in the
            // designer.
            this.rdoBest.Checked = true;
		}

		/// <summary>
		/// Click on the cancel button.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// The public fields keep whatever values they held before, including the defaults if
			// OK was never clicked.
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}

		/// <summary>
		/// Click on the OK button.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Anything other than Good or Better falls through to Best.
			if(this.rdoGood.Checked)
			{
				m_ImageQuality = "Good";
			}
			else if(this.rdoBetter.Checked)
			{
				m_ImageQuality = "Better";
			}
			else
			{
				// m_ImageQuality starts as Good but the form opens with Best checked, so OK with
				// no change gives Best.
				m_ImageQuality = "Best";
			}
			// The path is taken as typed, with no check for an empty name or an extension.
			m_strExportFileName = this.txtFileName.Text;
			// Setting DialogResult closes the modal form; read the public fields only after OK.
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		/// <summary>
		/// Change the quality description for Good option.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void rdoGood_CheckedChanged(object sender, System.EventArgs e)
		{
			// CheckedChanged fires on both check and uncheck, so only the newly checked button
			// rewrites the label.
			if(this.rdoGood.Checked)
			{
				// Each quality handler writes only its own text, so the label always matches the
				// checked button.
				this.lblQualityDesc.Text = "'Good' quality image has high resolution of 100 dpi.";
			}
		}

		/// <summary>
		/// Change the quality description for Better option.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void rdoBetter_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.rdoBetter.Checked)
			{
				this.lblQualityDesc.Text = "'Better' quality image has higher resolution of at least 150 dpi.";
			}
		}

		/// <summary>
		/// Change the quality description for Best option.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void rdoBest_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.rdoBest.Checked)
			{
				this.lblQualityDesc.Text = "'Best' quality image has highest resolution of at least 300 dpi.";
			}
		}

		/// <summary>
		/// Select the path to save export images.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
			// A single entry in the filter string, so only jpg files are offered.
			dlg.Filter = "jpg files (*.jpg)|*.jpg";
			// FilterIndex is one-based, and with a single filter the jpg entry is the only choice.
			dlg.FilterIndex = 0 ;
			// After the dialog closes, the working directory goes back to what it was before, even
			// if the user browsed elsewhere.
			dlg.RestoreDirectory = true ;
			// A name typed without an extension gets .jpg appended.
			dlg.DefaultExt="jpg";
			// If the user cancels the save dialog, the text box keeps its previous contents.
			if(dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK )
			{
				txtFileName.Text = dlg.FileName;
			}
			// Created on each click and disposed here, so no dialog state carries over from one
			// Browse to the next.
			dlg.Dispose();
		}

		/// <summary>
		/// Selecte the export page range option - Current page only.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void rdoCurrentPage_CheckedChanged(object sender, System.EventArgs e)
		{
            // The field starts true to match rdoCurrentPage being checked in the designer, so it
            // is correct even if neither handler ever fires.
            this.m_bExportCurrentPage = this.rdoCurrentPage.Checked;
		}

		/// <summary>
		/// Selecte the export page range option - All pages.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void rdoAllPages_CheckedChanged(object sender, System.EventArgs e)
		{
			// Both range handlers fire on a change and write the same value, so their order does
			// not matter.
			this.m_bExportCurrentPage = !this.rdoAllPages.Checked;
		}
     

        #endregion

    }
}
