using System;

/// <summary>
/// dotnet run --project example -- [SceneName]: starts the game in that scene (InitializationScene by default)
/// and runs the commands typed on standard input, one a line.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        ExampleGame.Start(args.Length > 0 ? args[0] : "InitializationScene");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Commands.Run(line);
        }
    }
}
