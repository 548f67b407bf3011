using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SyvaRel
{
	/// <summary>
	/// Works on one registry key at a time: CreateKey and OpenKey choose the key that GetValue and
	/// SetValue then use. A failure sets Error and ErrorMessage instead of throwing.
	/// </summary>
	public class QuickRegistry
	{
		private RegistryKey currentKey = null;
		public bool Error = false;
		public string ErrorMessage = "";

		private static RegistryKey hive(string name)
		{
			switch (name)
			{
				case "HKEY_CURRENT_USER":
					return Registry.CurrentUser;
				case "HKEY_LOCAL_MACHINE":
					return Registry.LocalMachine;
			}
			throw new ArgumentException("Unknown registry hive " + name);
		}

		private bool report(bool ok, string message)
		{
			Error = !ok;
			ErrorMessage = ok ? "" : message;
			return ok;
		}

		public bool CreateKey(string hiveName, string path)
		{
			try
			{
				currentKey = hive(hiveName).CreateSubKey(path);
				return report(currentKey != null, "Could not create " + hiveName + "\\" + path);
			}
			catch (Exception e)
			{
				currentKey = null;
				return report(false, e.Message);
			}
		}

		public bool OpenKey(string hiveName, string path, bool writable)
		{
			return report(OpenKey_SAFE(hiveName, path, writable), "Could not open " + hiveName + "\\" + path);
		}

		/// <summary>
		/// OpenKey that leaves Error and ErrorMessage as they are.
		/// </summary>
		public bool OpenKey_SAFE(string hiveName, string path, bool writable)
		{
			try
			{
				currentKey = hive(hiveName).OpenSubKey(path, writable);
			}
			catch (Exception)
			{
				currentKey = null;
			}
			return currentKey != null;
		}

		/// <summary>
		/// The value of name in the current key; null when it is absent.
		/// </summary>
		public object GetValue(string name)
		{
			if (!report(currentKey != null, "No registry key is open"))
				return null;
			return currentKey.GetValue(name);
		}

		public void SetValue(string name, object value)
		{
			try
			{
				if (report(currentKey != null, "No registry key is open"))
					currentKey.SetValue(name, value);
			}
			catch (Exception e)
			{
				report(false, e.Message);
			}
		}

		/// <summary>
		/// Starts the program at logon, or no longer does.
		/// </summary>
		public void automaticStart(bool launch)
		{
			try
			{
				RegistryKey run = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run");
				if (launch)
					run.SetValue(Constants.PROGRAM_NAME, Application.ExecutablePath);
				else
					run.DeleteValue(Constants.PROGRAM_NAME, false);
				run.Close();
				report(true, "");
			}
			catch (Exception e)
			{
				report(false, e.Message);
			}
		}
	}
}
