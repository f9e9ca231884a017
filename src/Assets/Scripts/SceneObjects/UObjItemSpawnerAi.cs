using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Npc;

namespace Assets.Scripts.SceneObjects
{
	/// <summary>
	/// An item lying in the level (an NPC's drop, a conveyer's drugs, an invisible item spawner):
	/// its use hands the item to the user's inventory, and the drop goes.
	/// </summary>
	public class UObjItemSpawnerAi : UObjectBase
	{
		public override void Use(NpcBase userNpc)
		{
			base.Use(userNpc);
			if (!itemSpawner || userNpc == null)
			{
				return;
			}

			userNpc.GetInventory().AddItem(spawnedItem, spawnedItemData);
			UObjectsController.DestructUObject(this);
		}
	}
}
