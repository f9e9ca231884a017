using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
	/// <summary>
	/// The lift up to the high-scraper's roof. It stays locked with its door shut until a level
	/// trigger opens it (TriggerActions.HighScrapperOpenLift); then its "Active" child shows the open
	/// door and it can be used.
	/// </summary>
	public class UObjHighScrapperRoofLift : UObjectBase
	{
		public override void Init(GameObject clip)
		{
			base.Init(clip);
			SetLocked(true);
		}

		public void OpenLiftDoor()
		{
			SetLocked(false);
			if (Normal != null)
			{
				Normal.SetActive(false);
			}

			if (Active != null)
			{
				Active.SetActive(true);
			}
		}
	}
}
