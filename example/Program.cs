using System;

/// <summary>
/// The start: builds the example world, then reads commands from standard input, one a line, until
/// it ends, and prints what each command shows (see the README).
/// </summary>
public static class Program
{
    public static void Main()
    {
        ExampleGame game = new ExampleGame();
        game.Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(game.Run(line));
        }
    }
}
