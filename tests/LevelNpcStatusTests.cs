/*
 * Tests that start the level, set NPC status flags or hold keys, step the player loop and then
 * read what the level's per-frame update left on the sign slots, sliced bars and face transforms.
 * Each test starts its own level. Dispose resets the loop so that nothing carries into the next
 * test of the shared "Engine" collection. The helpers find a named slot under an NPC's SignAncor,
 * read the clip that slot's SignNormal animator plays, and pick the first living NPC that is not
 * the player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Data;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Npc;
using UnityEngine;
using Xunit;

/// <summary>
/// NPC statuses as the level runs them: the signs over the heads (SignController), the faces kept
/// upright (FaceUpdate) and the animation sets (AlternativeAnimation).
/// </summary>
[Collection("Engine")]
public class LevelNpcStatusTests : IDisposable
{
	public void Dispose()
	{
		// Runs after every test, so a level left running by a failed test does not reach the next
		// one.
		PlayerLoop.Reset();
	}

	/// <summary>
	/// The sign slot ("UpperSign" or "LowerSign") over the NPC's head.
	/// </summary>
	private static GameObject Slot(NpcBase npc, string slot)
	{
		return npc.GetNpcCompsData().SignAncor.transform.Find(slot).gameObject;
	}

	private static string Playing(GameObject slot)
	{
		var animator = slot.transform.Find("SignNormal").GetComponent<tk2dSpriteAnimator>();
		// Null when the slot or its SignNormal child is hidden, so a hidden sign never matches a
		// clip name through a stale CurrentClip.
		return slot.activeSelf && animator.gameObject.activeSelf ? animator.CurrentClip.name : null;
	}

	private static NpcBase AGuest()
	{
		// LINQ First throws if every non-player NPC is dead.
		return NpcController.GetNpcList().First(e => !e.StatusData.IsPlayer && !e.StatusData.IsDead);
	}

	[Fact]
	public void TheSprintBarRisesOverTheRunningPlayerAndFacesTurnUprightToTheWantedPlayer()
	{
		Level.Start();
		var player = NpcController.GetPlayer(1);
		var lower = Slot(player, "LowerSign");
		Assert.False(lower.activeSelf);

		Input.SetKey(KeyCode.LeftShift, true);
		Input.SetKey(KeyCode.A, true);
		Level.Steps(30);
		Assert.True(player.StatusData.IsSprinting);
		var bar = lower.transform.Find("SignSliced").GetComponent<tk2dSlicedSprite>();
		Assert.True(lower.activeSelf && bar.gameObject.activeSelf);
		Assert.Equal(Color.green, bar.color);
		// The bar is 14 wide when full and shrinks with the sprint charge the run drains.
		Assert.InRange(player.ParamsData.GetSprintCharge(), 1f, 90f);
		// The width is 0.14 per charge point, so a charge of 50 gives a bar 7 wide. It is compared
		// to three decimals.
		Assert.Equal(0.14f * player.ParamsData.GetSprintCharge(), bar.dimensions.x, 3);
		// Running left on A leaves the player's face scale at -1.
		Assert.Equal(-1f, player.Face.scale.x);

		Input.SetKey(KeyCode.LeftShift, false);
		Input.SetKey(KeyCode.A, false);
		// Three frames after the keys are released, sprinting has ended and the lower slot is
		// hidden.
		Level.Steps(3);
		Assert.False(player.StatusData.IsSprinting);
		Assert.False(lower.activeSelf);

		// The arrest turns every guest to the wanted player; a face stays upright and looks the
		// guest's way.
		GameController.Instance.SetPoliceArrestNpc(player);
		GameController.Instance.PointEveryoneToKiller();
		PlayerLoop.Step();
		var guests = NpcController.GetNpcList().Where(e => !e.StatusData.IsPlayer).ToList();
		Assert.NotEmpty(guests);
		foreach (var guest in guests)
		{
			Assert.NotEqual(0f, guest.GetNpcCompsData().Clip.transform.eulerAngles.z);
			// An absolute w of 1 is the identity rotation, so the face stays upright while the
			// clip above it is tilted.
			Assert.Equal(1f, Math.Abs(guest.Face.transform.rotation.w), 4);
			var playerOnTheLeft = player.GetPostion().x < guest.GetPostion().x;
			// A guest with the player on its left has a face scale of -1; otherwise it is 1.
			Assert.Equal(playerOnTheLeft ? -1f : 1f, guest.Face.scale.x);
		}
	}

	[Fact]
	public void EachSlotShowsItsMostUrgentSignAndABodyShowsTheSirenUntilCovered()
	{
		Level.Start();
		var guest = AGuest();
		var upper = Slot(guest, "UpperSign");
		var siren = upper.transform.Find("Emmiters/SirenEmmiter").gameObject;

		guest.StatusData.IsStuned = true;
		guest.StatusData.IsCallingCops = true;
		PlayerLoop.Step();
		Assert.Equal("Phone", Playing(upper));
		// While the phone sign plays, the upper slot sits at local (-1, 7), and its z is left as
		// it was.
		Assert.Equal(new Vector3(-1, 7, upper.transform.localPosition.z), upper.transform.localPosition);
		guest.StatusData.IsCallingCops = false;
		// With both flags set, Phone wins. Clearing the call lets Stun show in the same slot.
		PlayerLoop.Step();
		Assert.Equal("Stun", Playing(upper));
		Assert.False(Slot(guest, "LowerSign").activeSelf);

		NpcController.KillNpc(guest);
		PlayerLoop.Step();
		// The body's upper slot stays hidden until the body is reported.
		Assert.False(upper.activeSelf);
		// A witness reports the body to the police; covering it takes the siren away.
		guest.StatusData.IsReportedToCops = true;
		PlayerLoop.Step();
		Assert.Equal("Siren", Playing(upper));
		Assert.True(siren.activeSelf);
		guest.StatusData.IsCovered = true;
		PlayerLoop.Step();
		Assert.False(upper.activeSelf);
	}

	[Fact]
	public void TheSuspicionBarShowsFromEightyAndGlowsWhenFull()
	{
		Level.Start();
		var guest = AGuest();
		var upper = Slot(guest, "UpperSign");
		var bar = upper.transform.Find("SignSliced").GetComponent<tk2dSlicedSprite>();
		var glow = upper.transform.Find("Emmiters/MaxSuspEmmiter").gameObject;

		// At 50 the value is below the 80 threshold, so the slot stays hidden.
		NpcController.ChangeSuspicionVal(guest, 50);
		PlayerLoop.Step();
		Assert.False(upper.activeSelf);

		// 50 + 30 = 80 shows the bar at 0.14 × 80 = 11.2 wide, without the glow.
		NpcController.ChangeSuspicionVal(guest, 30);
		PlayerLoop.Step();
		Assert.True(upper.activeSelf && bar.gameObject.activeSelf);
		Assert.Equal(0.14f * 80, bar.dimensions.x, 3);
		Assert.False(glow.activeSelf);

		// Another 30 would make 110, but SuspVal reads 100, so the bar is full at 14 wide and
		// glows.
		NpcController.ChangeSuspicionVal(guest, 30);
		PlayerLoop.Step();
		Assert.Equal(100, guest.StatusData.SuspVal);
		Assert.Equal(14f, bar.dimensions.x, 3);
		Assert.True(glow.activeSelf);
	}

	[Fact]
	public void AViewersSkinChangeLeavesAGuestWithoutThatSetAsItIs()
	{
		Level.Start();
		AppData.GiveChar(new Dictionary<string, object> { { "0", new Dictionary<string, object> { { "user", "viewer" } } } });
		// Single also checks that the viewer was given to exactly one NPC.
		var guest = NpcController.GetNpcList().Single(e => e.HasTwitchUserName());
		Assert.Equal("viewer", guest.GetTwitchUserName());
		var animator = guest.GetNpcCompsData().AnimatorComp;
		var library = animator.Library;
		Assert.False(guest.GetNpcBaseAlternativeAnimation().HasAlternativeAnimation);

		AppData.ChangeNpcSkin(new Dictionary<string, object>
		{
			{ "0", new Dictionary<string, object> { { "user", "viewer" }, { "skin", "newclothes" } } }
		});
		PlayerLoop.Step();
		// The same library instance shows that the skin change neither swapped the animation set
		// nor turned it on.
		Assert.Same(library, animator.Library);
		Assert.False(guest.GetNpcBaseAlternativeAnimation().ActiveAlternativeAnimation);
	}
}
