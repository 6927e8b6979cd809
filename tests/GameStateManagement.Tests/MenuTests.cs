/*
 * Walks the menus by key presses through the shared harness, which resets to the main menu over
 * the background, in trial mode, before each test. Each test checks which screen ends up on top,
 * and how global settings, the music and the media player change. Settle is called before reading
 * the top wherever a screen has to finish leaving.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace GameStateManagement.Tests
{
    [Collection("Game")]
    public class MenuTests
    {
        readonly GameHarness game;

        public MenuTests(GameHarness harness)
        {
            game = harness;
            game.Reset();
        }

        [Fact]
        public void StartShowsTheMainMenuOverTheBackgroundWithMusicOne()
        {
            GameScreen[] screens = game.Manager.GetScreens();
            Assert.IsType<BackgroundMapScreen>(screens[0]);
            Assert.IsType<MainMenuScreen>(screens[1]);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.Equal("Winter Behind", GG.Audio.Music.Name);
            Assert.True(GG.TrialMode.IsTrial);
        }

        [Fact]
        public void MainMenuWrapsUpToExitAndDownToTheNextEntry()
        {
            // Up from the first entry wraps to Exit, whose first effect in trial is the sign-in
            // screen.
            game.Press(Keys.Up, Keys.Enter);
            Assert.IsType<ProfileSignInScreen>(game.Top);

            game.Reset();
            game.Press(Keys.Down, Keys.Enter);
            // The second entry opens two-player setup and sets the game type when selected.
            Assert.IsType<Player2MenuScreen>(game.Top);
            Assert.Equal(GG.GameType.TwoPlayer, GG.currentGameType);
        }

        [Fact]
        public void OptionsChangeTheirValuesAndMusicLevelAppliesAtOnce()
        {
            game.Press(Keys.Down, Keys.Down, Keys.Enter);
            Assert.IsType<OptionsMenuScreen>(game.Top);

            // The first options entry is the sound level, and one Left takes it to 0.5.
            game.Press(Keys.Left);
            Assert.Equal(0.5f, GG.GameConfig.Data.currentSoundLevel, 3);
            game.Press(Keys.Down, Keys.Right);
            Assert.Equal(0.8f, GG.GameConfig.Data.currentMusicLevel, 3);
            // The music level reaches MediaPlayer.Volume at once, not when the menu is left.
            Assert.Equal(0.8f, MediaPlayer.Volume, 3);
            // One Right on lives gives 4, up from the default 3, and Enter on the collision entry
            // switches collision off.
            game.Press(Keys.Down, Keys.Right, Keys.Down, Keys.Enter);
            Assert.Equal(4, GG.GameConfig.Data.NumLives);
            Assert.False(GG.GameConfig.Data.Collision);

            game.Press(Keys.Escape);
            game.Settle();
            Assert.IsType<MainMenuScreen>(game.Top);
        }

        [Fact]
        public void OptionLevelsClampOnLeftAndRightAndWrapOnSelect()
        {
            game.Press(Keys.Down, Keys.Down, Keys.Enter);
            // Sound stops at 1 rather than going past it.
            for (int i = 0; i < 6; i++) game.Press(Keys.Right);
            Assert.Equal(1f, GG.GameConfig.Data.currentSoundLevel, 3);
            game.Press(Keys.Down, Keys.Down);
            // Ten Lefts stop lives at 1; nine Enters then cycle the values round and back to 1.
            for (int i = 0; i < 10; i++) game.Press(Keys.Left);
            Assert.Equal(1, GG.GameConfig.Data.NumLives);
            for (int i = 0; i < 9; i++) game.Press(Keys.Enter);
            Assert.Equal(1, GG.GameConfig.Data.NumLives);
        }

        [Fact]
        public void HelpPagesThenReturnsAndCreditsReturnOnBack()
        {
            // Three Ups wrap round to Help; the first Enter turns a page and the second leaves.
            game.Press(Keys.Up, Keys.Up, Keys.Up, Keys.Enter);
            Assert.IsType<HelpScreen>(game.Top);
            game.Press(Keys.Enter);
            Assert.IsType<HelpScreen>(game.Top);
            game.Press(Keys.Enter);
            game.Settle();
            Assert.IsType<MainMenuScreen>(game.Top);

            // Credits is the entry just below Help.
            game.Press(Keys.Down, Keys.Enter);
            Assert.IsType<CreditsScreen>(game.Top);
            game.Press(Keys.Escape);
            game.Settle();
            Assert.IsType<MainMenuScreen>(game.Top);
        }

        [Fact]
        public void TrialExitAsksToPurchaseThenOnlyOffersToExit()
        {
            game.Press(Keys.Up, Keys.Enter);
            game.Settle();
            MessageBoxScreen purchase = Assert.IsType<MessageBoxScreen>(game.Top);
            Assert.True(GG.haveShownGuide);
            bool exited = false;
            // Enter accepts the purchase box, so its Cancelled event must not be raised.
            purchase.Cancelled += (o, e) => exited = true;
            game.Press(Keys.Enter);
            game.Settle();
            Assert.False(exited);
            Assert.True(GG.haveShownMarketplace);
            Assert.IsType<MainMenuScreen>(game.Top);

            // The cursor is still on Exit, and this time the message box comes up with no sign-in.
            game.Press(Keys.Enter);
            Assert.IsType<MessageBoxScreen>(game.Top);
            Assert.DoesNotContain(game.Manager.GetScreens(), s => s is ProfileSignInScreen);
        }

        [Fact]
        public void FullVersionExitAsksOnlyForConfirmation()
        {
            Guide.IsTrialMode = false;
            // One update lets the game pick up the changed trial flag.
            game.Step();
            Assert.False(GG.TrialMode.IsTrial);
            game.Press(Keys.Escape);
            Assert.IsType<MessageBoxScreen>(game.Top);
            Assert.DoesNotContain(game.Manager.GetScreens(), s => s is ProfileSignInScreen);
        }

        [Fact]
        public void OnePlayerSetupPreviewsTheLevelAndRefusesTrialLevels()
        {
            game.Press(Keys.Enter);
            Assert.IsType<Player1MenuScreen>(game.Top);
            // The setup screen turns on the map preview behind it, and Escape turns it off.
            Assert.True(GG.MapBackground);
            // Two Rights on the level entry move from L1 to L3, and the Step draws that level's
            // preview.
            game.Press(Keys.Down, Keys.Right, Keys.Right);
            Assert.Equal(GG.GameLevel.L3, GG.currentGameLevel);
            game.Step();

            GG.currentGameLevel = GG.GameLevel.L10;
            // L10 is refused in trial, so Enter keeps the setup screen up.
            game.Press(Keys.Up, Keys.Enter);
            game.Settle();
            Assert.IsType<Player1MenuScreen>(game.Top);

            game.Press(Keys.Escape);
            Assert.False(GG.MapBackground);
        }

        [Fact]
        public void TwoPlayerSetupStopsAtTheLastLevelOfTheMode()
        {
            game.Press(Keys.Down, Keys.Enter);
            game.Press(Keys.Down, Keys.Down, Keys.Enter);
            Assert.Equal(GG.GameQuadro.Deadmatch, GG.currentGameQuadro);
            game.Press(Keys.Up);
            // Rights stop at L9, the last deathmatch level, and Enter then wraps the level to L1.
            for (int i = 0; i < 12; i++) game.Press(Keys.Right);
            Assert.Equal(GG.GameLevel.L9, GG.currentGameLevel);
            game.Press(Keys.Enter);
            Assert.Equal(GG.GameLevel.L1, GG.currentGameLevel);

            // Switching the mode once more lets the level climb to L31 and no further.
            game.Press(Keys.Down, Keys.Enter, Keys.Up);
            for (int i = 0; i < 40; i++) game.Press(Keys.Right);
            Assert.Equal(GG.GameLevel.L31, GG.currentGameLevel);
        }

        [Fact]
        public void EveryLevelTheSetupMenusReachHasAMap()
        {
            BackgroundMapScreen background = game.Manager.GetScreens().OfType<BackgroundMapScreen>().Single();
            // Steps one frame at each level of mode 0 (31 levels) and mode 1 (9), matching the
            // limits the setup tests reach; the test passes only if every frame runs.
            for (int quadro = 0; quadro < 2; quadro++)
            {
                GG.currentGameQuadro = (GG.GameQuadro)quadro;
                for (int level = 0; level < (quadro == 0 ? 31 : 9); level++)
                {
                    GG.currentGameLevel = (GG.GameLevel)level;
                    game.Step();
                }
            }
        }
    }
}
