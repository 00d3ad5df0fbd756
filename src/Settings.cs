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

			string[] array = File.ReadAllLines(file);
			for (int i = 0; i < array.Length; i++)
			{
				// Any line containing // is skipped whole, which is how Read ignores the
				// description lines written by DefaultSettings.
				if (array[i].Contains("//") || array[i] == "\r\n")
				{

				}
				else
				{

					if (array[i].ToLower().Contains("version"))
					{
						string V1 = String.Empty;
						foreach (char c in array[i])
						{
							if (Char.IsDigit(c))
							{
								V1 += c;
							}
						}
						if (!String.IsNullOrEmpty(V1))
						{
							string V2 = String.Empty;
							foreach (char c in new GartaNor().Version)
							{
								if (Char.IsDigit(c))
								{
									V2 += c;
								}
							}

							int.TryParse(V1, out int V1Version);
							int.TryParse(V2, out int V2Version);

							if (V1Version == V2Version)  
							{
								this.versionCheck = true;
							}
						}
					}
					// The word true anywhere on the line, in any case, switches on the bool
					// settings whose names the line contains. DefaultValue is written as True or
					// False, which matches here.
					bool activate = array[i].ToLower().Contains("true");

					if (StringCheck(array[i], "debug") && activate)
						debug = true;

					if (StringCheck(array[i], "verbose") && activate)
						debugVerbose = true;

					if (settingsList.Count != 0)
					{
						foreach (Setting option in settingsList)
						{							
							if (option.Type == SettingType.Bool)
								if (StringCheck(array[i], option.Name) && activate)
									option.Value = true;

							if (option.Type == SettingType.Int)
							{
								if (StringCheck(array[i], option.Name))
								{
									string holder = string.Empty;
									int number = 0;

									// All digits on the line are joined, so Crate Spawn Max = 5
									// gives 5. A minus sign is dropped, and a line with no digits
									// leaves 0.
									foreach (char c in array[i])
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
								if (StringCheck(array[i], option.Name))
								{
									option.Value = option.DefaultValue;
									foreach (string op in option.Options)
										if (StringCheck(array[i], op))
											option.Value = op;
								}
							}

							if (option.Type == SettingType.Key)
							{
								if (StringCheck(array[i], option.Name))
								{
									string holder = string.Empty;
									int number = 0;

									foreach (char c in array[i])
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
						int optionsLength = option.Options.Length - 1;
						for (int y = 0; y <= optionsLength; y++)
						{
							options += option.Options[y];
							if (y != optionsLength)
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
