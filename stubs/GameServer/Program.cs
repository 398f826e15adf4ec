// Stand-in game server's program: GameServer <port> <data folder> [part size in bytes]
// Starts the GameServer on http://127.0.0.1:<port>/ and serves until Ctrl+C (or the process is killed).
using System;
using System.Threading;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: GameServer <port> <data folder> [part size in bytes]");
            return 2;
        }

        int iPort;
        long lPartSize = 0;
        if (!int.TryParse(args[0], out iPort) || (args.Length > 2 && !long.TryParse(args[2], out lPartSize)))
        {
            Console.Error.WriteLine("usage: GameServer <port> <data folder> [part size in bytes]");
            return 2;
        }

        GameServer kServer = new GameServer(iPort, args[1], lPartSize);
        kServer.Start();
        Console.WriteLine("GameServer on " + kServer.BaseUrl + " serving " + kServer.DataDir + (lPartSize > 0 ? ", part size " + lPartSize : ""));
        foreach (GameServer.Build kBuild in kServer.Builds)
        {
            Console.WriteLine("  build " + kBuild.m_kVersion + ": " + kBuild.m_kZip.Length + " bytes, sha1 " + kBuild.m_kSHA1 +
                (kBuild.m_kPartList.Count > 0 ? ", " + kBuild.m_kPartList.Count + " parts" : ""));
        }

        // serve until Ctrl+C; works in the background (`&`) too, where stdin may be closed
        ManualResetEvent kQuit = new ManualResetEvent(false);
        Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            kQuit.Set();
        };
        kQuit.WaitOne();

        kServer.Stop();
        Console.WriteLine("GameServer stopped");
        return 0;
    }
}
