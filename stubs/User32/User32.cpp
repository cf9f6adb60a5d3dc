// Stand-in for the Windows window API (user32.dll) that the game's editor calls to find, show and
// title its window: the host has no native window, so no window is found and nothing is shown.
#include <cstdint>

extern "C" {

void* FindWindow(const char* className, const char* windowName)
{
    (void)className;
    (void)windowName;
    return nullptr;
}

void* GetActiveWindow()
{
    return nullptr;
}

intptr_t ShowWindow(void* hwnd, int cmdShow)
{
    (void)hwnd;
    (void)cmdShow;
    return 0;
}

int SetWindowText(void* hwnd, const char* text)
{
    (void)hwnd;
    (void)text;
    return 0;
}

}
