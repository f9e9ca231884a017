using System.Linq;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Npc;
using UnityEngine;

/// <summary>
/// The gameplay level as the start runs it, and a player's keys on it: shared by the level tests.
/// </summary>
public static class Level
{
	/// <summary>
	/// Starts the level as the start does and steps its first frame.
	/// </summary>
	public static void Start()
	{
		PlayerLoop.Reset();
		Host.Levels.Register();
		PlayerLoop.LoadLevel(Host.Levels.LEVEL);
		PlayerLoop.Step();
	}

	public static void Steps(int frames)
	{
		for (var frame = 0; frame < frames; frame++) PlayerLoop.Step();
	}

	/// <summary>
	/// Holds the key for one frame, lets it go and steps framesAfter more frames.
	/// </summary>
	public static void Press(KeyCode key, int framesAfter = 1)
	{
		Input.SetKey(key, true);
		PlayerLoop.Step();
		Input.SetKey(key, false);
		Steps(framesAfter);
	}

	/// <summary>
	/// Puts one bystander beside the player, on its right, and every other NPC far away, so that
	/// a strike or a pick-up finds that one (guests spawn at random places).
	/// </summary>
	public static NpcBase GuestBesidePlayer()
	{
		var player = NpcController.GetPlayer(1);
		var others = NpcController.GetNpcList().Where(e => e != player).ToList();
		var guest = others.First(e => e.StatusData.NpcAiType == NpcAiController.NpcAiTypeE.Normal);
		others.ForEach(e => e.SetPostion(new Vector3(600, 400, 0)));
		guest.SetPostion(player.GetPostion() + new Vector3(10, 0, 0));
		return guest;
	}

	/// <summary>
	/// The player strikes (Space) the bystander put beside it; steps until that one is dead, ten
	/// frames at the most.
	/// </summary>
	public static NpcBase KillBesidePlayer()
	{
		var guest = GuestBesidePlayer();
		Press(KeyCode.Space, 0);
		for (var frame = 0; frame < 10 && !guest.StatusData.IsDead; frame++) PlayerLoop.Step();
		return guest;
	}
}
