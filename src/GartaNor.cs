/*
 * Sets up the badge mod when the game database loads. It registers and reads the settings, starts
 * the log, adds behaviour to eight attachable item prefabs and to the crate debris, then loads
 * badge prefabs from every bundle in the assets folder. Each loaded badge is filtered by marker
 * characters in its name against the settings. It is then sorted into one of eight static pools by
 * the digits in its second child's name. Attachable later picks from those pools and CrateSpawn
 * picks from attachableSpawnList, so both depend on dbLoad having run first.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TLDLoader;
using UnityEngine;

namespace GartaNor
{
	public class GartaNor : Mod
	{
		public override string ID => nameof (GartaNor);
		public override string Name => nameof (GartaNor);
		public override string Author => "ModAuthor";
		public override string Version => "1.3";
		public override bool UseAssetsFolder => true;
		public override bool LoadInDB => true;
		public override bool LoadInMenu => true;

		/// <summary>
		/// Holds the assets of the bundle most recently read by AssetLoad; it is reassigned for
		/// each bundle file.
		/// </summary>
		public static GameObject[] unsorted = {new GameObject()};
		/// <summary>
		/// Badge pools for attachable numbers 1 to 8. They are static so Attachable instances read
		/// them directly, and they are only filled inside AssetLoad.
		/// </summary>
		public static List<GameObject> list01 = new List<GameObject> ();
		public static List<GameObject> list02 = new List<GameObject> ();
		public static List<GameObject> list03 = new List<GameObject> ();
		public static List<GameObject> list04 = new List<GameObject> ();
		public static List<GameObject> list05 = new List<GameObject> ();
		public static List<GameObject> list06 = new List<GameObject> ();
		public static List<GameObject> list07 = new List<GameObject> ();
		public static List<GameObject> list08 = new List<GameObject> ();

		/// <summary>
		/// Set by ListSort once a pool receives at least one badge; AssetLoad uses these to decide
		/// which item IDs crates may drop.
		/// </summary>
		public bool list01Spawn = false;
		public bool list02Spawn = false;
		public bool list03Spawn = false;
		public bool list04Spawn = false;
		public bool list05Spawn = false;
		public bool list06Spawn = false;
		public bool list07Spawn = false;
		public bool list08Spawn = false;

		/// <summary>
		/// Item database IDs that crates may spawn; only items whose pool is non-empty are added,
		/// so a spawned item always has a badge to pick from.
		/// </summary>
		public static List<int> attachableSpawnList = new List<int>();

		/// <summary>
		/// Each Setting constructor adds itself to Settings.settingsList, so this declaration order
		/// is the order lines appear in the settings file and the log. The new GartaNor() calls
		/// elsewhere do not register them again, because static fields are initialized once per
		/// type.
		/// </summary>
		public static Setting crateSpawnMin = new Setting ();
		public static Setting crateSpawnMax = new Setting ();
		public static Setting NSFW = new Setting ();
		public static Setting extraColours = new Setting ();
		public static Setting extraTextColours = new Setting ();
		public static Setting mods = new Setting ();
		public static Setting misc = new Setting ();
		public static Setting names = new Setting ();
		public static Setting words = new Setting ();

		public override void dbLoad()
		{
			// Must run first: it sets Settings.debug and debugVerbose, which every Log call
			// checks, and the setting values the asset filter reads.
			SettingsSetup();
			// Erase only truncates when debug is on, so with logging off no log file is touched.
			Log.Erase();
			Log.Init();
			
			MonoAdd();
			AssetLoad();

			Log.S("---------------------------\r\nSETUP FINSIHED.\r\n\r\n\r\n");
		}

		public override void OnMenuLoad()
		{
		}

		public void SettingsSetup()
        {
			// Every Name and DefaultValue is assigned before new Settings() below, because that
			// constructor writes the default file from them and matches file lines against these
			// names. Settings given no Type keep the Bool default.
			crateSpawnMin.Name = ("Crate Spawn Min");
			crateSpawnMin.Description = ("Minimium amount of Badges that will spawn when crates are broken.\r\n" +
										 "Random amount is spawned with every crate.");
			crateSpawnMin.Type = SettingType.Int;
			crateSpawnMin.DefaultValue = 1;

			crateSpawnMax.Name = ("Crate Spawn Max");
			crateSpawnMax.Description = ("Maxium amount of Badges that will spawn when crates are broken.\r\n" +
				 						 "Set Max to 0 to disable spawning in crates");
			crateSpawnMax.Type = SettingType.Int;
			crateSpawnMax.DefaultValue = 5;

			NSFW.Name = ("Spawn NSFW Badges");
			NSFW.Description = ("This is only here for Youtube and those of pure heart and mind. uu=====D<<<"); 
			NSFW.DefaultValue = false;

			extraColours.Name = ("Spawn Alt Coloured Badges");
			extraColours.Description = ("Alternative Versions of some of the Badges with different Colours applied to them.");
			extraColours.DefaultValue = true;

			extraTextColours.Name = ("Spawn Alt Coloured Text Badges");
			extraTextColours.Description = ("Alternative Versions of the Text (Alphabet, Number, & Symbol) Badges with different colours.");
			extraTextColours.DefaultValue = true;

			mods.Name = ("Spawn Mod Related Badges");
			mods.Description = ("Badges for Modded items");
			mods.DefaultValue = true;

			misc.Name = ("Spawn Misc Badges");
			misc.Description = ("Badges that don't have anything to do with TLD like MSC Badges etc");
			misc.DefaultValue = false;

			names.Name = ("Spawn Name Badges");
			names.Description = ("Badges of Notable People's names(Devs and people from the Discord).\r\n" +
								 "Planned for v2 release. Currently does nothing. :(");
			names.DefaultValue = false;

			words.Name = ("Spawn Word Badges");
			words.Description = ("Badges of Words I think would be neat to have.\r\n" +
								 "Planned for v2 release. Currently does nothing.");
			words.DefaultValue = true;

			// Fills each Setting.Value from the settings file, first writing a default file if it
			// is missing or carries another version.
			new Settings(); //Settings Setup

			// Keeps the range usable for CrateSpawn: min 7 with max 5 makes min 5, and max 0
			// forces min 0, so crates drop nothing.
			if ((int)crateSpawnMin.Value > (int)crateSpawnMax.Value)
			{
				crateSpawnMin.Value = crateSpawnMax.Value;
			}
		}

		public void MonoAdd()
        {
			Log.S("MONO ADDING STARTED\r\n");

			// Item IDs of the eight attachables. The position in this array matches badge number 1
			// to 8 and the IDs AssetLoad adds to attachableSpawnList.
			int[] itemIds = { 54, 55, 56, 57, 58, 59, 93, 102 };
			for (int i = 0; i < itemIds.Length; i++)
			{
				GameObject attachable = itemdatabase.d.items[itemIds[i]];
				// Added to the database prefab itself, so every instance created afterwards
				// carries Attachable and swaps its look in Start.
				attachable.AddComponent<Attachable>();
				Log.V(attachable.name + " Mono Added");
			}
			Log.V("");
			Log.S("Attachables Monos Added\r\n");

			GameObject gibCrate, gibReduced;
			// Both the full and the reduced debris of the crate get CrateSpawn on their first
			// child, so badges spawn whichever debris the game uses.
			gibCrate = itemdatabase.d.gbox01.GetComponent<breakablescript>().Gib.transform.GetChild(0).gameObject;
			gibReduced =  itemdatabase.d.gbox01.GetComponent<breakablescript>().reducedGib.transform.GetChild(0).gameObject;
			gibCrate.AddComponent<CrateSpawn>();
			gibReduced.AddComponent<CrateSpawn>();

			Log.S("Crate Gib Monos Added\r\n");
			Log.S("MONO ADDING FINISHED\r\n");
		}

		public void AssetLoad()
		{
			Log.S("ASSET LOADING STARTED\r\n");
			int count = 0;
			// Pools are cleared before refilling, so a repeated load does not duplicate badges.
			list01.Clear();
			list02.Clear();
			list03.Clear();
			list04.Clear();
			list05.Clear();
			list06.Clear();
			list07.Clear();
			list08.Clear();

			GartaNor.unsorted.Initialize();
			foreach (string file in Directory.GetFiles(ModLoader.GetModAssetsFolder(this)))
			{
				Log.S($"Found Asset Bundle NAMED: {file}\r\n");
				try
				{
					// Exceptions from loading are swallowed and leave no assets to sort, so a file
					// that is not a bundle adds nothing and does not stop the loop.
					GartaNor.unsorted = LoadAssets.LoadBundle(this, file).LoadAllAssets<GameObject>();
				}
				catch
				{
					GartaNor.unsorted = new GameObject[0];
				}
				Log.S($"Bundle Has {GartaNor.unsorted.Length} Assets\r\n");
				Log.V("\r\nASSET LIST:");
				foreach (GameObject obj in GartaNor.unsorted)
				{
					string badgeName = obj.name;
					Log.V($"-{badgeName}");

					// Name markers gate each badge on a setting. A '!' needs NSFW, and also words
					// when '&' is present. Then '+' needs extraColours, '=' extraTextColours, '#'
					// mods, '~' misc, '$' names, and '&' without '!' needs words. Names with no
					// marker always load. The clauses are OR-ed, so a name holding both '+' and
					// '#' loads if either setting is on.
					if (
						(badgeName.Contains("!") && badgeName.Contains("&")    && (bool)GartaNor.words.Value == true && (bool)GartaNor.NSFW.Value == true) ||
						(badgeName.Contains("!") && !badgeName.Contains("&")   && (bool)GartaNor.NSFW.Value == true) ||
						(badgeName.Contains("+") && (bool)GartaNor.extraColours.Value == true) ||
						(badgeName.Contains("=") && (bool)GartaNor.extraTextColours.Value == true) ||
						(badgeName.Contains("#") && (bool)GartaNor.mods.Value == true) ||
						(badgeName.Contains("~") && (bool)GartaNor.misc.Value == true) ||
						(badgeName.Contains("$") && (bool)GartaNor.names.Value == true) ||
						(badgeName.Contains("&") && !badgeName.Contains("!") && (bool)GartaNor.words.Value == true) ||
						(!badgeName.Contains("!") && !badgeName.Contains("+") && !badgeName.Contains("=") && !badgeName.Contains("#") && !badgeName.Contains("~") && !badgeName.Contains("$") && !badgeName.Contains("&")))
					{
						string digits = "";
						int number;
						// The badge number is every digit in the second child's name joined
						// together. A child named x3 gives 3. One named a1b2 gives 12, which
						// ListSort rejects. A name with no digits fails TryParse, and that badge
						// is skipped.
						string name = obj.transform.GetChild(1).gameObject.name;
						for (int i = 0; i < name.Length; i++)
						{
							char c = name[i];
							if (char.IsDigit(c))
							{
								digits += c;
							}
						}
						if (int.TryParse(digits, out number))
						{
							Log.V($"Attachable # {number}");
							ListSort(number, obj);
							// Counts every parsed number, including ones ListSort rejects, so it
							// can exceed the sum of the pool counts.
							count++;
						}
						else
							Log.V("OBJECT NOT SETUP PROPERLY!!!");
					}
					else
					{
						Log.V("DISABLED through Settings.");
					}
					Log.V("\r\n");
				}
			}
			// Uses the same order as MonoAdd's array: pool 1 maps to ID 54, pool 7 to 93 and pool
			// 8 to 102.
			if (this.list01Spawn) 
				attachableSpawnList.Add(54);
			if (this.list02Spawn)
				attachableSpawnList.Add(55);
			if (this.list03Spawn)
				attachableSpawnList.Add(56);
			if (this.list04Spawn)
				attachableSpawnList.Add(57);
			if (this.list05Spawn)
				attachableSpawnList.Add(58);
			if (this.list06Spawn)
				attachableSpawnList.Add(59);
			if (this.list07Spawn)
				attachableSpawnList.Add(93);
			if (this.list08Spawn)
				attachableSpawnList.Add(102);

			Log.S($"Attachable01 Spawn Count: {list01.Count}");
			Log.S($"Attachable02 Spawn Count: {list02.Count}");
			Log.S($"Attachable03 Spawn Count: {list03.Count}");
			Log.S($"Attachable04 Spawn Count: {list04.Count}");
			Log.S($"Attachable05 Spawn Count: {list05.Count}");
			Log.S($"Attachable06 Spawn Count: {list06.Count}");
			Log.S($"Attachable07 Spawn Count: {list07.Count}");
			Log.S($"Polip Spawn Count: {list08.Count}");
			Log.S($"Final Count: {count}\r\n");
			Log.V("List of Spawnable Attachable IDs");
			foreach (int entry in attachableSpawnList)
				Log.V($"{entry}");
			Log.V("");

			Log.S("ASSET LOADING FINISHED\r\n");
		}

		/// <summary>
		/// Routes a badge to the pool for its number and marks that pool spawnable; numbers outside
		/// 1 to 8 are only logged.
		/// </summary>
		public void ListSort(int number, GameObject obj)
        {
			switch (number)
			{
				case 1:
					list01.Add(obj);
					this.list01Spawn = true;
					break;
				case 2:
					list02.Add(obj);
					this.list02Spawn = true;
					break;
				case 3:
					list03.Add(obj);
					this.list03Spawn = true;
					break;
				case 4:
					list04.Add(obj);
					this.list04Spawn = true;
					break;
				case 5:
					list05.Add(obj);
					this.list05Spawn = true;
					break;
				case 6:
					list06.Add(obj);
					this.list06Spawn = true;
					break;
				case 7:
					list07.Add(obj);
					this.list07Spawn = true;
					break;
				case 8:
					list08.Add(obj);
					this.list08Spawn = true;
					break;
				default:
					Log.V("ASSET NUMBER SORTING ERROR");
					break;
			}
		}
	}
}
