/*
 * Runs a duel between two ships on a tile map. LoadContent builds the map named from
 * GG.currentGameLevel and GG.currentGameQuadro, draws its static background once into a render
 * target, and places both ships at start positions 3 and 4. HandleInput turns pause requests or
 * key and pad state into per-ship flags, Update moves the ships, bullets, smoke and power-ups from
 * those flags, and Draw paints the world through the camera and then the HUD in screen space. Pl,
 * Lives and Mappa are shared by every method, so LoadContent must run before Update, HandleInput
 * or Draw. When a player's lives reach zero, a 2.5 second countdown starts before the screen hands
 * over to DuelEndGame.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#endregion

namespace GameStateManagement
{
  /// <summary>
  /// This screen implements the actual game logic.
  /// </summary>
  class GameplayDuel : GameScreen
  {
    #region Fields
    /// <summary>
    /// Created in LoadContent only if null and unloaded in UnloadContent; it owns every texture and
    /// effect loaded here.
    /// </summary>
    ContentManager content;
    SpriteFont gameFont;
    SpriteFont numFont;
    Texture2D line, pieno, gate, start, ship, shipon, bullet, flare, pu;
    /// <summary>
    /// Only Mappa.DrawBGTex3 can set this, through its ref parameter, and Draw blits it at the
    /// world origin every frame.
    /// </summary>
    Texture2D currentTexture;
    SpriteBatch spriteBatch;

    /// <summary>
    /// Index 0 is player one and index 1 is player two. Each Restart takes one life, and reaching
    /// exactly zero ends the match.
    /// </summary>
    int[] Lives = new int[2];
    Texture2D mHealthBar;
    HealthBar Bar_Energy1, Bar_Energy2;

    /// <summary>
    /// Recomputed each Update as 1 / Delta and truncated, so a 0.016 s frame gives 62.
    /// </summary>
    int FPS;
    /// <summary>
    /// Indexed by GG.Player cast to int, as playerinput does, so P1 is Pl[0] and P2 is Pl[1].
    /// </summary>
    Ship[] Pl = new Ship[2];
    Bullets BB;
    Vector2 Scale = new Vector2(1, 1);
    /// <summary>
    /// Captured from the device in LoadContent and written back in UnloadContent. It also sizes the
    /// camera and is passed to the smoke renderer.
    /// </summary>
    Viewport vporto = new Viewport();

    SmokeSH SciaSH;
    /// <summary>
    /// World-sized target with PreserveContents, so the pre-drawn map survives later render-target
    /// switches.
    /// </summary>
    private RenderTarget2D backgroundRenderer;
    Effect copyEffect;
    /// <summary>
    /// Cleared every frame before BB.CollisionMappa sets them by ref to report a bullet hit on ship
    /// one or ship two.
    /// </summary>
    bool sh1, sh2;

    private MappaBox Mappa;
    private XNA2dCameraZ myCam;

    Color fade = new Color(0, 0, 0);

    /// <summary>
    /// True only until the first Update, which pushes StartMenuScreen once.
    /// </summary>
    bool Start;
    bool End;

    /// <summary>
    /// Six hexagon vertices filled by HexO.InitVert and used to build the shared GG.BodyHex.
    /// </summary>
    Vector2[] BodyHexVert = new Vector2[6];

    PowerUp PU;

    bool Exit = false;
    /// <summary>
    /// Seconds left before leaving once Exit is set. At 60 frames per second that is about 150
    /// frames.
    /// </summary>
    float TimeToExit = 2.5f;
    #endregion

    #region Initialization
    /// <summary>
    /// Setting Start makes the first Update push the start menu. The screen fades in over 1.5 s and
    /// out over 0.5 s.
    /// </summary>
    public GameplayDuel()
    {
      Start = true;
      End = false;
      GG.FromMenu = false;
      TransitionOnTime = TimeSpan.FromSeconds(1.5);
      TransitionOffTime = TimeSpan.FromSeconds(0.5);
    }

    /// <summary>
    /// Converts map start cells 3 and 4 to world coordinates and builds one ship at each. Both
    /// ships share the GG physics constants and differ only in colour.
    /// </summary>
    void initship()
    {
      Vector2 NewOff = new Vector2(0, 0);
      Mappa.Cell.RectToWorldC(Mappa.StartPosition[0], ref NewOff);

      // LoadContent and Update use Pl[1] without checking, so one-player mode makes it too; it is
      // neither drawn nor steered.
      if (GG.currentGameType==GG.GameType.OnePlayer)
      {
        Mappa.Cell.RectToWorldC(Mappa.StartPosition[3], ref NewOff);
        Pl[0] = new Ship(NewOff, GG.Spinta, GG.Density, GG.Attrito, GG.Gravita, ref ship, ref shipon, GG.Ship1C);
        Mappa.Cell.RectToWorldC(Mappa.StartPosition[4], ref NewOff);
        Pl[1] = new Ship(NewOff, GG.Spinta, GG.Density, GG.Attrito, GG.Gravita, ref ship, ref shipon, GG.Ship2C);
      }
      else
      {
        Mappa.Cell.RectToWorldC(Mappa.StartPosition[3], ref NewOff);
        Pl[0] = new Ship(NewOff, GG.Spinta, GG.Density, GG.Attrito, GG.Gravita, ref ship, ref shipon, GG.Ship1C);

        Mappa.Cell.RectToWorldC(Mappa.StartPosition[4], ref NewOff);
        Pl[1] = new Ship(NewOff, GG.Spinta, GG.Density, GG.Attrito, GG.Gravita, ref ship, ref shipon, GG.Ship2C);
      }
    }

    void initviewport()
    {
      vporto = this.ScreenManager.GraphicsDevice.Viewport;
    }

    /// <summary>
    /// Bar positions are screen pixels. drawmenu1 and drawmenu2 render the bars with a zero offset,
    /// so these positions are final.
    /// </summary>
    void initBar1()
    {
      Bar_Energy1 = new HealthBar(new Vector2(95, 103), 1.00F, spriteBatch, mHealthBar);
    }
    void initBar2()
    {
      Bar_Energy2 = new HealthBar(new Vector2(1161, 103), 1.00F, spriteBatch, mHealthBar);
    }

    /// <summary>
    /// Load graphics content for the game.
    /// </summary>
    public override void LoadContent()
    {
      // The shared sprite batch is handed on to the health bars, the map background pass and the
      // smoke system.
      spriteBatch = ScreenManager.SpriteBatch;

      if (content == null)
        content = new ContentManager(ScreenManager.Game.Services, "Content");


      copyEffect = content.Load<Effect>("Copy");
      gameFont = ScreenManager.Gamefont;
      numFont = ScreenManager.Numfont;

      line = content.Load<Texture2D>("line");
      pieno = content.Load<Texture2D>("pieno");
      start = content.Load<Texture2D>("start");
      ship = content.Load<Texture2D>("ship");
      shipon = content.Load<Texture2D>("shipon");
      flare = content.Load<Texture2D>("flare");
      bullet = content.Load<Texture2D>("bullet");
      mHealthBar = content.Load<Texture2D>("bar");
      gate = content.Load<Texture2D>("gate");
      pu = content.Load<Texture2D>("pu");

      // GG.WorldSizePixelT is derived from the new map's cells, and the camera and render target
      // below are sized from GG.WorldSizePixel.
      Mappa = new MappaBox(GG.MapSize, GG.Lato);
      GG.WorldSizePixelT = Mappa.Cell.World(GG.MapSize);

      initviewport();

      myCam = new XNA2dCameraZ(vporto.Width, vporto.Height, GG.ViewLimit1, GG.WorldSizePixel.X, GG.WorldSizePixel.Y);
      myCam.Zoom = new Vector2(1.00f, 1.00f);

      backgroundRenderer = new RenderTarget2D(this.ScreenManager.GraphicsDevice, (int)GG.WorldSizePixel.X, (int)GG.WorldSizePixel.Y, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);

      // The file name is built by concatenation, so level 2 and quadro 3 load "mappa23".
      Mappa.carica("mappa" + GG.currentGameLevel + GG.currentGameQuadro);
      Mappa.elabora(GG.currentGameQuadro);

      // Must follow carica and elabora, because the ship positions come from Mappa.StartPosition.
      initship();

      Vector2 NewOff = new Vector2(0, 0);

      // The camera receives both ships' NewOffSet by ref so it can frame the pair. Update calls it
      // again after the ships move.
      myCam.Soggetto(ref Pl[0].NewOffSet, ref Pl[1].NewOffSet);

      Mappa.Cell.RectToWorldC(Mappa.StartPosition[3], ref NewOff);
      Pl[0].Init(NewOff);
      Mappa.Cell.RectToWorldC(Mappa.StartPosition[4], ref NewOff);
      Pl[1].Init(NewOff);

      // Draws the static map into backgroundRenderer once, so Draw only blits one texture per
      // frame instead of redrawing tiles.
      Mappa.DrawBGTex3(ref spriteBatch, this.ScreenManager.GraphicsDevice, ref backgroundRenderer, ref currentTexture, ref gate, ref bullet, ref copyEffect);

      // SciaSH exists only when smoke is enabled, so the crash paths in Update check for it.
      if (GG.GameConfig.Data.Smoke)
      {
        SciaSH = new SmokeSH(this.ScreenManager.GraphicsDevice, content, spriteBatch, ref Mappa);
      }
      // SciaSH is passed by ref and is null when smoke is off.
      BB = new Bullets(GG.MaxBullet, GG.BInvMass, GG.BAttrito, GG.BGravita, ref SciaSH);

      Lives[0] = GG.GameConfig.Data.NumLives;
      Lives[1] = GG.GameConfig.Data.NumLives;

      // Firing needs TimeRateFire below zero, so starting at 0 the first shot comes one frame
      // after Fire is pressed: 0 fails the check, then Delta is subtracted.
      Pl[0].TimeRateFire = 0;
      Pl[1].TimeRateFire = 0;

      HexO.InitVert(ref BodyHexVert, GG.HexW, GG.HexH);
      GG.BodyHex = new Body(6, ref BodyHexVert, 0, Vector2.Zero);

      if (GG.currentGameType == GG.GameType.OnePlayer)
      {
        initBar1();
        // drawmenu2 still shows a handicap that player one's pick-up gives Pl[1].
        initBar2();
      }
      else
      {
        initBar1();
        initBar2();
      }

      // The power-up gets the map so it can place itself and test both ships in Update.
      PU = new PowerUp(ref pu, ref Mappa);

      GG.Audio.PlayMusic3();

    }

    /// <summary>
    /// Unload graphics content used by the game.
    /// </summary>
    public override void UnloadContent()
    {
      // Unloading content releases the textures and effect. The render target was not loaded
      // through content, so it is disposed separately.
      content.Unload();

      backgroundRenderer.Dispose();
      ScreenManager.GraphicsDevice.Viewport = vporto;
      Mappa.Dispose();
      BB.Dispose();

    }

    #endregion

    #region Update and Draw

    /// <summary>
    /// Updates the state of the game. This method checks the GameScreen.IsActive
    /// property, so the game will stop updating when the pause menu is active,
    /// or if you tab away to a different application.
    /// </summary>
    public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
      Vector2 NewOff;

      float Delta = (float)gameTime.ElapsedGameTime.TotalSeconds;

      // If Delta were zero, this division would not give a usable count, but the value is never
      // read here.
      FPS = (int)( 1 / Delta);

      // Runs first so IsActive reflects this frame's focus before the gameplay block below.
      base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

      // Runs outside IsActive, so the start menu appears on the first frame and holds gameplay
      // while it has focus.
      if (Start)
      {
        this.ScreenManager.AddScreen(new StartMenuScreen(), ControllingPlayer);
        Start = false;
      }
      // The countdown also runs while another screen has focus, so the match still ends on time.
      if (Exit)
      {
        TimeToExit -= Delta;
        if (TimeToExit < 0)
        {
          // A huge value stops this block from firing again while ExitScreen transitions off and
          // Update keeps running.
          TimeToExit = 9999999;
          ExitScreen();
          GG.MapBackground = false;
          ScreenManager.AddScreen(new DuelEndGame(), null);
        }
      }

      if (IsActive)
      {

        Pl[0].Update(Delta);
        // With Collision on, a wall hit only plays a sound, and the ship's RH call handles the
        // response. With it off, touching the map destroys the ship.
        if (GG.GameConfig.Data.Collision)
        {
          if (Pl[0].CollisionMappaRH(ref Mappa, Delta))
          {
            GG.Audio.PlayCollisionP0();
          }
        }
        else
        {
          // The !Dying test lets a ship explode only once, even though it stays in contact over
          // later frames.
          if (Pl[0].CollisionMappa(ref Mappa) && !Pl[0].Dying)
          {
            Pl[0].Dying = true;
            Pl[0].Fire = false;
            Pl[0].PowerUpEnd();
            if (SciaSH != null)
              SciaSH.Explosion1(Pl[0].NewOffSet);
            GG.Audio.PlayExplosion3();
          }
        }
        // Cooldown rule: a shot needs TimeRateFire below zero, then the timer resets to RateFire
        // and Delta is still subtracted that frame. With RateFire 0.2 and Delta 0.02, the timer
        // reads 0.18 after a shot and next drops below zero ten frames later.
        if (Pl[0].Fire)
        {
          if (!Pl[0].Dying && (Pl[0].TimeRateFire < 0))
          {
            // FireType 1 fires one bullet ahead, 2 fires a pair at ±10°, and any other value fires
            // both the pair and the centre shot.
            if (Pl[0].FireType == 1)
            {
              // Bullets spawn at vertex 0 and inherit the ship's linear velocity.
              BB.Fire(Pl[0].CurrVert[0], Pl[0].BC.Orientation, Pl[0].BC.LinVelocity, Pl[0].BSpeed, Pl[0].BBounce, Delta);
            }
            else if (Pl[0].FireType == 2)
            {
              BB.Fire(Pl[0].CurrVert[0], (Pl[0].BC.Orientation - MathHelper.ToRadians(10)), Pl[0].BC.LinVelocity, Pl[0].BSpeed, Pl[0].BBounce, Delta);
              BB.Fire(Pl[0].CurrVert[0], (Pl[0].BC.Orientation + MathHelper.ToRadians(10)), Pl[0].BC.LinVelocity, Pl[0].BSpeed, Pl[0].BBounce, Delta);
            }
            else
            {
              BB.Fire(Pl[0].CurrVert[0], (Pl[0].BC.Orientation - MathHelper.ToRadians(10)), Pl[0].BC.LinVelocity, Pl[0].BSpeed, Pl[0].BBounce, Delta);
              BB.Fire(Pl[0].CurrVert[0], (Pl[0].BC.Orientation + MathHelper.ToRadians(10)), Pl[0].BC.LinVelocity, Pl[0].BSpeed, Pl[0].BBounce, Delta);
              BB.Fire(Pl[0].CurrVert[0], Pl[0].BC.Orientation, Pl[0].BC.LinVelocity, Pl[0].BSpeed, Pl[0].BBounce, Delta);
            }
            Pl[0].TimeRateFire = Pl[0].RateFire;
            GG.Audio.PlayFire1();
          }
          Pl[0].TimeRateFire -= Delta;
        }
        else
        {
          // The timer keeps falling while the trigger is up, so after a pause the next press fires
          // at once.
          Pl[0].TimeRateFire -= Delta;
        }

        Pl[1].Update(Delta);
        if (GG.GameConfig.Data.Collision)
        {
          if (Pl[1].CollisionMappaRH(ref Mappa, Delta))
          {
            GG.Audio.PlayCollisionP1();
          }
        }
        else
        {
          if (Pl[1].CollisionMappa(ref Mappa) && !Pl[1].Dying)
          {
            Pl[1].Dying = true;
            Pl[1].Fire = false;
            Pl[1].PowerUpEnd();
            if (SciaSH != null)
              SciaSH.Explosion2(Pl[1].NewOffSet);
            GG.Audio.PlayExplosion3();
          }
        }
        // Re-aimed only after both ships have moved, so the camera uses this frame's positions.
        myCam.Soggetto(ref Pl[0].NewOffSet, ref Pl[1].NewOffSet);

        if (Pl[1].Fire)
        {
          if (!Pl[1].Dying && (Pl[1].TimeRateFire < 0))
          {
            if (Pl[1].FireType == 1)
            {
              BB.Fire(Pl[1].CurrVert[0], Pl[1].BC.Orientation, Pl[1].BC.LinVelocity, Pl[1].BSpeed, Pl[1].BBounce, Delta);
            }
            else if (Pl[1].FireType == 2)
            {
              BB.Fire(Pl[1].CurrVert[0], (Pl[1].BC.Orientation - MathHelper.ToRadians(10)), Pl[1].BC.LinVelocity, Pl[1].BSpeed, Pl[1].BBounce, Delta);
              BB.Fire(Pl[1].CurrVert[0], (Pl[1].BC.Orientation + MathHelper.ToRadians(10)), Pl[1].BC.LinVelocity, Pl[1].BSpeed, Pl[1].BBounce, Delta);
            }
            else
            {
              BB.Fire(Pl[1].CurrVert[0], (Pl[1].BC.Orientation - MathHelper.ToRadians(10)), Pl[1].BC.LinVelocity, Pl[1].BSpeed, Pl[1].BBounce, Delta);
              BB.Fire(Pl[1].CurrVert[0], (Pl[1].BC.Orientation + MathHelper.ToRadians(10)), Pl[1].BC.LinVelocity, Pl[1].BSpeed, Pl[1].BBounce, Delta);
              BB.Fire(Pl[1].CurrVert[0], Pl[1].BC.Orientation, Pl[1].BC.LinVelocity, Pl[1].BSpeed, Pl[1].BBounce, Delta);
            }
            Pl[1].TimeRateFire = Pl[1].RateFire;
            GG.Audio.PlayFire2();
          }
          Pl[1].TimeRateFire -= Delta;
        }
        else
        {
          Pl[1].TimeRateFire -= Delta;
        }

        // Ship-against-ship works like the wall test. With Collision on, the ships react and a
        // sound plays. With it off, both are destroyed and two explosions play.
        if (GG.GameConfig.Data.Collision)
        {
          if (Pl[0].CrashRH(ref Pl[1], Delta))
          {
            GG.Audio.PlayCollisionP0();
          }
        }
        else
        {
          if (Pl[0].Crash(ref Pl[1]))
          {
            Pl[0].Dying = true;
            Pl[1].Dying = true;
            Pl[0].PowerUpEnd();
            Pl[1].PowerUpEnd();
            if (SciaSH != null)
            {
              SciaSH.Explosion1(Pl[0].NewOffSet);
              SciaSH.Explosion2(Pl[1].NewOffSet);
            }
            GG.Audio.PlayExplosion3();
            GG.Audio.PlayExplosion3();
          }

        }

        BB.Update(Delta);
        // Engine sounds are started and stopped only here, so with smoke disabled they are not
        // managed at all. Orientation + π points the exhaust behind the ship.
        if (GG.GameConfig.Data.Smoke)
        {
          if (Pl[0].Thrust && !Pl[0].Dying && !Pl[0].Restart)
          {
            SciaSH.ShipData1(Pl[0].NewVert[0], Pl[0].NewVert[1], Pl[0].NewVert[2]);
            SciaSH.Fire1(Pl[0].CurrEP, Pl[0].NewEP, Pl[0].BC.Orientation + (float)Math.PI, GG.SP, Delta);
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
            SciaSH.Fire2(Pl[1].CurrEP, Pl[1].NewEP, Pl[1].BC.Orientation + (float)Math.PI, GG.SP, Delta);
            GG.Audio.PlayEngine2();
          }
          else
          {
            SciaSH.ShipData2(Pl[1].NewVert[0], Pl[1].NewVert[1], Pl[1].NewVert[2]);
            GG.Audio.StopEngine2();
          }
        }
        // Cleared before the bullet test, so only hits from this frame count.
        sh1 = false;
        sh2 = false;
        BB.CollisionMappa(ref Mappa, ref Pl[0], ref Pl[1], ref sh1, ref sh2);
        // A hit is ignored while the ship is already dying or still starting.
        if (sh1 && !Pl[0].Dying && !Pl[0].Starting && !Pl[0].Restart)
        {
          Pl[0].Dying = true;
          Pl[0].PowerUpEnd();
          if (SciaSH != null)
            SciaSH.Explosion1(Pl[0].NewOffSet);
          GG.Audio.PlayExplosion3();
        }
        if (sh2 && !Pl[1].Dying && !Pl[1].Starting)
        {
          Pl[1].Dying = true;
          Pl[1].PowerUpEnd();
          if (SciaSH != null)
            SciaSH.Explosion2(Pl[1].NewOffSet);
          GG.Audio.PlayExplosion3();
        }

        // Takes a life and respawns the ship at start position 3 even when the last life is gone.
        // With NumLives 3, the third restart sets Lives[0] to 0 and player two wins.
        if (Pl[0].Restart)
        {
          NewOff = new Vector2(0, 0);
          Lives[0]--;
          if (Lives[0] == 0)
          {
            GG.PLWinner = GG.Player.P2;
            End = true;
            Exit = true;
          }
          Mappa.Cell.RectToWorldC(Mappa.StartPosition[3], ref NewOff);
          Pl[0].Init(NewOff);
        }
        // If both players run out in the same frame, PLWinner ends as P1, because this block runs
        // second.
        if (Pl[1].Restart)
        {
          NewOff = new Vector2(0, 0);
          Lives[1]--;
          if (Lives[1] == 0)
          {
            GG.PLWinner = GG.Player.P1;
            if (!End)
            {
              Exit = true;
            }
          }
          Mappa.Cell.RectToWorldC(Mappa.StartPosition[4], ref NewOff);
          Pl[1].Init(NewOff);
        }
        // Moves a dying ship's smoke vertices to negative coordinates, outside the world that
        // starts at the origin.
        if (Pl[0].Dying && SciaSH != null)
        {
          SciaSH.ShipData1(new Vector2(-100, -100), new Vector2(-50, -50), new Vector2(-150, -150));
        }
        if (Pl[1].Dying && SciaSH != null)
        {
          SciaSH.ShipData2(new Vector2(-100, -100), new Vector2(-50, -50), new Vector2(-150, -150));
        }

        // Ship1PU or Ship2PU marks which ship collected the pick-up. MoreGrav, SlowRate and
        // SlowShot go to the opponent, and every other type goes to the collector. The duration
        // comes from GG.PUDurTime indexed by type.
        PU.Update(Delta, ref Pl[0], ref Pl[1]);
        if (PU.Ship1PU)
        {

          if ((PU.PUType == GG.PowerUpType.MoreGrav) ||
              (PU.PUType == GG.PowerUpType.SlowRate) ||
              (PU.PUType == GG.PowerUpType.SlowShot))
          {
            Pl[1].PowerUpStart(PU.PUType, GG.PUDurTime[(int)PU.PUType]);
          }
          else
          {
            Pl[0].PowerUpStart(PU.PUType, GG.PUDurTime[(int)PU.PUType]);
          }
        }
        if (PU.Ship2PU)
        {
          if ((PU.PUType == GG.PowerUpType.MoreGrav) ||
              (PU.PUType == GG.PowerUpType.SlowRate) ||
              (PU.PUType == GG.PowerUpType.SlowShot))
          {
            Pl[0].PowerUpStart(PU.PUType, GG.PUDurTime[(int)PU.PUType]);
          }
          else
          {
            Pl[1].PowerUpStart(PU.PUType, GG.PUDurTime[(int)PU.PUType]);
          }
        }
        

        // Runs last, so the smoke uses this frame's ship data and explosions.
        if (GG.GameConfig.Data.Smoke)
        {
          SciaSH.Sim(Delta);
        }
      }
    }

    #endregion

    #region Handle Input

    /// <summary>
    /// Lets the game respond to player input. Unlike the Update method,
    /// this will only be called when the gameplay screen is active.
    /// </summary>
    void playerinput(PlayerIndex controllingPlayer, GG.Player PL, InputState input, float dt)
    {

      // Each control has separate pressed and released checks. When neither returns true, the flag
      // keeps its previous value.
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

      if (input.IsFire(controllingPlayer, PL))
      {
        Pl[(int)PL].Fire = true;
      }
      if (input.IsNotFire(controllingPlayer, PL))
      {
        Pl[(int)PL].Fire = false;
      }

    }

    /// <summary>
    /// Draws player one's lives in red at alpha 125 of 255 at (54, 54), scaled 1.25. While a
    /// power-up is active, the bar gets PUTime / PUMaxTime, so 3 and 10 give 0.3.
    /// </summary>
    void drawmenu1(SpriteBatch spriteBatch)
    {
      float MenuScale = GG.MenuScale;
      Color Color = Color.Yellow;

      Vector2 position = new Vector2();
      string st;
      RectangleF rect;
      int pla = 0;

      rect.X = 0.0F;
      rect.Y = 0.0F;
      rect.Width = GG.BufferSize.X;
      rect.Height = GG.BufferSize.Y;


      st = "" + Lives[pla];

      position.X = rect.Left + 54.0F;
      position.Y = rect.Top + 54.0F;

      Color = Color.Red;
      Color.A = 125;

      spriteBatch.DrawString(numFont, st, position, Color, 0, Vector2.Zero, 1.25F, 0, 0);




      if (Pl[0].HavePU)
      {
        Bar_Energy1.Update(Pl[0].PUTime / Pl[0].PUMaxTime);
        Bar_Energy1.Render(new Vector2(rect.Left, rect.Top));
      }

    }
    /// <summary>
    /// Same as drawmenu1 for player two, mirrored right. X is the width minus 96, so a 1280-pixel
    /// buffer puts it at 1184.
    /// </summary>
    void drawmenu2(SpriteBatch spriteBatch)
    {
      float MenuScale = GG.MenuScale;
      Color Color = Color.Yellow;

      Vector2 position = new Vector2();
      string st;
      RectangleF rect;

      rect.X = 0.0F;
      rect.Y = 0.0F;
      rect.Width = GG.BufferSize.X;
      rect.Height = GG.BufferSize.Y;


      st = "" + Lives[1];

      position.X = rect.Left + (float)(rect.Width - 54.0-42.0);
      position.Y = rect.Top + 54.0F;


      Color = Color.Red;
      Color.A = 125;

      spriteBatch.DrawString(numFont, st, position, Color, 0, Vector2.Zero, 1.25F, 0, 0);


      if (Pl[1].HavePU)
      {
        Bar_Energy2.Update(Pl[1].PUTime / Pl[1].PUMaxTime);
        Bar_Energy2.Render(new Vector2(rect.Left, rect.Top));
      }

    }

    /// <summary>
    /// Either player can pause, but only player one's pad is checked for a disconnect. In
    /// one-player mode, no input reaches Pl[1], so its control flags are never set here.
    /// </summary>
    public override void HandleInput(InputState input, GameTime gameTime)
    {
      if (input == null)
        throw new ArgumentNullException("input");

      // Look up inputs for the active player profile.
      int playerIndex = (int)GG.controllingPlayer1;
      int otherplayerIndex = (int)GG.controllingPlayer2;

      KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];
      GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];

      // The game pauses either if the user presses the pause button, or if
      // they unplug the active gamepad. This requires us to keep track of
      // whether a gamepad was ever plugged in, because we don't want to pause
      // on PC if they are playing with a keyboard and have no gamepad at all!
      bool gamePadDisconnected = !gamePadState.IsConnected &&
                                 input.GamePadWasConnected[playerIndex];

      PlayerIndex player;
      if (input.IsPauseGame(GG.controllingPlayer1, out player) || input.IsPauseGame(GG.controllingPlayer2, out player) || gamePadDisconnected)
      {
        ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
      }
      else
      {
        playerinput(GG.controllingPlayer1, GG.Player.P1, input, (float)gameTime.ElapsedGameTime.TotalSeconds);
        if (GG.currentGameType == GG.GameType.TwoPlayer)
          playerinput(GG.controllingPlayer2, GG.Player.P2, input, (float)gameTime.ElapsedGameTime.TotalSeconds);
      }
    }
    #endregion

    /// <summary>
    /// In one-player mode Pl[1] is still updated and collided but not drawn.
    /// </summary>
    void renderShip(SpriteBatch spriteBatch)
    {
      if (GG.currentGameType == GG.GameType.OnePlayer)
      {
        Pl[0].Render(spriteBatch);
      }
      else
      {
        Pl[0].Render(spriteBatch);
        Pl[1].Render(spriteBatch);
      }

    }

    /// <summary>
    /// The first pass draws the world through the camera matrix: background, ships, any power-up,
    /// and bullets limited to the visible area. The second pass draws the HUD in screen space.
    /// Smoke renders after both passes.
    /// </summary>
    public override void Draw(GameTime gameTime)
    {
      float Delta = (float)gameTime.ElapsedGameTime.TotalSeconds;

      ScreenManager.GraphicsDevice.Clear(Color.Black);


      spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, myCam.ViewTransformationMatrix());

      spriteBatch.Draw(currentTexture, Vector2.Zero, Color.White);



      renderShip(spriteBatch);
      if(PU.IsPowerUp)PU.Render(spriteBatch);
      BB.Render(spriteBatch, myCam.VisibleArea, ref flare);

      spriteBatch.End();


      //overlay
      spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

      drawmenu1(spriteBatch);
      drawmenu2(spriteBatch);

      spriteBatch.End();

      if (GG.GameConfig.Data.Smoke)
      {
        SciaSH.Render(vporto, myCam.VisibleArea);
      }

      // If the game is transitioning on or off, fade it out to black.
      if (TransitionPosition > 0)
        ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
    }
  }
}
