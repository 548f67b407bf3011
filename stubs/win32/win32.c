/*
 * Stand-in for the parts of Windows' user32.dll and gdi32.dll that SyvaRel calls, for Mono on
 * Linux: the cursor, mouse clicks and screen size come from the X display (libX11, libXtst);
 * memory DCs and bitmaps are libgdiplus bitmaps over their own pixel buffers, so that
 * Image.FromHbitmap takes them; BitBlt copies the screen into them with XGetImage.
 * SyvaRel.exe.config maps "user32.dll" and "gdi32.dll" to this library.
 */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <X11/extensions/XTest.h>

#define MOUSEEVENTF_LEFTDOWN 0x0002
#define MOUSEEVENTF_LEFTUP 0x0004
#define MOUSEEVENTF_RIGHTDOWN 0x0008
#define MOUSEEVENTF_RIGHTUP 0x0010
#define SM_CXSCREEN 0
#define SM_CYSCREEN 1
#define PixelFormat32bppRGB 0x00022009

/* libgdiplus */
int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, unsigned char *scan0, void **bitmap);
int GdipDisposeImage(void *image);

typedef struct { int x, y; } POINT;
/* Win32.Input as SyvaRel lays it out */
typedef struct { int type, dx, dy, mouseData, dwFlags, time, dwExtra; } INPUT;

/* A bitmap handle is the libgdiplus bitmap; its pixels are kept here to be freed with it. */
typedef struct Bitmap { void *image; unsigned int *pixels; int width, height; struct Bitmap *next; } Bitmap;
/* A DC draws on a window (GetDC) or on the bitmap selected into it (CreateCompatibleDC). */
typedef struct { Window window; Bitmap *selected; } DC;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Display *display_ = NULL;
static Bitmap *bitmaps = NULL;

static Display *display(void)
{
    if (display_ == NULL)
        display_ = XOpenDisplay(NULL);
    return display_;
}

int GetCursorPos(POINT *point)
{
    Window root, child;
    int x, y;
    unsigned int mask;
    pthread_mutex_lock(&lock);
    Bool ok = XQueryPointer(display(), DefaultRootWindow(display()), &root, &child, &point->x, &point->y, &x, &y, &mask);
    pthread_mutex_unlock(&lock);
    return ok;
}

int SetCursorPos(int x, int y)
{
    pthread_mutex_lock(&lock);
    XWarpPointer(display(), None, DefaultRootWindow(display()), 0, 0, 0, 0, x, y);
    XFlush(display());
    pthread_mutex_unlock(&lock);
    return 1;
}

int SendInput(int count, INPUT *inputs, int size)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < count; i++) {
        int flags = inputs[i].dwFlags;
        if (flags & MOUSEEVENTF_LEFTDOWN) XTestFakeButtonEvent(display(), 1, True, CurrentTime);
        if (flags & MOUSEEVENTF_LEFTUP) XTestFakeButtonEvent(display(), 1, False, CurrentTime);
        if (flags & MOUSEEVENTF_RIGHTDOWN) XTestFakeButtonEvent(display(), 3, True, CurrentTime);
        if (flags & MOUSEEVENTF_RIGHTUP) XTestFakeButtonEvent(display(), 3, False, CurrentTime);
    }
    XFlush(display());
    pthread_mutex_unlock(&lock);
    return count;
}

int GetSystemMetrics(int index)
{
    pthread_mutex_lock(&lock);
    int value = index == SM_CXSCREEN ? DisplayWidth(display(), DefaultScreen(display()))
        : index == SM_CYSCREEN ? DisplayHeight(display(), DefaultScreen(display())) : 0;
    pthread_mutex_unlock(&lock);
    return value;
}

void *GetDesktopWindow(void)
{
    pthread_mutex_lock(&lock);
    Window root = DefaultRootWindow(display());
    pthread_mutex_unlock(&lock);
    return (void *)root;
}

void *GetDC(void *window)
{
    DC *dc = calloc(1, sizeof(DC));
    dc->window = (Window)window;
    return dc;
}

int ReleaseDC(void *window, void *dc)
{
    free(dc);
    return 1;
}

/* The top-level window whose X class (or instance) name is className; 0 when there is none. */
int FindWindow(const char *className, const char *windowName)
{
    Window root, parent, *children = NULL;
    unsigned int count = 0;
    int found = 0;
    pthread_mutex_lock(&lock);
    if (className != NULL && XQueryTree(display(), DefaultRootWindow(display()), &root, &parent, &children, &count)) {
        for (unsigned int i = 0; i < count && !found; i++) {
            XClassHint hint;
            if (XGetClassHint(display(), children[i], &hint)) {
                if (strcmp(hint.res_class, className) == 0 || strcmp(hint.res_name, className) == 0)
                    found = (int)children[i];
                XFree(hint.res_name);
                XFree(hint.res_class);
            }
        }
        XFree(children);
    }
    pthread_mutex_unlock(&lock);
    return found;
}

/* No window here takes Windows messages: the message is printed and 0 comes back. */
int SendMessage(int window, int message, int wParam, long long lParam)
{
    printf("SendMessage window 0x%x message 0x%x wParam %d lParam %lld\n", window, message, wParam, lParam);
    fflush(stdout);
    return 0;
}

int SetForegroundWindow(int window)
{
    pthread_mutex_lock(&lock);
    XRaiseWindow(display(), (Window)window);
    XSetInputFocus(display(), (Window)window, RevertToParent, CurrentTime);
    XFlush(display());
    pthread_mutex_unlock(&lock);
    return 1;
}

void *CreateCompatibleDC(void *dc)
{
    return calloc(1, sizeof(DC));
}

void *CreateCompatibleBitmap(void *dc, int width, int height)
{
    Bitmap *bitmap = calloc(1, sizeof(Bitmap));
    bitmap->pixels = calloc((size_t)width * height, 4);
    bitmap->width = width;
    bitmap->height = height;
    if (GdipCreateBitmapFromScan0(width, height, width * 4, PixelFormat32bppRGB, (unsigned char *)bitmap->pixels, &bitmap->image) != 0) {
        free(bitmap->pixels);
        free(bitmap);
        return NULL;
    }
    pthread_mutex_lock(&lock);
    bitmap->next = bitmaps;
    bitmaps = bitmap;
    pthread_mutex_unlock(&lock);
    return bitmap->image;
}

static Bitmap *findBitmap(void *image)
{
    for (Bitmap *bitmap = bitmaps; bitmap != NULL; bitmap = bitmap->next)
        if (bitmap->image == image)
            return bitmap;
    return NULL;
}

/* Selects a bitmap into a memory DC; gives back the one selected before. */
void *SelectObject(void *dc, void *image)
{
    pthread_mutex_lock(&lock);
    Bitmap *old = ((DC *)dc)->selected;
    ((DC *)dc)->selected = findBitmap(image);
    pthread_mutex_unlock(&lock);
    return old != NULL ? old->image : NULL;
}

/* Copies a part of the source DC's window into the bitmap selected in the destination DC. */
int BitBlt(void *destination, int x, int y, int width, int height, void *source, int sourceX, int sourceY, int rop)
{
    int ok = 0;
    pthread_mutex_lock(&lock);
    Bitmap *bitmap = ((DC *)destination)->selected;
    XImage *image = bitmap != NULL ? XGetImage(display(), ((DC *)source)->window, sourceX, sourceY, width, height, AllPlanes, ZPixmap) : NULL;
    if (image != NULL) {
        for (int row = 0; row < height && y + row < bitmap->height; row++)
            for (int column = 0; column < width && x + column < bitmap->width; column++)
                bitmap->pixels[(y + row) * bitmap->width + x + column] = (unsigned int)XGetPixel(image, column, row) & 0xFFFFFF;
        XDestroyImage(image);
        ok = 1;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

void *DeleteDC(void *dc)
{
    free(dc);
    return (void *)1;
}

void *DeleteObject(void *image)
{
    pthread_mutex_lock(&lock);
    for (Bitmap **link = &bitmaps; *link != NULL; link = &(*link)->next) {
        if ((*link)->image == image) {
            Bitmap *bitmap = *link;
            *link = bitmap->next;
            GdipDisposeImage(bitmap->image);
            free(bitmap->pixels);
            free(bitmap);
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return (void *)1;
}
