/* Stand-in for User32.dll: the two calls SingleInstance makes when a second copy starts.
   There is no Windows window manager here, so both answer success. */
int ShowWindowAsync(void *hWnd, int cmdShow) { return 1; }
int SetForegroundWindow(void *hWnd) { return 1; }
