/*
 * The Cutscene_1 prefab is a loaded resource shared by all tests, so each test's changes to it
 * would otherwise reach the next test. StartCutscene writes a new ExternalBehavior into the
 * prefab's CutsceneComponent, and AddToPrefab hangs extra objects on it before the level loads.
 * Dispose undoes both before resetting the engine loop. Once the level has loaded, the helpers
 * read the copy the loader made, not the prefab, and RunScreenplay steps until that copy's
 * BehaviorTree reports Success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Cutscene.Controllers;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Holoville.HOTween;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test gives the Intro prefab a screenplay (and the objects it acts on), starts the cutscene
/// level as the start does and steps frames until the screenplay has run.
/// </summary>
[Collection("Engine")]
public class CutsceneTasksTests : IDisposable
{
	/// <summary>
	/// The prefab is loaded on each access, but Resources.Load hands back the same loaded asset, so
	/// edits made through this property carry over to later loads and tests.
	/// </summary>
	private static GameObject Prefab
	{
		get { return Resources.Load<GameObject>("Cutscene/Cutscene_1"); }
	}

	/// <summary>
	/// These are the objects this test put into the prefab; Dispose destroys them so the next test
	/// starts with the prefab as authored.
	/// </summary>
	private readonly List<GameObject> _added = new List<GameObject>();
	/// <summary>
	/// This is read when the test instance is built, before StartCutscene replaces the screenplay,
	/// so Dispose can put it back.
	/// </summary>
	private readonly ExternalBehavior _blankScreenplay = Prefab.GetComponent<CutsceneComponent>().Screenplay;
	/// <summary>
	/// This is the loaded copy, set by StartCutscene; Find, RunScreenplay and the loops that read
	/// it need StartCutscene to have run first.
	/// </summary>
	private GameObject _cut;

	public void Dispose()
	{
		// The screenplay is restored first, so a test that failed midway also leaves the prefab
		// with its blank screenplay.
		Prefab.GetComponent<CutsceneComponent>().Screenplay = _blankScreenplay;
		foreach (var go in _added) UnityEngine.Object.Destroy(go);
		PlayerLoop.Reset();
	}

	/// <summary>
	/// Adds an object to the prefab under parentPath ("" for its root), as the scene's author would.
	/// </summary>
	private GameObject AddToPrefab(string parentPath, string name, params Type[] components)
	{
		var go = new GameObject(name, components);
		// worldPositionStays is false, so a localPosition set afterwards is relative to the parent
		// inside the prefab.
		go.transform.SetParent(parentPath.Length == 0 ? Prefab.transform : Prefab.transform.Find(parentPath), false);
		_added.Add(go);
		return go;
	}

	private void StartCutscene(params Task[] screenplay)
	{
		var behavior = ScriptableObject.CreateInstance<ExternalBehavior>();
		behavior.Tasks.AddRange(screenplay);
		// The screenplay is written into the prefab before the level loads, so the copy the loader
		// makes already carries it.
		Prefab.GetComponent<CutsceneComponent>().Screenplay = behavior;

		// The reset comes after the prefab edit and before Register, so the level table is set up
		// on a fresh engine loop.
		PlayerLoop.Reset();
		Host.Levels.Register();
		EnterPointCutscene.Cutscene = CutsceneController.CutscenesEn.Intro;
		PlayerLoop.LoadLevel(Host.Levels.CUTSCENE);
		// The tasks act on this loaded copy, not on the prefab.
		_cut = GameObject.Find("AssetRootCutscene/Cutscene");
		Assert.NotNull(_cut);
	}

	/// <summary>
	/// Steps frames until the screenplay has succeeded; the number of frames it took.
	/// </summary>
	private int RunScreenplay(int maxFrames = 500)
	{
		var tree = _cut.GetComponent<BehaviorTree>();
		// Counting from 1 makes the result the number of steps taken: a screenplay that succeeds
		// on the first step returns 1.
		for (var frame = 1; frame <= maxFrames; frame++)
		{
			PlayerLoop.Step();
			if (tree.ExecutionStatus == TaskStatus.Success) return frame;
		}
		// The message names the last status, which tells a screenplay that is still running apart
		// from one that ended another way.
		throw new Exception("screenplay still " + tree.ExecutionStatus + " after " + maxFrames + " frames");
	}

	private GameObject Find(string path)
	{
		// This searches the loaded copy, where the objects added to the prefab before loading now
		// live.
		return _cut.transform.Find(path).gameObject;
	}

	private static GameObject Gui(string name)
	{
		// Transform.Find also returns inactive children, which GameObject.Find would miss, so
		// hidden GUI pieces can be checked.
		return GameObject.Find("CameraCinematic").transform.Find(name).gameObject;
	}

	[Fact]
	public void AnimationPlaysTheNamedAnimator()
	{
		var walker = AddToPrefab("Animations", "Walker", typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(tk2dSpriteAnimation));
		// A single empty frame is enough to give the animator a clip named walk to play.
		walker.GetComponent<tk2dSpriteAnimation>().clips = new[] { new tk2dSpriteAnimationClip { name = "walk", frames = new[] { new tk2dSpriteAnimationFrame() } } };
		walker.GetComponent<tk2dSpriteAnimator>().Library = walker.GetComponent<tk2dSpriteAnimation>();
		StartCutscene(new AnimationCS { Name = "Walker", Act = CutsceneAnimController.CutsceneAnimAct.Play, Delay = 5 });
		var animator = Find("Animations/Walker").GetComponent<tk2dSpriteAnimator>();
		// The object was added active, so this shows that loading the cutscene switches it off
		// until its act.
		Assert.False(animator.gameObject.activeSelf);

		// Delay 5 holds the screenplay for at least five steps before it succeeds.
		Assert.True(RunScreenplay() >= 5);

		Assert.True(animator.gameObject.activeSelf);
		Assert.True(animator.IsPlaying("walk"));
	}

	/// <summary>
	/// Names given as "a, b" are all acted on.
	/// </summary>
	[Fact]
	public void AnimationActsOnEveryNameOfACommaAndSpaceList()
	{
		AddToPrefab("Animations", "Walker", typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
		AddToPrefab("Animations", "Runner", typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
		StartCutscene(new AnimationCS { Name = "Walker, Runner", Act = CutsceneAnimController.CutsceneAnimAct.Active });

		RunScreenplay();

		Assert.True(Find("Animations/Walker").activeSelf && Find("Animations/Runner").activeSelf);
	}

	[Fact]
	public void AudioPlaysTheSoundOnASource()
	{
		StartCutscene(new AudioCS { Audio = CutsceneAudioController.CutsceneAudio.Thunder, Act = CutsceneAudioController.CutsceneAudioAct.Play });

		RunScreenplay();

		// Single also fails the test if no source, or more than one, is named thunder.
		var source = UnityEngine.Object.FindObjectsOfType<AudioSource>().Single(s => s.name == "thunder");
		Assert.True(source.isPlaying);
	}

	[Fact]
	public void BackgroundFadesToTheNewPicture()
	{
		StartCutscene(new BackgroundCS { BgName = "street", ChangeEffect = CutsceneBgController.BgChangeEffects.Fade, InFrame = 5 });

		RunScreenplay();

		Assert.Equal("street", Find("Scene/_BgFront").GetComponent<tk2dSprite>().CurrentSprite.name);
		// After the fade, the new picture sits on the front sprite and the back one is hidden.
		Assert.False(Find("Scene/_BgBack").activeSelf);
	}

	[Theory]
	[InlineData(CutsceneBgController.BgChangeEffects.Fade, CutsceneBgController.BgChangeEffects.Simple)]
	[InlineData(CutsceneBgController.BgChangeEffects.FadeOut, CutsceneBgController.BgChangeEffects.Simple)]
	[InlineData(CutsceneBgController.BgChangeEffects.Flicker, CutsceneBgController.BgChangeEffects.Flicker)]
	public void BackgroundChangedAfterAnotherChangeIsSeen(CutsceneBgController.BgChangeEffects first, CutsceneBgController.BgChangeEffects then)
	{
		StartCutscene(new BackgroundCS { BgName = "street", ChangeEffect = first, InFrame = 5 },
			new BackgroundCS { BgName = "alley", ChangeEffect = then, InFrame = 5 });

		RunScreenplay();

		var front = Find("Scene/_BgFront").GetComponent<tk2dSprite>();
		// The tuple compares name, alpha and active state in one assertion, so a failure reports
		// all three.
		Assert.Equal(("alley", 1f, true), (front.CurrentSprite.name, front.color.a, front.gameObject.activeSelf));
	}

	[Fact]
	public void EmmiterPlaysTheNamedEmitter()
	{
		AddToPrefab("Emmiters", "Rain");
		// AdditionalDelay is 3, but RunScreenplay returns only once the task has succeeded, so the
		// emitter is active by then.
		StartCutscene(new EmmiterCS { Name = "Rain", Act = CutsceneEffectController.CutsceneEffectAct.Play, AdditionalDelay = 3 });
		Assert.False(Find("Emmiters/Rain").activeSelf);

		RunScreenplay();

		Assert.True(Find("Emmiters/Rain").activeSelf);
	}

	/// <summary>
	/// A delayed act after another act holds the screenplay until it has acted.
	/// </summary>
	[Fact]
	public void DelayedEmmiterAfterAnotherActWaitsForItsOwnAct()
	{
		AddToPrefab("Emmiters", "Rain");
		AddToPrefab("Emmiters", "Snow");
		StartCutscene(new EmmiterCS { Name = "Rain", Act = CutsceneEffectController.CutsceneEffectAct.Play },
			new EmmiterCS { Name = "Snow", Act = CutsceneEffectController.CutsceneEffectAct.Play, AdditionalDelay = 3 });

		RunScreenplay();

		Assert.True(Find("Emmiters/Snow").activeSelf);
	}

	[Fact]
	public void ImageFadesInTheNamedPicture()
	{
		AddToPrefab("Scene", "Photo", typeof(tk2dSprite));
		StartCutscene(new ImageCS { ImageName = "Photo", ChangeEffect = CutsceneImageController.ImageShowEffects.FadeIn, InFrame = 5 });
		// The picture starts hidden, and the fade-in must end with it active at full alpha.
		Assert.False(Find("Scene/Photo").activeSelf);

		RunScreenplay();

		Assert.True(Find("Scene/Photo").activeSelf);
		Assert.Equal(1f, Find("Scene/Photo").GetComponent<tk2dSprite>().color.a);
	}

	[Fact]
	public void ImageFadedOutAndSwitchedOnAgainIsSeen()
	{
		AddToPrefab("Scene", "Photo", typeof(tk2dSprite));
		// FadeOut leaves the picture faded; SimpleOn must then show it active at full alpha again.
		StartCutscene(new ImageCS { ImageName = "Photo", ChangeEffect = CutsceneImageController.ImageShowEffects.FadeOut, InFrame = 5 },
			new ImageCS { ImageName = "Photo", ChangeEffect = CutsceneImageController.ImageShowEffects.SimpleOn });

		RunScreenplay();

		Assert.True(Find("Scene/Photo").activeSelf);
		Assert.Equal(1f, Find("Scene/Photo").GetComponent<tk2dSprite>().color.a);
	}

	[Theory]
	[InlineData(1)]
	[InlineData(3)]
	public void MessageTypesTheLocalisedTextAPhaseEachFramePerCharHoldsItThenClearsIt(int framePerChar)
	{
		// PhaseLength 2 reveals two characters per phase, and FramePauseMessage 5 is how long the
		// full line stays.
		var message = new MessageCS { FramePerChar = framePerChar, FramePauseMessage = 5, PhaseLength = 2 };
		message.DialogDataList.Add(new Localisator.LocalisationData { Key = "i need a victim" });
		StartCutscene(message);
		var text = Gui("Message").GetComponent<tk2dTextMesh>();
		var seen = new List<string>();
		var tree = _cut.GetComponent<BehaviorTree>();
		// The loop is bounded at 200 steps so a screenplay that never succeeds still ends it; the
		// text is recorded after each step.
		while (tree.ExecutionStatus != TaskStatus.Success && seen.Count < 200)
		{
			PlayerLoop.Step();
			seen.Add(text.text);
		}

		// A frame a step: each phase shows for framePerChar frames, the whole line for its pause.
		var phases = new[] { "I ", "I NE", "I NEED", "I NEED A", "I NEED A V", "I NEED A VIC", "I NEED A VICTI", "I NEED A VICTIM" };
		// For framePerChar 3, seven partial phases of 3 frames each plus the full line for 5
		// frames give 26 texts. Blank texts before typing starts and after the line clears are cut
		// off before comparing.
		Assert.Equal(phases.SelectMany((p, i) => Enumerable.Repeat(p, i < 7 ? framePerChar : 5)), seen.SkipWhile(t => t.Length == 0).TakeWhile(t => t.Length > 0));
		Assert.Equal(string.Empty, text.text);
	}

	[Fact]
	public void MoveTakesTheObjectToTheNode()
	{
		// Car keeps z 5 while Corner sits at z 0.
		AddToPrefab("", "Car").transform.localPosition = new Vector3(0, 0, 5);
		AddToPrefab("", "Corner").transform.localPosition = new Vector3(100, 50, 0);
		StartCutscene(new MoveCS { MoveObj = "Car", NodeName = "Corner", Duration = 0.2f, Delay = 0f, Ease = EaseType.Linear });

		RunScreenplay();

		// The x and y come from the node, and z stays the car's own.
		Assert.Equal(new Vector3(100, 50, 5), Find("Car").transform.position);
	}

	[Fact]
	public void OverlayFadesInOverTheScene()
	{
		StartCutscene(new OverlayCS { Type = CutsceneOverlayController.OverlayTypes.White, InFrame = 5 });

		RunScreenplay();

		var overlay = Gui("Overlay").GetComponent<tk2dSprite>();
		Assert.True(overlay.gameObject.activeSelf);
		Assert.Equal("whiteBg", overlay.CurrentSprite.name);
		Assert.Equal(1f, overlay.color.a);
	}

	[Fact]
	public void PauseHoldsTheScreenplayForItsSteps()
	{
		StartCutscene(new PauseCS { Time = 20 });

		var frames = RunScreenplay();

		// The pause lasts twenty steps, with two frames of slack above 20.
		Assert.InRange(frames, 20, 22);
	}

	[Fact]
	public void ZoomMovesTheCameraOntoThePointKeptInsideTheArea()
	{
		StartCutscene(new ZoomCS { PointName = "Start", ZoomDuration = 0.1f, MoveDuration = 0.2f });
		var point = Find("FocusPoints/Start").GetComponent<CutsceneZoomPoint>();
		// The point is moved after the load but before the first step, so the zoom reads this
		// position when it runs.
		point.transform.position = new Vector3(300, 0, 0);
		point.Zoom = 2f;

		RunScreenplay();

		// A 320-wide view around x 300 would reach 460; the point is moved back to 160.
		var camera = GameObject.Find("CameraZoom").GetComponent<tk2dCamera>();
		Assert.Equal(new Vector3(160, 0, 0), camera.transform.position);
		Assert.Equal(2f, camera.ZoomFactor);
	}

	/// <summary>
	/// A delayed zoom after another zoom holds the screenplay until the camera is on its point.
	/// </summary>
	[Fact]
	public void DelayedZoomAfterAZoomWaitsForItsOwnZoom()
	{
		AddToPrefab("FocusPoints", "End", typeof(CutsceneZoomPoint));
		StartCutscene(new ZoomCS { PointName = "Start", ZoomDuration = 0.1f, MoveDuration = 0.1f },
			new ZoomCS { PointName = "End", Delay = 20, ZoomDuration = 0.1f, MoveDuration = 0.1f });
		// End is set up after the load and before stepping, as in the test above.
		var end = Find("FocusPoints/End").GetComponent<CutsceneZoomPoint>();
		end.transform.position = new Vector3(100, 0, 0);
		end.Zoom = 2f;

		RunScreenplay();

		Assert.Equal(new Vector3(100, 0, 0), GameObject.Find("CameraZoom").transform.position);
	}

	[Fact]
	public void FinishCutsceneEndsTheCutscene()
	{
		StartCutscene(new FinishCutscene());

		RunScreenplay();

		Assert.True(CutsceneController.IsFinished);
		Assert.False(CutsceneController.IsCutscenePlaying);
		// GameObject.Find returns null for inactive objects too, so this holds whether the bar was
		// destroyed or only hidden.
		Assert.Null(GameObject.Find("CameraCinematic/Cinematic/Progress"));
	}

	[Fact]
	public void LoadLevelEndsTheCutsceneAndAsksForTheLevel()
	{
		StartCutscene(new LoadLevel { LevelName = "MainMenu" });

		// A single step is enough: the task ends the cutscene and the level change shows in that
		// frame.
		PlayerLoop.Step();

		Assert.True(CutsceneController.IsFinished);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void UnknownAnimationStillCompletes()
	{
		StartCutscene(new AnimationCS { Name = "Nobody", Act = CutsceneAnimController.CutsceneAnimAct.PlayToEnd });

		// A name with no object still lets the task succeed on the first step.
		Assert.Equal(1, RunScreenplay());
	}

	[Fact]
	public void FadeListStepsThroughEveryName()
	{
		var shown = new List<string>();
		// The names are split at a comma followed by a space and at a newline.
		StartCutscene(new BackgroundCS { BgName = "a, b\nc", ChangeEffect = CutsceneBgController.BgChangeEffects.FadeList, InFrame = 3 });
		var front = Find("Scene/_BgFront").GetComponent<tk2dSprite>();
		var tree = _cut.GetComponent<BehaviorTree>();
		while (tree.ExecutionStatus != TaskStatus.Success && shown.Count < 200)
		{
			PlayerLoop.Step();
			// Only changes are recorded, so each picture appears once however many frames it
			// stays.
			if (shown.LastOrDefault() != front.CurrentSprite.name) shown.Add(front.CurrentSprite.name);
		}

		// blackBg is on the front sprite before the first name shows.
		Assert.Equal(new[] { "blackBg", "a", "b", "c" }, shown);
	}

	[Fact]
	public void EscapeFadesToBlackThenAsksForTheMainMenu()
	{
		// A 1000-step pause keeps the screenplay running, so only the Escape press can end the
		// cutscene here.
		StartCutscene(new PauseCS { Time = 1000 });
		PlayerLoop.Step();

		// Escape is held for exactly one step, then released.
		Input.SetKey(KeyCode.Escape, true);
		PlayerLoop.Step();
		Input.SetKey(KeyCode.Escape, false);
		var overlay = Gui("Overlay").GetComponent<tk2dSprite>();
		Assert.True(overlay.gameObject.activeSelf);
		Assert.Equal("blackBg", overlay.CurrentSprite.name);

		// The loop allows up to 60 steps for the fade to black and the level change, and stops
		// once MainMenu is loaded.
		for (var frame = 0; frame < 60 && Application.loadedLevelName != "MainMenu"; frame++)
			PlayerLoop.Step();

		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(CutsceneController.IsFinished);
	}
}
