/*
 * Runs the LightFX wrapper against the native library, with the device count set in the process
 * environment before each controller is made. With one device, it initialises, describes the
 * device, counts its lights, and reads back colours set on one light and on all lights. With no
 * device, initialising and the calls after it fail. Each test releases the library in finally,
 * even if an assert fails.
 */
using System.Runtime.InteropServices;
using System.Text;
using AlienFXManagedWrapper;
using Xunit;

[Collection("Engine")]
public class LightFXTests
{
	// The native library reads LIGHTFX_DEVICES from the process environment, which
	// Environment.SetEnvironmentVariable does not change on Linux.
	[DllImport("libc", EntryPoint = "setenv")]
	private static extern int SetEnv(string name, string value, int overwrite);

	[Fact]
	public void InitialisesCountsLightsAndKeepsTheirColours()
	{
		// The last argument 1 lets setenv overwrite any value left by an earlier test.
		SetEnv("LIGHTFX_DEVICES", "1", 1);
		var fx = new LightFXController();
		try
		{
			Assert.Equal(LFX_Result.LFX_Success, fx.LFX_Initialize());
			uint devices, lights;
			Assert.Equal(LFX_Result.LFX_Success, fx.LFX_GetNumDevices(out devices));
			Assert.Equal(1u, devices);
			// The buffer's capacity is passed as the most the library may write.
			var desc = new StringBuilder(256);
			LFX_DeviceType type;
			Assert.Equal(LFX_Result.LFX_Success, fx.LFX_GetDeviceDescription(0, desc, desc.Capacity, out type));
			Assert.NotEqual(LFX_DeviceType.LFX_DevType_Unknown, type);
			Assert.NotEqual(0, desc.Length);
			Assert.Equal(LFX_Result.LFX_Success, fx.LFX_GetNumLights(0, out lights));
			Assert.True(lights > 1);

			var set = new LFX_ColorStruct { red = 10, green = 20, blue = 30, brightness = 200 };
			Assert.Equal(LFX_Result.LFX_Success, fx.LFX_SetLightColor(0, 1, ref set));
			Assert.Equal(LFX_Result.LFX_Success, fx.LFX_Update());
			var read = new LFX_ColorStruct();
			Assert.Equal(LFX_Result.LFX_Success, fx.LFX_GetLightColor(0, 1, ref read));
			Assert.Equal(set, read);

			// A packed colour is read back as brightness, red, green, blue from the high byte
			// down.
			Assert.Equal(LFX_Result.LFX_Success, fx.LFX_Light(LFX_Position.LFX_All, 0xFF112233u));
			Assert.Equal(LFX_Result.LFX_Success, fx.LFX_GetLightColor(0, 0, ref read));
			Assert.Equal(new LFX_ColorStruct { red = 0x11, green = 0x22, blue = 0x33, brightness = 0xFF }, read);
		}
		finally
		{
			fx.LFX_Release();
		}
	}

	[Fact]
	public void WithoutADeviceEveryCallFails()
	{
		SetEnv("LIGHTFX_DEVICES", "0", 1);
		var fx = new LightFXController();
		try
		{
			Assert.NotEqual(LFX_Result.LFX_Success, fx.LFX_Initialize());
			uint devices;
			Assert.NotEqual(LFX_Result.LFX_Success, fx.LFX_GetNumDevices(out devices));
			// The out count is zero when there are no devices.
			Assert.Equal(0u, devices);
			var colour = new LFX_ColorStruct { red = 1 };
			Assert.NotEqual(LFX_Result.LFX_Success, fx.LFX_SetLightColor(0, 0, ref colour));
			Assert.NotEqual(LFX_Result.LFX_Success, fx.LFX_Light(LFX_Position.LFX_All, 0xFFFFFFFFu));
		}
		finally
		{
			fx.LFX_Release();
			// Restores one device, so later tests in the collection find it.
			SetEnv("LIGHTFX_DEVICES", "1", 1);
		}
	}
}
