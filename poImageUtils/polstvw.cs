/*
 * Shows image thumbnails in a grid on a scrolling panel inside a WinForms user control. A
 * background thread reads file paths from a folder or from the children of an XML element and
 * hands each one to the UI thread with Invoke. There addImage keeps only files whose extension and
 * LEAD codec probe pass, then creates a potnvw thumb and places it from the positions of thumbs
 * already added. Clicks and double-clicks on a thumb are passed on to subscribers as its image
 * path, and getFileNames collects the paths of the selected thumbs. polstvw_Resize sets the column
 * count, which must be set before any image is added.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using LEAD.Drawing.Imaging.Codecs;
namespace poImageUtils
{
	/// <summary>
	/// Thumbnail viewer thumb view.
	/// </summary>
	public class polstvw : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Fixed thumb size in pixels. With m_iPicPadding it gives a grid step of 139, used by
		/// addImage for placement and by polstvw_Resize for the column count.
		/// </summary>
		private const int m_iFixedTNWidth = 134;//125+4+4+1;
		private const int m_iFixedTNHeight = 134;//125+4+4+1;
		private const int m_iPicPadding = 5;
		/// <summary>
		/// Used only as the height of the panel's AutoScrollMinSize.
		/// </summary>
		private const int m_iScrollBarHeight = 15;

		poUtils.poErrLog m_poErrLog = new poUtils.poErrLog();
	
		/// <summary>
		/// Number of thumbs added. It matches the panel's control count because removeAllImages
		/// resets both. addImage uses it to find the thumb to the left and the thumb above.
		/// </summary>
		private int m_lngTNCount;
		private string m_strFolderPath;
		private System.Xml.XmlElement m_elemPageStyles;
		/// <summary>
		/// Set only in polstvw_Resize. If no column fits it is 0, the modulo in addImage then
		/// throws, and the catch there logs it, so no thumb is added.
		/// </summary>
		private int m_iImageCountPerRow;
		/// <summary>
		/// -1 means no thumb has had focus.
		/// </summary>
		private int m_iCurrentFocusedTNIndex;
		private Panel pnlListView;
		/// <summary>
		/// Holds the one loader thread. Both add methods store their thread here, and stop, suspend
		/// and resume act on whichever was started last.
		/// </summary>
		private System.Threading.Thread oThread;

		private System.ComponentModel.Container components = null;

		private NewImageEventHandler m_NewImageEvent;
		private ClickImage m_ClickImage;
		private DoubleClickImage m_DoubleClickImage;
	

		public polstvw()
		{	
			InitializeComponent();
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);			

			// The control subscribes its own OnNewImageEvent, so m_NewImageEvent is not null
			// unless that handler is removed. The null check in OnNewImageEvent then passes and
			// addImage runs.
			m_NewImageEvent = new NewImageEventHandler(OnNewImageEvent);
		}

		[Category("Action"), Description("Fires when the new image is found.")]
		public event NewImageEventHandler NewImageEvent 
		{
			// Synchronized on an instance accessor locks the instance, so subscribing from several
			// threads at once cannot lose an update.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{ 
				m_NewImageEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_NewImageEvent -= value;
			}
		}

		public event ClickImage OnClickImage
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_ClickImage += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_ClickImage -= value;
			}
		}

		public event DoubleClickImage OnDoubleClickImage
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_DoubleClickImage += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_DoubleClickImage -= value;
			}
		}
		
		protected override void Dispose( bool disposing )
		{
			// Stopping the loader first keeps the worker from calling Invoke on a control that is
			// being disposed.
			stopAddImageThread();
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			this.pnlListView = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// pnlListView
			// 
			this.pnlListView.AutoScroll = true;
			this.pnlListView.AutoScrollMinSize = new System.Drawing.Size(1, m_iScrollBarHeight);
			this.pnlListView.BackColor = System.Drawing.Color.White;
			this.pnlListView.Location = new System.Drawing.Point(24, 48);
			this.pnlListView.Name = "pnlListView";
			this.pnlListView.Size = new System.Drawing.Size(368, 168);
			this.pnlListView.TabIndex = 3;
			this.Controls.Add(pnlListView);
			// 
			// polstvw
			// 
			this.Name = "polstvw";
			this.Load += new System.EventHandler(this.polstvw_Load);
			this.Resize += new System.EventHandler(this.polstvw_Resize);
			this.Size = new System.Drawing.Size(416, 264);
			this.ResumeLayout(false);
		}


		private void polstvw_Load(object sender, System.EventArgs e)
		{
			m_lngTNCount = 0;
			m_iCurrentFocusedTNIndex = -1;
		}

		public void addControl(Panel pnl, Control aControl, Point Location, Size Size, string strText, int TabIndex, string strName)
		{	
			string strFunctionName = "polstvw!addControl";
			try
			{
				aControl.Location = Location;
				aControl.Size = Size;
				aControl.Text = strText;
				aControl.Name = strName;
				// The Tag is the index the control will have in the panel. OnImageClicked and
				// EnterTNView read it back as the thumb's position.
				aControl.Tag = pnl.Controls.Count;

				pnl.Controls.Add(aControl);
				this.Refresh();
			}
			catch(Exception exc)
			{
				m_poErrLog.logError(strFunctionName, exc);
			}
		}

		public void addImage(string strImageName, string strImagePath)
		{
			string strFunctionName = "polstvw!addImage";
			try
			{
				Bitmap btmp = null;
				// An empty path, such as an XML entry with an empty ImageFile, skips the file
				// check, so a thumb is still added that shows only its name.
				if (strImagePath != "")
				{
					bool bIsImageFile = isBitmap(strImagePath, ref btmp);
					if (!bIsImageFile)
					{
						return;
					}
				}

				Point pntLocation = new Point();
				potnvw thumb = new potnvw();
				thumb.OnImageClicked += new potnvw.imageClicked(OnImageClicked);
				thumb.OnImageDoubleClicked += new potnvw.imageDoubleClicked(OnImageDoubleClicked);

				thumb.showTitle(false, "");
				thumb.showImagename (true,strImageName);
				thumb.Height = m_iFixedTNHeight;
				thumb.Width = m_iFixedTNWidth;
				thumb.BackColor = Color.FromArgb(250, 250, 246);
				thumb.Enter += new System.EventHandler(EnterTNView);
				thumb.loadImage(strImagePath);

				// Example with 2 columns: thumb 0 gets X 5, and thumb 1 gets X = thumb 0's Left 5
				// + 134 + 5 = 144. Thumb 2 wraps back to 5.
				if(m_lngTNCount%m_iImageCountPerRow == 0)	pntLocation.X = m_iPicPadding;
				else
				{
					pntLocation.X = pnlListView.Controls[m_lngTNCount-1].Left + m_iFixedTNWidth + m_iPicPadding;
				}
			
				if(m_lngTNCount < m_iImageCountPerRow)	
					pntLocation.Y = m_iPicPadding;
				else
				{
					// The thumb one row up has index count minus columns. With 2 columns, thumb 2
					// gets thumb 0's Top 5 + 139 = 144.
					pntLocation.Y = pnlListView.Controls[m_lngTNCount-m_iImageCountPerRow].Top + m_iFixedTNHeight + m_iPicPadding;
				}

				addControl(pnlListView, 
					thumb,
					pntLocation,
					new Size(m_iFixedTNWidth,m_iFixedTNHeight),
					"ID:",
					0,
					"test1");

				// The count rises only after the thumb is in the panel. If anything above throws,
				// the count stays equal to the panel's control count.
				m_lngTNCount++;
			}
			catch(Exception exc)
			{
				m_poErrLog.logError(strFunctionName, exc);				
			}
		}

		private void OnImageClicked(object sender)
		{
			string strFunctionName = "polstvw!OnImageClicked";
			try
			{
				potnvw thumb;
				for(int i = 0; i < this.pnlListView.Controls.Count; i++)
				{
					thumb = (potnvw)this.pnlListView.Controls[i];
				
					// Every thumb other than the sender is deselected, but only when the sender is
					// now selected. A click that leaves the sender unselected keeps the others as
					// they are.
					if((int)((potnvw)sender).Tag != i)
					{
						if(((potnvw)sender).m_bSelected)
						{
							thumb.deselectThisControl();
						}
					}
				}
				
				if (m_ClickImage != null)
				{
					m_ClickImage(((potnvw)sender).m_strImagePath);
				}
			}
			catch(Exception exc)
			{
				m_poErrLog.logError(strFunctionName, exc);	
			}
		}

		private void OnImageDoubleClicked(object sender)
		{
			if (m_DoubleClickImage != null)
			{
				m_DoubleClickImage(((potnvw)sender).m_strImagePath);
			}
		}

		/// <summary>
		/// this function is used to add images by file folder without image data
		/// </summary>
		/// <param name="strFolderPath">folder path</param>
		public void addImagesByFolder(string strFolderPath)
		{
			// A loader still adding another folder is stopped, so two folders never feed the list.
			stopAddImageThread();
			m_strFolderPath = strFolderPath;
			// The worker reads m_strFolderPath, so the field must be set before Start.
			oThread = new Thread(new ThreadStart(this.addImagesByFolderThread));
			oThread.Start();
		}

		public void stopAddImageThread()
		{
			if (oThread != null)
			{
				if (oThread.IsAlive)
				{
					// Abort raises ThreadAbortException in the worker, and the worker's catch logs
					// it.
					oThread.Abort();
				}
			}
		}

		public void suspendAddImageThread()
		{
			if (oThread != null)
			{
				if (oThread.IsAlive)
				{
					// Suspend and Resume only act on a running thread. A thread that has finished
					// is left alone.
					oThread.Suspend();
				}
			}
		}

		public void resumeAddImageThread()
		{
			if (oThread != null)
			{
				if (oThread.IsAlive)
				{
					oThread.Resume();
				}
			}
		}

		private void addImagesByFolderThread()
		{
			string strFunctionName = "polstvw!addImagesByFolderThread";
			try
			{
				string strFilePath;
				DirectoryInfo DirInfo = new DirectoryInfo(m_strFolderPath);
				// GetFiles lists every file in the folder. Files that are not images are dropped
				// later by addImage.
				FileInfo[] FileInfoArr = DirInfo.GetFiles();
				foreach(FileInfo I in FileInfoArr)
				{
					strFilePath = I.Directory + @"\" + I.Name;
					// The worker waits 50 ms before each file, which spaces out the calls to the
					// UI thread.
					System.Threading.Thread.Sleep(50);
					OnNewImageEvent(I.Name, strFilePath);
				}
			}
			catch(Exception exc)
			{
				m_poErrLog.logError(strFunctionName, exc);	
			}
		}

		public void addImagesByXMLElement(System.Xml.XmlElement elemPageStyles)
		{
			m_elemPageStyles = elemPageStyles;
			// The XML loader is kept in the field, so stop, suspend, resume and Dispose reach it too.
			oThread = new Thread(new ThreadStart(this.addImagesByXMLElementThread));
			oThread.Start();
		}

		private void addImagesByXMLElementThread()
		{
			string strFunctionName = "polstvw!addImagesByXMLElementThread";
			try
			{
				string strImageName = "";
				string strImagePath = "";
				for(int i = 0; i < m_elemPageStyles.ChildNodes.Count; i++)
				{
					// A child without Name and ImageFile attributes (a comment, text or incomplete
					// entry) is skipped, so the rest of the list is still added.
					System.Xml.XmlAttributeCollection attributes = m_elemPageStyles.ChildNodes.Item(i).Attributes;
					if (attributes == null || attributes["Name"] == null || attributes["ImageFile"] == null)
						continue;
					strImageName = attributes["Name"].Value;
					strImagePath = attributes["ImageFile"].Value;
		
					if (strImagePath == "")
					{
						strImagePath = "";
					}
					else
					{
						// ImageFile is taken as relative to the application's startup folder.
						strImagePath = Application.StartupPath + "\\" + strImagePath;
					}

					System.Threading.Thread.Sleep(50);
					OnNewImageEvent(strImageName, strImagePath);

				}
			}
			catch(Exception exc)
			{
				m_poErrLog.logError(strFunctionName, exc);	
			}
		}

		protected virtual void OnNewImageEvent(string strImageName, string strImagePath) 
		{			
			if (m_NewImageEvent != null)
			{
				AddImageDelegate d = new AddImageDelegate(addImage);
				object[] arg = {strImageName, strImagePath};
				// Invoke runs addImage on the UI thread and blocks the worker until it returns, so
				// the thumbs are created on the thread that owns the panel.
				this.Invoke(d, arg);
			}

		} 
		
		public void removeAllImages()
		{
			// The count is reset together with clearing, so the next image starts again at the
			// top-left. The removed thumbs are disposed, with their handles and pictures.
			for (int i = this.pnlListView.Controls.Count - 1; i >= 0; i--)
				this.pnlListView.Controls[i].Dispose();
			this.pnlListView.Controls.Clear();
			m_lngTNCount = 0;
			m_iCurrentFocusedTNIndex = -1;
		}


		private delegate void AddImageDelegate(string strImageName, string strImagePath);
		public delegate void NewImageEventHandler(string strImageName, string strImagePath);
		public delegate void ClickImage(string strImagePath);
		public delegate void DoubleClickImage(string strImagePath);

		private bool isBitmap(string sImageFilename, ref System.Drawing.Bitmap btmp)
		{
			string strFunctionName = "polstvw!isBitmap";
			Codecs codecs = new Codecs();
			try
			{
				// A cheap extension check runs first, so the codec only opens files with a known
				// image extension.
				bool bResult = isImageByFileExt(sImageFilename);
				if(!bResult)	return false;

				int PageNumber = 0;

				// Get the file information; check which codec to use
				codecs.GetInfo(sImageFilename, PageNumber, Codecs.GetInfoFlagsConstants.Icon);

				// Reaching this line means GetInfo could read the file. An unreadable file throws,
				// is logged with its name, and gives false.
				return true;
			}
			catch(Exception exc)
			{
				m_poErrLog.logError(strFunctionName + " | " + sImageFilename, exc);
				return false;
			}
			finally
			{
				// The codec object is disposed on every path, including the early return on a
				// failed extension check.
				codecs.Dispose();
			}
		}

		private string getFileNameExt(string strFileName)
		{
			int posPeriod;
			string strName = strFileName;
			// Each loop cuts up to the next period, so "a.b.JPG" gives "JPG". A name with no
			// period is returned whole.
			posPeriod = strName.IndexOf(".");
			while(posPeriod>=0)
			{
				strName = strName.Substring(posPeriod+1);
				posPeriod = strName.IndexOf(".");
			}
			return strName;
		}

		private bool isImageByFileExt(string strFileName)
		{
			
			string strBufExt = "";
			string strFileExt = getFileNameExt(strFileName);
			strBufExt += "afp,bmp,cur,cut,jpg,jpeg,flc,fli,gif,ico,iff,itg,kdc,pcd,awd,clp,psp,pcx,dcx,psd,pbm,ppm,pnm,pgm,png,sct,sgi,smp,ras,tif,tiff,tga,xbm,xpm,xwd,ani,wmf,emf,wbmp,wpg";
			string[] iamgeExtArray =System.Text.RegularExpressions.Regex.Split(strBufExt, ",");
			for(int i = 0; i <= iamgeExtArray.Length-1; i++)
			{
				iamgeExtArray[i] = iamgeExtArray[i].Replace(" ","");
				// Only the file's extension is lowercased, because the list is written in
				// lowercase. "JPG" therefore matches "jpg".
				if(strFileExt.ToLower() == iamgeExtArray[i])
				{
					return true;
				}
			}
			return false;
		}

		private void polstvw_Resize(object sender, System.EventArgs e)
		{
			this.pnlListView.Top = 0;
			this.pnlListView.Left = 0;
			this.pnlListView.Height = this.Height;
			this.pnlListView.Width = this.Width;
			
			// Example: a width of 416 gives (416 - 5) / 139 = 2 columns. Thumbs already placed are
			// not moved.
			m_iImageCountPerRow = (this.pnlListView.Width - m_iPicPadding)/(m_iFixedTNWidth + m_iPicPadding);
		}

		public void EnterTNView(object sender, System.EventArgs e)
		{
			// The Tag set in addControl gives the thumb's index in the panel.
			m_iCurrentFocusedTNIndex = Int32.Parse(((potnvw)sender).Tag.ToString());
		}

		public string[] getFileNames()
		{
			string[] arrFileNames;
			ArrayList arrImageNames = new ArrayList();

			for(int i = 0; i < this.pnlListView.Controls.Count; i++)
			{
				potnvw thumb = (potnvw)this.pnlListView.Controls[i];
				if (thumb.m_bSelected )
				{
					arrImageNames.Add(thumb.m_strImagePath);
				}
			}
			// Paths come back in panel order. If no thumb is selected, the array is empty.
			arrFileNames = (string[])(arrImageNames.ToArray(typeof(string)));

			return arrFileNames;
		}
	}
}
