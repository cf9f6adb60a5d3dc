/*
 * A lazily created singleton MonoBehaviour that finds the application's top-level window once by
 * its title and wraps user32 calls that set that window's title and show state. The instance
 * methods do nothing when no window was found.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Allows access to win32.
/// </summary>
public class Win32Wrapper : MonoBehaviour
{
    private static Win32Wrapper             m_instance;

    [DllImport("user32.dll")]
    public static extern bool SetWindowText(IntPtr hwnd, String lpString);

    [DllImport("user32.dll")]
    public static extern IntPtr FindWindow(string className, string windowName);

    [DllImport("user32.dll")]
    public static extern IntPtr ShowWindow(IntPtr hwnd, int cmdShow);

    public static Win32Wrapper          Instance
    {
        get
        {
            if(m_instance == null)
            {
                //create a new object and attach it so it can tho that unity message cycle :)
                GameObject newResourceControllerObject = new GameObject("Win32Wrapper");
                DontDestroyOnLoad(newResourceControllerObject);
                // The component is added before Initialize runs, and DontDestroyOnLoad keeps it
                // alive across scene loads.
                m_instance = newResourceControllerObject.AddComponent<Win32Wrapper>();
                m_instance.Initialize();
            }
            return m_instance;
        }
    }

    private IntPtr                      m_curWindowPtr = IntPtr.Zero;
    private void Initialize()
    {
        // A null class name matches any window class. The handle is looked up only once and stays
        // zero if no window had this title.
        m_curWindowPtr = FindWindow(null, "Pummel Party");
    }

    public void SetWindowText(string title)
    {
        if (m_curWindowPtr == IntPtr.Zero) return;

        SetWindowText(m_curWindowPtr, title);
    }

    public IntPtr GetWindowHandle()
    {
        return m_curWindowPtr;
    }

    public void ShowWindow(ShowWindowCommand option)
    {
        if (m_curWindowPtr == IntPtr.Zero) return;

        // The enum value is passed as the raw show command.
        ShowWindow(m_curWindowPtr, (int)option);
    }
}
