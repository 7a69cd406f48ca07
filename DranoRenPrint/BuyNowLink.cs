using System;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Windows;
using System.Windows.Forms;
using System.Resources;
using System.Data;
using Microsoft.Win32;

namespace DranoRenPrint
{
	/// <summary>
	/// Summary description for BuyNowLink.
	/// </summary>
	public class BuyNowLink
	{
		private string m_strBuyNowLinkKeyPath =@"Software\GarvaRo\DranoRenPrint";

		public BuyNowLink()
		{
		}

		public string getBuyNowLinkPathInRegistry()
		{
			try
			{
				RegistryKey rkBuyNowLink = Registry.LocalMachine.OpenSubKey(m_strBuyNowLinkKeyPath);

				// A missing key or a key with no values gives the default purchase address.
				if (rkBuyNowLink == null || rkBuyNowLink.ValueCount == 0)
					return "http://www.shop.example/purchase.asp";

				// A key whose values lack BuyNowURL makes ToString throw, and the catch returns
				// the default address.
				string strBuyNowLink = rkBuyNowLink.GetValue("BuyNowURL").ToString();
				rkBuyNowLink.Close();
				return strBuyNowLink;
			}
			catch(System.Exception)
			{
				return "http://www.shop.example/purchase.asp";
			}
		}

		public void goBuyNow()
		{
			try
			{
				string strBuyNowLink = getBuyNowLinkPathInRegistry();
				// Starting a URL opens it in the default browser; any failure is dropped here, so
				// the caller never sees an error. Mono on Linux hands a URL on only to an opener it is given.
				if (Environment.OSVersion.Platform == PlatformID.Unix)
					System.Diagnostics.Process.Start("xdg-open", strBuyNowLink);
				else
					System.Diagnostics.Process.Start(strBuyNowLink);
			}
			catch 
			{
			}
		}
	}
}
