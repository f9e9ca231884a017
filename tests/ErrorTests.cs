/*
 * Checks that Error forwards log messages to ErrorServerRequest once per distinct text and sends
 * none while Config.IsLogError is off. It also checks that warnings and failed asserts reach the
 * callbacks given to Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Errors;
using App.Server;
using Assets.Scripts.Config;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ErrorTests
{
	private static int Sent(string text)
	{
		// This counts the sent messages that contain the text; each test adds a new Guid to its
		// text so messages from other tests don't match.
		return ErrorServerRequest.Sent.Count(m => m.Contains(text));
	}

	[Fact]
	public void SendsEachDistinctLogMessageOnce()
	{
		Error.Init(null, null);
		var first = "first " + Guid.NewGuid();
		var second = "second " + Guid.NewGuid();
		Debug.Log(first);
		Debug.Log(first);
		Debug.LogError(second);
		Assert.Equal(1, Sent(first));
		Assert.Equal(1, Sent(second));
	}

	[Fact]
	public void SendsNothingWhenErrorLoggingIsOff()
	{
		Error.Init(null, null);
		var text = "off " + Guid.NewGuid();
		Config.IsLogError = false;
		try
		{
			Debug.Log(text);
		}
		finally
		{
			// The flag is restored in finally, so a failure here still leaves logging on for later
			// tests.
			Config.IsLogError = true;
		}
		Assert.Equal(0, Sent(text));
	}

	[Fact]
	public void WarningAndFatalReachTheirCallbacks()
	{
		var warnings = new List<string>();
		var fatals = new List<string>();
		Error.Init(warnings.Add, fatals.Add);
		Error.Warning("low memory");
		Error.Assert(true, "fine");
		Error.Assert(false, "broken");
		Assert.Equal(new[] { "low memory" }, warnings);
		Assert.Equal(new[] { "broken" }, fatals);
		Assert.True(Error.IsFatal());
	}
}
