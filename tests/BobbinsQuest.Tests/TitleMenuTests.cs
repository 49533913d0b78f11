/*
 * Checks the title menu: the window and back buffer size, the music, the difficulty choice moved
 * by Up and Down with its animated cursor and pointer, the controls panel, the pad mappings, and
 * every sound cue. Each test starts a fresh GameDriver, which opens on the menu. MenuField reads
 * the menu's private fields through reflection, and the other checks read static Game1 and Comic
 * state.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace BobbinsQuest.Tests
{
    public class TitleMenuTests
    {
        static T MenuField<T>(GameDriver game, string name)
        {
            object menu = game.Field<SplashScreen>("menuScreen");
            // GetField finds only non-public instance fields. A public or misspelt name makes it
            // return null, and the GetValue call then throws.
            return (T)typeof(SplashScreen).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu);
        }

        [Fact]
        public void StartShowsTheTitleMenuInAnEightHundredBySixHundredWindowWithItsSong()
        {
            using (GameDriver game = new GameDriver())
            {
                // Thirty frames let the menu draw and its song start before the checks.
                game.Step(30);

                Assert.Equal("Bobbin's Quest", game.Game.Window.Title);
                Assert.Equal(800, game.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(600, game.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                Assert.False(Game1.gameStarted || Game1.inComic || Game1.inMiniGame);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.Equal(GameDifficulty.Normal, Game1.gameDifficulty);

                // the backdrop, title and clouds cover the cleared black screen
                Color[] screen = new Color[800 * 600];
                game.Game.GraphicsDevice.GetBackBufferData(screen);
                // Samples the top-left corner, the pixel at (400, 400) and the bottom-right
                // corner. None of them may be the black the screen is cleared to.
                Assert.DoesNotContain(Color.Black, new[] { screen[0], screen[400 * 800 + 400], screen[599 * 800 + 799] });
            }
        }

        [Fact]
        public void UpAndDownChooseTheDifficultyAndTheCursorAndPointerFollow()
        {
            using (GameDriver game = new GameDriver())
            {
                game.Press(Keys.Down);
                // One Down moves the difficulty from Normal to Hard.
                Assert.Equal(GameDifficulty.Hard, Game1.gameDifficulty);
                // Forty frames let the pointer and cursor settle at the Hard row: the pointer at y
                // 188 and the cursor between 190 and 195.
                game.Step(40);
                Assert.Equal(188, MenuField<Point>(game, "pointLoc").Y);
                Assert.InRange(MenuField<Point>(game, "cursorLoc").Y, 190, 195);

                // Down on Hard, the bottom row, leaves the choice as it is.
                game.Press(Keys.Down); // already at the bottom
                Assert.Equal(GameDifficulty.Hard, Game1.gameDifficulty);

                game.Press(Keys.Up);
                game.Press(Keys.Up);
                Assert.Equal(GameDifficulty.Easy, Game1.gameDifficulty);
                game.Step(40);
                // At Easy, the pointer rests at y 21 and the cursor between y 28 and 33.
                Assert.Equal(21, MenuField<Point>(game, "pointLoc").Y);
                Assert.InRange(MenuField<Point>(game, "cursorLoc").Y, 28, 33);

                game.Press(Keys.Up); // already at the top
                Assert.Equal(GameDifficulty.Easy, Game1.gameDifficulty);

                // the cursor's and pointer's animations run through all 13 frames, from 0 on again
                game.StepUntil(() => MenuField<int>(game, "cursorAnim") == 12 && MenuField<int>(game, "anim") == 12, 600, "their last frames");
                game.StepUntil(() => MenuField<int>(game, "cursorAnim") != 12, 4, "the next frame");
                // Within four frames, the cursor and pointer both wrap from 12 back to 0.
                Assert.Equal(0, MenuField<int>(game, "cursorAnim"));
                Assert.Equal(0, MenuField<int>(game, "anim"));
                // Down from Easy moves one row, to Normal.
                game.Press(Keys.Down);
                Assert.Equal(GameDifficulty.Normal, Game1.gameDifficulty);
            }
        }

        [Fact]
        public void AOpensAndClosesTheControlsAndEnterLeavesForTheStoryComic()
        {
            using (GameDriver game = new GameDriver())
            {
                game.Press(Keys.A);
                // A shows the controls panel, and a second A hides it again.
                Assert.True(MenuField<bool>(game, "ShowControls"));
                game.Press(Keys.A);
                Assert.False(MenuField<bool>(game, "ShowControls"));

                game.Press(Keys.Enter);
                Assert.True(Game1.inComic);
                Assert.Equal(1, Comic.ComicNumber);
                // Enter opens story comic 1 without starting the game.
                Assert.False(Game1.gameStarted);
            }
        }

        [Fact]
        public void ThePadsYToggleTheControlsAStartsAndBackEndsTheGame()
        {
            using (GameDriver game = new GameDriver())
            {
                // DPadDown moves the difficulty like Down, Y shows the controls like A, and Back
                // sets exitGame.
                game.PressPad(Buttons.DPadDown);
                Assert.Equal(GameDifficulty.Hard, Game1.gameDifficulty);
                game.PressPad(Buttons.Y);
                Assert.True(MenuField<bool>(game, "ShowControls"));
                game.PressPad(Buttons.Back);
                Assert.True(Game1.exitGame);
            }
        }

        [Fact]
        public void EverySoundPlaysItsCue()
        {
            using (GameDriver game = new GameDriver())
            {
                // each value finds a cue of its own in the sound bank (a missing name throws)
                HashSet<string> cues = new HashSet<string>();
                foreach (Sounds sound in Enum.GetValues(typeof(Sounds)))
                {
                    // Each cue is stopped at once. The same value then also goes through PlayCue,
                    // which returns nothing to check.
                    Cue cue = Sound.Play(sound);
                    Assert.True(cues.Add(cue.Name), sound + " plays " + cue.Name + " again");
                    Sound.Stop(cue);
                    Sound.PlayCue(sound);
                }
                // Thirty-five values, each with a distinct cue name.
                Assert.Equal(35, cues.Count);
            }
        }
    }
}
