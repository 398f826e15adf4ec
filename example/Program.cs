using System;
using UnityEngine;

/// <summary>
/// Unity播放器中宿主的部分：加载场景、启动、按帧率运行，直到 Application.Quit() 或输入结束
/// 无参数：启动器（MainAPP）；有参数：推包工具（PCPublisher）
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        HostInput.Begin(Console.In);

        Player.BeginScene();
        if (args.Length > 0)
        {
            LauncherScene.BuildPublisher();
        }
        else
        {
            LauncherScene.Build();
        }
        Player.StartScene();

        Player.Run(HostInput.BeforeFrame);
        return 0;
    }
}
