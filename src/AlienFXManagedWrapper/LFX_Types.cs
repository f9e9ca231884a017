/*
 * Declares the types that mirror the LightFX native library: result codes, light-location bit
 * masks, device kinds, a packed four-byte colour, and an interface whose calls each return a
 * result code.
 */
using System.Runtime.InteropServices;

namespace AlienFXManagedWrapper
{
	/// <summary>
	/// Result codes of the LightFX native library (values of LFXDecl.h).
	/// </summary>
	public enum LFX_Result
	{
		/// <summary>
		/// Zero is the only success code; every other value names a failure.
		/// </summary>
		LFX_Success = 0,
		LFX_Failure = 1,
		LFX_Error_NoInit = 2,
		LFX_Error_NoDevs = 3,
		LFX_Error_NoLights = 4,
		LFX_Error_BuffSize = 5
	}

	/// <summary>
	/// Light location bits; a mask selects every light whose location bit it holds.
	/// </summary>
	[System.Flags]
	public enum LFX_Position : uint
	{
		/// <summary>
		/// Each of the 27 single locations owns one bit, bit 0 to bit 26, ordered front to rear,
		/// then lower to upper, then left, center, right.
		/// </summary>
		LFX_Front_Lower_Left = 0x00000001,
		LFX_Front_Lower_Center = 0x00000002,
		LFX_Front_Lower_Right = 0x00000004,
		LFX_Front_Middle_Left = 0x00000008,
		LFX_Front_Middle_Center = 0x00000010,
		LFX_Front_Middle_Right = 0x00000020,
		LFX_Front_Upper_Left = 0x00000040,
		LFX_Front_Upper_Center = 0x00000080,
		LFX_Front_Upper_Right = 0x00000100,
		LFX_Middle_Lower_Left = 0x00000200,
		LFX_Middle_Lower_Center = 0x00000400,
		LFX_Middle_Lower_Right = 0x00000800,
		LFX_Middle_Middle_Left = 0x00001000,
		LFX_Middle_Middle_Center = 0x00002000,
		LFX_Middle_Middle_Right = 0x00004000,
		LFX_Middle_Upper_Left = 0x00008000,
		LFX_Middle_Upper_Center = 0x00010000,
		LFX_Middle_Upper_Right = 0x00020000,
		LFX_Rear_Lower_Left = 0x00040000,
		LFX_Rear_Lower_Center = 0x00080000,
		LFX_Rear_Lower_Right = 0x00100000,
		LFX_Rear_Middle_Left = 0x00200000,
		LFX_Rear_Middle_Center = 0x00400000,
		LFX_Rear_Middle_Right = 0x00800000,
		LFX_Rear_Upper_Left = 0x01000000,
		LFX_Rear_Upper_Center = 0x02000000,
		LFX_Rear_Upper_Right = 0x04000000,
		/// <summary>
		/// Each combined mask is the OR of its single bits; All_Right takes every third bit from
		/// bit 2 (0x4 | 0x20 | ... | 0x4000000), which gives 0x04924924.
		/// </summary>
		LFX_All_Right = 0x04924924,
		LFX_All_Left = 0x01249249,
		LFX_All_Upper = 0x070381C0,
		LFX_All_Lower = 0x001C0E07,
		LFX_All_Front = 0x000001FF,
		LFX_All_Rear = 0x07FC0000,
		/// <summary>
		/// Sets bits 0 through 26, so it selects every single location.
		/// </summary>
		LFX_All = 0x07FFFFFF
	}

	public enum LFX_DeviceType
	{
		LFX_DevType_Unknown = 0x00,
		LFX_DevType_Notebook = 0x01,
		LFX_DevType_Desktop = 0x02,
		LFX_DevType_Server = 0x03,
		LFX_DevType_Display = 0x04,
		LFX_DevType_Mouse = 0x05,
		LFX_DevType_Keyboard = 0x06,
		LFX_DevType_Gamepad = 0x07,
		LFX_DevType_Speaker = 0x08,
		LFX_DevType_Other = 0xFF
	}

	/// <summary>
	/// A light's colour as the native library packs it: four bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct LFX_ColorStruct
	{
		/// <summary>
		/// Pack = 1 keeps these bytes adjacent in this order, four bytes in all.
		/// </summary>
		public byte red;
		public byte green;
		public byte blue;
		public byte brightness;
	}

	public interface ILightFXController
	{
		LFX_Result LFX_Initialize();
		LFX_Result LFX_Release();
		LFX_Result LFX_Reset();
		LFX_Result LFX_Update();
		/// <summary>
		/// Lights every location whose bit is set in locationMask.
		/// </summary>
		LFX_Result LFX_Light(LFX_Position locationMask, uint lightCol);
	}
}
