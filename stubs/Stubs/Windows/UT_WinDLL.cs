// Stand-in for Windows (the host OS): UT_WinDLL is the launcher's layer over the Win32 DLLs
// (user32, shell32, comdlg32, kernel32). Here: HideFile sets the real Hidden attribute, GetHardDiskFreeSpace
// gives this machine's free space, the folder/file dialogs read their answer through UT_WinDLL.ReadLine,
// and the window calls only log what they would do on Windows.
using System;
using System.IO;
using UnityEngine;

public static class UT_WinDLL
{
    /// <summary>
    /// Where the folder/file dialogs read their answer (the host may swap it)
    /// </summary>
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
        return IntPtr.Zero;
    }

    public static void ShowWindowBorders(IntPtr hWnd, bool bShow)
    {
        Debug.Log("UT_WinDLL.ShowWindowBorders: would " + (bShow ? "show" : "hide") + " the window borders");
    }

    /// <summary>
    /// Cursor position in screen pixels (top-left origin), from the engine's mouse position
    /// </summary>
    public static System.Drawing.Point GetCursorPosition()
    {
        Vector3 kMouse = Input.mousePosition;
        return new System.Drawing.Point((int)kMouse.x, Screen.height - (int)kMouse.y);
    }

    public static void MoveWindos(IntPtr hWnd, int iX, int iY)
    {
        Debug.Log("UT_WinDLL.MoveWindos: would move the window to " + iX + "," + iY);
    }

    public static void SetAutoStartup(bool bEnable)
    {
        Debug.Log("UT_WinDLL.SetAutoStartup: would " + (bEnable ? "add the launcher to" : "remove the launcher from") + " the Run key of the registry");
    }

    /// <summary>
    /// Give the file the Hidden attribute
    /// </summary>
    public static void HideFile(string strPath)
    {
        if (!File.Exists(strPath))
        {
            return;
        }
        File.SetAttributes(strPath, File.GetAttributes(strPath) | FileAttributes.Hidden);
    }

    /// <summary>
    /// Free space in GB of the disk that holds the current directory (this machine has no volume letters)
    /// </summary>
    public static float GetHardDiskFreeSpace(string strVolumn)
    {
        string strDir = Path.GetFullPath(Directory.GetCurrentDirectory());
        DriveInfo kBest = null;
        try
        {
            // the mount with the longest root that holds the directory
            foreach (DriveInfo kDrive in DriveInfo.GetDrives())
            {
                string strRoot = kDrive.RootDirectory.FullName;
                if (!strDir.StartsWith(strRoot, StringComparison.Ordinal))
                {
                    continue;
                }
                if (kBest == null || strRoot.Length > kBest.RootDirectory.FullName.Length)
                {
                    kBest = kDrive;
                }
            }
            if (kBest == null)
            {
                kBest = new DriveInfo(Path.GetPathRoot(strDir));
            }
            return (float)(kBest.AvailableFreeSpace / (1024.0 * 1024.0 * 1024.0));
        }
        catch (Exception e)
        {
            Debug.LogError("UT_WinDLL.GetHardDiskFreeSpace: " + e.Message);
            return 0f;
        }
    }

    /// <summary>
    /// Folder dialog: the next line the user types (trimmed), "" when none
    /// </summary>
    public static string GetDir()
    {
        Debug.Log("UT_WinDLL.GetDir: folder dialog, type a folder (empty line: cancel)");
        string strLine = ReadLine != null ? ReadLine() : null;
        return strLine == null ? "" : strLine.Trim();
    }

    /// <summary>
    /// File dialog: the next line the user types becomes ofn.file; false when empty (cancelled)
    /// </summary>
    public static bool GetOpenFileName1(OpenFileName ofn)
    {
        Debug.Log("UT_WinDLL.GetOpenFileName1: file dialog \"" + ofn.title + "\", type a file (empty line: cancel)");
        string strLine = ReadLine != null ? ReadLine() : null;
        strLine = strLine == null ? "" : strLine.Trim();
        if (strLine.Length <= 0)
        {
            return false;
        }
        ofn.file = strLine;
        return true;
    }
}
