using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework.Input;

namespace VELRALIX.DerpOfDuty.Tests.Jobs
{
	/// <summary>
	/// An Xbox 360 pad attached to the game's own SDL as a virtual game controller, so the game
	/// reads it through GamePad.GetState as it reads a real pad. Tests set its buttons and stick.
	/// SDL takes a virtual pad's new values only in its joystick update, which the game's loop
	/// runs once a Tick, however many Updates that Tick runs; each change here runs that update
	/// itself, so the game's next Update reads it.
	/// </summary>
	internal static class CTestPad
	{
		private const string c_sSdl = "libSDL2-2.0.so.0";
		private static IntPtr m_hSdl;
		private static IntPtr m_pJoystick;

		[StructLayout(LayoutKind.Sequential)]
		private struct SDL_VirtualJoystickDesc
		{
			public ushort version, type, naxes, nbuttons, nhats, vendor_id, product_id, padding;
			public uint button_mask, axis_mask;
			public IntPtr name, userdata;
			public IntPtr Update, SetPlayerIndex, Rumble, RumbleTriggers, SetLED, SendEffect;
		}

		[DllImport("libc.so.6")] private static extern IntPtr dlopen(string sFile, int iFlags);
		[DllImport(c_sSdl)] private static extern int SDL_JoystickAttachVirtualEx(ref SDL_VirtualJoystickDesc pDesc);
		[DllImport(c_sSdl)] private static extern IntPtr SDL_JoystickOpen(int iIndex);
		[DllImport(c_sSdl)] private static extern int SDL_JoystickSetVirtualButton(IntPtr pJoystick, int iButton, byte iValue);
		[DllImport(c_sSdl)] private static extern int SDL_JoystickSetVirtualAxis(IntPtr pJoystick, int iAxis, short iValue);
		[DllImport(c_sSdl)] private static extern void SDL_JoystickUpdate();

		/// <summary>
		/// Called on the game's thread once MonoGame has started SDL (RTLD_NOW | RTLD_NOLOAD finds
		/// the library MonoGame loaded).
		/// </summary>
		public static void Attach()
		{
			m_hSdl = dlopen(c_sSdl, 0x6);
			NativeLibrary.SetDllImportResolver(typeof(CTestPad).Assembly, (sName, pAssembly, pPath) => sName == c_sSdl ? m_hSdl : IntPtr.Zero);
			SDL_VirtualJoystickDesc oDesc = new SDL_VirtualJoystickDesc
			{
				version = 1, type = 1, naxes = 6, nbuttons = 15, vendor_id = 0x045e, product_id = 0x028e,
				button_mask = 0x7fff, axis_mask = 0x3f, name = Marshal.StringToCoTaskMemUTF8("Test pad")
			};
			m_pJoystick = SDL_JoystickOpen(SDL_JoystickAttachVirtualEx(ref oDesc));
		}

		/// <summary>
		/// SDL_GameControllerButton numbers of the buttons the game reads.
		/// </summary>
		private static int SdlButton(Buttons eButton)
		{
			switch (eButton)
			{
				case Buttons.A: return 0;
				case Buttons.B: return 1;
				case Buttons.X: return 2;
				case Buttons.Y: return 3;
				case Buttons.Back: return 4;
				case Buttons.Start: return 6;
				case Buttons.LeftShoulder: return 9;
				case Buttons.RightShoulder: return 10;
				case Buttons.DPadUp: return 11;
				case Buttons.DPadDown: return 12;
				case Buttons.DPadLeft: return 13;
				case Buttons.DPadRight: return 14;
			}
			throw new ArgumentException(eButton.ToString());
		}

		public static void SetButton(Buttons eButton, bool bDown)
		{
			SDL_JoystickSetVirtualButton(m_pJoystick, SdlButton(eButton), (byte)(bDown ? 1 : 0));
			SDL_JoystickUpdate();
		}

		/// <summary>
		/// The left stick, -1 to 1 on each axis; +1 on Y is up, as GamePadState reads it.
		/// </summary>
		public static void SetLeftStick(float fX, float fY)
		{
			SDL_JoystickSetVirtualAxis(m_pJoystick, 0, (short)(fX * 32767));
			SDL_JoystickSetVirtualAxis(m_pJoystick, 1, (short)(-fY * 32767));
			SDL_JoystickUpdate();
		}
	}
}
