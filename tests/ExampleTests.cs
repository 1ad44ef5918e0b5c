/*
 * Each test starts the built example as a separate dotnet process, pipes its whole input at once
 * and splits standard output into status lines, one per run command, so an index into the result
 * counts the run commands before it. Expected values are the example's own two-decimal output.
 */
using System.Diagnostics;
using Xunit;

// Each test types its lines into the built example, as a user does, and reads back its status lines.
public class ExampleTests
{
    /// <summary>
    /// One frame lets Start run, then button 1 goes down with the cursor at pixel (320, 300), above
    /// the screen centre in the stub's camera, and a second frame acts on it.
    /// </summary>
    const string Place = "run 1; mouse 320 300; press 1; run 1";

    static string[] Run(string typed)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
            { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        using var example = Process.Start(start)!;
        // Standard error, where Debug.Log writes, is drained in the background so a full pipe
        // cannot stall the child.
        _ = example.StandardError.ReadToEndAsync();
        example.StandardInput.WriteLine(typed.Replace("; ", "\n"));
        // Closing input makes the example's ReadLine return null, which ends its loop and the
        // process, so ReadToEnd returns.
        example.StandardInput.Close();
        return example.StandardOutput.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries);
    }

    [Fact]
    public void RightClickPlacesPendulumOnGlobeUnderCursor() =>
        Assert.Contains("pendulum (0.00, 0.22, -0.45) string (0.00, -0.97, 0.23)", Run(Place)[1]);

    [Fact]
    public void PendulumIsPlacedOncePerPressOnlyOnGlobeAndReplaced()
    {
        var lines = Run("run 1; mouse 10 10; press 1; run 1; release 1; mouse 320 300; run 1; press 2; run 1; run 50; release 2; run 1; press 1; run 1");
        Assert.Contains("pendulum none", lines[1]);
        Assert.Contains("pendulum (0.00, 0.22, -0.45)", lines[3]);
        Assert.Contains("pendulum (-0.04, 0.22, -0.45)", lines[4]);
        Assert.Contains("pendulum (0.00, 0.22, -0.45)", lines[6]);
    }

    [Fact]
    public void GlobeTurnsCarryingPendulumAndStringSwings() =>
        Assert.StartsWith("globe (0.00, 5.20, 0.00) pendulum (-0.04, 0.22, -0.45) string (0.07, 0.08, 0.99)", Run(Place + "; run 50")[2]);

    [Theory]
    [InlineData(400, 300, "(-0.02, 0.15, 0.99)")] // north
    [InlineData(321, 242, "(0.24, 0.72, 0.65)")] // near the equator: none
    [InlineData(400, 180, "(0.35, 0.66, 0.66)")] // south
    public void StringPlaneTurnsAtTheLatitudesRate(int x, int y, string direction) =>
        Assert.Contains($"string {direction}", Run($"run 1; mouse {x} {y}; press 1; run 1; run 200")[2]);

    [Fact]
    public void TraceGrowsAsFramesRun()
    {
        var traced = Run(Place + "; run 200; run 200").Select(line => int.Parse(line.Split(' ')[^1])).ToArray();
        Assert.True(0 < traced[2] && traced[2] < traced[3]);
    }

    [Fact]
    public void MFollowsPendulumAndRestoresView()
    {
        var lines = Run(Place + "; key M; run 1; key M; run 1");
        Assert.Contains("camera (0.00, 0.36, -0.72) on pendulum(Clone)", lines[2]);
        Assert.Contains("camera (0.00, 0.00, -2.00) on nothing", lines[3]);
    }

    [Fact]
    public void MWithoutPendulumDoesNothingAndNewPendulumIsFollowed()
    {
        var lines = Run("key M; " + Place + "; key M; run 1; release 1; run 1; mouse 380 200; press 2; run 1");
        Assert.Contains("camera (0.00, 0.00, -2.00) on nothing", lines[0]);
        Assert.Contains("camera (0.00, 0.00, -2.00) on nothing", lines[1]);
        Assert.Contains("pendulum (0.04, 0.20, -0.46) string (-0.09, -0.95, 0.28) camera (0.07, 0.32, -0.73) on pendulum(Clone)", lines[4]);
    }

    [Fact]
    public void LeftDragTurnsGlobe()
    {
        // With the left button held, a 10-pixel move right turns the globe about y only, then a
        // 10-pixel move up tilts it about the other axes as well.
        var lines = Run("mouse 320 240; run 1; press 0; mouse 330 240; run 1; mouse 330 250; run 1");
        Assert.StartsWith("globe (0.00, 350.20, 0.00)", lines[1]);
        Assert.StartsWith("globe (9.86, 350.15, 358.30)", lines[2]);
    }
}
