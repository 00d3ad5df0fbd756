/*
 * Spawns badge items when crate debris starts. Random.Range with int bounds excludes the upper
 * bound, hence the +1: min 1 and max 5 give 1 to 5 items, each placed half a unit above the
 * debris. While no pool holds a badge, the spawn list is empty and nothing is dropped.
 */
using UnityEngine;

namespace GartaNor
{
	[DisallowMultipleComponent]
	public class CrateSpawn : MonoBehaviour
	{
		public void Start()
		{

			int badgeAmount = Random.Range((int)GartaNor.crateSpawnMin.Value, (int)GartaNor.crateSpawnMax.Value + 1);
			for (int i = 0; i < badgeAmount && GartaNor.attachableSpawnList.Count > 0; i++)
			{
				int index = Random.Range(0, GartaNor.attachableSpawnList.Count);
				GameObject spawned = Instantiate<GameObject>(itemdatabase.d.items[GartaNor.attachableSpawnList[index]], this.transform.position + new Vector3(0, 0.5f, 0), this.transform.rotation);
				mainscript.M.PostSpawn(spawned);
			}
		}
	}
}
