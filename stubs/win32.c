/* A plain stand-in for the Windows host that Module's declarations name (USER32, GDI32 and
   OPENGL32's WGL), so that the program runs on Linux under X11. It holds only what the program
   calls. The window is an X window and its DC is the same window; the GL context is GLX's. Every
   gl* call, gluPerspective and gluLookAt (GLU32) and sin (msvcrt) reach the real libGL, libGLU
   and libm that this library links, since the build gives one file all five names. */
#include <stdio.h>
#include <stdint.h>
#include <X11/Xlib.h>
#include <X11/keysym.h>
#include <GL/glx.h>

typedef int (*WNDPROC)(void *hWnd, unsigned msg, unsigned wParam, int lParam);
/* tagMSG as Module lays it out, and the leading fields of tagWNDCLASSA and
   tagPIXELFORMATDESCRIPTOR that are read here. */
typedef struct { void *hwnd; unsigned message, wParam; int lParam; unsigned time; int x, y; } MSG;
typedef struct { unsigned style; WNDPROC proc; } WNDCLASSA;
typedef struct { unsigned short size, version; unsigned flags; } PIXELFORMATDESCRIPTOR;

#define WIN(h) ((Window)(uintptr_t)(h))
#define PFD_SUPPORT_OPENGL 0x20

static Display *dpy;
static XVisualInfo *visual;
static WNDPROC proc;
static int quit, quitCode;

unsigned short RegisterClassA(WNDCLASSA *wc) { proc = wc->proc; return 1; }

void *LoadCursorA(void *instance, const char *name) { return NULL; }

void *CreateWindowExA(unsigned exStyle, const char *className, const char *name, unsigned style, int x, int y,
                      int width, int height, void *parent, void *menu, void *instance, void *param)
{
    int attributes[] = { GLX_RGBA, GLX_DOUBLEBUFFER, GLX_DEPTH_SIZE, 16, None };
    XSetWindowAttributes swa;
    Window root, win;
    if (!dpy && !(dpy = XOpenDisplay(NULL)))
        return NULL;
    if (!(visual = glXChooseVisual(dpy, DefaultScreen(dpy), attributes)))
        return NULL;
    root = RootWindow(dpy, visual->screen);
    swa.colormap = XCreateColormap(dpy, root, visual->visual, AllocNone);
    swa.border_pixel = 0;
    swa.event_mask = StructureNotifyMask | KeyPressMask;
    win = XCreateWindow(dpy, root, x, y, width, height, 0, visual->depth, InputOutput, visual->visual,
                        CWColormap | CWBorderPixel | CWEventMask, &swa);
    XStoreName(dpy, win, name);
    return (void *)win;
}

int ShowWindow(void *hWnd, int cmdShow) { XMapWindow(dpy, WIN(hWnd)); return 0; }

int UpdateWindow(void *hWnd) { return 1; }

void *SetFocus(void *hWnd) { XSetInputFocus(dpy, WIN(hWnd), RevertToParent, CurrentTime); return hWnd; }

void *GetDC(void *hWnd) { return hWnd; }

int ReleaseDC(void *hWnd, void *hDC) { return 1; }

/* rect is a tagRECT: left, top, right, bottom. */
int GetClientRect(void *hWnd, int *rect)
{
    XWindowAttributes a;
    XGetWindowAttributes(dpy, WIN(hWnd), &a);
    rect[0] = rect[1] = 0;
    rect[2] = a.width;
    rect[3] = a.height;
    return 1;
}

void PostQuitMessage(int code) { quit = 1; quitCode = code; }

/* The next message: WM_QUIT (0x12) once PostQuitMessage was called, WM_SIZE (5) for a size change
   and WM_KEYDOWN (0x100) with VK_ESCAPE (0x1B) for Escape. Other X events are dropped. */
static int next(MSG *m, int wait, int remove)
{
    XEvent e;
    for (;;) {
        if (quit) {
            m->message = 0x12;
            m->wParam = quitCode;
            quit = !remove;
            return 1;
        }
        if (!wait && !XPending(dpy))
            return 0;
        if (remove)
            XNextEvent(dpy, &e);
        else
            XPeekEvent(dpy, &e);
        m->hwnd = (void *)e.xany.window;
        m->wParam = m->lParam = 0;
        if (e.type == ConfigureNotify) {
            m->message = 5;
            m->lParam = e.xconfigure.width | e.xconfigure.height << 16;
            return 1;
        }
        if (e.type == KeyPress && XLookupKeysym(&e.xkey, 0) == XK_Escape) {
            m->message = 0x100;
            m->wParam = 0x1B;
            return 1;
        }
        if (!remove)
            XNextEvent(dpy, &e);
    }
}

int PeekMessageA(MSG *m, void *hWnd, unsigned filterMin, unsigned filterMax, unsigned removeMessage)
{
    return next(m, 0, removeMessage & 1);
}

int GetMessageA(MSG *m, void *hWnd, unsigned filterMin, unsigned filterMax)
{
    return next(m, 1, 1) && m->message != 0x12;
}

int TranslateMessage(MSG *m) { return 0; }

int DispatchMessageA(MSG *m) { return proc(m->hwnd, m->message, m->wParam, m->lParam); }

int SendMessageA(void *hWnd, unsigned msg, unsigned wParam, int lParam) { return proc(hWnd, msg, wParam, lParam); }

int DefWindowProcA(void *hWnd, unsigned msg, unsigned wParam, int lParam) { return 0; }

/* IDOK (1) is the only answer. */
int MessageBoxA(void *hWnd, const char *text, const char *caption, unsigned type)
{
    fprintf(stderr, "%s: %s\n", caption, text);
    return 1;
}

int ChoosePixelFormat(void *hDC, PIXELFORMATDESCRIPTOR *pfd) { return (pfd->flags & PFD_SUPPORT_OPENGL) != 0; }

int SetPixelFormat(void *hDC, int format, PIXELFORMATDESCRIPTOR *pfd)
{
    return format == 1 && (pfd->flags & PFD_SUPPORT_OPENGL);
}

int SwapBuffers(void *hDC) { glXSwapBuffers(dpy, WIN(hDC)); return 1; }

void *wglCreateContext(void *hDC) { return glXCreateContext(dpy, visual, NULL, True); }

/* A null context releases the current one. */
int wglMakeCurrent(void *hDC, void *hRC) { return glXMakeCurrent(dpy, WIN(hDC), hRC); }

int wglDeleteContext(void *hRC) { glXDestroyContext(dpy, hRC); return 1; }
