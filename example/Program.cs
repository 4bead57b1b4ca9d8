// The host example: `dotnet run --project example -- [--data DIR] [SceneName]`, then commands on standard input.
using System;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "zombie-game");
        string scene = "WelcomeScene";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data") data = args[++i];
            else scene = args[i];
        }
        Host.Start(data, scene);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try { Host.Execute(line); }
            catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
        }
    }
}
