/* Stand-in for the Windows API user32.dll: only MonitorFromWindow, which RM3DCore calls on every
   device set-up. It answers "no monitor", so the engine uses adapter 0. */
#include <stddef.h>

void *MonitorFromWindow(void *hwnd, unsigned int flags)
{
    (void)hwnd;
    (void)flags;
    return NULL;
}
