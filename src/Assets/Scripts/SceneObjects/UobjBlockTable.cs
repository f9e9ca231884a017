using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
	/// <summary>
	/// A table that stops shots fired at a player behind it (NpcBaseAi finds it as the parent of the
	/// collider hit). Each shot takes one point of Durability; at zero the table breaks: the "Used"
	/// look replaces "Normal" and its "Collider" child no longer stops shots.
	/// </summary>
	public class UobjBlockTable : UObjectBase
	{
		public int Durability = 3;

		public void DecreaseDur()
		{
			if (Durability <= 0)
			{
				return;
			}

			Durability--;
			if (Durability > 0)
			{
				return;
			}

			if (Normal != null)
			{
				Normal.SetActive(false);
			}

			if (Used != null)
			{
				Used.SetActive(true);
			}

			var collider = GOManager.GetChildByName(gameObject, "Collider");
			if (collider != null)
			{
				collider.SetActive(false);
			}
		}
	}
}
