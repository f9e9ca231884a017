using System;

namespace Assets.Scripts.Char
{
	/// <summary>
	/// What a character's controls ask for in one frame: read from the player's input, or received
	/// from the client that owns the player in a network game.
	/// </summary>
	[Serializable]
	public class ControllData
	{
		public bool Attack;
		public bool Aiming;
		public bool Sprint;
		public bool Dance;
		public bool Use;
		public bool PickBody;
		public bool UseItem;
		public bool Walk;
		public float Hor;
		public float Vert;
		public int PlayerId;

		public static void CopyData(ControllData from, ControllData to)
		{
			to.Attack = from.Attack;
			to.Aiming = from.Aiming;
			to.Sprint = from.Sprint;
			to.Dance = from.Dance;
			to.Use = from.Use;
			to.PickBody = from.PickBody;
			to.UseItem = from.UseItem;
			to.Walk = from.Walk;
			to.Hor = from.Hor;
			to.Vert = from.Vert;
			to.PlayerId = from.PlayerId;
		}
	}
}
