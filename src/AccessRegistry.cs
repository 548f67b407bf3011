/*
 * Reads and writes the program's registry values through one shared QuickRegistry instance, and
 * probes for Bluetooth stack settings. Each read or write first calls OpenKey, OpenKey_SAFE or
 * CreateKey on that instance, then GetValue or SetValue.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SyvaRel
{
	public class AccessRegistry
	{
		private QuickRegistry myReg;
		public AccessRegistry()
		{
			myReg = new QuickRegistry();
		}

		/// <summary>
		/// Failures in creating the key or setting the value only show a message box and are not
		/// returned, so the caller cannot tell whether the save took place.
		/// </summary>
		public void saveKey(string key)
		{
			
			if (!(myReg.CreateKey("HKEY_CURRENT_USER", "Software\\Bluetooth Remote Control")))
			{
				MessageBox.Show(myReg.ErrorMessage);
			}

			myReg.SetValue("Key",key); //Save a value in READ_WRITE
			if (myReg.Error)
			{
				MessageBox.Show(myReg.ErrorMessage);
			}
			
		}//public void saveKey(string key)


		public string getKey()
		{
			string info = "";

			if (!(myReg.OpenKey("HKEY_CURRENT_USER", "Software\\Bluetooth Remote Control", false)))
			{
				MessageBox.Show(myReg.ErrorMessage);
			}

			info = (string)myReg.GetValue("Key");
			if (myReg.Error)
			{
				MessageBox.Show(myReg.ErrorMessage);
			}

			if (info != null)
				return info;

			return "";
		}//public string getKey()

		public bool detectBlueSoleilStack()
		{
			// The current user's key is tried before the machine-wide key, and either one counts
			// as BlueSoleil being present.
			if (myReg.OpenKey_SAFE ("HKEY_CURRENT_USER", "Software\\IVT Corporation\\BlueSoleil", false))
				return true;

			if (myReg.OpenKey_SAFE ("HKEY_LOCAL_MACHINE", "Software\\IVT Corporation\\BlueSoleil", false)) 
				return true;

			return false;
		}

		public string getToshibaCOMPort (string[] list)
		{
			if (!myReg.OpenKey_SAFE ("HKEY_CURRENT_USER", "Software\\Toshiba\\BluetoothStack", false))
				return "0";
				
			string key = "Software\\Toshiba\\BluetoothStack\\V1.0\\localCOM\\";

			// Entries are checked in array order, and the first whose Owner is LocalCOM and whose
			// Profile is 4353 is returned. An exception on one entry, such as a Profile that is
			// not an int, skips to the next entry, and an empty list returns "0".
			for (int i = 0; i < list.Length; i++)
			{
				try
				{
					string  pid = key + list [i];
					if (myReg.OpenKey_SAFE ("HKEY_CURRENT_USER", pid, false))
					{
						string owner = (string) myReg.GetValue ("Owner");

						if (!myReg.Error && owner != null && owner.Equals("LocalCOM"))
						{
							int profile = (int) myReg.GetValue ("Profile");

							if (!myReg.Error && profile == 4353)
							{
								return list [i];								
							}
						}									
					}
				}
				catch (Exception)
				{
				}
			}
			return "0";
		}

		public string getAffiliateKey()
		{
			string info = "";
			if (!(myReg.OpenKey("HKEY_CURRENT_USER", "Software\\eSellerate\\Affiliates\\PUBLISHER_ID_PLACEHOLDER\\SKU_ID_PLACEHOLDER", false)))
			{
				MessageBox.Show(myReg.ErrorMessage);
			}

			info = (string)myReg.GetValue("URL");

			if (info != null)
				return info;

			return "";
		}

		public string readRegistryString (string id, string path, string key)
		{
			string info = "";

			// Unlike getKey, a key that cannot be opened gives an empty string with no message
			// box.
			if (!(myReg.OpenKey(id, path, false)))
			{
				return info;
			}

			info = (string)myReg.GetValue(key);


			if (info != null)
				return info;

			return "";
		}

		public void saveAutomaticLaunchProgram (bool launch)
		{
			myReg.automaticStart (launch);
		}
	}//public class AccessRegistry
}
