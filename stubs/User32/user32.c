/* Stand-in for Windows' user32 (window system) on Linux: there is no window, so EnumWindows finds none
   and the window calls fail as they do for a missing window. Built to libuser32.so by stubs/Stubs.csproj. */
typedef int (*enum_windows_proc)(void *hwnd, void *lparam);
int EnumWindows(enum_windows_proc proc, void *lparam) { (void)proc; (void)lparam; return 1; }
unsigned int GetWindowThreadProcessId(void *hwnd, void **process_id) { (void)hwnd; if (process_id) *process_id = 0; return 0; }
int SetWindowTextW(void *hwnd, const unsigned short *text) { (void)hwnd; (void)text; return 0; }
