/*
 * Plain stand-in for the game's mod loader, which can't be had here: the Mod base class it loads,
 * the Mods folder and each mod's assets and config folders in it, and bundle loading.
 */
using System.IO;
using UnityEngine;

namespace TLDLoader
{
	public abstract class Mod
	{
		public abstract string ID { get; }
		public abstract string Name { get; }
		public abstract string Author { get; }
		public abstract string Version { get; }
		public virtual bool UseAssetsFolder => false;
		public virtual bool LoadInDB => false;
		public virtual bool LoadInMenu => false;

		public virtual void dbLoad()
		{
		}

		public virtual void OnMenuLoad()
		{
		}
	}

	public static class ModLoader
	{
		/// <summary>Set by the host before any mod is loaded.</summary>
		public static string ModsFolder;

		public static string GetModAssetsFolder(Mod mod) => Directory.CreateDirectory(Path.Combine(ModsFolder, "Assets", mod.ID)).FullName;

		public static string GetModConfigFolder(Mod mod) => Directory.CreateDirectory(Path.Combine(ModsFolder, "Config", mod.ID)).FullName;
	}

	public static class LoadAssets
	{
		public static AssetBundle LoadBundle(Mod mod, string file) => AssetBundle.LoadFromFile(file);
	}
}
