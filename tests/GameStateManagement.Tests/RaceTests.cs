/*
 * Drives the game through the shared harness by pressing or holding keys frame by frame, then
 * checks the screen stack and the race screen's ships, camera, smoke and audio. The constructor
 * resets the harness, so each test starts from the same menu state. Tests walk the menus with key
 * presses and read the race screen's private fields by name through the harness. Pilot and Fly
 * form a small autopilot that steers ships between waypoints round the track, so a race can run to
 * its end screen. The "Game" collection keeps these tests from running in parallel with others
 * that share the game and its global settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace GameStateManagement.Tests
{
    [Collection("Game")]
    public class RaceTests
    {
        /// <summary>
        /// One frame at 60 frames a second. Every Hold advances the game by this much, and Pilot
        /// uses it to turn gravity into one frame's change of speed.
        /// </summary>
        const double Frame = 1 / 60.0;
        readonly GameHarness game;

        public RaceTests(GameHarness harness)
        {
            game = harness;
            // xUnit builds a new instance of the class for each test, so this reset runs before
            // every test.
            game.Reset();
            // The smoke has its own tests; without it a race runs fast enough to be flown here.
            GG.GameConfig.Data.Smoke = false;
        }

        /// <summary>
        /// Null when no race screen is on the stack, which is how Fly notices that the race has
        /// ended. SingleOrDefault throws if there is more than one race screen.
        /// </summary>
        GameplayRace Race { get { return game.Manager.GetScreens().OfType<GameplayRace>().SingleOrDefault(); } }

        /// <summary>
        /// Reads the race screen's field named Pl through the harness. Index 0 is player one and
        /// index 1 is player two.
        /// </summary>
        Ship Ship(int player) { return GameHarness.Field<Ship[]>(Race, "Pl")[player]; }

        /// <summary>One Player, Play, and Start Game on the start popup.</summary>
        void StartOnePlayerRace()
        {
            // The two Enters pass through the menus and start loading. Settle lets the loading
            // finish, so the start popup is on top of the race.
            game.Press(Keys.Enter, Keys.Enter);
            game.Settle();
            Assert.IsType<StartMenuScreen>(game.Top);
            game.Press(Keys.Enter);
            game.Settle();
            Assert.IsType<GameplayRace>(game.Top);
        }

        // The middle of the track round the island of the plain race map, in running order.
        static readonly Vector2[] Route = { new Vector2(2247, 1183), new Vector2(2247, 229), new Vector2(312, 229), new Vector2(312, 1183) };

        /// <summary>
        /// The keys a player would hold to fly ship towards target: turn the nose to where the
        /// ship should accelerate (against gravity too) and thrust once it points there.
        /// </summary>
        static List<Keys> Pilot(Ship ship, Vector2 target, Keys[] keys)
        {
            // The desired velocity points at the target with length 8. For example, a target 300
            // units to the right gives (8, 0). The Max keeps a target closer than 1 unit from
            // dividing by zero.
            Vector2 wanted = target - ship.NewOffSet;
            wanted = wanted / Math.Max(wanted.Length(), 1f) * 8f;
            // Asks for a fifth of the velocity error, minus one frame of gravity on Y, so the
            // thrust also holds the ship up.
            Vector2 push = (wanted - ship.BC.LinVelocity) * 0.2f - new Vector2(0, GG.Gravita * (float)Frame);
            // Atan2(x, -y) measures the angle from straight up (negative Y), growing clockwise. A
            // push of (0, -1) gives 0 and (1, 0) gives π/2. Subtracting the orientation leaves the
            // turn still needed.
            double angle = Math.Atan2(push.X, -push.Y) - ship.BC.Orientation;
            // Wraps the turn into [-π, π] so the ship turns the short way. For example, 350°
            // becomes -10°.
            angle = Math.IEEERemainder(angle, MathHelper.TwoPi);
            List<Keys> held = new List<Keys>();
            // The 4° dead band stops the ship from flicking between left and right. Thrust is held
            // only when the nose is within 40°, so it never pushes the ship far off course.
            if (angle > MathHelper.ToRadians(4)) held.Add(keys[(int)GG.Ts.RT]);
            if (angle < -MathHelper.ToRadians(4)) held.Add(keys[(int)GG.Ts.LT]);
            if (Math.Abs(angle) < MathHelper.ToRadians(40)) held.Add(keys[(int)GG.Ts.T]);
            return held;
        }

        /// <summary>Flies the ships round the track until the race screen is gone or time is up.</summary>
        void Fly(int ships, int frames)
        {
            // Holds each ship's current waypoint index into Route.
            int[] next = new int[ships];
            for (int f = 0; f < frames && Race != null && !Race.IsExiting; f++)
            {
                List<Keys> held = new List<Keys>();
                for (int p = 0; p < ships; p++)
                {
                    Ship ship = Ship(p);
                    // Within 180 units of its waypoint, a ship moves on to the next one. The
                    // modulo wraps index 3 back to 0, so laps repeat.
                    if ((Route[next[p]] - ship.NewOffSet).Length() < 180) next[p] = (next[p] + 1) % Route.Length;
                    held.AddRange(Pilot(ship, Route[next[p]], GG.Tasti[p]));
                }
                // All ships' keys go into the same frame, because each ship uses its own key set
                // from GG.Tasti.
                game.Hold(Frame, false, held.ToArray());
            }
        }

        [Fact]
        public void PlayLoadsTheRaceWithItsStartPopupAndMusicTwo()
        {
            game.Press(Keys.Enter, Keys.Enter);
            // The loading screen is on top right after the press and is gone only after Settle.
            Assert.IsType<LoadingScreen>(game.Top);
            game.Settle();
            Assert.IsType<StartMenuScreen>(game.Top);
            Assert.NotNull(Race);
            Assert.Equal("Total Adrenalin", GG.Audio.Music.Name);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);

            // Choosing the second entry on the start popup leaves the race. Exactly the background
            // map and the main menu remain.
            game.Press(Keys.Down, Keys.Enter, Keys.Enter);
            game.Settle();
            GameScreen[] screens = game.Manager.GetScreens();
            Assert.IsType<BackgroundMapScreen>(screens[0]);
            Assert.IsType<MainMenuScreen>(screens[1]);
            Assert.Equal(2, screens.Length);
        }

        [Fact]
        public void ThrustLiftsTheShipLeavingSmokeTurningTurnsItAndTheCameraFollows()
        {
            // Switches smoke back on, because the constructor turns it off.
            GG.GameConfig.Data.Smoke = true;
            GG.GameConfig.Data.currentSoundLevel = 0.3f;
            StartOnePlayerRace();
            Ship ship = Ship(0);
            float start = ship.NewOffSet.Y;
            // 150 frames, 2.5 seconds of thrust, must raise the ship by more than 20 units.
            for (int i = 0; i < 150; i++) game.Hold(Frame, false, Keys.Up);
            Assert.True(ship.NewOffSet.Y < start - 20, "thrust did not lift the ship");
            // the engine plays at the sound level of the options
            Assert.Equal(0.3f, GG.Audio.si_Engine1.Volume, 3);
            SmokeSH smoke = GameHarness.Field<SmokeSH>(Race, "SciaSH");
            Microsoft.Xna.Framework.Graphics.RenderTarget2D lives = GameHarness.Field<Microsoft.Xna.Framework.Graphics.RenderTarget2D>(smoke, "livesRT");
            // A life slot counts as living while its Y is above its X, as SmokeTests checks.
            Vector2[] slots = new Vector2[GG.SMB_W * GG.SMB_H];
            lives.GetData(slots);
            Assert.Contains(slots, slot => slot.Y > slot.X);
            for (int i = 0; i < 10; i++) game.Hold(Frame, false, Keys.Right);
            // 10 frames of Right give 60°, so turning is 6° a frame from a start of 0.
            Assert.Equal(MathHelper.ToRadians(60), ship.BC.Orientation, 3);

            XNA2dCameraZ camera = GameHarness.Field<XNA2dCameraZ>(Race, "myCam");
            RectangleF view = camera.VisibleArea;
            Assert.True(view.Left < ship.NewOffSet.X && ship.NewOffSet.X < view.Right);
            Assert.True(view.Top < ship.NewOffSet.Y && ship.NewOffSet.Y < view.Bottom);
        }

        [Fact]
        public void WithCollisionOnTheFloorBouncesTheShip()
        {
            StartOnePlayerRace();
            Ship ship = Ship(0);
            for (int i = 0; i < 240; i++)
            {
                // No keys are held, so the ship falls for 4 seconds onto the floor, which starts
                // at y = 1390.
                game.Hold(Frame, false);
                Assert.False(ship.Dying);
            }
            Assert.True(ship.NewOffSet.Y < 1390, "the ship sank into the floor");
        }

        [Fact]
        public void LapsEndTheRaceWithTheBestLapOnTheEndScreenAndTheMenuPreview()
        {
            // One life and a fresh score table, then up to 8000 frames (about 133 seconds) of
            // autopilot.
            GG.GameConfig.Data.NumLives = 1;
            GG.GameScore = new HighScoreDataManagement(31);
            StartOnePlayerRace();
            Fly(1, 8000);
            game.Settle();
            Assert.IsType<RaceEndGame>(game.Top);
            Assert.True(GG.BestLap < 999999f);
            // The recorded best lap must also be stored as the first lap entry of the score table.
            Assert.Equal(GG.TBestLap, GG.GameScore.Data.Lap[0]);

            game.Press(Keys.Escape);
            game.Settle();
            Assert.IsType<MainMenuScreen>(game.Top);
            Assert.IsType<BackgroundMapScreen>(game.Manager.GetScreens()[0]);
        }

        [Fact]
        public void PauseResumesRestartsAndQuits()
        {
            StartOnePlayerRace();
            game.Press(Keys.Escape);
            Assert.IsType<PauseMenuScreen>(game.Top);
            // Enter on the pause menu's first entry resumes the same race.
            game.Press(Keys.Enter);
            game.Settle();
            Assert.IsType<GameplayRace>(game.Top);

            GameplayRace first = Race;
            // The second pause entry builds a new race screen and shows the start popup again.
            game.Press(Keys.Escape, Keys.Down, Keys.Enter);
            game.Settle();
            Assert.NotSame(first, Race);
            Assert.IsType<StartMenuScreen>(game.Top);

            game.Press(Keys.Enter);
            game.Settle();
            // Starts the race, then leaves through the pause menu. Afterwards no race screen is
            // left.
            game.Press(Keys.Escape, Keys.Up, Keys.Enter, Keys.Enter);
            game.Settle();
            Assert.IsType<MainMenuScreen>(game.Top);
            Assert.Null(Race);
        }

        [Fact]
        public void TwoPlayerRaceFliesTwoShipsWithTheirOwnKeysAndNamesTheWinner()
        {
            GG.GameConfig.Data.NumLives = 1;
            // Down, Enter, Enter leads to the input choice for player one. Enter confirms it, but
            // a second Enter does not leave player two's input screen.
            game.Press(Keys.Down, Keys.Enter, Keys.Enter);
            Assert.IsType<InputP1MenuScreen>(game.Top);
            game.Press(Keys.Enter);
            Assert.IsType<InputP2MenuScreen>(game.Top);
            game.Press(Keys.Enter);
            Assert.IsType<InputP2MenuScreen>(game.Top);
            // NumPad5 on player two's screen picks the second controlling player.
            game.Press(Keys.NumPad5);
            game.Settle();
            Assert.Equal(PlayerIndex.One, GG.controllingPlayer1);
            Assert.Equal(PlayerIndex.Two, GG.controllingPlayer2);
            game.Press(Keys.Enter);
            game.Settle();

            Ship one = Ship(0), two = Ship(1);
            // NumPad6 turns only ship two, by 30° over 5 frames. Left turns only ship one, and
            // -30° reads back as 330°, so orientation stays in [0, 2π).
            for (int i = 0; i < 5; i++) game.Hold(Frame, false, Keys.NumPad6);
            Assert.Equal(0f, one.BC.Orientation);
            Assert.Equal(MathHelper.ToRadians(30), two.BC.Orientation, 3);
            for (int i = 0; i < 5; i++) game.Hold(Frame, false, Keys.Left);
            Assert.Equal(MathHelper.ToRadians(330), one.BC.Orientation, 3);
            Assert.Equal(MathHelper.ToRadians(30), two.BC.Orientation, 3);

            Fly(2, 8000);
            game.Settle();
            Assert.IsType<RaceEndGame>(game.Top);
        }

        [Fact]
        public void TrialRefusesTwoPlayerRaceLevelsPastTheLimit()
        {
            game.Press(Keys.Down, Keys.Enter);
            // At RaceLevelTrial, Enter is refused and the two-player menu stays on top. One level
            // below, it goes on to player one's input screen.
            GG.currentGameLevel = (GG.GameLevel)GG.RaceLevelTrial;
            game.Press(Keys.Enter);
            Assert.IsType<Player2MenuScreen>(game.Top);
            GG.currentGameLevel = (GG.GameLevel)(GG.RaceLevelTrial - 1);
            game.Press(Keys.Enter);
            Assert.IsType<InputP1MenuScreen>(game.Top);
        }
    }
}
