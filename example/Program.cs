using System;

/// <summary>
/// Starts the game on the engine stand-in and reads the player's commands from standard input.
/// </summary>
public static class Program
{
    public static int Main()
    {
        Scene.Load();
        Host host = new Host();
        string line;
        while ((line = Console.ReadLine()) != null && host.Execute(line)) { }
        host.Finish();
        return 0;
    }
}
