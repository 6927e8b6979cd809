/*
 * Drives a two-player deathmatch through the real screens. Each test starts from the harness's
 * reset main menu in trial mode and walks the setup menus with key presses. It then reads the
 * running GameplayDuel's private fields by reflection: ships, lives, map, shots and power-up.
 * Frames are stepped by hand, with one input hand-off per frame. Capped loops wait for an event,
 * and the assert after each loop checks that the event happened.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GameStateManagement.Tests
{
    [Collection("Game")]
    public class DuelTests
    {
        const double Frame = 1 / 60.0;
        readonly GameHarness game;

        public DuelTests(GameHarness harness)
        {
            game = harness;
            // Each test starts from the main menu with default options, so settings changed by an
            // earlier test do not carry over.
            game.Reset();
        }

        /// <summary>
        /// The one duel screen on the stack, or null once it has been removed; SingleOrDefault
        /// throws if two are present.
        /// </summary>
        GameplayDuel Duel { get { return game.Manager.GetScreens().OfType<GameplayDuel>().SingleOrDefault(); } }

        T Field<T>(string name)
        {
            return GameHarness.Field<T>(Duel, name);
        }

        Ship Ship(int player) { return Field<Ship[]>("Pl")[player]; }

        int Lives(int player) { return Field<int[]>("Lives")[player]; }

        /// <summary>Two Players, Mode Deadmatch, Play, both players join, Start Game.</summary>
        void StartDuel()
        {
            game.Press(Keys.Down, Keys.Enter, Keys.Down, Keys.Down, Keys.Enter, Keys.Up, Keys.Up, Keys.Enter, Keys.Enter, Keys.NumPad5);
            game.Settle();
            Assert.IsType<StartMenuScreen>(game.Top);
            // the ships blink in at their start cells for a second before they fall
            game.Press(Keys.Enter);
            Assert.True(Ship(0).Starting);
        }

        /// <summary>A power-up of the type at the nose of the ship, taken in the next frame.</summary>
        void GivePowerUp(Ship ship, GG.PowerUpType type)
        {
            PowerUp pu = Field<PowerUp>("PU");
            pu.Spawn();
            // Putting the power-up's cell under the ship's nose vertex and holding one frame with
            // no keys makes this ship the taker.
            Field<MappaBox>("Mappa").Cell.WorldToRect(ship.NewVert[0].X, ship.NewVert[0].Y, ref pu.MapPowerUpCoord);
            pu.PUType = type;
            game.Hold(Frame, true);
        }

        [Fact]
        public void DuelStartsWithBothShipsAtTheirStartCellsAndMusicThree()
        {
            game.Press(Keys.Down, Keys.Enter, Keys.Down, Keys.Down, Keys.Enter, Keys.Up, Keys.Up, Keys.Enter, Keys.Enter, Keys.NumPad5);
            game.Settle();
            Assert.IsType<StartMenuScreen>(game.Top);
            MappaBox map = Field<MappaBox>("Mappa");
            Vector2 start = Vector2.Zero;
            // Player one starts at the centre of map start cell 3 and player two at cell 4.
            map.Cell.RectToWorldC(map.StartPosition[3], ref start);
            Assert.Equal(start, Ship(0).StartPos);
            map.Cell.RectToWorldC(map.StartPosition[4], ref start);
            Assert.Equal(start, Ship(1).StartPos);
            Assert.Equal(3, Lives(0));
            Assert.Equal(3, Lives(1));
            Assert.Equal("The Raped Angel", GG.Audio.Music.Name);
        }

        [Fact]
        public void AShotKillsTheOtherShipWhichComesBackAtItsStartAndItsLastLifeEndsTheDuel()
        {
            // Set before the duel starts, so each ship gets a single life.
            GG.GameConfig.Data.NumLives = 1;
            StartDuel();
            Ship one = Ship(0), two = Ship(1);
            // both hover where they start, and one turns to face two
            GivePowerUp(two, GG.PowerUpType.NoGrav);
            GivePowerUp(one, GG.PowerUpType.NoGrav);
            for (int i = 0; i < 15; i++) game.Hold(Frame, false, Keys.Right);
            Assert.Equal(MathHelper.PiOver2, one.BC.Orientation, 3);
            // Waits until neither ship is still starting, for 60 frames at most.
            for (int i = 0; i < 60 && (one.Starting || two.Starting); i++) game.Hold(Frame, false);

            Bullets bullets = Field<Bullets>("BB");
            // One frame with Down held fires one shot.
            game.Hold(Frame, false, Keys.Down);
            Assert.Equal(1, bullets.OnBullet);
            for (int i = 0; i < 400 && !two.Dying; i++) game.Hold(Frame, false);
            Assert.True(two.Dying, "the shot missed");
            // The shot that hit is gone, and the dying ship holds no power-up.
            Assert.Equal(0, bullets.OnBullet);
            Assert.False(two.HavePU);

            for (int i = 0; i < 8 && Lives(1) == 1; i++) game.Hold(0.5, false);
            Assert.Equal(0, Lives(1));
            // With its last life gone, ship two is back at its start position, and the shooter
            // keeps its own life.
            Assert.Equal(two.StartPos, two.NewOffSet);
            Assert.Equal(1, Lives(0));

            for (int i = 0; i < 8 && !(game.Top is DuelEndGame); i++) game.Hold(0.5, false);
            game.Settle();
            Assert.IsType<DuelEndGame>(game.Top);
            Assert.Equal(GG.Player.P1, GG.PLWinner);

            game.Press(Keys.Enter);
            game.Settle();
            Assert.IsType<StartMenuScreen>(game.Top);
            // Enter on the end screen returns to the start menu of the same duel, which stays on
            // the stack.
            Assert.NotNull(Duel);
        }

        [Fact]
        public void APowerUpGoesToItsTakerAndAHandicapToTheOtherShipForItsTime()
        {
            StartDuel();
            Ship one = Ship(0), two = Ship(1);
            GivePowerUp(one, GG.PowerUpType.SlowRate);
            Assert.False(Field<PowerUp>("PU").IsPowerUp);
            Assert.False(one.HavePU);
            Assert.True(two.HavePU);
            // SlowRate works as a handicap: the taker gets nothing, and the other ship's RateFire
            // doubles.
            Assert.Equal(2 * GG.DefaultRateFire, two.RateFire, 3);

            GivePowerUp(one, GG.PowerUpType.FastShot);
            Assert.True(one.HavePU);
            Assert.Equal(2 * GG.BSpeed, one.BSpeed);

            // Twenty-one seconds in 0.1-second frames outlast both power-ups, and both values
            // return to their defaults.
            for (int i = 0; i < 210; i++) game.Hold(0.1, false);
            Assert.False(one.HavePU);
            Assert.Equal(GG.BSpeed, one.BSpeed);
            Assert.False(two.HavePU);
            Assert.Equal(GG.DefaultRateFire, two.RateFire, 3);
        }

        [Fact]
        public void WithSmokeAndCollisionOffAShipFiringAsItFallsDiesOnTheFloor()
        {
            GG.GameConfig.Data.Smoke = false;
            GG.GameConfig.Data.Collision = false;
            StartDuel();
            Ship one = Ship(0);
            // Down is held every frame while the ship falls, for up to 600 frames, until it dies.
            for (int i = 0; i < 600 && !one.Dying; i++) game.Hold(Frame, false, Keys.Down);
            Assert.True(one.Dying);
            for (int i = 0; i < 10; i++) game.Hold(0.5, false);
            // The default three lives, less the one just lost.
            Assert.Equal(2, Lives(0));
        }

        [Fact]
        public void AOnePlayerDeathmatchLoads()
        {
            game.Press(Keys.Enter);
            // The mode is set directly while the one-player setup screen is up.
            GG.currentGameQuadro = GG.GameQuadro.Deadmatch;
            game.Press(Keys.Enter);
            game.Settle();
            Assert.IsType<StartMenuScreen>(game.Top);
            game.Press(Keys.Enter);
            // Sixty frames with Down held check that the one-player duel runs without leaving its
            // screen.
            for (int i = 0; i < 60; i++) game.Hold(Frame, true, Keys.Down);
            Assert.IsType<GameplayDuel>(game.Top);
        }

        [Fact]
        public void PauseResumesRestartsAndQuits()
        {
            StartDuel();
            game.Press(Keys.Escape);
            Assert.IsType<PauseMenuScreen>(game.Top);
            game.Press(Keys.Enter);
            game.Settle();
            Assert.IsType<GameplayDuel>(game.Top);

            GameplayDuel first = Duel;
            // The pause menu's second entry restarts the game with a new duel screen.
            game.Press(Keys.Escape, Keys.Down, Keys.Enter);
            game.Settle();
            Assert.NotSame(first, Duel);

            game.Press(Keys.Enter);
            game.Press(Keys.Escape, Keys.Up, Keys.Enter, Keys.Enter);
            game.Settle();
            Assert.IsType<MainMenuScreen>(game.Top);
            Assert.Null(Duel);
        }

        [Fact]
        public void TrialRefusesDeathmatchLevelsPastTheLimit()
        {
            game.Press(Keys.Down, Keys.Enter, Keys.Down, Keys.Down, Keys.Enter, Keys.Up);
            // In trial, the level at index DeadmatchLevelTrial is refused and the setup screen
            // stays up; the level just below it goes on to player input.
            GG.currentGameLevel = (GG.GameLevel)GG.DeadmatchLevelTrial;
            game.Press(Keys.Up, Keys.Enter);
            Assert.IsType<Player2MenuScreen>(game.Top);
            GG.currentGameLevel = (GG.GameLevel)(GG.DeadmatchLevelTrial - 1);
            game.Press(Keys.Enter);
            Assert.IsType<InputP1MenuScreen>(game.Top);
        }
    }
}
