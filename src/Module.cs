/*
 * Declares native entry points in the Windows user, GDI, OpenGL, GLU and C runtime libraries, and
 * uses the OpenGL and GLU ones to set up and draw a 3D scene. The window, pixel format and context
 * functions must run first so that an OpenGL context is current on the calling thread. Initial,
 * Resize and Draw all issue GL calls against whichever context wglMakeCurrent last made current
 * there. Initial sets clear values, depth testing and a perspective projection, and Resize
 * rebuilds the viewport and projection for a new client size. Draw clears the frame and renders a
 * sine-shaped ribbon of quads, reading and writing the class fields Xrot, Yrot, Zrot and Px.
 */
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module
{
    /// <summary>
    /// SetLastError is true here and on _WinMainCRTStartup only, so Marshal.GetLastWin32Error
    /// reports a meaningful code after these calls alone. SuppressUnmanagedCodeSecurity skips the
    /// per-call security stack walk, which matters for functions called many times per frame.
    /// </summary>
    [DllImportAttribute("USER32", SetLastError=true, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute]
    public extern static unsafe int DefWindowProcA(HWND__* hWnd, uint msg, uint wParam, int lParam);

    [DllImportAttribute("USER32", SetLastError=false, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe int ReleaseDC(HWND__* hWnd, HDC__* hDC);

    [DllImportAttribute("OPENGL32", SetLastError=false, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe int wglDeleteContext(HGLRC__* hRC);

    [DllImportAttribute("USER32", SetLastError=false, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe int ChangeDisplaySettingsA(_devicemodeA* devMode, uint flags);

    [DllImportAttribute("USER32", SetLastError=false, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe int GetClientRect(HWND__* hWnd, tagRECT* rect);

    /// <summary>
    /// Imports without an explicit CallingConvention use the platform default, which on Windows is
    /// StdCall, the same as the explicit declarations.
    /// </summary>
    [DllImportAttribute("OPENGL32"), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe int wglMakeCurrent(HDC__* hDC, HGLRC__* hRC);

    [DllImportAttribute("OPENGL32"), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe HGLRC__* wglCreateContext(HDC__* hDC);

    [DllImportAttribute("gdi32", SetLastError=false, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe int SetPixelFormat(HDC__* hDC, int format, tagPIXELFORMATDESCRIPTOR* descriptor);

    [DllImportAttribute("USER32", SetLastError=false, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static void PostQuitMessage(int exitCode);

    [DllImportAttribute("USER32", SetLastError=false, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe int MessageBoxA(HWND__* hWnd, sbyte* text, sbyte* caption, uint type);

    [DllImportAttribute("gdi32", SetLastError=false, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe int ChoosePixelFormat(HDC__* hDC, tagPIXELFORMATDESCRIPTOR* descriptor);

    [DllImportAttribute("USER32", SetLastError=false, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe HDC__* GetDC(HWND__* hWnd);

    [DllImportAttribute("USER32", SetLastError=false, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe int SendMessageA(HWND__* hWnd, uint msg, uint wParam, int lParam);

    [DllImportAttribute("gdi32", SetLastError=false, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe int SwapBuffers(HDC__* hDC);

    [DllImportAttribute("USER32", SetLastError=false, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe int DispatchMessageA(tagMSG* msg);

    [DllImportAttribute("USER32", SetLastError=false, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe int TranslateMessage(tagMSG* msg);

    [DllImportAttribute("USER32", SetLastError=false, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe int GetMessageA(tagMSG* msg, HWND__* hWnd, uint filterMin, uint filterMax);

    [DllImportAttribute("USER32", SetLastError=false, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe int PeekMessageA(tagMSG* msg, HWND__* hWnd, uint filterMin, uint filterMax, uint removeMessage);

    [DllImportAttribute("USER32", SetLastError=false, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe HWND__* SetFocus(HWND__* hWnd);

    [DllImportAttribute("USER32", SetLastError=false, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe int UpdateWindow(HWND__* hWnd);

    [DllImportAttribute("USER32", SetLastError=false, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe int ShowWindow(HWND__* hWnd, int cmdShow);

    /// <summary>
    /// Fills count bytes at dest with the low byte of value and returns dest; count is unsigned, so
    /// a byte size must be passed, not an element count.
    /// </summary>
    [DllImportAttribute("msvcrt"), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe void* memset(void* dest, int value, uint count);

    [DllImportAttribute("USER32", SetLastError=false, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe HWND__* CreateWindowExA(uint exStyle, sbyte* className, sbyte* windowName, uint style, int x, int y, int width, int height, HWND__* parent, HMENU__* menu, HINSTANCE__* instance, void* param);

    [DllImportAttribute("USER32", SetLastError=false, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe ushort RegisterClassA(tagWNDCLASSA* wndClass);

    [DllImportAttribute("USER32", SetLastError=false, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static unsafe HICON__* LoadCursorA(HINSTANCE__* instance, sbyte* cursorName);

    [DllImportAttribute("GLU32"), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static void gluPerspective(double fovY, double aspect, double zNear, double zFar);

    [DllImportAttribute("OPENGL32"), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static void glLoadIdentity();

    [DllImportAttribute("OPENGL32"), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static void glMatrixMode(uint mode);

    [DllImportAttribute("OPENGL32"), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static void glShadeModel(uint mode);

    [DllImportAttribute("OPENGL32"), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static void glEnable(uint capability);

    [DllImportAttribute("OPENGL32"), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static void glDepthFunc(uint func);

    [DllImportAttribute("OPENGL32"), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static void glClearDepth(double depth);

    [DllImportAttribute("OPENGL32"), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static void glClearColor(float red, float green, float blue, float alpha);

    [DllImportAttribute("OPENGL32"), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static void glViewport(int x, int y, int width, int height);

    [DllImportAttribute("OPENGL32"), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static void glEnd();

    [DllImportAttribute("OPENGL32"), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static void glVertex3f(float x, float y, float z);

    [DllImportAttribute("OPENGL32"), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static void glBegin(uint mode);

    /// <summary>
    /// Takes radians; Draw uses it for the ribbon's height profile.
    /// </summary>
    [DllImportAttribute("msvcrt"), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static double sin(double x);

    [DllImportAttribute("OPENGL32"), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static void glRotatef(float angle, float x, float y, float z);

    [DllImportAttribute("OPENGL32"), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static void glTranslatef(float x, float y, float z);

    [DllImportAttribute("GLU32"), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static void gluLookAt(double eyeX, double eyeY, double eyeZ, double centerX, double centerY, double centerZ, double upX, double upY, double upZ);

    [DllImportAttribute("OPENGL32"), SuppressUnmanagedCodeSecurityAttribute ]
    public extern static void glClear(uint mask);

    [DllImportAttribute("KERNEL32", SetLastError=true, CallingConvention=CallingConvention.StdCall), SuppressUnmanagedCodeSecurityAttribute, PreserveSigAttribute ]
    public extern static unsafe uint _WinMainCRTStartup();

    /// <summary>
    /// Everything set here persists in the current context until changed. The projection uses a 45
    /// degree vertical field of view, near plane 0.1 and far plane 100; a 640 by 480 window gives
    /// aspect 1.333.
    /// </summary>
    public static void Initial(int Width, int Height)
    {
        glClearColor(0.0f, 0.0f, 0.0f, 0.0f);
        glClearDepth(1.0);
        glDepthFunc(513);
        glEnable(2929);
        glShadeModel(7425);

        // gluPerspective multiplies the currently selected matrix, so that matrix is selected and
        // reset to identity first. The final mode switch keeps Draw's look-at, translations and
        // rotations from landing on the projection.
        glMatrixMode(5889);
        glLoadIdentity();
        // The aspect is divided in float and only then widened to double for GLU.
        gluPerspective(45, (float)Width/(float)Height, 0.1f, 100.0);
        glMatrixMode(5888);
    }

    public static void Resize(int Width, int Height)
    {
        // Width divided by a zero height would be infinity, or NaN when Width is also 0, rather
        // than an exception. Clamping to 1 keeps the projection finite, so an 800 by 0 client area
        // yields aspect 800.
        if (Height == 0)
        {
            Height = 1;
        }
        // The viewport covers the whole client area from its lower-left corner.
        glViewport(0, 0, Width, Height);
        glMatrixMode(5889);
        glLoadIdentity();
        gluPerspective(45, (float)Width/(float)Height, 0.1f, 100.0);
        glMatrixMode(5888);
    }

    public static void Draw()
    {
        // ORs two buffer bits so both buffers are cleared in one call.
        glClear(0x00000100 | 0x00004000);
        // Resets the current matrix each frame; without it the look-at, translations and rotations
        // would compound across frames.
        glLoadIdentity();
        // Eye at (0,-10,25) looking at the origin. gluLookAt normalizes the up vector, so
        // (0,100,0) acts as plain +Y.
        gluLookAt(0,-10,25, 0,0,0, 0,100,0);

        // The two translations compose to (-1.5, 0, -10), applied after the view transform.
        glTranslatef(-1.5f,0.0f,-5.0f);
        glTranslatef(0.0f,0.0f,-5.0f);
        // Angles are in degrees from the class fields. Because each call post-multiplies, vertices
        // are turned about Z first, then Y, then X.
        glRotatef(Xrot,1.0f,0.0f,0.0f);
        glRotatef(Yrot,0.0f,1.0f,0.0f);
        glRotatef(Zrot,0.0f,0.0f,1.0f);

        // Px is a class field, not a local, so it is left at 100 when Draw returns; the loop runs
        // 200 times.
        for (Px = -100; Px < 100; Px++)
        {
            // Px1 runs from -10.0 to 9.9 in steps of 0.1, and each quad spans one unit in x. For
            // example, Px = -100 gives x from -10 to -9.
            float Px1 = (float)Px/10;
            float Px2 = Px1+1;

            float Py1 = -3;
            float Py2 = 3;

            // The height follows 1.3·sin(x): Px1 = 0 gives 0, and Px2 = 1 gives about 1.094.
            float Pz1 = (float)(sin(Px1)*1.3);
            float Pz2 = (float)(sin(Px2)*1.3);

            // The four vertices go around the rectangle in order, (Px1,-3), (Px1,3), (Px2,3),
            // (Px2,-3), forming one quad across y from -3 to 3. Only vertex-attribute calls are
            // allowed before glEnd.
            glBegin(9);
            {
                glVertex3f(Px1, Py1, Pz1);
                glVertex3f(Px1, Py2, Pz1);
                glVertex3f(Px2, Py2, Pz2);
                glVertex3f(Px2, Py1, Pz2);
            }
            glEnd();
        }

        Xrot += 0.0f;
        Yrot += 0.0f;
        Zrot += 0.0f;
    }
}
