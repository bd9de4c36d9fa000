/*
 * Runs the host as its own process, prints one show after 30 frames and another after 600. The
 * first must still be loading on the first splash. The second must be the main menu, with the same
 * page for all four players and only hero 0.
 */
using System.Linq;
using Xunit;

/// <summary>The launch, from the splash screens to the main menu.</summary>
public class LaunchTests
{
    [Fact]
    public void LaunchShowsTheSplashesThenTheMainMenuToAllPlayers()
    {
        var shows = HostRunner.Shows(HostRunner.Run("frames 30\nshow\nframes 570\nshow\n"));

        Assert.Contains(shows[0], l => l.StartsWith("loading splash SplashTiltFive "));
        Assert.Contains("state -", shows[0]);

        var menu = shows[1];
        Assert.Contains("state Menu mode Survival logo on", menu);
        for (int p = 1; p <= 4; p++)
            Assert.Contains(menu, l => l.StartsWith($"P{p} menu Main sel Play \"Play\"") && l.Contains("\"Options\" \"Statistics\" \"Leaderboards\" \"Credits\" \"Exit\""));
        Assert.Contains("hero 0 alive 100/100 unarmed at 0.00,0.00 NonInteractive", menu);
        Assert.DoesNotContain(menu, l => l.StartsWith("hero 1"));
        Assert.Contains(menu, l => l.StartsWith("music music_menu "));
    }
}
