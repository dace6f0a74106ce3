using System.Linq;
using UnityEngine;
using Xunit;

// One test a job, driven as a player drives the game.
public class JobTests
{
    [Fact]
    public void StartLoadsTheMenuAndTheMainMenuOpensEachMenu()
    {
        var game = new GameSession();
        Assert.Equal("MenuScene", Application.loadedLevelName);

        foreach (var menu in new[] { "options", "stats", "store", "play" })
        {
            game.TapOn(menu);
            Assert.False(game.Shows("play"));
            Assert.True(game.Shows("back") || game.Shows("Back"));
            if (game.Shows("back")) game.TapOn("back"); else game.TapOn("Back");
            Assert.True(game.Shows("play"));
        }
    }
}
