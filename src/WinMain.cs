using System;
using System.Runtime.InteropServices;

internal partial class Module
{
    static float Xrot, Yrot, Zrot;
    static int Px;

    static unsafe HWND__* hWnd;
    static unsafe HDC__* hDC;
    static unsafe HGLRC__* hRC;

    // The window class holds only a pointer to this delegate, so the delegate is kept here for as
    // long as the window lives.
    static readonly unsafe WNDPROC WindowProcedure = WndProc;

    static unsafe int Main()
    {
        // 10 is SW_SHOWDEFAULT.
        return WinMain(null, null, null, 10);
    }

    static unsafe int WinMain(HINSTANCE__* hInstance, HINSTANCE__* hPrevInstance, sbyte* lpCmdLine, int nCmdShow)
    {
        if (!CreateGLWindow(hInstance, nCmdShow))
        {
            return 1;
        }
        tagMSG msg;
        while (true)
        {
            // The last 0 is PM_NOREMOVE: the message stays queued for GetMessageA.
            if (PeekMessageA(&msg, null, 0, 0, 0) != 0)
            {
                // GetMessageA returns 0 for WM_QUIT, whose wParam is the code given to PostQuitMessage.
                if (GetMessageA(&msg, null, 0, 0) == 0)
                {
                    return (int)msg.wParam;
                }
                TranslateMessage(&msg);
                DispatchMessageA(&msg);
            }
            else
            {
                Draw();
                SwapBuffers(hDC);
            }
        }
    }

    public static unsafe bool CreateGLWindow(HINSTANCE__* hInstance, int nCmdShow)
    {
        fixed (byte* className = "OpenGL"u8, title = "Sine wave ribbon"u8)
        {
            tagWNDCLASSA wc = new tagWNDCLASSA();
            // 0x0002 | 0x0001 | 0x0020 is CS_HREDRAW | CS_VREDRAW | CS_OWNDC.
            wc.style = 0x0002 | 0x0001 | 0x0020;
            wc.lpfnWndProc = Marshal.GetFunctionPointerForDelegate(WindowProcedure);
            wc.hInstance = hInstance;
            // 32512 is IDC_ARROW.
            wc.hCursor = LoadCursorA(null, (sbyte*)32512);
            wc.lpszClassName = (sbyte*)className;
            if (RegisterClassA(&wc) == 0)
            {
                return Fail("Failed to register the window class."u8);
            }
            // 0x00CF0000 is WS_OVERLAPPEDWINDOW.
            hWnd = CreateWindowExA(0, (sbyte*)className, (sbyte*)title, 0x00CF0000, 0, 0, 640, 480, null, null, hInstance, null);
            if (hWnd == null)
            {
                return Fail("Failed to create the window."u8);
            }
        }
        hDC = GetDC(hWnd);
        if (hDC == null)
        {
            return Fail("Failed to get the window's device context."u8);
        }
        tagPIXELFORMATDESCRIPTOR pfd = new tagPIXELFORMATDESCRIPTOR();
        pfd.nSize = 40;
        pfd.nVersion = 1;
        // 0x4 | 0x20 | 0x1 is PFD_DRAW_TO_WINDOW | PFD_SUPPORT_OPENGL | PFD_DOUBLEBUFFER, and an
        // iPixelType of 0 is PFD_TYPE_RGBA.
        pfd.dwFlags = 0x4 | 0x20 | 0x1;
        pfd.cColorBits = 24;
        pfd.cDepthBits = 16;
        int format = ChoosePixelFormat(hDC, &pfd);
        if (format == 0)
        {
            return Fail("Failed to find a suitable pixel format."u8);
        }
        if (SetPixelFormat(hDC, format, &pfd) == 0)
        {
            return Fail("Failed to set the pixel format."u8);
        }
        hRC = wglCreateContext(hDC);
        if (hRC == null)
        {
            return Fail("Failed to create a GL rendering context."u8);
        }
        if (wglMakeCurrent(hDC, hRC) == 0)
        {
            return Fail("Failed to activate the GL rendering context."u8);
        }
        ShowWindow(hWnd, nCmdShow);
        UpdateWindow(hWnd);
        SetFocus(hWnd);
        tagRECT rect;
        GetClientRect(hWnd, &rect);
        Initial(rect.right, rect.bottom);
        return true;
    }

    // This releases what the start has set up so far, and nothing twice.
    static unsafe void KillGLWindow()
    {
        if (hRC != null)
        {
            wglMakeCurrent(null, null);
            wglDeleteContext(hRC);
            hRC = null;
        }
        if (hDC != null)
        {
            ReleaseDC(hWnd, hDC);
            hDC = null;
        }
    }

    static unsafe bool Fail(ReadOnlySpan<byte> text)
    {
        KillGLWindow();
        // A u8 literal is followed by a 0 byte, so text ends as MessageBoxA expects.
        fixed (byte* message = text, caption = "Error"u8)
        {
            // 0x30 is MB_OK | MB_ICONEXCLAMATION.
            MessageBoxA(null, (sbyte*)message, (sbyte*)caption, 0x30);
        }
        return false;
    }

    public static unsafe int WndProc(HWND__* hWnd, uint msg, uint wParam, int lParam)
    {
        switch (msg)
        {
            // 5 is WM_SIZE: the new client width is lParam's low word and the height its high word.
            case 5:
                Resize(lParam & 0xFFFF, (lParam >> 16) & 0xFFFF);
                return 0;
            // 256 is WM_KEYDOWN, 27 is VK_ESCAPE and 16 is WM_CLOSE.
            case 256 when wParam == 27:
                SendMessageA(hWnd, 16, 0, 0);
                return 0;
            case 16:
                KillGLWindow();
                PostQuitMessage(0);
                return 0;
        }
        return DefWindowProcA(hWnd, msg, wParam, lParam);
    }
}
