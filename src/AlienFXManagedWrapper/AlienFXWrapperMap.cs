/*
 * Declares the platform-invoke entry points into the native LightFX.dll, one static extern method
 * per exported LFX_ function, each returning an LFX_Result status code. LightFXController forwards
 * its calls to these methods. It catches any managed exception raised by the call, for example
 * when the library cannot be loaded, and reports it as a failure result.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace AlienFXManagedWrapper
{
	public class AlienFXWrapperMap
	{
		/// <summary>
		/// The runtime resolves the library when the first extern method is called, so a missing
		/// DLL surfaces as an exception at that call and not when the class loads.
		/// </summary>
		public const string DLL_NAME = "LightFX.dll";

		[DllImport(DLL_NAME, EntryPoint = "LFX_Initialize")]
		public static extern LFX_Result LFX_Initialize();

		[DllImport(DLL_NAME, EntryPoint = "LFX_Release")]
		public static extern LFX_Result LFX_Release();

		[DllImport(DLL_NAME, EntryPoint = "LFX_Reset")]
		public static extern LFX_Result LFX_Reset();

		[DllImport(DLL_NAME, EntryPoint = "LFX_Update")]
		public static extern LFX_Result LFX_Update();

		[DllImport(DLL_NAME, EntryPoint = "LFX_Light")]
		public static extern LFX_Result LFX_Light(LFX_Position locationMask, uint lightCol);

		[DllImport(DLL_NAME, EntryPoint = "LFX_UpdateDefault")]
		public static extern LFX_Result LFX_UpdateDefault();

		[DllImport(DLL_NAME, EntryPoint = "LFX_GetNumDevices")]
		public static extern LFX_Result LFX_GetNumDevices(out uint numDevices);

		[DllImport(DLL_NAME, EntryPoint = "LFX_GetDeviceDescription")]
		public static extern LFX_Result LFX_GetDeviceDescription(uint devIndex, StringBuilder devDesc, int devDescSize, out LFX_DeviceType devType);

		[DllImport(DLL_NAME, EntryPoint = "LFX_GetNumLights")]
		public static extern LFX_Result LFX_GetNumLights(uint devIndex, out uint numLights);

		[DllImport(DLL_NAME, EntryPoint = "LFX_GetLightDescription")]
		public static extern LFX_Result LFX_GetLightDescription(uint devIndex, uint lightIndex, StringBuilder lightDesc, int lightDescSize);

		[DllImport(DLL_NAME, EntryPoint = "LFX_GetLightLocation")]
		public static extern LFX_Result LFX_GetLightLocation(uint devIndex, uint lightIndex, out LFX_Position lightLoc);

		[DllImport(DLL_NAME, EntryPoint = "LFX_GetLightColor")]
		public static extern LFX_Result LFX_GetLightColor(uint devIndex, uint lightIndex, ref LFX_ColorStruct lightCol);

		[DllImport(DLL_NAME, EntryPoint = "LFX_SetLightColor")]
		public static extern LFX_Result LFX_SetLightColor(uint devIndex, uint lightIndex, ref LFX_ColorStruct lightCol);
	}
}
