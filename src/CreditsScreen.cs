/*
 * Shows a two-page credits screen whose pages fade out and back in as the player moves through
 * them. HandleInput advances Page on select and starts a local fade-out, or exits on cancel or
 * once the last page is passed. Update then drives fadeLocal down to 0 over GG.SlideOut seconds,
 * and afterwards switches to a fade-in that raises it toward 255 over GG.SlideIn seconds. Draw
 * uses fadeLocal as the text alpha while either local fade runs, otherwise the screen manager's
 * TransitionAlpha, and draws the page chosen by Page plus two button prompts. The fonts are taken
 * from ScreenManager in LoadContent, so LoadContent must run before the first Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
 
namespace GameStateManagement
{
    /// <summary>
    /// The credits screen.
    /// </summary>
    class CreditsScreen : GameScreen
    {

        #region Fields

        /// <summary>
        /// Fonts borrowed from ScreenManager, not loaded or owned here; xboxc holds the controller
        /// glyphs that drawtextxc puts in front of each prompt label.
        /// </summary>
        SpriteFont gameFont;
        SpriteFont numFont;
        SpriteFont xboxc;
      
        /// <summary>
        /// Index of the credits page to draw; Draw has content for 0 and 1, and HandleInput exits
        /// once the index reaches GG.SlideHelp.
        /// </summary>
        int Page = 0;

        /// <summary>
        /// At most one of these flags is true at a time: HandleInput starts transitionOut, and
        /// Update hands over to transitionIn when the fade-out ends.
        /// </summary>
        bool transitionIn;
        bool transitionOut;
        /// <summary>
        /// Seconds since the current local fade began, reset to 0 at the start of each fade-out and
        /// each fade-in.
        /// </summary>
        float TransitionTime;
        /// <summary>
        /// Text alpha during a local fade, from 0 (transparent) to 255 (opaque); Draw reads it only
        /// while transitionIn or transitionOut is set.
        /// </summary>
        byte fadeLocal = 255;

        Rectangle Source = new Rectangle(0, 0, 20, 18);
        Rectangle Destination = new Rectangle(0, 0, 40, 36);

        Vector2 textPosition = new Vector2(100, 100);

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public CreditsScreen()
            : base()
        {
            // These drive the base screen's TransitionAlpha and TransitionPosition, which Draw
            // uses whenever no local page fade is running.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            // References only; UnloadContent is empty because these fonts belong to ScreenManager.
            gameFont = ScreenManager.Gamefont;
            numFont  = ScreenManager.Numfont;
            xboxc  = ScreenManager.Controllerfont;

            // With both flags cleared, the first page appears through the screen manager's own
            // transition alpha rather than fadeLocal.
            transitionIn = false;
            transitionOut = false;
            
            // Resets the game clock's elapsed time so the time spent loading does not arrive as
            // one long frame.
            ScreenManager.Game.ResetElapsedTime();
        }


        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
        }


        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the state of the credits screen 
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
         {
             //Call parent Update method so that transitioning will work correctly.
             base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

             float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
             // Fades advance only while this screen is active, so a screen covering it pauses them
             // with TransitionTime unchanged.
             if (IsActive)
            {
                if (transitionIn)
                {
                    TransitionTime += elapsed;
                    if (TransitionTime < GG.SlideIn)
                    {
                        // Rises from 0 toward 255; for example with GG.SlideIn at 0.5 s and
                        // TransitionTime at 0.25 s, 0.5 × 255 = 127.5, which the byte cast
                        // truncates to 127.
                        fadeLocal = (byte)((TransitionTime / GG.SlideIn) * 255);
                    }
                    else
                    {
                        // Ending the fade-in hands the text alpha back to TransitionAlpha in Draw.
                        transitionIn = false;
                    }
                }

                if (transitionOut)
                {
                    TransitionTime += elapsed;
                    if (TransitionTime < GG.SlideOut)
                    {
                        // Falls from 255 toward 0; with GG.SlideOut at 0.5 s and TransitionTime at
                        // 0.25 s, 255 − 127.5 = 127.5 truncates to 127.
                        fadeLocal = (byte)(255-(TransitionTime / GG.SlideOut) * 255);
                    }
                    else
                    {
                        // The fade-out ends by starting the fade-in from fully transparent with a
                        // fresh timer; the fade-in block has already run this frame, so the rise
                        // begins on the next Update.
                        transitionOut = false;
                        transitionIn = true;
                        TransitionTime = 0;
                        fadeLocal = 0;
                    }
                }


             }
         }

        #endregion

        #region Handle Input


        /// <summary>
        /// Respond to user input, changing state appropriately.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Look up inputs for the active player profile.
            PlayerIndex controllingPlayer;
            // ControllingPlayer is turned into an index into InputState's per-player arrays.
            int PlayerNumber = (int)ControllingPlayer;

            KeyboardState keyboardState = input.CurrentKeyboardStates[PlayerNumber];
            GamePadState gamePadState = input.CurrentGamePadStates[PlayerNumber];

            bool gamePadDisconnected = !gamePadState.IsConnected &&
                                       input.GamePadWasConnected[PlayerNumber];

            // Select moves to the next page; below GG.SlideHelp it starts a fade-out, otherwise it
            // plays the cancel sound and leaves. For example, with GG.SlideHelp at 2 the first
            // press sets Page to 1 and fades, and the second sets Page to 2 and exits.
            if (input.IsMenuSelect(ControllingPlayer, out controllingPlayer))
            {
                Page++;
                if (Page < GG.SlideHelp)
                {
                    // Clearing transitionIn restarts the sequence from a fade-out even if a
                    // fade-in was still running.
                    transitionIn = false;
                    transitionOut = true;
                    TransitionTime = 0;
                }
                else
                {
                    GG.Audio.PlayMenuCancel();
                    ExitScreen();
                }
            }

            // Cancel exits from any page without waiting for a running fade to finish.
            if (input.IsMenuCancel(ControllingPlayer, out controllingPlayer))
           {
                GG.Audio.PlayMenuCancel();
                ExitScreen();
            }
        }

        /// <summary>
        /// Draws the first credits page.
        /// </summary>
        private void draw1(SpriteBatch spriteBatch, byte fade)
        {
            float s = GG.MenuScale;

            Color cFont = Color.White;
            Vector2 position = new Vector2();
            Vector2 origin = new Vector2();

            string text;

            // Lines are centred on x = 640 and stacked down from y = 160 with gaps of 100, 100 and
            // 50 pixels.
            int y = 160;
            int x = 640;

            text = "Graviton";

            cFont = Color.White;
            // Each line copies fade into its colour's alpha, so all text on the page fades
            // together.
            cFont.A = fade;

            position = new Vector2(x, y);

            // Using half the unscaled measured size as origin centres the string on position at
            // any scale, because DrawString scales around the origin.
            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, position, cFont,
                                 0, origin, 1.5f, SpriteEffects.None, 0);

            text = "is an XBOX360 game";

            cFont = Color.White;
            cFont.A = fade;

            y += 100;

            position = new Vector2(x, y);

            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, position, cFont,
                                 0, origin, 1.25f, SpriteEffects.None, 0); 
 
            text = "realized by:";

            cFont = Color.White;
            cFont.A = fade;

            y += 100;

            position = new Vector2(x, y);

            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, position, cFont,
                                 0, origin, 1.25f, SpriteEffects.None, 0);

            text = "Jordan Smith";

            cFont = Color.White;
            cFont.A = fade;

            y += 50;

            position = new Vector2(x, y);

            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, position, cFont,
                                 0, origin, 1.25f, SpriteEffects.None, 0);

            text = "CopyRight (c) 2010 - Jordan Smith";

            cFont = Color.White;
            cFont.A = fade;

            // The footer sits at a fixed point near the bottom rather than following the running
            // y.
            position = new Vector2(640, 580);

            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, position, cFont,
                                 0, origin, 0.85f, SpriteEffects.None, 0);
        }

        private void draw2(SpriteBatch spriteBatch, byte fade)
        {
            float s = GG.MenuScale;

            Color cFont = Color.White;
            Vector2 position = new Vector2();
            Vector2 origin = new Vector2();

            string text;

            // Every line shares x = 640; position.Y steps 80 below the heading, 30 between lines
            // of one paragraph and 50 between paragraphs.
            int y = 160;
            int x = 640;  

            text = "Some Technical Spotlight:";

            cFont = Color.White;
            cFont.A = fade;

            position = new Vector2(x, y);

            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, position, cFont,
                                 0, origin, 1.25f, SpriteEffects.None, 0);


            text = "The Game runs at a steady 60 fps on your XBOX so ensuring";

            cFont = Color.White;
            cFont.A = fade;

            position.Y += 80;

            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, position, cFont,
                                 0, origin, 1.0f, SpriteEffects.None, 0);

            text = "a smooth game experience and a precise control of the ship.";

            cFont = Color.White;
            cFont.A = fade;

            position.Y += 30;

            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, position, cFont,
                                 0, origin, 1.0f, SpriteEffects.None, 0);

            text = "The menu background is generated by a lattice of cellular automata";

            cFont = Color.White;
            cFont.A = fade;

            position.Y += 50;

            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, position, cFont,
                                 0, origin, 1.0f, SpriteEffects.None, 0);

            text = " simulating a two-dimensional wave.";

            cFont = Color.White;
            cFont.A = fade;

            position.Y += 30;

            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, position, cFont,
                                 0, origin, 1.0f, SpriteEffects.None, 0);

            text = "The ship's and bullet's trails and explosions are generated by a custom";

            cFont = Color.White;
            cFont.A = fade;

            position.Y += 50;

            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, position, cFont,
                                 0, origin, 1.0f, SpriteEffects.None, 0);

            text = " particle system. This system is able to move up to 340k particles";

            cFont = Color.White;
            cFont.A = fade;

            position.Y += 30;

            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, position, cFont,
                                 0, origin, 1.0f, SpriteEffects.None, 0);

            text = "and handles collisions with the map and the ships.";

            cFont = Color.White;
            cFont.A = fade;

            position.Y += 30;

            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, position, cFont,
                                 0, origin, 1.0f, SpriteEffects.None, 0);

            text = "Ships are moved by a custom 2D physic engine, the peculiarity of";

            cFont = Color.White;
            cFont.A = fade;

            position.Y += 50;

            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, position, cFont,
                                 0, origin, 1.0f, SpriteEffects.None, 0);

            text = "this engine consists in that it is able to calculate exact collision's time.";

            cFont = Color.White;
            cFont.A = fade;

            position.Y += 30;

            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, position, cFont,
                                 0, origin, 1.0f, SpriteEffects.None, 0);

            text = "This is why the lap time is given in millisecond. Enjoy!";

            cFont = Color.White;
            cFont.A = fade;

            position.Y += 30;

            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, position, cFont,
                                 0, origin, 1.0f, SpriteEffects.None, 0);
        }

         /// <summary>
         /// Draws a controller glyph from xboxc at GG.Scale1 and a label from gameFont at GG.Scale2
         /// to its right, 4 pixels past the scaled glyph width. The label moves down by half the
         /// scaled glyph height minus half its own scaled height so both vertical centres line up;
         /// for example a 40-pixel glyph at scale 1 and a 30-pixel label at scale 0.8 give 20 − 12
         /// = 8 pixels.
         /// </summary>
         private void drawtextxc(SpriteBatch spriteBatch,Vector2 pos, string text1, string text2)
         {
             Color cFont = Color.White;
             Vector2 vsize1 = new Vector2();
             Vector2 vsize2 = new Vector2();

             cFont = Color.White;
             vsize1 = xboxc.MeasureString(text1);
             spriteBatch.DrawString(xboxc, text1, pos, cFont,
                         0, Vector2.Zero, GG.Scale1, SpriteEffects.None, 0);

             cFont = Color.White;
             vsize2 = gameFont.MeasureString(text2);
             pos.X += 4 + vsize1.X * GG.Scale1;
             pos.Y += ((vsize1.Y * GG.Scale1 / 2) - (vsize2.Y * GG.Scale2 / 2));
             spriteBatch.DrawString(gameFont, text2, pos, cFont,
                         0, Vector2.Zero, GG.Scale2, SpriteEffects.None, 0);
         }

        /// <summary>
        /// Clears to black, draws the current page and both prompts in one sprite batch, then
        /// darkens the whole frame while the screen manager's own transition runs.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {

            // Clear the back buffer.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);
            // The screen manager's transition alpha is the default; a running local page fade
            // overrides it just below.
            byte fade = TransitionAlpha;
          
            // Prompt row: the first prompt starts at (470, 600), the second 180 pixels to its
            // right.
            int y = 600;
            int x = 470;

            if (transitionIn | transitionOut) fade = fadeLocal;

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            // Only pages 0 and 1 have content; any other Page value leaves the batch empty.
            if (Page == 0)
            {
                draw1(spriteBatch, fade);
                drawtextxc(spriteBatch,new Vector2(x,y),"'","Continue");
                drawtextxc(spriteBatch,new Vector2(x+180,y),")","Menu");
            }

            if (Page == 1)
            {
                draw2(spriteBatch, fade);
                drawtextxc(spriteBatch, new Vector2(x, y), "'", "Continue");
                drawtextxc(spriteBatch, new Vector2(x + 180, y), ")", "Menu");
            }

            spriteBatch.End();


            // If the game is transitioning, darken the entire screen.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }

        #endregion
    }
}
