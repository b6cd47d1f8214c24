using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

/*==========================================================
 * StartupHook (VirtualPad)
 * 
 * @Comment: Stand-in for the Xbox 360 pad on machines that have none. Loaded into the game
 * with DOTNET_STARTUP_HOOKS=<path>/VirtualPad.dll, it waits until MonoGame has started SDL,
 * then attaches a virtual Xbox 360 controller to that same SDL and drives it from the keys
 * held in the game window, so GamePad.GetState(PlayerIndex.One) reports it.
 * 
 * Keys: arrows = left stick (full deflection) and D-pad, A / B / X / Y = buttons A / B / X / Y,
 * Enter = Start, Backspace = Back, Q / E = left / right shoulder, I / J / K / L = right stick
 * up / left / down / right. Escape stays the game's own pause key.
 * ==========================================================*/
internal unsafe class StartupHook
{
	#region Constants
	private const string c_sSdl = "libSDL2-2.0.so.0";
	/// <summary>SDL_INIT_JOYSTICK | SDL_INIT_GAMECONTROLLER.</summary>
	private const uint c_iSdlInitPad = 0x2200;
	/// <summary>RTLD_NOW | RTLD_NOLOAD: only finds the SDL MonoGame has already loaded.</summary>
	private const int c_iRtldNowNoLoad = 0x6;
	/// <summary>Rows of { SDL_GameControllerButton, SDL_Scancode }.</summary>
	private static readonly int[,] c_aiButtonKeys =
	{
		{ 0, 4 }, { 1, 5 }, { 2, 27 }, { 3, 28 },		// A, B, X, Y
		{ 4, 42 }, { 6, 40 },							// Back = Backspace, Start = Enter
		{ 9, 20 }, { 10, 8 },							// shoulders = Q, E
		{ 11, 82 }, { 12, 81 }, { 13, 80 }, { 14, 79 }	// D-pad = arrows
	};
	/// <summary>Rows of { axis, scancode for -32768, scancode for 32767 }; -32768 on a Y axis reads as up.</summary>
	private static readonly int[,] c_aiAxisKeys =
	{
		{ 0, 80, 79 }, { 1, 82, 81 },	// left stick = arrows
		{ 2, 13, 15 }, { 3, 12, 14 }	// right stick = J L, I K
	};
	#endregion

	#region Fields
	private static IntPtr m_hSdl;
	private static volatile IntPtr m_pJoystick;
	#endregion

	#region SDL
	[StructLayout(LayoutKind.Sequential)]
	private struct SDL_VirtualJoystickDesc
	{
		public ushort version, type, naxes, nbuttons, nhats, vendor_id, product_id, padding;
		public uint button_mask, axis_mask;
		public IntPtr name, userdata;
		public IntPtr Update, SetPlayerIndex, Rumble, RumbleTriggers, SetLED, SendEffect;
	}

	[DllImport("libc.so.6")] private static extern IntPtr dlopen(string sFile, int iFlags);
	[DllImport(c_sSdl)] private static extern uint SDL_WasInit(uint iFlags);
	[DllImport(c_sSdl)] private static extern int SDL_JoystickAttachVirtualEx(SDL_VirtualJoystickDesc* pDesc);
	[DllImport(c_sSdl)] private static extern IntPtr SDL_JoystickOpen(int iIndex);
	[DllImport(c_sSdl)] private static extern int SDL_JoystickSetVirtualButton(IntPtr pJoystick, int iButton, byte iValue);
	[DllImport(c_sSdl)] private static extern int SDL_JoystickSetVirtualAxis(IntPtr pJoystick, int iAxis, short iValue);
	[DllImport(c_sSdl)] private static extern byte* SDL_GetKeyboardState(IntPtr pNumKeys);
	#endregion

	public static void Initialize()
	{
		// Every SDL call of this assembly goes to the very library MonoGame loaded.
		NativeLibrary.SetDllImportResolver(typeof(StartupHook).Assembly, (sName, pAssembly, pPath) => sName == c_sSdl ? m_hSdl : IntPtr.Zero);
		new Thread(Attach) { IsBackground = true }.Start();
	}

	private static void Attach()
	{
		while ((m_hSdl = dlopen(c_sSdl, c_iRtldNowNoLoad)) == IntPtr.Zero)
			Thread.Sleep(50);
		while (SDL_WasInit(c_iSdlInitPad) != c_iSdlInitPad)
			Thread.Sleep(50);

		SDL_VirtualJoystickDesc oDesc = new SDL_VirtualJoystickDesc
		{
			version = 1, type = 1, naxes = 6, nbuttons = 15, nhats = 0,
			vendor_id = 0x045e, product_id = 0x028e, button_mask = 0x7fff, axis_mask = 0x3f,
			name = Marshal.StringToCoTaskMemUTF8("Keyboard Xbox 360 pad"),
			Update = (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, void>)&Update
		};
		m_pJoystick = SDL_JoystickOpen(SDL_JoystickAttachVirtualEx(&oDesc));
	}

	/// <summary>
	/// Called by SDL's joystick update on the game loop: copies the held keys onto the pad.
	/// </summary>
	[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
	private static void Update(IntPtr pUserData)
	{
		IntPtr pJoystick = m_pJoystick;
		if (pJoystick == IntPtr.Zero)
			return;
		byte* pKeys = SDL_GetKeyboardState(IntPtr.Zero);
		for (int iRow = 0; iRow < c_aiButtonKeys.GetLength(0); ++iRow)
			SDL_JoystickSetVirtualButton(pJoystick, c_aiButtonKeys[iRow, 0], pKeys[c_aiButtonKeys[iRow, 1]]);
		for (int iRow = 0; iRow < c_aiAxisKeys.GetLength(0); ++iRow)
			SDL_JoystickSetVirtualAxis(pJoystick, c_aiAxisKeys[iRow, 0], (short)(pKeys[c_aiAxisKeys[iRow, 2]] * 32767 - pKeys[c_aiAxisKeys[iRow, 1]] * 32768));
	}
}
