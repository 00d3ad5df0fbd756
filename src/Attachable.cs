/*
 * Replaces the look of an attachable item instance with a badge when it starts. The save ID seeds
 * both the chance of getting a badge and which badge is taken from the pool. As a result, the same
 * saved item gets the same badge on every load while the pools are unchanged. When a badge is
 * chosen, the original colliders and meshes are hidden and a copy of the badge is parented under
 * the item. The badge's collision children are then handed to the item's pickup and attach
 * scripts. Otherwise the component destroys itself and the item keeps its look.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GartaNor
{
	[DisallowMultipleComponent]
	public class Attachable : MonoBehaviour
	{
		public tosaveitemscript save = null;
		public attachablescript tach = null;
		public GameObject badge = null;
		/// <summary>
		/// Badge number 1 to 8; it selects the pool and the child layout RemoveStuff expects.
		/// </summary>
		public int attachable;
		public List<Collider> colliders;
		public List<layerScript> layers;

		public void Start()
		{
			// Calls FStart if the save script has not started yet, before idInSave is read below.
			if (gameObject.TryGetComponent<tosaveitemscript>(out save))
            {
				if (!save.started)
					save.FStart();
			}
			// The game's generator is put back after this one draw, so later random outcomes in
			// the game do not follow from the save ID.
			Random.State state = Random.state;
			Random.InitState(save.idInSave);
			float chance = Random.Range(0f, 1f);
			Random.state = state;
			// About 31 in 32 items get a badge, and seeding with the save ID fixes the outcome for
			// each item.
			if (chance < 0.96875f)
			{
				if (name.Contains("Polip"))
				{
					this.attachable = 8; 
				}
				else
                {
					// Takes the piece after the first '0' or '('. For a name such as
					// item03(Clone), the pieces are item, 3 and Clone), giving 3.
					this.attachable = int.Parse(transform.name.Split(new char[]{ '0' , '('})[1]);
                }
				if (ListSelect(this.attachable).Count > 0)
				{
					this.tach = gameObject.GetComponent<attachablescript>();
					RemoveStuff();
					// A separate System.Random with the same seed picks the index. The choice
					// therefore repeats across loads only while the pool keeps the same members in
					// the same order, which depends on the bundle contents and the settings.
					int index = new System.Random(save.idInSave).Next(0, ListSelect(this.attachable).Count);
					badge = Instantiate<GameObject>(ListSelect(attachable)[index]);
					badge.transform.SetParent(transform, false);
					badge.transform.localPosition = Vector3.zero;
					// Turns the badge half a turn about the vertical axis relative to the item.
					badge.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
					BoxCollider collider;
					// The badge's first child collider is switched off; its Collision children are
					// wired up instead by Collision().
					if (badge.transform.GetChild(0).gameObject.TryGetComponent<BoxCollider>(out collider))
						collider.enabled = false;

					Collision();

					tach.offsetback = 0f;
				}
				else
					Destroy(this);
			}
			else
				Destroy(this);
		}

		/// <summary>
		/// Needs tach assigned first. If the item is already attached, its joint is destroyed and
		/// it is reattached to the same point with parentAtAttach set. Each case then hides the
		/// original collider and meshes by child index, relying on that item's fixed child order.
		/// </summary>
		public void RemoveStuff()
		{
			tach.parentAtAttach = true;
			if (tach.attached)
			{
				tach.reatachPoint = tach.point;
				Transform point = tach.point;
				Destroy(tach.J);
				tach.Attach(point);
				tach.Refresh();
				tach.RefreshSaveData(point);
			}

			switch (this.attachable)
			{
				case 1:
					transform.GetChild(0).GetComponent<Collider>().enabled = false;
					transform.GetChild(1).GetComponent<MeshRenderer>().enabled = false;
					break;

				case 2:
					transform.GetChild(0).GetComponent<Collider>().enabled = false;
					MeshRenderer[] renderers = transform.GetChild(1).GetComponentsInChildren<MeshRenderer>();
					foreach (MeshRenderer meshRenderer in renderers)
					{
						meshRenderer.enabled = false;
					}
					transform.GetChild(2).GetComponent<MeshRenderer>().enabled = false;
					break;

				case 3:
					transform.GetChild(0).GetComponent<Collider>().enabled = false;
					transform.GetChild(1).GetComponent<MeshRenderer>().enabled = false;
					transform.GetChild(2).GetComponent<MeshRenderer>().enabled = false;
					break;

				case 4:
					transform.GetChild(0).GetComponent<Collider>().enabled = false;
					transform.GetChild(1).GetComponent<MeshRenderer>().enabled = false;
					transform.GetChild(2).GetComponent<MeshRenderer>().enabled = false;
					break;

				case 5:
					transform.GetChild(0).GetComponent<Collider>().enabled = false;
					transform.GetChild(1).GetComponent<MeshRenderer>().enabled = false;
					transform.GetChild(2).GetComponent<MeshRenderer>().enabled = false;
					break;

				case 6:
					transform.GetChild(0).GetComponent<Collider>().enabled = false;
					transform.GetChild(1).GetComponent<MeshRenderer>().enabled = false;
					transform.GetChild(2).GetComponent<MeshRenderer>().enabled = false;
					break;

				case 7:
					transform.GetChild(0).GetComponent<Collider>().enabled = false;
					transform.GetChild(1).GetChild(1).GetComponent<SkinnedMeshRenderer>().enabled = false;
					transform.GetChild(2).GetComponent<MeshRenderer>().enabled = false;
					break;

				case 8:
					transform.GetChild(0).GetChild(0).GetComponent<MeshRenderer>().enabled = false;
					transform.GetChild(0).GetChild(1).GetComponent<MeshRenderer>().enabled = false;
					transform.GetChild(1).GetComponent<MeshRenderer>().enabled = false;
					transform.GetChild(2).GetComponent<Collider>().enabled = false;
					break;
			}
		}

		/// <summary>
		/// Each direct badge child whose name contains Collision and that has no layerScript yet
		/// gets one, linked to this item's pickupable. The gathered layers and colliders then
		/// replace pickupable.cols and attachablescript.C.
		/// </summary>
		public void Collision()
        {
			int childrenNum = this.badge.transform.GetChildCount();
			for (int i = 0; i < childrenNum; i++)
			{
				if (this.badge.transform.GetChild(i).name.Contains("Collision") && this.badge.transform.GetChild(i).GetComponent<layerScript>() == null)
				{
					this.colliders.Add(this.badge.transform.GetChild(i).GetComponent<Collider>());
					layerScript layer = this.badge.transform.GetChild(i).gameObject.AddComponent<layerScript>();
					layer.FStart();					
					layer.p = this.transform.GetComponent<pickupable>();
					this.layers.Add(layer);
				}
			}
			this.transform.GetComponent<pickupable>().cols = this.layers.ToArray();
			this.transform.GetComponent<attachablescript>().C = this.colliders;
		}

		/// <summary>
		/// Maps a badge number to the shared pool in GartaNor; for numbers outside 1 to 8 it logs
		/// and returns null.
		/// </summary>
		public List<GameObject> ListSelect(int attachable)
        {
			switch (attachable)
			{
				case 1:
					return GartaNor.list01;

				case 2:
					return GartaNor.list02;

				case 3:
					return GartaNor.list03;

				case 4:
					return GartaNor.list04;

				case 5:
					return GartaNor.list05;

				case 6:
					return GartaNor.list06;

				case 7:
					return GartaNor.list07;

				case 8:
					return GartaNor.list08;

				default:
					Log.V("ASSET NUMBER SELECTING ERROR");
					return null;
			}
		}
	}
}
