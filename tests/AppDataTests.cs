/*
 * Saves a FriendData record with Serializator and loads it back, both from its file and from a
 * TextAsset holding the same XML. It then drives XmlLoaderRequest across player-loop frames to
 * check three cases: a file that exists, a missing file, and a second load that replaces one still
 * pending.
 */
using System;
using System.IO;
using App.Data;
using Assets.Scripts.AppData;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class AppDataTests
{
	/// <summary>
	/// Builds a unique path under the temp folder so that no two runs share a file. Only the path
	/// is made here, and nothing exists on disk until something writes to it.
	/// </summary>
	private static string TempFile()
	{
		return Path.Combine(Path.GetTempPath(), "appdata-" + Guid.NewGuid() + ".xml");
	}

	[Fact]
	public void SerializatorSavesAndLoadsBack()
	{
		var path = TempFile();
		var serializator = new Serializator<FriendData>(path);
		string xml;
		try
		{
			serializator.Save(new FriendData { Uid = "viewer42", Points = 17, Badge = 3, Color = "#FF0000" });
			// The written text is kept because the TextAsset check below runs after the finally
			// block has deleted the file.
			xml = File.ReadAllText(path);
			var loaded = serializator.Load();
			Assert.Equal("viewer42", loaded.Uid);
			Assert.Equal(17, loaded.Points);
			Assert.Equal(3, loaded.Badge);
			Assert.Equal("#FF0000", loaded.Color);
		}
		finally
		{
			File.Delete(path);
		}
		Assert.Null(serializator.Load());
		// Issue 27 find 23: the asset's data loads with no file at the path.
		var asset = new TextAsset();
		// The saved XML is put into the asset's text through reflection. LoadFromFile then reads
		// it while no file exists at the path.
		typeof(TextAsset).GetProperty("text").SetValue(asset, xml);
		Assert.Equal("viewer42", serializator.LoadFromFile(asset).Uid);
	}

	[Fact]
	public void XmlLoaderRequestLoadsAFileReportsAMissingOneAndReplacesAPendingOne()
	{
		PlayerLoop.Reset();
		var path = TempFile();
		File.WriteAllText(path, "<Root>data</Root>");
		try
		{
			string text = null;
			var failed = false;
			var loader = new GameObject("Loader").AddComponent<XmlLoaderRequest>();
			loader.Load(path, t => text = t, () => failed = true);
			// Three frames are given for the load to finish and for its callback to run.
			for (var i = 0; i < 3; i++) PlayerLoop.Step();
			Assert.Equal("<Root>data</Root>", text);
			Assert.False(failed);

			text = null;
			loader.Load(path + ".missing", t => text = t, () => failed = true);
			for (var i = 0; i < 3; i++) PlayerLoop.Step();
			Assert.True(failed);
			Assert.Null(text);

			// Issue 27 find 14: a load made while another is pending gets its own file's text.
			failed = false;
			// Both loads are made before any frame runs, so the missing-file request is still
			// pending when the second replaces it.
			loader.Load(path + ".missing", t => text = t, () => failed = true);
			loader.Load(path, t => text = t, () => failed = true);
			for (var i = 0; i < 3; i++) PlayerLoop.Step();
			Assert.Equal("<Root>data</Root>", text);
			Assert.False(failed);
		}
		finally
		{
			File.Delete(path);
			PlayerLoop.Reset();
		}
	}
}
