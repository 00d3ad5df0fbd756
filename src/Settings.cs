/*
 * Keeps the mod's text settings file in step with the registered Setting objects. Constructing
 * Settings writes a default file if none exists, then reads it. If the file's version line does
 * not match the mod version, it rewrites the defaults and reads again, so an upgrade resets the
 * user's values. Lines are matched by case-insensitive substring against each setting's name and
 * against the debug and verbose keywords.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TLDLoader;

namespace GartaNor
{
	public enum SettingType
	{
		Bool,
		Int,
		String,
		Key
	}

	public class Settings
	{
		public static bool debug;
		public static bool debugVerbose;
		bool versionCheck;
		string file = ModLoader.GetModConfigFolder(new GartaNor()) + @"\" + new GartaNor().Name + ".txt";

		public static List<Setting>	settingsList = new List<Setting>();

		public Settings()
		{
			versionCheck = false;

			if (!File.Exists(file))
				Write();

			if (File.Exists(file))
			{
				Read();

				// Example: version 1.3 gives the digits 13, while a file line Version: 1.2 gives
				// 12, so the file is replaced with defaults. A file with no version line also
				// fails this check.
				if (!versionCheck)
				{
					Write();
					Read();
				}
			}
		}

		void Write()
		{
			File.WriteAllText(this.file, DefaultSettings());
		}

		void Read()
		{
			// Everything is reset to false, zero or empty first, so a setting missing from the
			// file ends at that value rather than at its DefaultValue.
			debug = false;
			debugVerbose = false;

			foreach (Setting option in settingsList) //Resets all settings
			{
				if (option.Type == SettingType.Bool) option.Value = false;

				if (option.Type == SettingType.Int) option.Value = 0;

				if (option.Type == SettingType.String) option.Value = "";

				if (option.Type == SettingType.Key) option.Value = 0;
			}

			string[] lines = File.ReadAllLines(file);
			for (int i = 0; i < lines.Length; i++)
			{
				// Any line containing // is skipped whole, which is how Read ignores the
				// description lines written by DefaultSettings.
				if (lines[i].Contains("//") || lines[i] == "\r\n")
				{

				}
				else
				{

					if (lines[i].ToLower().Contains("version"))
					{
						string fileDigits = String.Empty;
						foreach (char c in lines[i])
						{
							if (Char.IsDigit(c))
							{
								fileDigits += c;
							}
						}
						if (!String.IsNullOrEmpty(fileDigits))
						{
							string modDigits = String.Empty;
							foreach (char c in new GartaNor().Version)
							{
								if (Char.IsDigit(c))
								{
									modDigits += c;
								}
							}

							int.TryParse(fileDigits, out int fileVersion);
							int.TryParse(modDigits, out int modVersion);

							if (fileVersion == modVersion)  
							{
								this.versionCheck = true;
							}
						}
					}
					// The word true anywhere on the line, in any case, switches on the bool
					// settings whose names the line contains. DefaultValue is written as True or
					// False, which matches here.
					bool activate = lines[i].ToLower().Contains("true");

					if (StringCheck(lines[i], "debug") && activate)
						debug = true;

					if (StringCheck(lines[i], "verbose") && activate)
						debugVerbose = true;

					if (settingsList.Count != 0)
					{
						foreach (Setting option in settingsList)
						{							
							if (option.Type == SettingType.Bool)
								if (StringCheck(lines[i], option.Name) && activate)
									option.Value = true;

							if (option.Type == SettingType.Int)
							{
								if (StringCheck(lines[i], option.Name))
								{
									string holder = string.Empty;
									int number = 0;

									// All digits on the line are joined, so Crate Spawn Max = 5
									// gives 5. A minus sign is dropped, and a line with no digits
									// leaves 0.
									foreach (char c in lines[i])
									{
										if (char.IsDigit(c))
											holder += c;
									}
									int.TryParse(holder, out number);

									option.Value = number;
								}
							}

							if (option.Type == SettingType.String)
							{
								if (StringCheck(lines[i], option.Name))
								{
									option.Value = option.DefaultValue;
									foreach (string op in option.Options)
										if (StringCheck(lines[i], op))
											option.Value = op;
								}
							}

							if (option.Type == SettingType.Key)
							{
								if (StringCheck(lines[i], option.Name))
								{
									string holder = string.Empty;
									int number = 0;

									foreach (char c in lines[i])
									{
										if (char.IsDigit(c))
											holder += c;
									}
									int.TryParse(holder, out number);

									option.Value = number;
								}
							}
						}
					}
				}
			}
		}

		bool StringCheck(string line, string contains)
		{
			if (line.ToLower().Contains(contains.ToLower()))
				return true;
			else
				return false;
		}

		string DefaultSettings()
		{
			string settings = string.Empty;

			foreach (Setting option in settingsList)
			{
				settings += $"{option.Name} = {option.DefaultValue}\r\n";
				string description = string.Empty;

				// Empty entries are dropped, so the \r\n pairs in descriptions do not produce
				// blank lines. Each line is written after a tab and //, so Read skips it.
				string[] lines = option.Description.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
				foreach(string line in lines)
					description += "\t//" + line + "\r\n";
				
				switch (option.Type)
				{
					case SettingType.String:
						string options = String.Empty;
						int lastOption = option.Options.Length - 1;
						for (int y = 0; y <= lastOption; y++)
						{
							options += option.Options[y];
							if (y != lastOption)
								options += ", ";
							else
								options += ".";
						}
						description += "\t//Options: " + options + "\r\n";
						break;

					case SettingType.Key:
						description += "\t//Look at Unity Keycode Sheet OR change in-game.\t" +
						"https://keycodes.example/unity-keycode-values.txt \r\n";
						break;

					default:
						break;

				}
				settings += description + "\r\n\r\n";
			}

			// The version line comes first; on the next load the constructor's check compares it
			// against the Version property.
			return (
				$"Version: {new GartaNor().Version}\r\n" +
				$"Debug Logging = False\r\n" +
				$"\t//Creates a Log File in Mods folder for debugging.\r\n" +
				$"\t//If you are experiencing problems or just want to know what it's doing set to True. \r\n" +
				$"\r\n" +
				$"\r\n" +
				$"Verbose Logging = False\r\n" +
				$"\t//More information logged in Log file.\r\n" +
				$"\t//Requires Debug Logging to be True.\r\n" +
				$"\r\n" +
				$"\r\n" +
				$"{settings}");
		}
	}
}
