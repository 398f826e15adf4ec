// Stand-in game server's program: GameServer <port> <data folder> [part size in bytes]
// Serves on http://127.0.0.1:<port>/ until Ctrl+C (or kill).
using System;
using System.Threading;

public static class Program
{
    public static void Main(string[] args)
    {
        GameServer kServer = new GameServer(int.Parse(args[0]), args[1], args.Length > 2 ? long.Parse(args[2]) : 0);
        kServer.Start();
        Console.WriteLine("GameServer on " + kServer.BaseUrl + " serving " + args[1]);
        Thread.Sleep(Timeout.Infinite);
    }
}
