using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
	/// <summary>
	/// Per-object settings a level designer puts on a scene object's clip; UObjectBase reads them in
	/// GetUObjAdditionalParams. Empty texts and a radius of 0 keep the object's own values; the sounds
	/// name public fields of AudioController.
	/// </summary>
	public class UObjAdditionalParams : MonoBehaviour
	{
		public string statusBarText = string.Empty;
		public int weaponRadius;
		public string weaponSound = string.Empty;
		public string useActiveSound = string.Empty;
	}
}
