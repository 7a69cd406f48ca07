/*
 * Checks a license key and a trial period, both stored as values under one HKLM registry subkey.
 * isLicensed reads the key through readKey and compares its prefix with a fixed pattern, and
 * writeKey stores a new one. DaysLeftInTPeriod reads an XOR-masked install date, decodes it
 * through GetDateFromRegKey and ConvertStringToDate, and counts the days left out of 31. Errors
 * are logged and turned into "" or false or 0, never rethrown.
 */
using System;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Globalization;


namespace DranoRenPrint
{
	public class  ValidateKey
	{
		/// <summary>
		/// Every registry call in the class opens this path under LocalMachine.
		/// </summary>
		private string strKeyPath = @"Software\GarvaRo\DranoRenPrint";
		poUtils.poErrLog m_poErrLog = new poUtils.poErrLog();
		string m_strModuleName = "";
		
		public ValidateKey()
		{
		}

		public bool isLicensed() 
		{
			m_strModuleName = "ValidateKey!isLicensed";
			try 
			{
				string s = readKey();
		 
				//see if there are at least 16 chars in key
				if ( s.Length < 16 ) {
					return false;
				}

				// The key must have at least 16 chars, but only the first 14 are matched, ignoring
				// case.
				string s1 = s.Substring(0, 14).ToUpper();
				if ( s1 == "XXXX-XXXX-XXXX") {
					//Registord.  Allow Commercial use
					return true;
				}
	
				return false;
			} 
				
			catch (Exception err) 
			{
				//Error occured trying to validate key.  Assume not valid
				m_poErrLog.logError(m_strModuleName, err);
				return false;
			}
		}

		public string readKey()
		{
			try 
			{
				RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strKeyPath);

				// A missing subkey or one with no values gives "", which isLicensed then rejects
				// by length.
				if (key == null || key.ValueCount == 0) 
				{
					return "";

				}
				else 
				{
					string s = (string)key.GetValue("LicenseKey");
					key.Close();

					if (s == null) 
					{
						s = "";
					}
					return  s;
				}
			}
			catch (Exception err) 
			{
				m_poErrLog.logError(m_strModuleName, err);
				return "";
			}
		}


		public bool writeKey(string newKey)
		{
			try 
			{
				RegistryKey key;

				// CreateSubKey opens the subkey or creates it, so this works on a first install
				// too; without write access to HKLM it throws and false is returned.
				key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(strKeyPath);

				key.SetValue("LicenseKey", newKey);
				key.Close();

				return true;
			} 
			catch (Exception err) 
			{
				//could not write key
				m_poErrLog.logError(m_strModuleName, err);
				return false;
			}
		}

		public int DaysLeftInTPeriod()
		{
			string strA, strB;
			int nVal = 0;
			

			Random rnd = new Random();

			RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strKeyPath, /*writable*/  true);

			if (key == null) 
			{
				return nVal;
			}

			try 
			{
				strA = "";
				strB = "";
			string strInstallDate = (string)key.GetValue("VerInfo");
			

			if (strInstallDate == null) 
			{
				return nVal;
			}
			else if (strInstallDate.Length != 16)
			{
				return nVal;
			}
			else if (strInstallDate == "r)f<bX_@_~^T?3Vd")
			{
				//This is a system reset install
				for (int i=0; i <= 3; i++)
				{
					// When the stored value equals the fixed marker, a new value is built from
					// four random digits, the current date as yyyyMMdd and four more digits, 16
					// chars in all, then masked and saved.
					strA = strA + rnd.Next(0,9).ToString();
					strB = strB + rnd.Next(0,9).ToString();
				}
				DateTime dt= DateTime.Now;
				strInstallDate = EncrptString(strA + dt.ToString("yyyyMMdd") + strB);
				key.SetValue("VerInfo", strInstallDate);
			}
			
				DateTime dtInstallDate = GetDateFromRegKey(strInstallDate);
				DateTime dtCurrent = DateTime.Now;
				TimeSpan RDTimeSpan = new TimeSpan();

				RDTimeSpan = dtCurrent.Subtract(dtInstallDate);

				// For example, 10.2 days elapsed rounds to 10 and gives 21; zero, negative, or 31
				// and more gives 0.
				if ((RDTimeSpan.TotalDays > 0) && (RDTimeSpan.TotalDays < 31)) 
				{
					nVal = 31- Convert.ToInt32(RDTimeSpan.TotalDays);
					return nVal;
				}
				else 
				{
					nVal = 0;
					return nVal;
				}
			}

			catch (Exception err) 
			{
				m_poErrLog.logError(m_strModuleName, err);
				return nVal;
			}
		}

		private DateTime GetDateFromRegKey(string strRegKey)
		{
			// The XOR mask undoes itself, so masking the stored value again yields the plain
			// digits, and Substring(4,8) takes the date between the random digits.
			string strWork = EncrptString(strRegKey);

			if (strWork == null) 
			{
				return DateTime.Parse("01/01/1900");
			} 
			else if(strWork.Length != 16) 
			{
				return DateTime.Parse("01/01/1900");
			}
			else
			{
				string strDate = strWork.Substring(4,8);
				DateTime dt = ConvertStringToDate(strDate);
				return dt;
			}
		}

		private string EncrptString( string strTextIn)
		{
			string strMask = "ShowDranoRen$+$!";
			char[] chMask = strMask.ToCharArray();
			string strReturn="";
			int iNum;
			char[] chIn = (strTextIn).ToCharArray();

			if (strTextIn.Length != 16) 
			{
				return strReturn;
			}

			for (int i = 0; i<= 15; i++) 
			{
				// Each char is XORed with the mask char at the same position, so masking twice
				// gives back the input.
				iNum = Convert.ToInt32(chIn[i])^Convert.ToInt32(chMask[i]);
				strReturn += Convert.ToChar( iNum).ToString();
			}

			return strReturn;
		}

		private DateTime ConvertStringToDate(string strDate)
		{
			CultureInfo provider = new CultureInfo("en-US"); 
			DateTime dtVal = Convert.ToDateTime("01/01/2000", provider);

			if (strDate.Length != 8) 
			{
				return dtVal;
			}

				DateTime rtnVal;
				// Turns yyyyMMdd into MM/dd/yyyy to match the en-US parse; a bad date falls back
				// to the default set above.
				string s = strDate.Substring(4,2) + "/" + strDate.Substring(6,2) + "/" + strDate.Substring(0,4) ;
				strDate = s;

				try 
				{
					dtVal = Convert.ToDateTime(strDate, provider);
					rtnVal = dtVal;
				} 
				catch (Exception) 
				{
					rtnVal = dtVal;
				};

				return rtnVal;
		}
	}


	/// <summary>
	/// Holds Win32 shell file info, with the names inlined as fixed buffers of 260 and 80 chars.
	/// </summary>
	public struct SHFILEINFO {
	
		public IntPtr hIcon;
		public IntPtr iIcon;
		public uint dwAttributes;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)] 
		public string szDisplayName;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst=80)] 
		public string szTypeName;
	};
}
