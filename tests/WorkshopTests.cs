/*
 * These xUnit tests drive the level editor in workshop mode through its static controllers and its
 * UI. Each test starts the level with StartWorkshop, then finds windows under UIRoot by path and
 * presses their buttons by calling OnClick. The tests cover the tracks, the save and publish
 * window, spawner files and camera scrolling. The constructor points GAME_DATA_PATH at a new
 * temporary folder so saved levels land there, and Dispose undoes this. The tests in the "Engine"
 * collection run one at a time, which keeps the shared static state and the environment variable
 * from clashing.
 */
using System;
using System.IO;
using System.Linq;
using App.Loaders;
using Assets.Scripts.AppData;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Npc;
using Assets.Scripts.Workshop;
using Assets.Scripts.Workshop.LevelManagement;
using Assets.Scripts.Workshop.Windows;
using UnityEngine;
using Xunit;

/// <summary>
/// The level editor in the running level (workshop mode): its tracks and its windows.
/// </summary>
[Collection("Engine")]
public class WorkshopTests : IDisposable
{
	/// <summary>
	/// This holds the value from before the test, which may be null, so Dispose can put it back.
	/// </summary>
	private readonly string _oldDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own folder name: 32 hex
	/// digits with no hyphens.
	/// </summary>
	private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "workshop-tests-" + Guid.NewGuid().ToString("N"));

	public WorkshopTests()
	{
		// This is set before any level starts, so the save path in the save test resolves under
		// this folder.
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", _dataPath);
	}

	public void Dispose()
	{
		// The player loop is reset first, then the variable is restored, then the folder and all
		// its files are deleted. Exists guards tests that never wrote anything.
		PlayerLoop.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", _oldDataPath);
		if (Directory.Exists(_dataPath)) Directory.Delete(_dataPath, true);
	}

	private static void StartWorkshop()
	{
		// The flag is raised only while Level.Start runs, and finally clears it even if Start
		// throws, so it cannot leak into later tests. The assertion then checks that the running
		// game took up workshop mode.
		EnterPointGame.IsWorkshop = true;
		try
		{
			Level.Start();
		}
		finally
		{
			EnterPointGame.IsWorkshop = false;
		}
		Assert.True(GameController.Instance.IsWorkshop);
	}

	private static GameObject Part(string window, string path)
	{
		// The path is UIRoot/window/Clip/DragContent/path. A missing part fails the test with an
		// exception rather than returning null.
		return GameObject.Find("UIRoot").transform.Find(window + "/Clip/DragContent/" + path).gameObject;
	}

	private static bool Shown(string window)
	{
		// activeSelf reads the window's own flag, not whether its parents are active.
		return GameObject.Find("UIRoot").transform.Find(window).gameObject.activeSelf;
	}

	private static void Click(string window, string button)
	{
		// Calling OnClick directly presses the button without going through any input handling.
		Part(window, button).GetComponent<UIButton>().OnClick();
	}

	private static WorkshopTrackData Track(string name, WorkshopTrackData.TypeTrackE type)
	{
		// Each track gets one node, (1, 2). The type is set after the initializer.
		var track = new WorkshopTrackData { Name = name, Nodes = { new Vector2(1, 2) } };
		track.TypeTrack = type;
		return track;
	}

	[Fact]
	public void TracksGetFreshIdsAndAreRenamedVoicedAndRemovedAlsoFromTheSpawners()
	{
		StartWorkshop();
		var path = TrackController.AddNewTrack(Track("Walk", WorkshopTrackData.TypeTrackE.Simple));
		var node = TrackController.AddNewTrack(Track("Door", WorkshopTrackData.TypeTrackE.Node));
		var dialog = TrackController.AddNewTrack(Track("Hello", WorkshopTrackData.TypeTrackE.Dialog));
		// On a freshly started level, ids start at 1 and follow the order in which tracks are
		// added.
		Assert.Equal(new[] { 1, 2, 3 }, new[] { path, node, dialog });
		Assert.Equal(node, TrackController.GetNodeId("Door"));
		Assert.Equal(new Vector2(1, 2), TrackController.GetTrack(path).Nodes.Single());
		Assert.True(TrackController.IsDialog(dialog) && !TrackController.IsNode(dialog));

		// The name is the cut text, "Hello there", while the whole line is kept as the dialog.
		TrackController.SetDialogFromId(dialog, TrackController.CutDialogToName("Hello there, friend"), "Hello there, friend");
		TrackController.SetSoundType(dialog, WorkshopTrackData.TypeSoundE.Female);
		Assert.Equal("Hello there", TrackController.GetTrackName(dialog));
		Assert.Equal("Hello there, friend", TrackController.GetDialogFromId(dialog));
		Assert.Equal(WorkshopTrackData.TypeSoundE.Female, TrackController.GetTypeSound(dialog));

		// Two of the level's NPC spawners walk the path; one also stops at the node.
		var spawners = WorkshopController.GetItemsList().Select(e => e.GetData().NpcSpawnerRef).ToList();
		spawners[0].AddNewTrack(path);
		spawners[0].AddNewTrack(node);
		spawners[1].AddNewTrack(path);
		// The path is used by two spawners and gives true for 1; the node is used by one and gives
		// false.
		Assert.True(TrackController.CheckExistIDToNpcSpawners(path, 1));
		Assert.False(TrackController.CheckExistIDToNpcSpawners(node, 1));

		// The spawners drop the id before the track itself is removed.
		TrackController.RemoveTrackWithIdFromNpcSpawner(path);
		TrackController.RemoveTrackWithId(path);
		Assert.DoesNotContain(spawners, e => e.IsExistsTrackId(path));
		Assert.Equal(new[] { node }, spawners[0].GetTrackIdList());
		// The freed id 1 is given to the next new track.
		Assert.Equal(path, TrackController.AddNewTrack(Track("Run", WorkshopTrackData.TypeTrackE.Simple)));

		// The dialog no spawner uses goes; the node in use and the simple track stay.
		TrackController.RemoveTrackWithNullRef();
		// Ids are sorted because the order of the track list is not checked.
		Assert.Equal(new[] { path, node }, TrackController.GetTrackList().Select(e => e.Id).OrderBy(e => e));
	}

	[Fact]
	public void SaveWindowShowsItsButtonAloneRefusesABlankNameAndSavesTheLevel()
	{
		// The level's spawners start afresh: the tracks of an earlier level are not saved with it.
		StartWorkshop();
		WorkshopController.GetItemsList().ForEach(e => e.GetData().NpcSpawnerRef.AddNewTrack(7));
		StartWorkshop();
		const string window = "SavePublishWindow";
		// The window starts hidden.
		Assert.False(Shown(window));
		var walk = TrackController.AddNewTrack(Track("Walk", WorkshopTrackData.TypeTrackE.Simple));
		WorkshopController.GetItemsList()[0].GetData().NpcSpawnerRef.AddNewTrack(walk);

		Click("MenuWindow", "SaveButton");
		Assert.True(Shown(window) && !Shown("MenuWindow"));
		// While the window is open, the editor takes no mouse or keyboard input.
		Assert.False(WorkshopInputController.IsMouseAccess || WorkshopInputController.IsKeyboardAccess);
		Assert.True(Part(window, "SaveButton").activeSelf);
		Assert.False(Part(window, "PublishButton").activeSelf || Part(window, "UpdateButton").activeSelf);
		Assert.Equal("SAVE", Part(window, "Header").GetComponent<UILabel>().text);

		// A padded title and a blank description: the save is refused, the window stays open, and
		// the title comes back trimmed.
		Part(window, "TitlePanel/TitleInput").GetComponent<UIInput>().value = "  Party at Joe's ";
		Part(window, "DescriptionPanel/DescriptionInput").GetComponent<UIInput>().value = "   ";
		Click(window, "SaveButton");
		Assert.True(Shown(window));
		Assert.Equal("Party at Joe's", Part(window, "TitlePanel/TitleInput").GetComponent<UIInput>().value);

		Part(window, "DescriptionPanel/DescriptionInput").GetComponent<UIInput>().value = "Crash it";
		// The file name comes from the trimmed title plus ".xml" inside the Workshop folder.
		var file = Path.Combine(_dataPath, "Workshop", "Party at Joe's.xml");
		Click(window, "SaveButton");
		Assert.False(Shown(window));
		Assert.True(Shown("MenuWindow"));
		Assert.True(WorkshopInputController.IsMouseAccess && WorkshopInputController.IsKeyboardAccess);
		Assert.Equal(file, WorkshopFileController.GetLevelPath());
		var saved = File.ReadAllText(file);
		Assert.Contains("<description>Crash it</description>", saved);
		Assert.Contains("<Name>Walk</Name>", saved);
		// Carriage returns are stripped so the check holds with either line ending. The
		// indentation expects exactly one id in the list.
		Assert.Contains("<TrackIdList>\n        <int>" + walk + "</int>\n      </TrackIdList>", saved.Replace("\r", string.Empty));
		Assert.DoesNotContain("<int>7</int>", saved);
	}

	[Fact]
	public void CancelAndCloseGiveTheMenuAndTheInputBack()
	{
		StartWorkshop();
		// Both buttons must close the window and give the input back in the same way.
		foreach (var button in new[] { "CancelButton", "CloseWindowButton" })
		{
			Click("MenuWindow", "SaveButton");
			Click("SavePublishWindow", button);
			Assert.True(!Shown("SavePublishWindow") && Shown("MenuWindow"));
			Assert.True(WorkshopInputController.IsMouseAccess && WorkshopInputController.IsKeyboardAccess);
		}
		// Reopening after the two closes still shows the plain save mode.
		Click("MenuWindow", "SaveButton");
		Assert.True(Shown("SavePublishWindow") && Part("SavePublishWindow", "SaveButton").activeSelf);
	}

	[Fact]
	public void SavedSpawnersReadBackWholeAndBuildTheSpawnerAgain()
	{
		StartWorkshop();
		// Single fails unless exactly one spawner is named "Guests".
		var guests = WorkshopController.GetItemsList().Select(e => e.GetData().NpcSpawnerRef).Single(e => e.name == "Guests");
		guests.MaxNpcCount = 2;
		guests.NpcAiType = NpcAiController.NpcAiTypeE.Security;
		WorkshopFileController.Save("Saved", "Spawners");
		var saved = new Serializator<WorkshopLevelData>(WorkshopFileController.GetLevelPath()).Load().NpcSpawners.Single(e => e.Label == "Guests");
		// The level places Guests at (60, 0). The count 2 is the value set above.
		Assert.Equal(new[] { 60f, 0f, 2f }, new[] { saved.PosX, saved.PosY, saved.MaxNpcCount });
		Assert.Equal(guests.Pathes, saved.Pathes);

		// The spawner is rebuilt only from the data read back from the file.
		var rebuilt = SpawnerController.CreateNpcSpawner(saved);
		Assert.Equal("Guests", rebuilt.name);
		Assert.Equal(guests.transform.position, rebuilt.transform.position);
		Assert.Equal(guests.Pathes, rebuilt.Pathes);
		Assert.Equal(new object[] { 2, NpcAiController.NpcAiTypeE.Security }, new object[] { rebuilt.MaxNpcCount, rebuilt.NpcAiType });
	}

	[Fact]
	public void PublishingAndUpdatingLockTheWindowUntilTheUploadAnswers()
	{
		StartWorkshop();
		const string window = "SavePublishWindow";
		// The upload data is shared with the window, which fills its title input from it.
		var ugc = WorkshopController.Instance.workshopUGCData;
		ugc.title = "Rooftop";
		ugc.description = "A party on the roof";

		Click("MenuWindow", "PublishButton");
		Assert.Equal("Rooftop", Part(window, "TitlePanel/TitleInput").GetComponent<UIInput>().value);
		Assert.False(Part(window, "SaveButton").activeSelf || Part(window, "UpdateButton").activeSelf);
		Click(window, "PublishButton");
		Assert.True(Part(window, "LoadingWindow").activeSelf);
		// Cancel is ignored while the upload is running.
		Click(window, "CancelButton");
		Assert.True(Shown(window));
		// The upload is still running after 3 steps and has answered within 13.
		Level.Steps(3);
		Assert.True(Part(window, "LoadingWindow").activeSelf);
		Level.Steps(10);
		Assert.False(Part(window, "LoadingWindow").activeSelf);
		Assert.False(Shown(window));
		Assert.True(Shown("MenuWindow"));
		var published = ugc.publishedFileId;
		// A publish that succeeds leaves a nonzero file id.
		Assert.NotEqual(0UL, published);

		// With a file id already set, the window opens in update mode instead of publish mode.
		Click("MenuWindow", "PublishButton");
		Assert.True(Part(window, "UpdateButton").activeSelf && Part(window, "UpdateButton").GetComponent<Collider>().enabled);
		Assert.False(Part(window, "SaveButton").activeSelf || Part(window, "PublishButton").activeSelf);
		Assert.Equal("UPDATE", Part(window, "Header").GetComponent<UILabel>().text);
		Click(window, "UpdateButton");
		Assert.True(Part(window, "LoadingWindow").activeSelf);
		// During the upload the title input's collider is off, so it cannot be edited.
		Assert.False(Part(window, "TitlePanel/TitleInput").GetComponent<Collider>().enabled);
		Level.Steps(10);
		Assert.False(Shown(window));
		// An update keeps the file id it was given when published.
		Assert.Equal(published, ugc.publishedFileId);
	}

	[Fact]
	public void ScrollButtonsPanBothCamerasResetThemAndSlideThePanel()
	{
		StartWorkshop();
		const string window = "ScrollButtonWindow";
		var main = GameObject.Find("tk2dCamera").transform;
		var gui = GameObject.Find("tk2dGuiCamera").transform;
		var mainStart = main.position;
		var guiStart = gui.position;
		Assert.Null(GameObject.Find("Borders"));

		Click(window, "RightButton");
		Click(window, "RightButton");
		Click(window, "RightButton");
		Click(window, "UpButton");
		// Each click moves 20 units: three right and one up give (60, 20).
		Assert.Equal(mainStart + new Vector3(60, 20, 0), main.position);
		Assert.Equal(guiStart + new Vector3(60, 20, 0), gui.position);
		Click(window, "LeftButton");
		Click(window, "DownButton");
		Click(window, "DownButton");
		// One left and two down from (60, 20) give (40, -20).
		Assert.Equal(mainStart + new Vector3(40, -20, 0), main.position);
		Click(window, "ResetButton");
		Assert.Equal(mainStart, main.position);
		Assert.Equal(guiStart, gui.position);

		// The panel slides out and back, and stays at its height (under a root scaled to the screen).
		var clip = WindowsController.GetWindow(WindowsController.WindowTidE.ScrollButtonWindow).Clip.transform;
		for (var slide = 0; slide < 3; slide++)
		{
			Click(window, "HidePanelButton");
			Assert.True(Part(window, "ShowPanelButton").activeSelf);
			Level.Steps(20);
			// After 20 steps the panel sits at -163, checked to three decimals.
			Assert.Equal(-163f, clip.localPosition.x, 3);
			Click(window, "ShowPanelButton");
			Assert.False(Part(window, "ShowPanelButton").activeSelf);
			Level.Steps(20);
			Assert.Equal(0f, clip.localPosition.x, 3);
		}
		// After three round trips the height has not drifted from zero.
		Assert.Equal(0f, clip.localPosition.y);
	}
}
