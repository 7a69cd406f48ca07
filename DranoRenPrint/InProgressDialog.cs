using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DranoRenPrint 
{
	/// <summary>
	/// Summary description for InProgressDialog.
	/// </summary>
	public class InProgressDialog : System.Windows.Forms.Form
	{
		#region Constant and Global member variables
		private System.Windows.Forms.Label lblMessage;

		private System.ComponentModel.IContainer components;
		private int i=0;

		private poUtils.poConstants m_poConstant = new poUtils.poConstants();
		private poUtils.poErrLog m_poErrLog = new poUtils.poErrLog();
		#endregion

		#region Constructor, destructor and events
		/// <summary>
		/// The window has no control box or buttons, so whoever shows it must also close it.
		/// </summary>
		public InProgressDialog()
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
			// Managed components are released only on an explicit Dispose, not from the finalizer.
			if( disposing )
			{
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
			this.lblMessage = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblMessage
			// 
			this.lblMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.lblMessage.Location = new System.Drawing.Point(16, 8);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(264, 48);
			this.lblMessage.TabIndex = 0;
			this.lblMessage.Text = "Exporting images. Please wait ...";
			this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// InProgressDialog
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(288, 66);
			this.ControlBox = false;
			this.Controls.Add(this.lblMessage);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.Name = "InProgressDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Exporting in progress";
			this.Load += new System.EventHandler(this.InProgressDialog_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// On window load event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void InProgressDialog_Load(object sender, System.EventArgs e)
		{
            // The colour comes from the shared constants at load, replacing any designer colour.
            this.BackColor = this.m_poConstant.FormBackgroundColor;

        }
#endregion	

    }
}
