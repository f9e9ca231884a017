using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Item;

namespace Assets.Scripts.SceneObjects
{
	/// <summary>
	/// A conveyer that NPCs put drugs on: each SpawnDrugs drops a drugs item at its InstAnchor (the
	/// end of the belt), where it can be picked up like any dropped item.
	/// </summary>
	public class UObjConveyerAi : UObjectBase
	{
		private const string ITEM_SPAWNER_PATH = "ItemSpawnerTemplate";

		public void SpawnDrugs()
		{
			var tid = ItemTemplate.ItemTidE.DrugsTrap;
			UObjectsController.CreateUObj(GetRaycastPosition(), null, ITEM_SPAWNER_PATH, ObjectAiTypeE.DroppedItem,
				ItemTemplate.ItemTidE.no, tid, ItemTemplateList.Instance.GetItemByTid(tid), true, 0f, null, "DrugsSpawner");
		}
	}
}
