/*
 * Implements ILightFXController over the native LightFX calls in AlienFXWrapperMap. Most methods
 * forward to the matching extern method inside a try block. Any exception from the call becomes
 * LFX_Failure, so callers only ever check a status code. Methods with out parameters preset them
 * before the call, so the caller still gets a defined value when the native call throws. The class
 * keeps no state of its own, so any order of calls is passed through unchanged and the native
 * library enforces its own rules.
 */
using System;
using System.Text;

namespace AlienFXManagedWrapper
{
	public class LightFXController : ILightFXController
	{
		/// <summary>
		/// If LightFX.dll cannot be found or loaded, the exception raised here is caught.
		/// Initialization then reports LFX_Failure instead of crashing the caller.
		/// </summary>
		public LFX_Result LFX_Initialize()
		{
			LFX_Result result;
			try
			{
				result = AlienFXWrapperMap.LFX_Initialize();
			}
			catch (Exception)
			{
				result = LFX_Result.LFX_Failure;
			}
			return result;
		}

		public LFX_Result LFX_Release()
		{
			LFX_Result result;
			try
			{
				result = AlienFXWrapperMap.LFX_Release();
			}
			catch (Exception)
			{
				result = LFX_Result.LFX_Failure;
			}
			return result;
		}

		public LFX_Result LFX_Reset()
		{
			LFX_Result result;
			try
			{
				result = AlienFXWrapperMap.LFX_Reset();
			}
			catch (Exception)
			{
				result = LFX_Result.LFX_Failure;
			}
			return result;
		}

		public LFX_Result LFX_Update()
		{
			LFX_Result result;
			try
			{
				result = AlienFXWrapperMap.LFX_Update();
			}
			catch (Exception)
			{
				result = LFX_Result.LFX_Failure;
			}
			return result;
		}

		/// <summary>
		/// locationMask and the packed colour go to the native side unchanged; this method does no
		/// validation.
		/// </summary>
		public LFX_Result LFX_Light(LFX_Position locationMask, uint lightCol)
		{
			LFX_Result result;
			try
			{
				result = AlienFXWrapperMap.LFX_Light(locationMask, lightCol);
			}
			catch (Exception)
			{
				result = LFX_Result.LFX_Failure;
			}
			return result;
		}

		public LFX_Result LFX_UpdateDefault()
		{
			LFX_Result result;
			try
			{
				result = AlienFXWrapperMap.LFX_UpdateDefault();
			}
			catch (Exception)
			{
				result = LFX_Result.LFX_Failure;
			}
			return result;
		}

		public LFX_Result LFX_GetNumDevices(out uint numDevices)
		{
			// This preset is what a caller sees if the native call throws before writing the
			// value: zero devices alongside LFX_Failure.
			numDevices = 0u;
			LFX_Result result;
			try
			{
				result = AlienFXWrapperMap.LFX_GetNumDevices(out numDevices);
			}
			catch (Exception)
			{
				result = LFX_Result.LFX_Failure;
			}
			return result;
		}

		public LFX_Result LFX_GetDeviceDescription(uint devIndex, StringBuilder devDesc, int devDescSize, out LFX_DeviceType devType)
		{
			// The same preset pattern applies: after an exception, devType stays
			// LFX_DevType_Unknown.
			devType = LFX_DeviceType.LFX_DevType_Unknown;
			LFX_Result result;
			try
			{
				result = AlienFXWrapperMap.LFX_GetDeviceDescription(devIndex, devDesc, devDescSize, out devType);
			}
			catch (Exception)
			{
				result = LFX_Result.LFX_Failure;
			}
			return result;
		}

		public LFX_Result LFX_GetNumLights(uint devIndex, out uint numLights)
		{
			// After an exception the light count reads as 0, so a loop over lights runs no
			// iterations.
			numLights = 0u;
			LFX_Result result;
			try
			{
				result = AlienFXWrapperMap.LFX_GetNumLights(devIndex, out numLights);
			}
			catch (Exception)
			{
				result = LFX_Result.LFX_Failure;
			}
			return result;
		}

		/// <summary>
		/// This method does not write to lightDesc itself, so after an exception the buffer holds
		/// whatever the caller put in it.
		/// </summary>
		public LFX_Result LFX_GetLightDescription(uint devIndex, uint lightIndex, StringBuilder lightDesc, int lightDescSize)
		{
			LFX_Result result;
			try
			{
				result = AlienFXWrapperMap.LFX_GetLightDescription(devIndex, lightIndex, lightDesc, lightDescSize);
			}
			catch (Exception)
			{
				result = LFX_Result.LFX_Failure;
			}
			return result;
		}

		public LFX_Result LFX_GetLightLocation(uint devIndex, uint lightIndex, out LFX_Position lightLoc)
		{
			lightLoc = LFX_Position.LFX_All;
			return LFX_Result.LFX_Failure;
		}

		/// <summary>
		/// lightCol is passed by ref. If the call throws, the caller's struct keeps its previous
		/// contents.
		/// </summary>
		public LFX_Result LFX_GetLightColor(uint devIndex, uint lightIndex, ref LFX_ColorStruct lightCol)
		{
			LFX_Result result;
			try
			{
				result = AlienFXWrapperMap.LFX_GetLightColor(devIndex, lightIndex, ref lightCol);
			}
			catch (Exception)
			{
				result = LFX_Result.LFX_Failure;
			}
			return result;
		}

		public LFX_Result LFX_SetLightColor(uint devIndex, uint lightIndex, ref LFX_ColorStruct lightCol)
		{
			LFX_Result result;
			try
			{
				result = AlienFXWrapperMap.LFX_SetLightColor(devIndex, lightIndex, ref lightCol);
			}
			catch (Exception)
			{
				result = LFX_Result.LFX_Failure;
			}
			return result;
		}
	}
}
