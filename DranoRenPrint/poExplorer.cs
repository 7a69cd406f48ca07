/*
 * Implements an image-picking dialog: a folder tree on the left and an image list (polstvw1) on
 * the right. The constructor fills the tree with Desktop, My Documents and the logical drives, and
 * expanding a node fills in its subfolders. Selecting a folder starts a worker thread that uses
 * Invoke to load that folder's images into the list on the UI thread. OK, Cancel and closing the
 * window all hide the form rather than dispose it, so callers can read getFileNames() afterwards.
 * m_bUserClicked lets the tree handlers run only after a mouse click on the tree, and OK and
 * Cancel reset it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Resources;


namespace DranoRenPrint
{
	/// <summary>
	/// Summary description for poExplorer.
	/// </summary>
	public class poExplorer : System.Windows.Forms.Form
	{
		/// <summary>
		/// Worker for the most recent folder selection; a newer selection replaces it.
		/// </summary>
		private System.Threading.Thread m_threadOpenFolder;
		// The selected folder's path, read on the UI thread for the worker.
		private string m_strOpenFolderPath;
		private poUtils.poConstants m_poConstant = new poUtils.poConstants();
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TreeNode openedNode;
		private poUtils.poErrLog m_poErrLog = new poUtils.poErrLog();
		private System.Windows.Forms.ImageList imglstFileIcons;
		private System.Windows.Forms.ImageList imglstTreeView;
		private System.Windows.Forms.TreeView tvw;
		private System.Windows.Forms.Panel pnlHeader;
		private System.Windows.Forms.Panel MainPanel;
		private System.Windows.Forms.Panel WorkingPanel;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel pnlFooter;
		private poUtils.poButton btnOK;
		private poUtils.poButton btnCancel;
		private poImageUtils.polstvw polstvw1;
		private System.Windows.Forms.Splitter splitter1;
		/// <summary>
		/// Set by tvw_Click and cleared by OK and Cancel. While it is false, expand and select
		/// events on the tree are ignored.
		/// </summary>
		bool m_bUserClicked = false;

		public poExplorer()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			ShowDrives(tvw);
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(poExplorer));
			this.tvw = new System.Windows.Forms.TreeView();
			this.imglstTreeView = new System.Windows.Forms.ImageList(this.components);
			this.imglstFileIcons = new System.Windows.Forms.ImageList(this.components);
			this.pnlHeader = new System.Windows.Forms.Panel();
			this.MainPanel = new System.Windows.Forms.Panel();
			this.WorkingPanel = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.polstvw1 = new poImageUtils.polstvw();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.pnlFooter = new System.Windows.Forms.Panel();
			this.btnOK = new poUtils.poButton();
			this.btnCancel = new poUtils.poButton();
			this.MainPanel.SuspendLayout();
			this.WorkingPanel.SuspendLayout();
			this.panel2.SuspendLayout();
			this.pnlFooter.SuspendLayout();
			this.SuspendLayout();
			// 
			// tvw
			// 
			this.tvw.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tvw.Dock = System.Windows.Forms.DockStyle.Left;
			this.tvw.HideSelection = false;
			this.tvw.ImageList = this.imglstTreeView;
			this.tvw.Location = new System.Drawing.Point(0, 0);
			this.tvw.Name = "tvw";
			this.tvw.SelectedImageIndex = 2;
			this.tvw.ShowRootLines = false;
			this.tvw.Size = new System.Drawing.Size(208, 398);
			this.tvw.TabIndex = 6;
			this.tvw.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.tvw_AfterExpand);
			this.tvw.Click += new System.EventHandler(this.tvw_Click);
			this.tvw.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvw_AfterSelect);
			// 
			// imglstTreeView
			// 
			this.imglstTreeView.ImageSize = new System.Drawing.Size(16, 16);
			this.imglstTreeView.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imglstTreeView.ImageStream")));
			this.imglstTreeView.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imglstFileIcons
			// 
			this.imglstFileIcons.ImageSize = new System.Drawing.Size(16, 16);
			this.imglstFileIcons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// pnlHeader
			// 
			this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlHeader.Location = new System.Drawing.Point(0, 0);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new System.Drawing.Size(840, 32);
			this.pnlHeader.TabIndex = 3;
			// 
			// MainPanel
			// 
			this.MainPanel.Controls.Add(this.WorkingPanel);
			this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.MainPanel.Location = new System.Drawing.Point(0, 32);
			this.MainPanel.Name = "MainPanel";
			this.MainPanel.Size = new System.Drawing.Size(840, 450);
			this.MainPanel.TabIndex = 7;
			// 
			// WorkingPanel
			// 
			this.WorkingPanel.Controls.Add(this.panel2);
			this.WorkingPanel.Controls.Add(this.pnlFooter);
			this.WorkingPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.WorkingPanel.Location = new System.Drawing.Point(0, 0);
			this.WorkingPanel.Name = "WorkingPanel";
			this.WorkingPanel.Size = new System.Drawing.Size(840, 450);
			this.WorkingPanel.TabIndex = 1;
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.Color.White;
			this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel2.Controls.Add(this.polstvw1);
			this.panel2.Controls.Add(this.splitter1);
			this.panel2.Controls.Add(this.tvw);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(840, 402);
			this.panel2.TabIndex = 7;
			this.panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.panel2_Paint);
			// 
			// polstvw1
			// 
			this.polstvw1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.polstvw1.Location = new System.Drawing.Point(216, 0);
			this.polstvw1.Name = "polstvw1";
			this.polstvw1.Size = new System.Drawing.Size(620, 398);
			this.polstvw1.TabIndex = 8;
			this.polstvw1.OnClickImage += new poImageUtils.polstvw.ClickImage(this.polstvw1_OnClickImage);
			this.polstvw1.OnDoubleClickImage += new poImageUtils.polstvw.DoubleClickImage(this.polstvw1_OnDoubleClickImage);
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.SystemColors.Control;
			this.splitter1.Location = new System.Drawing.Point(208, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(8, 398);
			this.splitter1.TabIndex = 7;
			this.splitter1.TabStop = false;
			// 
			// pnlFooter
			// 
			this.pnlFooter.Controls.Add(this.btnOK);
			this.pnlFooter.Controls.Add(this.btnCancel);
			this.pnlFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlFooter.Location = new System.Drawing.Point(0, 402);
			this.pnlFooter.Name = "pnlFooter";
			this.pnlFooter.Size = new System.Drawing.Size(840, 48);
			this.pnlFooter.TabIndex = 0;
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
			this.btnOK.Location = new System.Drawing.Point(288, 8);
			this.btnOK.Name = "btnOK";
			this.btnOK.Pushed = false;
			this.btnOK.Size = new System.Drawing.Size(76, 33);
			this.btnOK.TabIndex = 9;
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
			this.btnCancel.Location = new System.Drawing.Point(376, 8);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Pushed = false;
			this.btnCancel.Size = new System.Drawing.Size(76, 33);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// poExplorer
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(840, 482);
			this.Controls.Add(this.MainPanel);
			this.Controls.Add(this.pnlHeader);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "poExplorer";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "DranoRen Image Explorer";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.poExplorer_Closing);
			this.Load += new System.EventHandler(this.poExplorer_Load);
			this.Activated += new System.EventHandler(this.poExplorer_Activated);
			this.MainPanel.ResumeLayout(false);
			this.WorkingPanel.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.pnlFooter.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void poExplorer_Load(object sender, System.EventArgs e)
		{
			this.BackColor = m_poConstant.FormBackgroundColor;
			splitter1.BackColor = this.BackColor;
		}

		private void tvw_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			string strMethod = "poExplorer!tvw_AfterExpand";

			// Expand events that come before any click on the tree, such as those from building
			// the tree, do nothing here.
			if( m_bUserClicked == false )
				return;
			m_bUserClicked = true;
			try
			{
				// The node's children are read from disk again on each expand, which also replaces
				// the "" placeholder child.
				FillFoldersInTree(e.Node);
			}
			catch( Exception e1 )
			{
				m_poErrLog.logError(strMethod,e1);
			}
		}

		private void tvw_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			string strMethod = "poExplorer!tvw_AfterSelect";

			if( m_bUserClicked == false )
				return;
			m_bUserClicked = true;

			try
			{
				// Every folder node carries its folder path as a string Tag. The "Local Computer"
				// node carries that text instead; an empty placeholder child has none.
				string nodeTag = tvw.SelectedNode.Tag.ToString();

				if (nodeTag != "Local Computer") 
				{
					// if thread is not null (there is a thread in background runing) kill it & create new one
					if( m_threadOpenFolder != null )
					{
						polstvw1.stopAddImageThread();
						if (m_threadOpenFolder.IsAlive == true)
							m_threadOpenFolder.Abort();
					}
					// The path is stored in a field because the ThreadStart delegate takes no
					// arguments.
					m_strOpenFolderPath = nodeTag;
					m_threadOpenFolder = new Thread(new ThreadStart(openFolderForImageThread));
					m_threadOpenFolder.Start();
				}
			}
			catch( Exception e1 )
			{
				m_poErrLog.logError(strMethod,e1);
			}
		}

		private void openFolderForImageThread()
		{
			// This runs on the worker thread. The path was read from the tree on the UI thread at
			// selection, and the list and cursor are changed on the UI thread through Invoke.
			this.Invoke(new OpenFolderDelegate(OpenFolderForImages), new object[] {polstvw1, m_strOpenFolderPath});
		}
		/// <summary>
		/// Matches the signature of OpenFolderForImages so that Invoke can call it with the list
		/// and the path.
		/// </summary>
		private delegate void OpenFolderDelegate(poImageUtils.polstvw polstvw1, string address);

		/// <summary>
		/// Counterpart to the suspendAddImageThread calls made in OK, Cancel and Closing.
		/// </summary>
		public void resumeAddImageThread()
		{
			string strMethod = "poExplorer!resumeAddImageThread";

			try
			{
				polstvw1.resumeAddImageThread();
			}
			catch( Exception e )
			{
				m_poErrLog.logError(strMethod,e);
			}
		}

		/// <summary>
		/// The Desktop and My Documents paths come from the current user's Shell Folders registry
		/// values. If the key or the "Desktop" value is missing, Desktop keeps "" as its Tag. The
		/// "Local Computer" node is added in every case.
		/// </summary>
		public void ShowDrives(System.Windows.Forms.TreeView tvw)
		{
			string strMethod = "poExplorer!ShowDrives";

			try
			{
				tvw.Nodes.Clear();

				Microsoft.Win32.RegistryKey RegistryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders");
				System.Windows.Forms.TreeNode Desktop	= new System.Windows.Forms.TreeNode("Desktop",0,0);
				Desktop.Tag = "";
				Desktop.Expand();

				tvw.Nodes.Add(Desktop);

                string strValue;
				if( RegistryKey != null )
				{
					strValue = (string) RegistryKey.GetValue("Desktop");
					if( strValue != null )
					{
						Desktop.Tag	= strValue;
						FillFoldersInTree(Desktop);
					}

					strValue = (string) RegistryKey.GetValue("Personal");
					if( strValue != null )
					{
						System.Windows.Forms.TreeNode Personal	= new System.Windows.Forms.TreeNode("My Documents",1,1);
						Personal.Tag	= strValue;
						Desktop.Nodes.Add(Personal);
						FillFoldersInTree(Personal);
					}
					Desktop.Expand();
					RegistryKey.Close();
				}

				System.Windows.Forms.TreeNode NodeComputer	= new System.Windows.Forms.TreeNode("Local Computer",0,0);
				NodeComputer.Tag = "Local Computer";
				Desktop.Nodes.Add(NodeComputer); 

				string [] drives = System.Environment.GetLogicalDrives();  //get all drives.
				System.Windows.Forms.TreeNode newnode;
				int imageIndex;

				foreach (string drive in drives)   //looping through each drives
				{
                    imageIndex = 3;
					newnode = new System.Windows.Forms.TreeNode(drive, imageIndex, imageIndex);
					newnode.Tag = drive;
					// Drives are not read here. Their subfolders are loaded by FillFoldersInTree
					// when the drive node is first expanded.
					newnode.Nodes.Add("");  // add dummy it will ensure that the plus appears

					NodeComputer.Nodes.Add(newnode);
				}
			}
			catch( Exception e )
			{
				m_poErrLog.logError(strMethod,e);
			}
		}

		public  void FillFoldersInTree(System.Windows.Forms.TreeNode pNode)
		{
			string strMethod = "poExplorer!FillFoldersInTree";

			try
			{
			// "Local Computer" is skipped because its children are the drive nodes, not a folder's
			// contents.
			if(pNode.Tag.ToString() != "Local Computer")
			{
				// Desktop's children are not cleared, so the My Documents and Local Computer nodes
				// added by ShowDrives survive.
				if (pNode.Text != "Desktop")
					pNode.Nodes.Clear();
				string strPath = pNode.Tag.ToString();
				DirectoryInfo dir = new DirectoryInfo(strPath);
				// This throws for an unreadable folder or a drive with no media; the catch logs
				// it. A non-Desktop node then stays empty, since its placeholder was already
				// cleared.
				DirectoryInfo[] subFolders = dir.GetDirectories();
				foreach(DirectoryInfo subFolder in subFolders)
				{
					System.Windows.Forms.TreeNode newFolderNode = pNode.Nodes.Add(subFolder.Name);
					// The child path is the folder's full path, e.g. "D:\Pictures\Trips" or
					// "/home/me/Pictures" (a backslash after the drive "/" would make a UNC path).
					newFolderNode.Tag			= subFolder.FullName;
					// Images 6 and 7 are the closed and selected folder icons. Each folder gets a
					// "" child so that it shows an expand glyph.
					newFolderNode.ImageIndex	= 6;
					newFolderNode.SelectedImageIndex = 7;
					newFolderNode.Nodes.Add("");
				}
			}
			}
			catch( Exception e )
			{
				m_poErrLog.logError(strMethod,e);
			}
		}
		/// <summary>
		/// Returns the number of subfolders, or 0 if listing them throws for any reason.
		/// </summary>
		private int getSubDirectoryLength(DirectoryInfo dir)
		{
			try
			{
				return dir.GetDirectories().Length;
			}
			catch
			{
				return 0;
			}
		}
		/// <summary>
		/// Runs on the UI thread, through Invoke from openFolderForImageThread. The wait cursor
		/// stays up while the list is cleared and refilled, and the finally block restores it even
		/// when loading throws.
		/// </summary>
		public void OpenFolderForImages(poImageUtils.polstvw polstvw1,string address)
		{
			string strMethod = "poExplorer!OpenFolderForImages";

			try
			{
				this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

				polstvw1.removeAllImages();
				polstvw1.addImagesByFolder(address);
			}
			catch( Exception e )
			{
				m_poErrLog.logError(strMethod,e);
			}
			finally
			{
				this.Cursor = System.Windows.Forms.Cursors.Default;
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			clickCancelButton();
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			clickOKButton();
		}

		private void clickOKButton()
		{
			string strMethod = "poExplorer!clickOKButton";
			try
			{
				polstvw1.suspendAddImageThread();
				// Setting DialogResult ends a ShowDialog call, and Visible = false hides the form.
				// Either way the form and its list stay alive for getFileNames().
				this.DialogResult = System.Windows.Forms.DialogResult.OK;
				this.Visible = false;
				// The next showing needs a fresh click on the tree before its events act.
				m_bUserClicked = false;
			}
			catch( Exception e )
			{
				m_poErrLog.logError(strMethod,e);
			}			
		}
		private void clickCancelButton()
		{
			string strMethod = "poExplorer!clickCancelButton";
			try
			{
				polstvw1.suspendAddImageThread();
				this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
				this.Visible = false;
				m_bUserClicked = false;
			}
			catch( Exception e )
			{
				m_poErrLog.logError(strMethod,e);
			}
		}

		/// <summary>
		/// Returns null instead of throwing if the list fails.
		/// </summary>
		public string[] getFileNames()
		{
			try
			{
				return polstvw1.getFileNames();
			}
			catch
			{
				return null;
			}
		}

		private void poExplorer_Activated(object sender, System.EventArgs e)
		{
			// Makes the form visible again whenever it is activated.
			this.Visible = true;
		}

		private void tvw_Click(object sender, System.EventArgs e)
		{
			m_bUserClicked = true;
		}

		/// <summary>
		/// Double-clicking an image acts like pressing OK.
		/// </summary>
		private void polstvw1_OnDoubleClickImage(string strImagePath)
		{
			clickOKButton();
		}

		private void polstvw1_OnClickImage(string strImagePath)
		{
			btnOK.DefaultHighlight  = true;
		}

		private void polstvw1_Load(object sender, System.EventArgs e)
		{
		
		}

		private void poExplorer_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string strMethod = "poExplorer!poExplorer_Closing";
			try
			{
				polstvw1.suspendAddImageThread();
				// DialogResult is None only when the window is closed some other way than OK or
				// Cancel. That close is turned into a Cancel and then stopped, so the form is
				// hidden but not disposed. After OK or Cancel the close goes ahead.
				if( this.DialogResult == System.Windows.Forms.DialogResult.None )
				{
					clickCancelButton();
					e.Cancel = true;
				}

			}
			catch( Exception e1 )
			{
				m_poErrLog.logError(strMethod,e1);
			}
		}

		private void panel2_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		
		}

	}
	//==========================================================================
	
	internal class Win32
	{
		/// <summary>
		/// Flag values for SHGetFileInfo's uFlags: SHGFI_ICON asks for an icon handle, and
		/// SHGFI_LARGEICON or SHGFI_SMALLICON picks its size.
		/// </summary>
		public const uint SHGFI_ICON = 0x100;
		public const uint SHGFI_LARGEICON = 0x0; 
		public const uint SHGFI_SMALLICON = 0x1;

		[DllImport("shell32.dll", EntryPoint = "SHGetFileInfo")]
		public static extern IntPtr SHGetFileInfo(
			string pszPath,
			uint dwFileAttributes,
			ref SHFILEINFO psfi,
			uint cbSizeFileInfo,
			uint uFlags);

	}
}
