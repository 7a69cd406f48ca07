using System;
using Microsoft.Win32;

namespace poUtils
{
	/// <summary>
	/// Keeps the colour dialog's custom colours in the current user's registry, as a comma
	/// separated list of ARGB values.
	/// </summary>
	public class poCustomColors
	{
		private const string m_strKeyPath = @"Software\GarvaRo\DranoRenPrint\ColorPicker";
		private const string m_strValueName = "CustomColors";
		private poErrLog m_poErrLog = new poErrLog();

		/// <summary>
		/// Null while nothing is stored; the colour dialog then keeps its own white swatches.
		/// </summary>
		public int[] getCustomColorsFromRegKey()
		{
			string strProc = "poCustomColors!getCustomColorsFromRegKey";
			try
			{
				RegistryKey key = Registry.CurrentUser.OpenSubKey(m_strKeyPath);
				if (key == null)
					return null;
				string strColors = (string)key.GetValue(m_strValueName, "");
				key.Close();
				if (strColors == "")
					return null;
				return Array.ConvertAll(strColors.Split(','), new Converter<string, int>(Convert.ToInt32));
			}
			catch (Exception ex)
			{
				m_poErrLog.logError(strProc, ex);
				return null;
			}
		}

		public void setCustomColorsToRegKey(int[] iColors)
		{
			string strProc = "poCustomColors!setCustomColorsToRegKey";
			try
			{
				RegistryKey key = Registry.CurrentUser.CreateSubKey(m_strKeyPath);
				key.SetValue(m_strValueName, string.Join(",", Array.ConvertAll(iColors, new Converter<int, string>(Convert.ToString))));
				key.Close();
			}
			catch (Exception ex)
			{
				m_poErrLog.logError(strProc, ex);
			}
		}
	}
}
