/*
 * The start: does the mod loader's and the game's part for the badge mod. It loads the mod into
 * the Mods folder given as the argument, spawns each attachable item once and breaks one crate.
 */
using System;
using TLDLoader;
using UnityEngine;
using Object = UnityEngine.Object;

ModLoader.ModsFolder = args[0];
itemdatabase.d = new itemdatabase();

Mod mod = new GartaNor.GartaNor();
Console.WriteLine($"Assets folder: {ModLoader.GetModAssetsFolder(mod)}");
Console.WriteLine($"Config folder: {ModLoader.GetModConfigFolder(mod)}");
if (mod.LoadInMenu)
	mod.OnMenuLoad();
if (mod.LoadInDB)
	mod.dbLoad();

foreach (int id in new[] { 54, 55, 56, 57, 58, 59, 93, 102 })
	Print(Object.Instantiate(itemdatabase.d.items[id]));

Object.Instantiate(itemdatabase.d.gbox01.GetComponent<breakablescript>().Gib);
Console.WriteLine($"The crate dropped {mainscript.M.spawned.Count} items:");
foreach (GameObject item in mainscript.M.spawned)
	Print(item);

static void Print(GameObject item)
{
	GartaNor.Attachable attachable = item.GetComponent<GartaNor.Attachable>();
	Console.WriteLine($"{item.name}, save id {item.GetComponent<tosaveitemscript>().idInSave}, {(attachable == null ? "no badge" : attachable.badge.name)}");
}
