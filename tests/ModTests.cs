/*
 * Each test loads the mod as the loader and the game join it: the Mods folder set, a new item
 * database, files in the mod's config and assets folders, dbLoad, then Instantiate. The mod's
 * state is static, so all tests share one Mods folder and run one at a time in this class.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GartaNor;
using TLDLoader;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// The mod keeps its settings, pools and spawn list in static fields, so each test starts with Load
/// to rebuild them.
/// </summary>
public class ModTests
{
	/// <summary>
	/// Each settings text starts with this header so the mod reads it as current. A file whose
	/// header says 1.2 is rewritten with 1.3, and its values are not kept.
	/// </summary>
	const string Version = "Version: 1.3\n";
	static readonly string settingsFile, assets;
	static readonly int[] itemIds = { 54, 55, 56, 57, 58, 59, 93, 102 };

	/// <summary>
	/// The random temp folder keeps separate test runs from sharing files. The two folder calls
	/// also create the directories that Load writes into.
	/// </summary>
	static ModTests()
	{
		ModLoader.ModsFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Mods");
		GartaNor.GartaNor mod = new GartaNor.GartaNor();
		settingsFile = ModLoader.GetModConfigFolder(mod) + @"\GartaNor.txt";
		assets = ModLoader.GetModAssetsFolder(mod);
	}

	/// <summary>
	/// Writes the settings file (none when null) and the bundle, with beside it a manifest that is
	/// no bundle, as a bundle build leaves one, then loads the mod into a new item database.
	/// </summary>
	static void Load(string settings, string bundle = "")
	{
		// A new database drops the components and field changes made on the prefabs by the
		// previous load or test, such as the attached flag set on item 56 below.
		itemdatabase.d = new itemdatabase();
		if (settings == null)
			File.Delete(settingsFile);
		else
			File.WriteAllText(settingsFile, settings);
		// With the default empty bundle, the file holds only the UnityFS line, so the loaded
		// bundle has no assets and every pool stays empty.
		File.WriteAllText(Path.Combine(assets, "badges"), "UnityFS\n" + bundle);
		// The manifest's first line is not UnityFS, so LoadFromFile returns null for it.
		File.WriteAllText(Path.Combine(assets, "badges.manifest"), "ManifestFileVersion: 0\n");
		// The list is static. Clearing it lets the spawn-list check see only the item IDs of this
		// load.
		GartaNor.GartaNor.attachableSpawnList.Clear();
		new GartaNor.GartaNor().dbLoad();
	}

	/// <summary>
	/// The test expects pool n to hold the badges whose second child ends in n: Attachable01 to
	/// Attachable07, then Polip08.
	/// </summary>
	static List<GameObject>[] Pools() => new[] { GartaNor.GartaNor.list01, GartaNor.GartaNor.list02, GartaNor.GartaNor.list03,
		GartaNor.GartaNor.list04, GartaNor.GartaNor.list05, GartaNor.GartaNor.list06, GartaNor.GartaNor.list07, GartaNor.GartaNor.list08 };

	/// <summary>A save id whose draw gives a badge, or misses the chance.</summary>
	static int SaveId(bool badge) => Enumerable.Range(1, 1000).First(id =>
	{
		// The generator is reseeded with each candidate id, and the search stops at the first
		// match. The engine random state is left seeded with the id that was found.
		Random.InitState(id);
		// The comparison binds before ==, so one predicate finds either kind. For example, badge
		// false picks the first id whose first draw is at least 0.96875.
		return Random.Range(0f, 1f) < 0.96875f == badge;
	});

	static GameObject Spawn(int itemId, int saveId)
	{
		// The id is set on the prefab, so the clone copies it. FStart only assigns an id when it
		// is 0, so the clone keeps this one.
		itemdatabase.d.items[itemId].GetComponent<tosaveitemscript>().idInSave = saveId;
		// Instantiate runs Start on every behaviour in the clone's tree before the clone is
		// returned.
		return Object.Instantiate(itemdatabase.d.items[itemId]);
	}

	/// <summary>The colliders and renderers of the item's own children, the badge left out.</summary>
	static IEnumerable<bool> OwnParts(GameObject item, int ownChildren) => Enumerable.Range(0, ownChildren)
		.SelectMany(i => item.transform.GetChild(i).GetComponentsInChildren<Collider>().Select(collider => collider.enabled)
			.Concat(item.transform.GetChild(i).GetComponentsInChildren<Renderer>().Select(renderer => renderer.enabled)));

	[Fact]
	public void SettingsFileIsWrittenAndRead()
	{
		// No settings file exists, so the mod writes one with every default.
		Load(null);
		string text = File.ReadAllText(settingsFile);
		Assert.StartsWith("Version: 1.3\r\nDebug Logging = False\r\n\t//", text);
		Assert.Contains("Verbose Logging = False\r\n\t//", text);
		foreach (Setting setting in Settings.settingsList)
		{
			Assert.Contains($"{setting.Name} = {setting.DefaultValue}\r\n\t//", text);
			Assert.Equal(setting.DefaultValue, setting.Value);
		}

		// The test expects loose parsing here. Key order does not matter, "7 badges" gives 7, "no"
		// gives false, and the absent extraColours stays false.
		Load(Version + "Spawn NSFW Badges = true\nSpawn Word Badges = no\nCrate Spawn Max = 7 badges\nCrate Spawn Min = 3");
		Assert.Equal(new object[] { 3, 7, true, false, false }, new[] { GartaNor.GartaNor.crateSpawnMin.Value, GartaNor.GartaNor.crateSpawnMax.Value,
			GartaNor.GartaNor.NSFW.Value, GartaNor.GartaNor.words.Value, GartaNor.GartaNor.extraColours.Value });

		// A minimum above the maximum is lowered to the maximum: 9 with 4 gives 4.
		Load(Version + "Crate Spawn Min = 9\nCrate Spawn Max = 4");
		Assert.Equal(4, GartaNor.GartaNor.crateSpawnMin.Value);

		// The test expects a new Setting to enter settingsList, so Load reads it too.
		Setting style = new Setting { Name = "Badge Style", Type = SettingType.String, Options = new[] { "Shiny", "Matte" }, DefaultValue = "Matte" };
		Load(Version + "Badge Style = Shiny");
		// It is removed before the assert, so a failure cannot leave it behind for other tests.
		Settings.settingsList.Remove(style);
		Assert.Equal("Shiny", style.Value);

		Load("Version: 1.2\nCrate Spawn Max = 9");
		Assert.StartsWith("Version: 1.3\r\n", File.ReadAllText(settingsFile));
		Assert.Equal(5, GartaNor.GartaNor.crateSpawnMax.Value);
	}

	[Fact]
	public void DebugLogHoldsSettingsAndPoolCounts()
	{
		Load(Version + "Debug Logging = True\nCrate Spawn Max = 2", "Cat: Pin, Attachable01");
		string log = File.ReadAllText(Log.file);
		// The log is written only when debug logging is on. The verbose per-badge lines such as
		// "-Cat" appear only when both flags are set.
		Assert.Contains("VERSION: 1.3\r\nDebug = True\r\nDebug Verbose = False\r\n", log);
		foreach (Setting setting in Settings.settingsList)
			Assert.Contains($"{setting.Name} = {setting.Value}\r\n", log);
		Assert.Contains("Attachable01 Spawn Count: 1\r\n", log);
		Assert.Contains("Polip Spawn Count: 0\r\n", log);
		Assert.DoesNotContain("-Cat", log);

		Load(Version + "Debug Logging = True\nVerbose Logging = True", "Cat: Pin, Attachable01");
		Assert.Contains("-Cat\r\nAttachable # 1", File.ReadAllText(Log.file));

		File.Delete(Log.file);
		Load(Version + "Verbose Logging = True", "Cat: Pin, Attachable01");
		// Verbose logging alone writes no log file.
		Assert.False(File.Exists(Log.file));
	}

	[Fact]
	public void DatabaseLoadAddsTheBehaviours()
	{
		Load(Version);
		Assert.All(itemIds, id => Assert.NotNull(itemdatabase.d.items[id].GetComponent<Attachable>()));
		breakablescript crate = itemdatabase.d.gbox01.GetComponent<breakablescript>();
		// A CrateSpawn is expected on the first child of both the full and the reduced debris.
		Assert.NotNull(crate.Gib.transform.GetChild(0).GetComponent<CrateSpawn>());
		Assert.NotNull(crate.reducedGib.transform.GetChild(0).GetComponent<CrateSpawn>());
	}

	[Fact]
	public void BadgesAreFilteredBySettingsAndSortedIntoPools()
	{
		// Every badge uses child A1 and so lands in list01. Each name ends in a marker that one
		// setting lets through, and "RudeWord!&" needs both the NSFW and the word setting.
		string bundle = "Plain: Pin, A1\nRude!: Pin, A1\nRudeWord!&: Pin, A1\nWord&: Pin, A1\nAlt+: Pin, A1\n" +
			"Text=: Pin, A1\nMod#: Pin, A1\nMisc~: Pin, A1\nName$: Pin, A1";
		foreach ((string settings, string loaded) in new[] {
			("", "Plain"),
			("Spawn NSFW Badges = True", "Plain Rude!"),
			("Spawn Word Badges = True", "Plain Word&"),
			("Spawn NSFW Badges = True\nSpawn Word Badges = True", "Plain Rude! RudeWord!& Word&"),
			("Spawn Alt Coloured Badges = True", "Plain Alt+"),
			("Spawn Alt Coloured Text Badges = True", "Plain Text="),
			("Spawn Mod Related Badges = True", "Plain Mod#"),
			("Spawn Misc Badges = True", "Plain Misc~"),
			("Spawn Name Badges = True", "Plain Name$") })
		{
			Load(Version + settings, bundle);
			Assert.Equal(loaded, string.Join(" ", GartaNor.GartaNor.list01.Select(badge => badge.name)));
		}

		// The pool follows the second child, so Pin9 does not matter. A1b2, a bare Attachable and
		// Attachable09 are expected in no pool. Debug logging is on so the skipped manifest shows
		// up in the log.
		Load(Version + "Debug Logging = True", "One: Pin9, Attachable01\nTwo: Pin, Attachable02\nThree: Pin, Attachable03\n" +
			"Four: Pin, Attachable04\nFive: Pin, Attachable05\nSix: Pin, Attachable06\nSeven: Pin, Attachable07\nEight: Pin, Polip08\n" +
			"Twelve: Pin, A1b2\nNone: Pin, Attachable\nNine: Pin, Attachable09");
		Assert.Equal(new[] { "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight" },
			Pools().Select(pool => string.Join(" ", pool.Select(badge => badge.name))));
		Assert.Contains("badges.manifest\r\n\r\nBundle Has 0 Assets", File.ReadAllText(Log.file));

		Load(Version, "One: Pin, A1\nThree: Pin, A3\nEight: Pin, A8");
		// Only items with a non-empty pool are listed, in pool order: A1, A3 and A8 give 54, 56
		// and 102.
		Assert.Equal(new[] { 54, 56, 102 }, GartaNor.GartaNor.attachableSpawnList);
	}

	[Fact]
	public void AttachableItemWearsABadge()
	{
		// Item 57 (Attachable04) gets no badge in this bundle. Cat's children are Pin,
		// Attachable02, Collision A, Collision B and Other.
		Load(Version, "Pin: Pin, Attachable01, Collision\nCat: Pin, Attachable02, Collision A, Collision B, Other\nDog: Pin, Attachable02\n" +
			"Sun: Pin, Attachable03\nMoon: Pin, Attachable05\nStar: Pin, Attachable06\nTree: Pin, Attachable07\nFish: Pin, Attachable08");
		int hit = SaveId(true);
		foreach (int id in itemIds.Where(id => id != 57))
		{
			GameObject item = Spawn(id, hit);
			Attachable attachable = item.GetComponent<Attachable>();
			// The badge is added as the item's last child, and the item's own parts are turned
			// off.
			Assert.Same(attachable.badge, item.transform.GetChild(item.transform.GetChildCount() - 1).gameObject);
			Assert.All(OwnParts(item, item.transform.GetChildCount() - 1), Assert.False);
			Assert.False(attachable.badge.transform.GetChild(0).GetComponent<BoxCollider>().enabled);
		}

		// Item 55's pool holds Cat and Dog, so save ids are tried until one draws Cat.
		GameObject cat = Enumerable.Range(1, 1000).Select(id => Spawn(55, id)).First(item => item.GetComponent<Attachable>()?.badge.name == "Cat(Clone)");
		Transform badge = cat.GetComponent<Attachable>().badge.transform;
		// Only the badge children at index 2 and 3 are expected in the lists, not Other.
		Assert.Equal(new[] { badge.GetChild(2).GetComponent<Collider>(), badge.GetChild(3).GetComponent<Collider>() }, cat.GetComponent<attachablescript>().C);
		Assert.Equal(new[] { badge.GetChild(2).GetComponent<layerScript>(), badge.GetChild(3).GetComponent<layerScript>() }, cat.GetComponent<pickupable>().cols);
		Assert.All(cat.GetComponent<pickupable>().cols, layer => Assert.Same(cat.GetComponent<pickupable>(), layer.p));
		// The same save id draws the same badge again.
		Assert.Equal("Cat(Clone)", Spawn(55, cat.GetComponent<tosaveitemscript>().idInSave).GetComponent<Attachable>().badge.name);

		// Item 57 has an empty pool even with a hit, and item 56 gets a missed draw. Both keep
		// their three own children, with every part on.
		foreach (GameObject plain in new[] { Spawn(57, hit), Spawn(56, SaveId(false)) })
		{
			Assert.Null(plain.GetComponent<Attachable>());
			Assert.Equal(3, plain.transform.GetChildCount());
			Assert.All(OwnParts(plain, 3), Assert.True);
		}

		// The clone copies the prefab's attached flag and point, and the test expects the point to
		// become reatachPoint.
		attachablescript prefab = itemdatabase.d.items[56].GetComponent<attachablescript>();
		prefab.attached = true;
		prefab.point = new GameObject("point").transform;
		attachablescript attached = Spawn(56, hit).GetComponent<attachablescript>();
		Assert.Same(prefab.point, attached.reatachPoint);
		Assert.True(attached.parentAtAttach && attached.attached);
	}

	[Fact]
	public void BrokenCrateDropsBadgeItems()
	{
		Load(Version + "Crate Spawn Min = 2\nCrate Spawn Max = 3", "One: Pin, A1\nEight: Pin, A8");
		List<int> drops = new List<int>();
		// With a minimum of 2 and a maximum of 3, the test expects 20 breaks to show both counts.
		// Only items with a non-empty pool may drop.
		for (int i = 0; i < 20; i++)
		{
			mainscript.M.spawned.Clear();
			Object.Instantiate(itemdatabase.d.gbox01.GetComponent<breakablescript>().Gib);
			drops.Add(mainscript.M.spawned.Count);
			Assert.All(mainscript.M.spawned, item => Assert.Contains(item.name, new[] { "attachable01(Clone)", "Polip(Clone)" }));
		}
		Assert.Equal(new[] { 2, 3 }, drops.Distinct().OrderBy(count => count));

		// A maximum of 0 lowers the minimum to 0, so the reduced debris drops nothing.
		Load(Version + "Crate Spawn Min = 1\nCrate Spawn Max = 0", "One: Pin, A1");
		mainscript.M.spawned.Clear();
		Object.Instantiate(itemdatabase.d.gbox01.GetComponent<breakablescript>().reducedGib);
		Assert.Empty(mainscript.M.spawned);

		Load(Version + "Crate Spawn Min = 1\nCrate Spawn Max = 1");
		// Start is called on the prefab's CrateSpawn with every pool empty. The list is still
		// empty from the previous check, so anything in it came from this call.
		itemdatabase.d.gbox01.GetComponent<breakablescript>().Gib.transform.GetChild(0).GetComponent<CrateSpawn>().Start();
		Assert.Empty(mainscript.M.spawned);
	}
}
