/*
 * Plain stand-in for the game's own scripts, which can't be had here, in the global namespace as
 * the game has them: the item database with the eight attachable item prefabs and the crate, and
 * the members of the item scripts that the mod calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class itemdatabase
{
	public static itemdatabase d;
	public GameObject[] items = new GameObject[103];
	public GameObject gbox01 = new GameObject("gbox01");

	/// <summary>
	/// Builds the attachable items at IDs 54 to 59, 93 and 102, each with the children that the
	/// mod's Attachable.RemoveStuff hides for its number, and the crate with its two debris.
	/// </summary>
	public itemdatabase()
	{
		int[] ids = { 54, 55, 56, 57, 58, 59, 93 };
		for (int number = 1; number <= 7; number++)
		{
			GameObject item = items[ids[number - 1]] = Item("attachable0" + number);
			Part(item).AddComponent<BoxCollider>();
			GameObject body = Part(item);
			if (number == 7)
			{
				Part(body);
				Part(body).AddComponent<SkinnedMeshRenderer>();
			}
			else
				body.AddComponent<MeshRenderer>();
			if (number != 1)
				Part(item).AddComponent<MeshRenderer>();
		}
		GameObject polip = items[102] = Item("Polip");
		GameObject head = Part(polip);
		Part(head).AddComponent<MeshRenderer>();
		Part(head).AddComponent<MeshRenderer>();
		Part(polip).AddComponent<MeshRenderer>();
		Part(polip).AddComponent<BoxCollider>();

		breakablescript crate = gbox01.AddComponent<breakablescript>();
		crate.Gib = new GameObject("gbox01 gib");
		Part(crate.Gib);
		crate.reducedGib = new GameObject("gbox01 reduced gib");
		Part(crate.reducedGib);
	}

	static GameObject Item(string name)
	{
		GameObject item = new GameObject(name);
		item.AddComponent<tosaveitemscript>();
		item.AddComponent<attachablescript>();
		item.AddComponent<pickupable>();
		return item;
	}

	static GameObject Part(GameObject parent)
	{
		GameObject part = new GameObject(parent.name + " part");
		part.transform.SetParent(parent.transform, false);
		return part;
	}
}

public class tosaveitemscript : MonoBehaviour
{
	static int lastId;
	public bool started;
	public int idInSave;

	/// <summary>An item with no save id gets the next one.</summary>
	public void FStart()
	{
		started = true;
		if (idInSave == 0)
			idInSave = ++lastId;
	}
}

public class attachablescript : MonoBehaviour
{
	public float offsetback;
	public bool parentAtAttach;
	public bool attached;
	public Transform point;
	public Transform reatachPoint;
	public Component J;
	public List<Collider> C;

	public void Attach(Transform point)
	{
		attached = true;
		this.point = point;
	}

	public void Refresh()
	{
	}

	public void RefreshSaveData(Transform point)
	{
	}
}

public class pickupable : MonoBehaviour
{
	public layerScript[] cols;
}

public class layerScript : MonoBehaviour
{
	public pickupable p;

	public void FStart()
	{
	}
}

public class breakablescript : MonoBehaviour
{
	public GameObject Gib;
	public GameObject reducedGib;
}

public class mainscript
{
	public static mainscript M = new mainscript();
	/// <summary>Each object handed to PostSpawn, in order.</summary>
	public List<GameObject> spawned = new List<GameObject>();

	public void PostSpawn(GameObject spawned) => this.spawned.Add(spawned);
}
