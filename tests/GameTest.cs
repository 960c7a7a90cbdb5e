using System;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example world from scratch, with its own save file, by the example's typed commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string saveFile = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".txt");
    protected ExampleGame game = new ExampleGame();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", saveFile);
        game.Build();
    }

    /// <summary>Runs the commands and returns what they printed, ending with a <c>show</c>.</summary>
    protected string Play(params string[] commands)
    {
        StringBuilder output = new StringBuilder();
        foreach (string command in commands)
            output.Append(game.Run(command));
        output.Append(game.Run("show"));
        return output.ToString();
    }

    public void Dispose()
    {
        File.Delete(saveFile);
    }
}
