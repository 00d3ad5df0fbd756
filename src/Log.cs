/*
 * Writes the debug log to a file named after the mod in the Mods folder. S appends only when debug
 * is on, V also needs verbose, and Erase truncates or seeds the file. Init writes a header with
 * every registered setting's value, so it must run after the settings are read.
 */
using System;
using System.IO;
using TLDLoader;

namespace GartaNor
{
	public class Log 
	{
		/// <summary>
		/// Computed once, on first use of Log.
		/// </summary>
		public static string file = ModLoader.ModsFolder + @"\" + new GartaNor().Name + ".log";

		public static void S(string s)
		{
			if (Settings.debug)
				File.AppendAllText(file, s + "\r\n");
		}
		public static void V(string s)
		{
			if (Settings.debugVerbose && Settings.debug)
				File.AppendAllText(file, s + "\r\n");
		}
		public static void Erase()
		{
			if (Settings.debug)
				File.WriteAllText(file, "");
		}
		public static void Erase(string s)
		{
			if (Settings.debug)
				File.WriteAllText(file, s + "\r\n");
		}
		public static void Init()
        {
			string settings = String.Empty;
			foreach (Setting option in Settings.settingsList)
				settings += $"{option.Name} = {option.Value}\r\n";
			
			S($"\r\nSETUP STARTED.\r\n---------------------------\r\n" +
				$"VERSION: {new GartaNor().Version}\r\n" +
				$"Debug = {Settings.debug}\r\n" +
				$"Debug Verbose = {Settings.debugVerbose}\r\n" +
				$"{settings}");
		}
	}
}
