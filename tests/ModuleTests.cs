using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

// Module's state is static, so its tests stay in this one class, which xunit runs one test at a time.
public unsafe class ModuleTests
{
    [DllImport("OPENGL32")]
    static extern void glGetIntegerv(uint name, int* data);

    [DllImport("OPENGL32")]
    static extern void glGetFloatv(uint name, float* data);

    [DllImport("OPENGL32")]
    static extern void glReadPixels(int x, int y, int width, int height, uint format, uint type, byte* pixels);

    // 0x0BA2 is GL_VIEWPORT; a call with no current context leaves the given values as they are.
    static int[] Viewport()
    {
        int[] viewport = { -1, -1, -1, -1 };
        fixed (int* data = viewport)
        {
            glGetIntegerv(0x0BA2, data);
        }
        return viewport;
    }

    [Fact]
    public void StartDrawsTheRibbon()
    {
        Assert.True(Module.CreateGLWindow(null, 5));
        Module.Draw();
        // 0x1903 is GL_RED and 0x1401 GL_UNSIGNED_BYTE. In the 640x480 window the white ribbon
        // crosses the middle column below the centre; the corner stays black.
        byte middle, corner;
        glReadPixels(320, 180, 1, 1, 0x1903, 0x1401, &middle);
        glReadPixels(5, 5, 1, 1, 0x1903, 0x1401, &corner);
        Assert.Equal(255, middle);
        Assert.Equal(0, corner);
    }

    [Fact]
    public void SizeMessageMovesViewportAndAspect()
    {
        Assert.True(Module.CreateGLWindow(null, 5));
        // 5 is WM_SIZE, with the width in lParam's low word and the height in its high word.
        Module.WndProc(null, 5, 0, 300 | 200 << 16);
        float* projection = stackalloc float[16];
        // 0x0BA7 is GL_PROJECTION_MATRIX, whose [5] / [0] is the aspect ratio.
        glGetFloatv(0x0BA7, projection);
        Assert.Equal(new[] { 0, 0, 300, 200 }, Viewport());
        Assert.Equal(1.5f, projection[5] / projection[0], 3);

        Module.WndProc(null, 5, 0, 300);
        Assert.Equal(new[] { 0, 0, 300, 1 }, Viewport());
    }

    [Fact]
    public void EscapeReleasesTheContextAndQuitsWithZero()
    {
        Assert.True(Module.CreateGLWindow(null, 5));
        // 256 is WM_KEYDOWN and 27 VK_ESCAPE.
        Module.WndProc(null, 256, 27, 0);
        Assert.Equal(new[] { -1, -1, -1, -1 }, Viewport());

        tagMSG msg;
        Assert.NotEqual(0, Module.PeekMessageA(&msg, null, 0, 0, 0));
        Assert.Equal(0, Module.GetMessageA(&msg, null, 0, 0));
        Assert.Equal(0u, msg.wParam);
    }

    [Fact]
    public void StartWithoutDisplayReportsAndFails()
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Module.dll"));
        start.RedirectStandardError = true;
        start.Environment.Remove("DISPLAY");
        using Process program = Process.Start(start)!;
        string error = program.StandardError.ReadToEnd();
        program.WaitForExit();
        Assert.StartsWith("Error: ", error);
        Assert.NotEqual(0, program.ExitCode);
    }
}
