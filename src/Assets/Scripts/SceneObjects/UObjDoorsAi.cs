using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Npc;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
	/// <summary>
	/// A door; its Tag names the area it leads into (AreaManager). Each use opens a closed door or
	/// closes an open one, as often as it is used: the "Active" child is the open look, "Normal" the
	/// closed one, and the "Collider" child blocks the way only while the door is closed.
	/// </summary>
	public class UObjDoorsAi : UObjectBase
	{
		private bool _isOpen;

		public override void Init(GameObject clip)
		{
			base.Init(clip);
			IsDoor = true;
			SetOpen(false);
		}

		public override void Use(NpcBase userNpc)
		{
			base.Use(userNpc);
			SpawnMarioEvent();
			Reactivate();
			SetOpen(!_isOpen);
		}

		private void SetOpen(bool open)
		{
			_isOpen = open;
			if (Normal != null)
			{
				Normal.SetActive(!open);
			}

			if (Active != null)
			{
				Active.SetActive(open);
			}

			var collider = GOManager.GetChildByName(Clip, "Collider");
			if (collider != null)
			{
				collider.SetActive(!open);
			}
		}
	}
}
