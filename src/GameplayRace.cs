/*
 * Runs the race screen: it loads one map, bakes the map's background into a render target, spawns
 * one or two ships at the map's start positions, and tracks each player's laps with a Gates
 * object. Update moves and collides the ships, feeds the optional smoke system, respawns any ship
 * whose Restart flag is set and counts down lives. When a life count reaches zero, Update copies
 * the best lap (and, with two players, the winner) into GG and, after a 2.5 second delay, replaces
 * this screen with the race end screen. HandleInput only sets steering and thrust flags on the
 * ships, and Update acts on them. LoadContent must run before Update or Draw, because it creates
 * the map, ships, camera and lap trackers those methods use.
 */
namespace GameStateManagement
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using System;
    /// <summary>
    /// This screen implements the race gameplay.
    /// </summary>
    internal class GameplayRace : GameScreen
    {
        #region Fields

        /// <summary>
        /// The content manager per load resource
        /// </summary>
        private ContentManager content;
        /// <summary>
        /// In game Font
        /// </summary>
        private SpriteFont gameFont,numFont;
        /// <summary>
        /// Sprites loaded in LoadContent; gate and bullet go to the map when it bakes the
        /// background, and ship and shipon go to each Ship.
        /// </summary>
        private Texture2D line,pieno,start,gate,ship,shipon,bullet;
        /// <summary>
        /// Filled by Mappa.DrawBGTex3 through a ref argument; Draw paints it at the world origin as
        /// the whole track background.
        /// </summary>
        private Texture2D currentTexture;
        private SpriteBatch spriteBatch;
        private Texture2D mHealthBar;
        /// <summary>
        /// Frames per second computed as 1/dt at the start of each Update.
        /// </summary>
        private int FPS;

        /// <summary>
        /// Smoke and explosion system, created only when the Smoke option is on and otherwise left
        /// null; Update and Draw call it under the same option test.
        /// </summary>
        private SmokeSH SciaSH;
        /// <summary>
        /// Remaining lives per player, index 0 for player one and 1 for player two; set from the
        /// NumLives option in LoadContent.
        /// </summary>
        private int[] Lives = new int[2];
        /// <summary>
        /// Ship per player; only index 0 is created in a one-player game.
        /// </summary>
        private Ship[] Pl = new Ship[2];
        /// <summary>
        /// Lap and gate tracker per player, built from the map's line list; only index 0 exists in
        /// a one-player game.
        /// </summary>
        private Gates[] Lap = new Gates[2];

        /// <summary>
        /// World-sized target that receives the baked track background; PreserveContents keeps its
        /// pixels after it stops being the active target.
        /// </summary>
        private RenderTarget2D backgroundRenderer;

        private Effect copyEffect;

        private Vector2 Scale = new Vector2(1f, 1f);
        private MappaBox Mappa;

        private XNA2dCameraZ myCam;
        /// <summary>
        /// Viewport read at load time; it sizes the camera, is passed to the smoke renderer and is
        /// put back on the device in UnloadContent.
        /// </summary>
        private Viewport vporto = new Viewport();

        private Color fade = new Color(0, 0, 0);
        /// <summary>
        /// Set in the constructor so the first Update pushes the start menu over the race exactly
        /// once.
        /// </summary>
        private bool Start;
        /// <summary>
        /// Set when player one runs out of lives in a two-player race, so the player-two check does
        /// not set the exit path a second time.
        /// </summary>
        private bool End;
        #endregion


        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public GameplayRace()
        {
            // Start is true so the opening menu appears on the first Update; End and Exit begin
            // false because no race result exists yet.
            Start = true;
            End = false;
            GG.FromMenu = false;
            // The screen fades in over 1.5 seconds and out over 0.5 seconds; Draw fades the back
            // buffer while a transition is in progress.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            // The sprite batch is shared with the screen manager, so this screen opens and closes
            // its own Begin/End pairs in Draw.
            spriteBatch = ScreenManager.SpriteBatch;

            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            copyEffect = content.Load<Effect>("Copy");
            gameFont = ScreenManager.Gamefont;
            numFont = ScreenManager.Numfont;
            line = content.Load<Texture2D>("line");
            pieno = content.Load<Texture2D>("pieno");
            start = content.Load<Texture2D>("start");
            gate = content.Load<Texture2D>("gate");
            ship = content.Load<Texture2D>("ship");
            shipon = content.Load<Texture2D>("shipon");
            bullet = content.Load<Texture2D>("bullet");
            mHealthBar = content.Load<Texture2D>("HealthBar");

            // The map must exist before its world size and cells can be read, and the viewport
            // must be stored before the camera is sized from it.
            Mappa = new MappaBox(GG.MapSize, GG.Lato);
            GG.WorldSizePixelT = Mappa.Cell.World(GG.MapSize);
            initviewport();
            myCam = new XNA2dCameraZ(vporto.Width, vporto.Height, GG.ViewLimit1, GG.WorldSizePixel.X, GG.WorldSizePixel.Y);
            myCam.Zoom = new Vector2(1f, 1f);

            // The map asset name joins the current level and the current quadro, and elabora
            // processes the map data for that quadro.
            Mappa.carica("mappa" + GG.currentGameLevel + GG.currentGameQuadro);
            Mappa.elabora(GG.currentGameQuadro);

            // Depth buffering is switched off for the whole device, since this screen draws only
            // 2D sprites.
            ScreenManager.GraphicsDevice.DepthStencilBuffer = null;
            ScreenManager.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;
            ScreenManager.GraphicsDevice.PresentationParameters.EnableAutoDepthStencil = false;

            // The render target is as large as the world in pixels, so the baked background lines
            // up one to one with world coordinates when drawn at the origin.
            backgroundRenderer = new RenderTarget2D(ScreenManager.GraphicsDevice, (int)GG.WorldSizePixel.X, (int)GG.WorldSizePixel.Y, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);
            Mappa.DrawBGTex3(ref spriteBatch, ScreenManager.GraphicsDevice, ref backgroundRenderer,ref currentTexture, ref gate, ref bullet, ref copyEffect);


            // Ships must exist here, because the camera subject and the Init calls below use Pl[0]
            // and Pl[1].
            initship();

            Vector2 wppos;
            // One player starts at StartPosition[0]. Two players use [1] and [2]. The restart code
            // in Update uses the same indices.
            if (GG.currentGameType == GG.GameType.OnePlayer)
            {
                // In a one-player game the camera gets the same ship twice, so it follows a single
                // subject.
                wppos = new Vector2(0f, 0f);
                myCam.Soggetto(ref Pl[0].NewOffSet, ref Pl[0].NewOffSet);
                Lap[0] = new Gates(ref Mappa.Lines, Mappa.NumLines, ref gate);
                Mappa.Cell.RectToWorldC(Mappa.StartPosition[0], ref wppos);
                Pl[0].Init(wppos);
            }
            else
            {
                wppos = new Vector2(0f, 0f);
                // With two players the camera receives both ships' positions and follows the pair.
                myCam.Soggetto(ref Pl[0].NewOffSet, ref Pl[1].NewOffSet);                
                Lap[0] = new Gates(ref Mappa.Lines, Mappa.NumLines, ref gate);
                Lap[1] = new Gates(ref Mappa.Lines, Mappa.NumLines, ref gate);
                Mappa.Cell.RectToWorldC(Mappa.StartPosition[1], ref wppos);
                Pl[0].Init(wppos);
                Mappa.Cell.RectToWorldC(Mappa.StartPosition[2], ref wppos);
                Pl[1].Init(wppos);
            }

            // SciaSH is created only under this option, and every later use of it is guarded by
            // the same option or by a null check.
            if (GG.GameConfig.Data.Smoke)
            {

                SciaSH = new SmokeSH(ScreenManager.GraphicsDevice, content, spriteBatch,ref Mappa);
            }
            // Both counts are set even in a one-player game; HUD and race-end logic read only the
            // active players' entries.
            Lives[0] = GG.GameConfig.Data.NumLives;
            Lives[1] = GG.GameConfig.Data.NumLives;


            // The six-vertex hexagon outline is stored in BodyHexVert and becomes the shared body
            // GG.BodyHex.
            HexO.InitVert(ref BodyHexVert, GG.HexW, GG.HexH);
            GG.BodyHex = new Body(6, ref BodyHexVert, 0f, Vector2.Zero);

            GG.Audio.PlayMusic2();

        }

        /// <summary>
        /// Builds the ship objects with physics constants from GG. StartPosition[0] is the
        /// single-player spawn, and [1] and [2] are the two-player spawns; LoadContent and Update
        /// reuse the same indices on restart.
        /// </summary>
        private void initship()
        {
            Vector2 wppos = new Vector2(0f, 0f);
            Mappa.Cell.RectToWorldC(Mappa.StartPosition[0], ref wppos);
            if (GG.currentGameType == GG.GameType.OnePlayer)
            {
                Mappa.Cell.RectToWorldC(Mappa.StartPosition[0], ref wppos);
                Pl[0] = new Ship(wppos, GG.Spinta, GG.Density, GG.Attrito, GG.Gravita,ref ship,ref shipon, GG.Ship1C);
            }
            else
            {
                Mappa.Cell.RectToWorldC(Mappa.StartPosition[1], ref wppos);
                Pl[0] = new Ship(wppos, GG.Spinta, GG.Density, GG.Attrito,GG.Gravita,ref ship, ref shipon, GG.Ship1C);
                Mappa.Cell.RectToWorldC(Mappa.StartPosition[2], ref wppos);
                Pl[1] = new Ship(wppos, GG.Spinta, GG.Density, GG.Attrito,GG.Gravita,ref ship,ref shipon, GG.Ship2C);
            }

        }

        /// <summary>
        /// Stores the device's current viewport so UnloadContent can put it back.
        /// </summary>
        private void initviewport()
        {
            vporto = ScreenManager.GraphicsDevice.Viewport;
        }

        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            // Releases this screen's own content manager, the baked background target and the map;
            // the shared fonts come from the screen manager and are left alone.
            content.Unload();
            backgroundRenderer.Dispose();
            ScreenManager.GraphicsDevice.Viewport = vporto;
            Mappa.Dispose();
        }


        #endregion


        /// <summary>
        /// Exit starts the countdown to the race end screen, and TimeToExit is that countdown in
        /// seconds.
        /// </summary>
        bool Exit = false;
        float TimeToExit = 2.5f;

         #region Update and Draw

        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            // dt is the frame time in seconds; at 60 frames per second it is about 0.0167 and FPS
            // becomes 60.
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            FPS = (int)(1 / dt);

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The start menu is pushed only once; clearing Start stops a new menu being stacked on
            // every frame.
            if (Start)
            {
                ScreenManager.AddScreen(new StartMenuScreen(), ControllingPlayer);
                Start = false;
            }

            // After Exit is set the race keeps running for 2.5 seconds; at 60 fps that is about
            // 150 frames before the end screen appears.
            if (Exit)
            {
                TimeToExit -= dt;
                if (TimeToExit < 0)
                {
                    // The timer is pushed far into the future so ExitScreen and the end screen are
                    // triggered only once, even though Exit stays true.
                    TimeToExit = 9999999f;
                    ExitScreen();
                    GG.MapBackground = false;
                    ScreenManager.AddScreen(new RaceEndGame(), null);
                }
            }

            // Ship physics, lap tracking and lives advance only while this screen is active, so
            // they freeze under the start or pause menu.
            if (IsActive)
            {
                Vector2 wppos;
                if (GG.currentGameType == GG.GameType.OnePlayer)
                {
                    Pl[0].Update(dt);
                    // With the Collision option on, hitting the map only plays a sound and the
                    // ship goes on. With it off, the first hit sets Dying and starts an explosion,
                    // and the !Dying test stops a repeat until the ship is reinitialised.
                    if (GG.GameConfig.Data.Collision)
                    {
                        if (Pl[0].CollisionMappaRH(ref Mappa, dt))
                        { GG.Audio.PlayCollisionP0(); }
                    }
                    else
                    {
                        if (Pl[0].CollisionMappa(ref Mappa) && !Pl[0].Dying)
                        {
                            Pl[0].Dying = true;
                            if (SciaSH != null)
                                SciaSH.Explosion1(Pl[0].NewOffSet);
                            GG.Audio.PlayExplosion3();
                        }
                    }
                    // The camera subject is refreshed after the ship moves so the view follows the
                    // new position.
                    myCam.Soggetto(ref Pl[0].NewOffSet, ref Pl[0].NewOffSet);
                }
                else
                {
                    Pl[0].Update(dt);
                    if (GG.GameConfig.Data.Collision)
                    {
                        if (Pl[0].CollisionMappaRH(ref Mappa, dt))
                        { GG.Audio.PlayCollisionP0(); }
                    }
                    else
                    {
                        if (Pl[0].CollisionMappa(ref Mappa) && !Pl[0].Dying)
                        {
                            Pl[0].Dying = true;
                            if (SciaSH != null)
                                SciaSH.Explosion1(Pl[0].NewOffSet);
                            GG.Audio.PlayExplosion3();
                        }
                    }

                    Pl[1].Update(dt);

                    if (GG.GameConfig.Data.Collision)
                    {
                        if (Pl[1].CollisionMappaRH(ref Mappa, dt))
                        { GG.Audio.PlayCollisionP1(); }
                    }
                    else
                    {
                        if (Pl[1].CollisionMappa(ref Mappa) && !Pl[1].Dying)
                        {
                            Pl[1].Dying = true;
                            if (SciaSH != null)
                                SciaSH.Explosion2(Pl[1].NewOffSet);
                            GG.Audio.PlayExplosion3();
                        }

                    }

                    myCam.Soggetto(ref Pl[0].NewOffSet, ref Pl[1].NewOffSet);
                    // Ship-against-ship contact is tested only in two-player games, and one sound
                    // is played for the crash.
                    if (Pl[0].CrashRH(ref Pl[1], dt))
                    { GG.Audio.PlayCollisionP0(); }

                }

                // SciaSH always gets the ship vertices; exhaust, engine sound and Fire are added
                // only while the ship thrusts and is neither dying nor restarting. The exhaust
                // angle is the ship's orientation plus Pi, pointing backward.
                if (GG.GameConfig.Data.Smoke)
                {
                    if (GG.currentGameType == GG.GameType.OnePlayer)
                    {
                        if (Pl[0].Thrust && !Pl[0].Dying && !Pl[0].Restart)
                        {
                            // In a one-player game both smoke channels follow ship one.
                            SciaSH.ShipData1(Pl[0].NewVert[0], Pl[0].NewVert[1], Pl[0].NewVert[2]);
                            SciaSH.ShipData2(Pl[0].NewVert[0], Pl[0].NewVert[1], Pl[0].NewVert[2]);
                            SciaSH.Fire1(Pl[0].CurrEP, Pl[0].NewEP, Pl[0].BC.Orientation + MathHelper.Pi, GG.SP, dt);
                            GG.Audio.PlayEngine1();
                        }
                        else
                        {
                            SciaSH.ShipData1(Pl[0].NewVert[0], Pl[0].NewVert[1], Pl[0].NewVert[2]);
                            SciaSH.ShipData2(Pl[0].NewVert[0], Pl[0].NewVert[1], Pl[0].NewVert[2]);
                            GG.Audio.StopEngine1();
                        }

                    }
                    else  // Two Players
                    {
                        if (Pl[0].Thrust && !Pl[0].Dying && !Pl[0].Restart)
                        {
                            SciaSH.ShipData1(Pl[0].NewVert[0], Pl[0].NewVert[1], Pl[0].NewVert[2]);
                            SciaSH.Fire1(Pl[0].CurrEP, Pl[0].NewEP, Pl[0].BC.Orientation + MathHelper.Pi, GG.SP, dt);
                            GG.Audio.PlayEngine1();
                        }
                        else
                        {
                            SciaSH.ShipData1(Pl[0].NewVert[0], Pl[0].NewVert[1], Pl[0].NewVert[2]);
                            GG.Audio.StopEngine1();
                        }
                        if (Pl[1].Thrust && !Pl[1].Dying && !Pl[1].Restart)
                        {
                            SciaSH.ShipData2(Pl[1].NewVert[0], Pl[1].NewVert[1], Pl[1].NewVert[2]);
                            SciaSH.Fire2(Pl[1].CurrEP, Pl[1].NewEP, Pl[1].BC.Orientation + MathHelper.Pi, GG.SP, dt);
                            GG.Audio.PlayEngine2();
                        }
                        else
                        {
                            SciaSH.ShipData2(Pl[1].NewVert[0], Pl[1].NewVert[1], Pl[1].NewVert[2]);
                            GG.Audio.StopEngine2();
                        }

                    }
                }

                // In one-player mode the race ends when lives reach zero, and the best lap values
                // are copied into GG for the end screen.
                if (GG.currentGameType == GG.GameType.OnePlayer)
                {
                    if (Lives[0] == 0)
                    {
                        GG.BestLap = Lap[0].bestlap;
                        GG.TBestLap = Lap[0].BestLap;
                        

                        Exit = true;
                    }

                    // A ship that has finished dying raises Restart. It costs a life, the ship
                    // goes back to the spawn point and its lap progress is cleared.
                    if (Pl[0].Restart)
                    {
                        wppos = new Vector2(0f, 0f);
                        Lives[0]--;
                        if (Lives[0] == 0)
                        {
                            Exit = true;
                            GG.BestLap = Lap[0].bestlap;
                            GG.TBestLap = Lap[0].BestLap;
                        }

                        Mappa.Cell.RectToWorldC(Mappa.StartPosition[0], ref wppos);
                        Pl[0].Init(wppos);

                        Lap[0].Reset();
                    }

                    // While a ship is dying, its smoke vertices are moved to negative coordinates,
                    // outside the background drawn from the origin.
                    if (Pl[0].Dying && SciaSH != null)
                    {
                        SciaSH.ShipData1(new Vector2(-100, -100), new Vector2(-50, -50), new Vector2(-150, -150));
                        SciaSH.ShipData2(new Vector2(-100, -100), new Vector2(-50, -50), new Vector2(-150, -150));
                    }
                    // Lap[0] checks the ship's progress through the gates after the possible
                    // respawn, so a reset lap is not counted in the same frame.
                    Lap[0].Update(dt, ref Pl[0]);
                    if (GG.GameConfig.Data.Collision)
                    {
                        // With the Collision option on, each completed lap takes a life, so the
                        // life count also limits how many laps are raced.
                        if (Lap[0].NewLap) Lives[0] -= 1;
                    }

                }
                else   // two Players Game
                {
                    // When player one runs out, the smaller best lap wins, and a tie goes to
                    // player two. If both players reach zero in the same frame, the player-two
                    // block below runs second and its result is the one kept.
                    if (Lives[0] == 0)
                    {
                        if (Lap[0].bestlap < Lap[1].bestlap)
                        {
                            GG.PLWinner = GG.Player.P1;
                            GG.BestLap = Lap[0].bestlap;
                            GG.TBestLap = Lap[0].BestLap;
                        }

                        else
                        {
                            GG.PLWinner = GG.Player.P2;
                            GG.BestLap = Lap[1].bestlap;
                            GG.TBestLap = Lap[1].BestLap;
                        }
                        End = true;
                        Exit = true;
                    }
                    // When player two runs out, the comparison is mirrored and a tie goes to
                    // player one; Exit is set here only when the player-one block did not already
                    // end the race.
                    if (Lives[1] == 0)
                    {
                        if (Lap[1].bestlap < Lap[0].bestlap)
                        {
                            GG.PLWinner = GG.Player.P2;
                            GG.BestLap = Lap[1].bestlap;
                            GG.TBestLap = Lap[1].BestLap;
                        }

                        else
                        {
                            GG.PLWinner = GG.Player.P1;
                            GG.BestLap = Lap[0].bestlap;
                            GG.TBestLap = Lap[0].BestLap;
                        }

                        if (!End)
                        {
                            Exit = true;
                        }
                    }

                    // In two-player mode a respawn costs a life without ending the race here; the
                    // zero-life checks above see the new count on the next frame.
                    if (Pl[0].Restart)
                    {
                        wppos = new Vector2(0f, 0f);
                        Lives[0]--;

                        Mappa.Cell.RectToWorldC(Mappa.StartPosition[1], ref wppos);
                        Pl[0].Init(wppos);

                        Lap[0].Reset();
                    }

                    if (Pl[1].Restart)
                    {
                        wppos = new Vector2(0f, 0f);
                        Lives[1]--;
                        Mappa.Cell.RectToWorldC(Mappa.StartPosition[2], ref wppos);
                        Pl[1].Init(wppos);
                        Lap[1].Reset();


                    }

                    if (Pl[0].Dying && SciaSH != null)
                    {
                        SciaSH.ShipData1(new Vector2(-100, -100), new Vector2(-50, -50), new Vector2(-150, -150));
                    }


                    if (Pl[1].Dying && SciaSH != null)
                    {
                        SciaSH.ShipData2(new Vector2(-100, -100), new Vector2(-50, -50), new Vector2(-150, -150));
                    }

                    Lap[0].Update(dt, ref Pl[0]);
                    Lap[1].Update(dt, ref Pl[1]);

                    if (GG.GameConfig.Data.Collision)
                    {
                        if (Lap[0].NewLap) Lives[0] -= 1;
                        if (Lap[1].NewLap) Lives[1] -= 1;
                    }
                }

                // The smoke simulation is stepped once per frame, after all ships have updated
                // their emitter data.
                if (GG.GameConfig.Data.Smoke)
                {
                    SciaSH.Sim(dt);
                }

            }
        }


        /// <summary>
        /// Lets the game respond to player input. Unlike the Update method,
        /// this will only be called when the gameplay screen is active.
        /// </summary>
        public override void HandleInput(InputState input,GameTime gameTime)
        {
            // Pause is triggered by either player's pause input or by player one's gamepad being
            // disconnected; player two's pad is not checked for disconnection.
            if (input == null)
                throw new ArgumentNullException("input");

 
            int i = (int)GG.controllingPlayer1;
            int k = (int)GG.controllingPlayer2;

            KeyboardState keyboardState = input.CurrentKeyboardStates[i];
            GamePadState gamePadState = input.CurrentGamePadStates[i];


            bool gamePadDisconnected = !gamePadState.IsConnected && input.GamePadWasConnected[i];
            


            PlayerIndex player;

            if (input.IsPauseGame(GG.controllingPlayer1, out player) || input.IsPauseGame(GG.controllingPlayer2, out player) || gamePadDisconnected)
            {
                ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
            }
            else
            {
                // Player two's input is read only in two-player mode, so Pl[1], which may not
                // exist otherwise, is never touched in one-player mode.
                playerinput(GG.controllingPlayer1, GG.Player.P1, input);
                if (GG.currentGameType == GG.GameType.TwoPlayer) playerinput(GG.controllingPlayer2, GG.Player.P2, input);

            }
        }

        /// <summary>
        /// Press and release are tested separately and each sets its flag, so a flag keeps its last
        /// value until the opposite event is seen. The GG.Player value is used directly as the ship
        /// index, so it must be 0 or 1.
        /// </summary>
        private void playerinput(PlayerIndex controllingPlayer, GG.Player PL, InputState input)
        {
            if (input.IsLeft(controllingPlayer, PL))
            {
                Pl[(int)PL].Left = true;
            }
            if (input.IsNotLeft(controllingPlayer, PL))
            {
                Pl[(int)PL].Left = false;
            }
            if (input.IsRight(controllingPlayer, PL))
            {
                Pl[(int)PL].Right = true;
            }
            if (input.IsNotRight(controllingPlayer, PL))
            {
                Pl[(int)PL].Right = false;
            }
            if (input.IsThrust(controllingPlayer, PL))
            {
                Pl[(int)PL].Thrust = true;
            }
            if (input.IsNotThrust(controllingPlayer, PL))
            {
                Pl[(int)PL].Thrust = false;
            }

        }

        /// <summary>
        /// Draws the frame-rate number at offset (640, 54) from the given rectangle's top-left
        /// corner, in white at 180 fps or more and in red below that; 60 fps, for example, shows in
        /// red.
        /// </summary>
        private void drawfps(SpriteBatch spriteBatch, RectangleF ViewPos, int FPS)
        {
            float Scale = GG.MenuScale;
            Color col = Color.Yellow;
            Vector2 Pos = new Vector2();
            string s;
            RectangleF r;
            r.X = ViewPos.X;
            r.Y = ViewPos.Y;
            r.Width = ViewPos.Width;
            r.Height = ViewPos.Height;
            s = "" + FPS;
            Pos.X = r.Left + 640;
            Pos.Y = r.Top + 54;
            if (FPS >= 180)
            {
                spriteBatch.DrawString(numFont, s, Pos, Color.White, 0f, Vector2.Zero, 0.65f, SpriteEffects.None, 0f);
            }
            else
            {
                spriteBatch.DrawString(numFont, s, Pos, Color.Red, 0f, Vector2.Zero, 0.65f, SpriteEffects.None, 0f);
            } 
        }

        /// <summary>
        /// Draws player one's HUD in screen space at the top left: lives in large red digits, then
        /// the current lap time and best lap beside it.
        /// </summary>
        private void drawmenu1(SpriteBatch spriteBatch)
        {
            float Scale = GG.MenuScale;
            Color col = Color.Yellow;
            Vector2 Pos = new Vector2();
            string s;
            RectangleF r;
            int p = 0;
            r.X = 0;
            r.Y = 0;
            r.Width = GG.BufferSize.X;
            r.Height = GG.BufferSize.Y;

            // Lives
             s = "" + Lives[p];
            Pos.X =  r.Left + 54 ;
            Pos.Y =  r.Top + 54;
            spriteBatch.DrawString(numFont, s, Pos, Color.Red, 0f, Vector2.Zero, 1.25f, SpriteEffects.None, 0f);

            // Lap
            if (Lap[p].CurrentLap != -1)
            {
                if (Lap[p].CurrentLap == 0)
                {
                    s = Lap[p].WarmUp ?? "";
                    col = Color.Yellow;

                }

                else
                {
                    s = Lap[p].Lap ?? "";
                    col = Color.YellowGreen;
                }

                Pos.X = r.Left + 100;
                Pos.Y = r.Top + 54;
                spriteBatch.DrawString(numFont, s, Pos, col, 0f, Vector2.Zero, 0.56f, SpriteEffects.None, 0f);
            }


            // Best time
            s = Lap[p].BestLap ?? "";
            Pos.X = r.Left + 100;
            Pos.Y = r.Top + 84;
            spriteBatch.DrawString(numFont, s, Pos, Color.Green, 0f, Vector2.Zero, 0.56f, SpriteEffects.None, 0f);

        }

        /// <summary>
        /// Draws player two's HUD, mirrored to the right edge of the buffer, and only in two-player
        /// mode.
        /// </summary>
        private void drawmenu2(SpriteBatch spriteBatch)
        {
            float Scale = GG.MenuScale;
            Color col = Color.Yellow;
            Vector2 Pos = new Vector2();
            Vector2 posHealthBar = new Vector2(0, numFont.LineSpacing / 2);
            string s;
            RectangleF r;
            int p = 0;
            r.X = 0;
            r.Y = 0;
            r.Width = GG.BufferSize.X;
            r.Height = GG.BufferSize.Y;

            if (GG.currentGameType == GG.GameType.TwoPlayer)
            {
                p = 1;
                // Lives
                s = "" + Lives[p];
                // Positions are measured back from the right edge; with a 1280-pixel-wide buffer
                // the lives sit at x = 1184 and the lap texts at x = 1055.
                Pos.X = r.Left + r.Width - 54 - 42;
                Pos.Y = r.Top + 54;
                spriteBatch.DrawString(numFont, s, Pos, Color.Red, 0f, Vector2.Zero, 1.25f, SpriteEffects.None, 0f);

                // Lap
                if (Lap[p].CurrentLap != -1)
                {
                    if (Lap[p].CurrentLap == 0)
                    {
                        s = Lap[p].WarmUp ?? "";
                        col = Color.Yellow;

                    }

                    else
                    {
                        s = Lap[p].Lap ?? "";
                        col = Color.YellowGreen;
                    }

                    Pos.X = r.Left + r.Width - 205 - 20;
                    Pos.Y = r.Top + 54;
                    spriteBatch.DrawString(numFont, s, Pos, col, 0f, Vector2.Zero, 0.56f, SpriteEffects.None, 0f);
                }


                // Best time
                s = Lap[p].BestLap ?? "";
                Pos.X = r.Left + r.Width - 205 - 20;
                Pos.Y = r.Top + 84;
                spriteBatch.DrawString(numFont, s, Pos, Color.Green, 0f, Vector2.Zero, 0.56f, SpriteEffects.None, 0f);
            }


        }
        /// <summary>
        /// Draws only the ships that exist for the current game type.
        /// </summary>
        private void renderShip(SpriteBatch spriteBatch)
        {
            if (GG.currentGameType == GG.GameType.OnePlayer)
            {


                Pl[0].Render(spriteBatch);



            }
            else  // Two Players
            {
                Pl[0].Render(spriteBatch);
                Pl[1].Render(spriteBatch);

            }
        }

        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // A local FPS is worked out here from Draw's own frame time; it hides the field that
            // Update sets.
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            int FPS = (int)(1 / dt);

            ScreenManager.GraphicsDevice.Clear(Color.Black);
            // The first batch uses the camera's view matrix, so the background, ships and gates
            // are drawn in world coordinates.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, myCam.ViewTransformationMatrix());
            spriteBatch.Draw(currentTexture, Vector2.Zero, Color.White);
            renderShip(spriteBatch);
            if (GG.currentGameType == GG.GameType.OnePlayer)
            {
                Lap[0].Render(spriteBatch);

            }
            else
            {
                // In two-player mode one render call gets player two's next and current gate as
                // well, so both players' targets appear in a single pass.
                Lap[0].Render2(spriteBatch, Lap[1].NextGateToGo, Lap[1].GoingGate);
            }
            spriteBatch.End();
            // The second batch has no transform, so the HUD stays fixed in screen space over the
            // moving world.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            drawmenu1(spriteBatch);
            drawmenu2(spriteBatch);

            spriteBatch.End();
            // Smoke is drawn last, on top of the HUD, using the stored viewport and the camera's
            // visible area.
            if (GG.GameConfig.Data.Smoke)
            {
                SciaSH.Render(vporto,myCam.VisibleArea);
            }            
            // While the screen transitions on or off, the back buffer is darkened in proportion to
            // the transition.
            if (TransitionPosition > 0f)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }


        #endregion

        /// <summary>
        /// Filled by HexO.InitVert in LoadContent; the field initialiser creates the array before
        /// the constructor runs, so it already exists when LoadContent fills it.
        /// </summary>
        private Vector2[] BodyHexVert = new Vector2[6];
    }
}
