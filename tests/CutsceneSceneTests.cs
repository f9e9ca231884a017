/*
 * Boots the cutscene level the way the game's start does, with FirstMurder chosen, and then steps
 * the engine frame by frame. It checks what the loader sets up and how far the progress bar has
 * filled, and it checks that a one-frame Action1 press shows the logo again and leads to the
 * MainMenu level.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using InControl;
using UnityEngine;
using Xunit;

/// <summary>
/// The cutscene scene as the start boots it: EnterPointCutscene.Awake runs the loader.
/// </summary>
[Collection("Engine")]
public class CutsceneSceneTests
{
	[Fact]
	public void BootsPlaysItsBlankScreenplayAndSkipsToTheMainMenu()
	{
		var log = new List<string>();
		PlayerLoop.Reset();
		// Every logged message is kept, so the assertion below can check that one message was
		// never written.
		Application.RegisterLogCallback((condition, stack, type) => log.Add(condition));
		Host.Levels.Register();
		EnterPointCutscene.Cutscene = CutsceneController.CutscenesEn.FirstMurder;
		PlayerLoop.LoadLevel(Host.Levels.CUTSCENE);

		Assert.True(CutsceneController.IsCutscenePlaying);
		Assert.False(Cursor.visible);
		Assert.Equal(640, Screen.width);
		Assert.NotNull(GameObject.Find("FrameCreator"));
		Assert.NotNull(GameObject.Find("AssetRootCutscene/Cutscene").GetComponent<CutsceneComponent>());
		Assert.NotNull(GameObject.Find("AssetRootCutscene/Cutscene").GetComponent<BehaviorDesigner.Runtime.BehaviorTree>());
		Assert.DoesNotContain("Cutscene Cutscene hasn`t SceneBeh", log);
		var logo = GameObject.Find("Logo");
		var progress = GameObject.Find("CameraCinematic/Cinematic/Progress").GetComponent<tk2dClippedSprite>();

		// By 30 frames the logo has been switched off.
		for (var frame = 0; frame < 30; frame++) PlayerLoop.Step();
		Assert.False(logo.activeSelf);
		// FirstMurder lasts 28 s: 140 frames of 0.02 s fill a tenth of the bar.
		for (var frame = 0; frame < 140; frame++) PlayerLoop.Step();
		Assert.InRange(progress.ClipRect.width, 0.09f, 0.11f);
		Assert.Equal(Host.Levels.CUTSCENE, Application.loadedLevelName);

		InputManager.ActiveDevice.Action1.SetState(true);
		PlayerLoop.Step();
		InputManager.ActiveDevice.Action1.SetState(false);
		Assert.True(logo.activeSelf);
		// The loop is bounded at 60 frames and stops as soon as MainMenu loads, so a slower return
		// fails the next assertion.
		for (var frame = 0; frame < 60 && Application.loadedLevelName != "MainMenu"; frame++)
			PlayerLoop.Step();

		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(CutsceneController.IsFinished);
		Application.RegisterLogCallback(null);
	}
}
