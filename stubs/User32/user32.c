/* Stand-in for the two Windows user32 calls that the tray icon (047) makes to close a message box it left open:
   FindWindow finds no window (there are no Win32 top-level windows here) and SendMessage has nothing to send to.
   Built as libuser32.so: Mono finds it for [DllImport("user32.dll")]. */
#include <stddef.h>
#include <stdint.h>

void *FindWindow(const char *className, const char *windowName)
{
  (void)className;
  (void)windowName;
  return NULL;
}

intptr_t SendMessage(void *window, uint32_t message, intptr_t wParam, intptr_t lParam)
{
  (void)window;
  (void)message;
  (void)wParam;
  (void)lParam;
  return 0;
}
