/*
 * Feeds chat-viewer messages to AppData's static handlers while the gameplay level runs. It checks
 * the viewer list, the characters given to viewers, their speech and behaviour trees, bribe data,
 * connection state and point coins. Most handlers take a dictionary of numbered entries, built
 * here by Message or parsed by Host.Server from script lines tagged with a frame. The constructor
 * fills the behaviour farm's private dictionary with empty trees for the viewer commands. Dispose
 * sets those entries back to null and resets the AppData and ServerInteractionController statics
 * that the handlers change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using App;
using App.Data;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Npc;
using BehaviorDesigner.Runtime;
using UnityEngine;
using Xunit;
using TreeBehE = Assets.Scripts.Npc.BehaviourController.TreeBehE;

/// <summary>
/// The server's chat-viewer messages handed to AppData's handlers on the gameplay level, with the
/// viewers' trees in the behaviour farm as the game's tree assets would put them there (tree
/// assets are engine content and are not shipped).
/// </summary>
[Collection("Engine")]
public class ChatViewerTests : IDisposable
{
	/// <summary>
	/// The trees that viewer commands switch a character to. The constructor and Dispose both go
	/// over this list.
	/// </summary>
	private static readonly TreeBehE[] ViewerTrees =
	{
		TreeBehE.MoveNpcTwitchBeh, TreeBehE.TwitchFollowBeh, TreeBehE.TwitchDanceBeh, TreeBehE.TwitchKillerBeh,
		TreeBehE.TwitchKick, TreeBehE.KillRandomFromTwitch
	};

	private static Dictionary<TreeBehE, ExternalBehavior> Farm
	{
		// Returns the farm's own dictionary, so entries written through it are the ones the game
		// looks up.
		get { return (Dictionary<TreeBehE, ExternalBehavior>)typeof(BehaviourFarm).GetField("_behaviourFarmDict", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null); }
	}

	private static Dictionary<int, string> PointCoins
	{
		// Coin codes keyed by id, held on the level's controller. It can only be read after
		// Level.Start.
		get { return (Dictionary<int, string>)typeof(TwitchPointCoinController).GetField("_pointCoins", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameController.Instance.twitchPointCoinController); }
	}

	public ChatViewerTests()
	{
		BehaviourFarm.Init();
		// Init runs first so the dictionary exists. Later asserts expect each new tree's name to
		// match its enum member.
		foreach (var tree in ViewerTrees) Farm[tree] = ScriptableObject.CreateInstance<ExternalBehavior>();
	}

	public void Dispose()
	{
		foreach (var tree in ViewerTrees) Farm[tree] = null;
		PlayerLoop.Reset();
		AppData.UserList = new List<FriendData>();
		AppData.bribeCount = AppData.bribeRequired = 0;
		ServerInteractionController.State = ServerInteractionController.ServerConnectionStateE.Disconected;
		ServerInteractionController.Actions.Clear();
	}

	/// <summary>
	/// A server message: one entry, keyed "0", of the given keys and values.
	/// </summary>
	private static Dictionary<string, object> Message(params object[] keysAndValues)
	{
		var entry = new Dictionary<string, object>();
		// Reads the values in pairs, so the count must be even. For example, Message("user",
		// "anna", "phrase", "hi") gives entry "0" holding user=anna and phrase=hi.
		for (var i = 0; i < keysAndValues.Length; i += 2) entry[(string)keysAndValues[i]] = keysAndValues[i + 1];
		return new Dictionary<string, object> { { "0", entry } };
	}

	[Fact]
	public void EachHandlerReachesTheGame()
	{
		Level.Start();
		var viewers = GameObject.Find("TwitchUsers");
		// Numbers are passed as long values. The list's text joins the uid and the points with two
		// spaces.
		AppData.UpdateUserList(Message("uid", "anna", "points", 12L, "badge", 2L, "color", "#FF0000"));
		Assert.Equal("anna  12", viewers.transform.GetChild(0).GetComponent<tk2dTextMesh>().text);

		AppData.GiveChar(Message("user", "anna"));
		// Single both finds the character GiveChar made and checks that exactly one NPC carries a
		// viewer name.
		var npc = NpcController.GetNpcList().Single(n => n.HasTwitchUserName());
		Assert.Equal("anna", npc.GetTwitchUserName());
		AppData.SayPhrase(Message("user", "anna", "phrase", "hello chat"));
		Assert.Equal("hello chat", npc.GetDialogController().transform.Find("Text").GetComponent<tk2dTextMesh>().text);

		AppData.MoveNpc(Message("user", "anna", "target", "TrashBin"));
		Assert.Equal("MoveNpcTwitchBeh", npc.BaseAiComp.BehaviourTree.ExternalBehavior.name);
		var commands = new Dictionary<Action<object>, TreeBehE>
		{
			{ AppData.Follow, TreeBehE.TwitchFollowBeh }, { AppData.Dance, TreeBehE.TwitchDanceBeh },
			{ AppData.TryKill, TreeBehE.TwitchKillerBeh }, { AppData.TryKick, TreeBehE.TwitchKick },
			{ AppData.KillRandom, TreeBehE.KillRandomFromTwitch }
		};
		foreach (var command in commands)
		{
			// Each command switches anna's character to its tree, which is checked by the tree's
			// name.
			command.Key(Message("user", "anna"));
			Assert.Equal(command.Value.ToString(), npc.BaseAiComp.BehaviourTree.ExternalBehavior.name);
		}

		// Bribe data is a flat dictionary, not keyed entries like the other messages.
		AppData.UpdateBribeData(new Dictionary<string, object> { { "count", 3L }, { "required", 5L } });
		Assert.Equal(3, AppData.bribeCount);
		Assert.Equal(5, AppData.bribeRequired);
		AppData.HandleConnectionStatus(Message("connectionStatus", "connected"));
		Assert.Equal(ServerInteractionController.ServerConnectionStateE.Connected, ServerInteractionController.State);
		// A new flag of 1 adds coin 1 with its code. The next message, with new 0 and delete 1,
		// removes it.
		AppData.UpdatePointCoinListData(Message("id", 1L, "new", 1L, "delete", 0L, "code", "X7"));
		Assert.Equal("X7", PointCoins[1]);
		// Issue 27 find 13: an entry that is not new carries no code.
		AppData.UpdatePointCoinListData(Message("id", 1L, "new", 0L, "delete", 1L));
		Assert.Empty(PointCoins);

		// A payload that is not a dictionary empties the viewers' list, and the screen shows that.
		AppData.UpdateUserList("anna");
		Assert.Empty(AppData.UserList);
		Assert.Equal(0, viewers.transform.childCount);
		// Issue 27 find 1: a viewer no longer in the list still speaks through their character.
		AppData.SayPhrase(Message("user", "anna", "phrase", "still here"));
		Assert.Equal("still here", npc.GetDialogController().transform.Find("Text").GetComponent<tk2dTextMesh>().text);
	}

	[Fact]
	public void TheStartsServerScriptHandsEachMessageToItsHandlerAtItsFrame()
	{
		// Each line is a frame number, a handler name and a JSON payload. Two lines here share
		// frame 3.
		var server = new Host.Server(new[]
		{
			"1 UpdateUserList {\"anna\": {\"uid\": \"anna\", \"points\": 12, \"badge\": 2, \"color\": \"#FF0000\"}, \"bob\": {\"uid\": \"bob\", \"points\": 3, \"badge\": 0, \"color\": \"#00FF00\"}}",
			"2 GiveChar {\"0\": {\"user\": \"anna\"}, \"1\": {\"user\": \"bob\"}}",
			"3 SayPhrase {\"0\": {\"user\": \"anna\", \"phrase\": \"hello chat\"}}",
			"3 UpdateBribeData {\"count\": 3, \"required\": 5}"
		});
		Level.Start();
		for (var frame = 1; frame <= 2; frame++)
		{
			// Frames 1 and 2 are handed on and stepped. Frame 3's lines are held back, so the
			// bribe count is still 0 at the checks.
			server.HandOn(frame);
			PlayerLoop.Step();
		}
		var viewers = GameObject.Find("TwitchUsers").transform;
		Assert.Equal("anna  12", viewers.GetChild(0).GetComponent<tk2dTextMesh>().text);
		Assert.Equal("bob  3", viewers.GetChild(1).GetComponent<tk2dTextMesh>().text);
		var anna = NpcController.GetNpcList().Single(n => n.GetTwitchUserName() == "anna");
		Assert.Single(NpcController.GetNpcList(), n => n.GetTwitchUserName() == "bob");
		Assert.Equal(0, AppData.bribeCount);

		// HandOn alone applies frame 3's two messages; no step is needed before the phrase and the
		// bribe data show.
		server.HandOn(3);
		Assert.Equal("hello chat", anna.GetDialogController().transform.Find("Text").GetComponent<tk2dTextMesh>().text);
		Assert.Equal(3, AppData.bribeCount);
		Assert.Equal(5, AppData.bribeRequired);
	}

	[Fact]
	public void TheServersErrorMessageAsksForAReconnectOnOneAndADisconnectOnAnythingElse()
	{
		// Both lines are on frame 1 and no level is started. The expected actions follow the line
		// order.
		new Host.Server(new[] { "1 HandleErrors {\"0\": 1}", "1 HandleErrors {\"0\": 0}" }).HandOn(1);

		Assert.Equal(new[] { ServerInteractionController.ServerConnectionActionE.Reconnect, ServerInteractionController.ServerConnectionActionE.Disconect },
			ServerInteractionController.Actions);
	}
}
