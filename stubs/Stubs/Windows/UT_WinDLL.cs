// Stand-in for Windows (the host OS): UT_WinDLL is the launcher's layer over the Win32 DLLs
// (user32, shell32, comdlg32, kernel32). Here: HideFile sets the real Hidden attribute, GetHardDiskFreeSpace
// gives this machine's free space, the folder/file dialogs read their answer through UT_WinDLL.ReadLine,
// and the window calls only log what they would do on Windows.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class UT_WinDLL
{
    // where the folder/file dialogs read their answer (the host may swap it)
    public static Func<string> ReadLine = Console.ReadLine;

    public static void InitWinPlatformSetting()
    {
        Debug.Log("UT_WinDLL.InitWinPlatformSetting: would hook the window procedure and add the tray icon");
    }

    public static void UninitWinPlatformSetting()
    {
        Debug.Log("UT_WinDLL.UninitWinPlatformSetting: would unhook the window procedure and remove the tray icon");
    }

    public static void Minimize()
    {
        Debug.Log("UT_WinDLL.Minimize: would minimise the window");
    }

    public static void MinimizeToTray()
    {
        Debug.Log("UT_WinDLL.MinimizeToTray: would hide the window to the tray icon");
    }

    public static IntPtr GetActiveWindow()
    {
        // Always the zero handle here; on Windows, the handle of the thread's active window.
        return IntPtr.Zero;
    }

    public static void ShowWindowBorders(IntPtr hWnd, bool bShow)
    {
        Debug.Log("UT_WinDLL.ShowWindowBorders: would " + (bShow ? "show" : "hide") + " the window borders");
    }

    // cursor position in screen pixels (top-left origin), from the engine's mouse position
    public static System.Drawing.Point GetCursorPosition()
    {
        // mousePosition is never set here, so this always gives (0, Screen.height), e.g. (0, 720)
        // at the start size.
        Vector3 kMouse = Input.mousePosition;
        return new System.Drawing.Point((int)kMouse.x, Screen.height - (int)kMouse.y);
    }

    public static void MoveWindow(IntPtr hWnd, int iX, int iY)
    {
        Debug.Log("UT_WinDLL.MoveWindow: would move the window to " + iX + "," + iY);
    }

    public static void SetAutoStartup(bool bEnable)
    {
        Debug.Log("UT_WinDLL.SetAutoStartup: would " + (bEnable ? "add the launcher to" : "remove the launcher from") + " the Run key of the registry");
    }

    // gives the file the Hidden attribute (as Windows, nothing when there is no such file)
    public static void HideFile(string strPath)
    {
        if (File.Exists(strPath))
        {
            File.SetAttributes(strPath, File.GetAttributes(strPath) | FileAttributes.Hidden);
        }
    }

    // free space in GB of the disk that holds the current directory (this machine has no volume letters)
    public static float GetHardDiskFreeSpace(string strVolume)
    {
        string strDir = Directory.GetCurrentDirectory();
        DriveInfo kDrive = DriveInfo.GetDrives().Where(d => strDir.StartsWith(d.RootDirectory.FullName)).OrderBy(d => d.RootDirectory.FullName.Length).Last();
        return (float)(kDrive.AvailableFreeSpace / (1024.0 * 1024.0 * 1024.0));
    }

    // folder dialog: the next line the user types (trimmed), "" when none
    public static string GetDir()
    {
        Debug.Log("UT_WinDLL.GetDir: folder dialog, type a folder (empty line: cancel)");
        return (ReadLine() ?? "").Trim();
    }

    // file dialog: the next line the user types becomes ofn.file; false when empty (cancelled)
    public static bool GetOpenFileName1(OpenFileName ofn)
    {
        Debug.Log("UT_WinDLL.GetOpenFileName1: file dialog \"" + ofn.title + "\", type a file (empty line: cancel)");
        ofn.file = (ReadLine() ?? "").Trim();
        return ofn.file.Length > 0;
    }
}
