/*
 * Runs the startup scenes through the Game harness with scripted waits and clicks, and checks
 * which scene is loaded after each step.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void Intro_ends_in_the_main_menu_a_click_after_six_seconds_skips_it_and_splash_starts_level1()
    {
        using (Game game = new Game())
        {
            // The movie runs 8 s from 0.1 s; a click before 6 s does nothing, one after it ends the movie.
            game.Run("wait 5.5", "click Movie", "wait 0.5");
            Assert.Equal("Intro", Application.loadedLevelName);
            game.Run("click Movie", "wait 0.2");
            Assert.Equal("MainMenu", Application.loadedLevelName);

            // Without any click, the intro is still loaded at 8 s and switches to the main menu by
            // 8.3 s.
            game.Restart();
            game.Run("wait 8");
            Assert.Equal("Intro", Application.loadedLevelName);
            game.Run("wait 0.3");
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }
        // Splash switches to InGame between 1.4 and 1.6 s and sets the level name to Level1.
        using (Game game = new Game("Splash"))
        {
            game.Run("wait 1.4");
            Assert.Equal("Splash", Application.loadedLevelName);
            game.Run("wait 0.2");
            Assert.Equal("InGame", Application.loadedLevelName);
            Assert.Equal("Level1", PlayerPrefHelper.LevelName);
        }
    }
}
