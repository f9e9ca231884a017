/*
 * Checks that translation falls back to the key, that FrameCreator keeps its callbacks' intervals
 * and removals within a frame, and that TimerCustom calls its action once.
 */
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Core.Localization;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class CoreTests
{
	[Fact]
	public void TranslationFallsBackToTheKey()
	{
		Assert.Equal("I need a victim", Lang.Transl("I NEED A VICTIM"));
		Assert.Equal("no such key", Lang.Transl("no such key"));
		Assert.Equal("points", Localisator.TranslateWithUrl(new Localisator.LocalisationData { Url = "NoSuchTable", Key = "points" }));
	}

	[Fact]
	public void FrameCreatorKeepsIntervalsAndRemovalsWithinAFrame()
	{
		PlayerLoop.Reset();
		FrameCreator.Init();
		var calls = new List<string>();
		System.Action late = () => calls.Add("late");
		// remover is added before late and removes it while the frame's callbacks run, so late is
		// expected never to be called.
		System.Action remover = () => { calls.Add("remover"); FrameCreator.RemoveFixed(late); };
		System.Action slow = () => calls.Add("slow");
		FrameCreator.AddFixed(remover);
		FrameCreator.AddFixed(late);
		FrameCreator.AddNormal(slow, 0.25f);
		// The same action is added twice with a 0.25 interval. Over 26 frames the test expects two
		// calls in all.
		FrameCreator.AddNormal(slow, 0.25f);
		for (var i = 0; i < 26; i++)
			PlayerLoop.Step();
		Assert.DoesNotContain("late", calls);
		Assert.Equal(2, calls.FindAll(c => c == "slow").Count);
	}

	[Fact]
	public void TimerFiresOnceAtZero()
	{
		var fired = 0;
		var timer = new TimerCustom();
		// With a count of 2, the asserts require that the first call does not fire and that three
		// calls fire exactly once.
		timer.InitTimer(2, () => fired++, false);
		timer.ProcessTimer();
		Assert.Equal(0, fired);
		timer.ProcessTimer();
		timer.ProcessTimer();
		Assert.Equal(1, fired);
	}
}
