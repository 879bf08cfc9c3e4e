/*
 * Declares the Win32 structs and the window-procedure delegate that Module's native calls pass by
 * pointer. CreateGLWindow fills tagWNDCLASSA and tagPIXELFORMATDESCRIPTOR, the message loop reads
 * tagMSG, and WndProc matches WNDPROC. C# structs are laid out sequentially by default, so the
 * field order here sets the native layout.
 */
using System;
using System.Runtime.InteropServices;

// The Win32 types that Module's declarations use, in Windows' own layout and field order. The
// handle types are only ever used through pointers.
public struct HWND__ { public int unused; }
public struct HDC__ { public int unused; }
public struct HGLRC__ { public int unused; }
public struct HMENU__ { public int unused; }
public struct HINSTANCE__ { public int unused; }
public struct HICON__ { public int unused; }
public struct _devicemodeA { }

public struct tagRECT
{
    public int left, top, right, bottom;
}

public struct tagPOINT
{
    public int x, y;
}

public unsafe struct tagMSG
{
    public HWND__* hwnd;
    public uint message;
    public uint wParam;
    public int lParam;
    public uint time;
    public tagPOINT pt;
}

public unsafe struct tagWNDCLASSA
{
    public uint style;
    public IntPtr lpfnWndProc;
    public int cbClsExtra, cbWndExtra;
    public HINSTANCE__* hInstance;
    public HICON__* hIcon, hCursor;
    public void* hbrBackground;
    public sbyte* lpszMenuName, lpszClassName;
}

// 40 bytes, as nSize says.
public struct tagPIXELFORMATDESCRIPTOR
{
    /// <summary>
    /// These take 2+2+4 bytes, and the 20 single bytes that follow end at offset 28, so the three
    /// masks need no padding: 28 + 12 = 40.
    /// </summary>
    public ushort nSize, nVersion;
    public uint dwFlags;
    public byte iPixelType, cColorBits, cRedBits, cRedShift, cGreenBits, cGreenShift, cBlueBits, cBlueShift;
    public byte cAlphaBits, cAlphaShift, cAccumBits, cAccumRedBits, cAccumGreenBits, cAccumBlueBits, cAccumAlphaBits;
    public byte cDepthBits, cStencilBits, cAuxBuffers, iLayerType, bReserved;
    public uint dwLayerMask, dwVisibleMask, dwDamageMask;
}

/// <summary>
/// StdCall is the convention Windows uses to call a window procedure through lpfnWndProc.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public unsafe delegate int WNDPROC(HWND__* hWnd, uint msg, uint wParam, int lParam);
