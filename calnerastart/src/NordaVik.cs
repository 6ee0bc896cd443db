/*
 * Resolves installed Calnera programs to file paths through registry InstallDir values and starts
 * them. Launch and AppIsInstalled both go through GetAppPath. GetAppPath either finds the welcome
 * nfo file for CFLP_PC or joins a registry base path with an executable name from the static
 * table. The native entry point passes an integer id through to Launch and returns 1 or 0.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace calnera.start
{
	internal static class NativeEntryPoints
	{
		internal static int CalneraLaunch(int appId)
		{
			// The integer is cast without a range check; an id such as 7 reaches the sAppInfo
			// lookup, which throws KeyNotFoundException once a base path is found.
			return NordaVik.Launch((CalneraAppId)appId) ? 1 : 0;
		}
	}

	public class NordaVik
	{
		/// <summary>
		/// Holds executable names for every id except CFLP_PC, which GetAppPath resolves
		/// separately.
		/// </summary>
		private static Dictionary<CalneraAppId, string> sAppInfo;

		static NordaVik()
		{
			sAppInfo = new Dictionary<CalneraAppId, string>();
			sAppInfo[CalneraAppId.Dissomaster] = "dissomaster.exe";
			sAppInfo[CalneraAppId.Executioner] = "executioner.exe";
			sAppInfo[CalneraAppId.Propertizer] = "propertizer.exe";
		}

		private NordaVik()
		{
		}

		public static string GetFlirtStartNfo()
		{
			string text = null;
			RegistryKey registryKey = null;
			object value = null;
			string text2 = null;
			text = string.Empty;
			registryKey = Registry.LocalMachine.OpenSubKey("Software\\CALNERA\\CFLP");
			if (registryKey == null)
			{
				// The per-user key is read only when the machine-wide key is absent.
				registryKey = Registry.CurrentUser.OpenSubKey("Software\\CALNERA\\CFLP");
			}
			if (registryKey != null)
			{
				value = registryKey.GetValue("InstallDir");
				if (value != null)
				{
					text2 = Path.Combine((string)value, "nfo\\welcome.nfo");
					if (File.Exists(text2))
					{
						text = text2;
					}
				}
			}
			// Returns an empty string, never null, when the key, value or file is missing.
			return text;
		}

		public static string GetUserCalneraSharedAppDataPath()
		{
			string text = null;
			text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Calnera\\shared");
			if (!Directory.Exists(text))
			{
				Directory.CreateDirectory(text);
			}
			return text;
		}

		public static string GetBasePath(CalneraAppId app)
		{
			RegistryKey registryKey = null;
			string text = null;
			text = "Software\\CALNERA\\Propertizer";
			registryKey = Registry.LocalMachine.OpenSubKey(text);
			// The as cast yields null rather than throwing when InstallDir is not a string.
			return (registryKey != null) ? registryKey.GetValue("InstallDir") as string : null;
		}

		public static string GetAppPath(CalneraAppId app)
		{
			string text = null;
			text = string.Empty;
			if (app == CalneraAppId.CFLP_PC)
			{
				text = GetFlirtStartNfo();
			}
			else
			{
				string basePath = GetBasePath(app);
				if (!string.IsNullOrEmpty(basePath))
				{
					text = Path.Combine(basePath, sAppInfo[app]);
				}
			}
			return text;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Launch(CalneraAppId app)
		{
			string text = null;
			text = GetAppPath(app);
			bool result;
			// The empty check covers every failed lookup, since GetAppPath starts from
			// string.Empty.
			if (text != string.Empty && File.Exists(text))
			{
				result = Process.Start(text) != null;
			}
			else
			{
				result = false;
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool AppIsInstalled(CalneraAppId app)
		{
			// An empty path makes File.Exists return false.
			return File.Exists(GetAppPath(app));
		}
	}

	public enum CalneraAppId
	{
		Dissomaster = 0,
		Executioner = 1,
		Propertizer = 2,
		CFLP_PC = 3
	}
}
