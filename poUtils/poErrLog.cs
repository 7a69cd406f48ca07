using System;
using System.IO;
using System.Windows.Forms;

namespace poUtils
{
	/// <summary>
	/// Writes what the program's catch blocks hand it to error.log beside the program and to
	/// standard error. It never throws, as it is called from inside catch blocks.
	/// </summary>
	public class poErrLog
	{
		private static readonly object m_lock = new object();

		public void logError(string procName, Exception ex)
		{
			try
			{
				string strLine = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + procName + "\t" + ex;
				Console.Error.WriteLine(strLine);
				lock (m_lock)
				{
					File.AppendAllText(Path.Combine(Application.StartupPath, "error.log"), strLine + Environment.NewLine);
				}
			}
			catch
			{
			}
		}
	}
}
