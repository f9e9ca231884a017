using System;
using System.Collections.Generic;
using System.Linq;
using AlienFXManagedWrapper;
using UnityEngine;
using Xunit;

/// <summary>
/// The gameplay level as the start runs it, with the lighting device of stubs/LightFX: its lights
/// are read back through a second LightFXController on the same native library.
/// </summary>
[Collection("Engine")]
public class LightingTests : IDisposable
{
	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	/// <summary>
	/// Every light of the device, as 0xBBRRGGBB.
	/// </summary>
	private static uint[] Lights()
	{
		var fx = new LightFXController();
		return Enumerable.Range(0, 4).Select(i =>
		{
			var c = new LFX_ColorStruct();
			Assert.Equal(LFX_Result.LFX_Success, fx.LFX_GetLightColor(0, (uint)i, ref c));
			return (uint)c.brightness << 24 | (uint)c.red << 16 | (uint)c.green << 8 | c.blue;
		}).ToArray();
	}

	[Fact]
	public void AKillLightsTheDeviceRedForASecond()
	{
		Level.Start();
		var guest = Level.KillBesidePlayer();
		Assert.True(guest.StatusData.IsDead);

		Assert.All(Lights(), light => Assert.Equal(0xFFFF0000u, light));
		Level.Steps(40);
		Assert.All(Lights(), light => Assert.Equal(0xFFFF0000u, light));
		Level.Steps(15);
		Assert.All(Lights(), light => Assert.Equal(0u, light));
	}

	[Fact]
	public void DancingTurnsTheLightsThroughTheDanceColours()
	{
		Level.Start();
		var seen = new List<uint>();
		Input.SetKey(KeyCode.X, true);
		for (var i = 0; i < 60; i++)
		{
			PlayerLoop.Step();
			var light = Lights()[0];
			if (seen.Count == 0 || seen[seen.Count - 1] != light) seen.Add(light);
		}

		Assert.Equal(new[] { 0xFFFF00FFu, 0xFF00FFFFu, 0xFFFFFF00u, 0xFF00FF00u, 0xFFFF00FFu }, seen);
	}
}
