/*
 * Shows a paged help screen on a black background: page 0 explains race mode with its controls and
 * what each gate colour means, and page 1 explains the deathmatch mode with its controls and a
 * grid of nine power-ups. HandleInput advances Page on each menu-select and, while more pages
 * remain, starts a fade-out. Update runs that fade-out, turns it into a fade-in, and drives the
 * lamp blink timer. Draw reads Page and the fade state shared through fields, using fadeLocal
 * during a page change and the screen's own TransitionAlpha otherwise. Cancel, or select once Page
 * reaches GG.SlideHelp, leaves the screen.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Relies on the GameScreen base for TransitionAlpha, TransitionPosition, IsActive,
    /// ControllingPlayer and ExitScreen; its own page fade runs separately from that screen-level
    /// transition.
    /// </summary>
    class HelpScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Seconds elapsed in the current page fade; set to zero when a fade-out starts and again
        /// when it turns into a fade-in.
        /// </summary>
        float TransitionTime;

        /// <summary>
        /// Gate sprite, drawn six times on page 0 and tinted by gate state.
        /// </summary>
        Texture2D gate;
        /// <summary>
        /// Sprite sheet of power-up icons, one 20-pixel-wide cell per power-up, read through
        /// Source.
        /// </summary>
        Texture2D puTexture;
        /// <summary>
        /// Fonts borrowed from ScreenManager rather than loaded by this screen; xboxc supplies the
        /// controller glyphs.
        /// </summary>
        SpriteFont gameFont, numFont, xboxc;
        /// <summary>
        /// Alpha for all faded content while a page fade runs: 255 down to 0 on fade-out, then 0 up
        /// to 255 on fade-in.
        /// </summary>
        byte fadeLocal = 255;
        /// <summary>
        /// Cell read from puTexture; drawpowerup moves only its X, by 20 per icon, so cell n starts
        /// at n * 20 and Y stays 0.
        /// </summary>
        Rectangle Source = new Rectangle(0, 0, 20, 18);
        /// <summary>
        /// Screen rectangle for an icon at twice the source size, so each 20x18 cell is drawn at
        /// 40x36; drawpowerup moves only its X and Y.
        /// </summary>
        Rectangle Destination = new Rectangle(0, 0, 40, 36);
        Vector2 textPosition = new Vector2(100, 100);
        
        /// <summary>
        /// Index of the page Draw shows; only 0 and 1 have content.
        /// </summary>
        int Page = 0;
        /// <summary>
        /// At most one of these two flags is set at a time: select sets transitionOut, the end of
        /// the fade-out swaps it for transitionIn, and the end of the fade-in clears it.
        /// </summary>
        bool transitionIn = false;
        bool transitionOut = false;
        /// <summary>
        /// lamptime keeps growing for as long as the screen updates; maxlamptime divides it inside
        /// the blink cosine, so 0.1 gives 10 radians per second, one full blink about every 0.63 s.
        /// </summary>
        float lamptime = 0.0f, maxlamptime = 0.1f;
        #endregion

        #region Initialization
        /// <summary>
        /// Constructor.
        /// </summary>
        public HelpScreen()
            : base()
        {
            // Durations of the screen-level transition that the base class turns into
            // TransitionAlpha and TransitionPosition, separate from the page fade timed by
            // GG.SlideIn and GG.SlideOut.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Load the content.
        /// Called before the screen is actually entered.
        /// </summary>
        public override void LoadContent()
        {

            gameFont = ScreenManager.Gamefont;
            numFont = ScreenManager.Numfont;
            xboxc = ScreenManager.Controllerfont;

            // Textures come from the shared GG.Content manager, which is why UnloadContent only
            // drops the references.
            gate = GG.Content.Load<Texture2D>(@"gate");
            puTexture = GG.Content.Load<Texture2D>(@"pu");

            // Reset so a reopened screen starts with no page fade and the lamp blink back at full
            // brightness, since cos(0) = 1 gives alpha 255.
            transitionIn = false;
            transitionOut = false;
            lamptime = 0f;

            maxlamptime = 0.1f;

            // Keeps the time spent loading from arriving as one large elapsed step in the next
            // Update, which would jump lamptime and any running fade.
            ScreenManager.Game.ResetElapsedTime();
        }


        /// <summary>
        /// Unload the content.
        /// Called after the screen is no longer needed.
        /// </summary>
        public override void UnloadContent()
        {
            // Only clears the references; GG.Content still owns the textures.
            gate = null;
            puTexture = null;
        }
        #endregion

        #region Update And Input Handling

        /// <summary>
        /// Update the screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Base update runs first so the screen-level transition is advanced before the page
            // fade.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            float delta = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // The lamp timer advances even when the screen is not active, unlike the page fade
            // below.
            lamptime += delta;


            // If the screen is active, run the page transition
            if (IsActive)
            {
                // Fade-in: alpha rises linearly with TransitionTime; at half of GG.SlideIn it is
                // 0.5 * 255 = 127.5, cast to 127.
                if (transitionIn)
                {
                    TransitionTime += delta;

                    if (TransitionTime < GG.SlideIn)
                    {
                        fadeLocal = (byte)((TransitionTime / GG.SlideIn) * 255);
                    }
                    else
                    {
                        // The flag is cleared without touching fadeLocal; Draw then stops using
                        // fadeLocal and falls back to TransitionAlpha.
                        transitionIn = false;
                    }

                }
                // Checked after the fade-in block, so when the fade-out ends and sets
                // transitionIn, the fade-in starts advancing on the next frame, not this one.
                if (transitionOut)
                {
                    TransitionTime += delta;

                    if (TransitionTime < GG.SlideOut)
                    {
                        // Mirror of the fade-in: at a quarter of GG.SlideOut, 255 - 63.75 =
                        // 191.25, cast to 191.
                        fadeLocal = (byte)(255 - ((TransitionTime / GG.SlideOut) * 255));
                    }
                    else
                    {
                        // Hands over to the fade-in from alpha 0 with a fresh timer, so the page
                        // reappears from fully transparent.
                        transitionOut = false;
                        transitionIn = true;
                        TransitionTime = 0f;
                        fadeLocal = 0;
                    }
                }


            }

        }


        /// <summary>
        /// Lets the user skip back to the menu.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Look up inputs for the active player profile.
            int playerIndex = (int)ControllingPlayer.Value;

            KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];

            bool gamePadDisconnected = !gamePadState.IsConnected &&
                                        input.GamePadWasConnected[playerIndex];

            // The user can press a key to exit this screen, but only
            // if they didn't just press the key to enter the screen!
            PlayerIndex player;
            // Page is advanced before the fade starts, so Draw already shows the next page during
            // the fade-out and the fade-in that follow. With GG.SlideHelp at 2, say: from page 0
            // Page becomes 1 and a fade starts; from page 1 Page becomes 2, which is not below 2,
            // so the screen exits.
            if (input.IsMenuSelect(ControllingPlayer, out player))
            {
                Page++;
                if (Page < GG.SlideHelp)
                {
                    // Restarts the fade-out from zero even if a fade was already running, so
                    // repeated presses fade out again from near full alpha.
                    transitionIn = false;
                    transitionOut = true;
                    TransitionTime = 0f;
                }
                else
                {
                    // Leaving after the last page plays the same cancel sound as backing out.
                    GG.Audio.PlayMenuCancel();
                    ExitScreen();
                }

            }
            // Checked independently of select, so cancel leaves from any page, including in the
            // middle of a page fade.
            if (input.IsMenuCancel(ControllingPlayer, out player))
            {
                GG.Audio.PlayMenuCancel();
                ExitScreen();
            }


        }
        /// <summary>
        /// Draws the page title centred on GG.TitlePOS at GG.TitleScale; the origin is half the
        /// measured text size, which centres the string on that point. The GreenYellow start colour
        /// is replaced with white before use.
        /// </summary>
        private void drawtext_race(SpriteBatch spriteBatch, byte fade)
        {
            Color col = Color.GreenYellow;

            Vector2 Position = new Vector2();
            Vector2 origin = new Vector2();

            Position = GG.TitlePOS;
            string text;
            text  = "Mode: Race";

            col = Color.White;
            col.A = fade;

            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, Position, col, 0, origin, GG.TitleScale, SpriteEffects.None, 0);


        }
        /// <summary>
        /// Same layout as drawtext_race, with the deathmatch title.
        /// </summary>
        private void drawtext_duel(SpriteBatch spriteBatch, byte fade)
        {
            Color col = Color.GreenYellow;

            Vector2 Position = new Vector2();
            Vector2 origin = new Vector2();

            Position = GG.TitlePOS;
            string text;
            text = "Mode: Deadmatch";

            col = Color.White;
            col.A = fade;

            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, Position, col, 0, origin, GG.TitleScale, SpriteEffects.None, 0);


        }
        /// <summary>
        /// Draws a fixed row of two controller glyphs from the xboxc font, each followed by a
        /// label; glyphs sit at y 300 and labels at y 290, every piece is centred on its point, and
        /// all take the page fade as alpha.
        /// </summary>
        private void draw_race_control(SpriteBatch spriteBatch, byte fade)
        {
            Color col = Color.GreenYellow;

            Vector2 Position = new Vector2();
            Vector2 origin = new Vector2();

            // CONTROL
            Position = new Vector2(450, 300);
            string text;
            text = "*";

            col = Color.Gray;
            col.A = fade;

            origin = xboxc.MeasureString(text) / 2;

            spriteBatch.DrawString(xboxc, text, Position, col, 0, origin, GG.Scale1, SpriteEffects.None, 0);

            Position = new Vector2(575, 290);
            text = "Rotate Ship";

            col = Color.White;
            col.A = fade;

            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, Position, col, 0, origin, 0.8f, SpriteEffects.None, 0);

            Position = new Vector2(750, 300);
            text = "'";

            col = Color.Lavender;
            col.A = fade;

            origin = xboxc.MeasureString(text) / 2;

            spriteBatch.DrawString(xboxc, text, Position, col, 0, origin, GG.Scale1, SpriteEffects.None, 0);

            Position = new Vector2(810, 290);
            text = "Thrust";

            col = Color.White;
            col.A = fade;

            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, Position, col, 0, origin, 0.8f, SpriteEffects.None, 0);

        }
        /// <summary>
        /// Same pattern as draw_race_control with a third glyph and label, laid out from a running
        /// X: glyphs at 380, 680 and 880, labels at 505, 740 and 940.
        /// </summary>
        private void draw_duel_control(SpriteBatch spriteBatch, byte fade)
        {
            Color col = Color.GreenYellow;

            Vector2 Position = new Vector2();
            Vector2 origin = new Vector2();
            // CONTROL
            string text;

            int StartxP = 240 + 140;

            Position = new Vector2(StartxP, 300);
            text = "*";

            col = Color.Gray;
            col.A = fade;

            origin = xboxc.MeasureString(text) / 2;

            spriteBatch.DrawString(xboxc, text, Position, col, 0, origin, GG.Scale1, SpriteEffects.None, 0);

            StartxP += 125;

            Position = new Vector2(StartxP, 290);
            text = "Rotate Ship";

            col = Color.White;
            col.A = fade;

            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, Position, col, 0, origin, 0.8f, SpriteEffects.None, 0);

            StartxP += 175;
            Position = new Vector2(StartxP, 300);
            text = "'";

            col = Color.Lavender;
            col.A = fade;

            origin = xboxc.MeasureString(text) / 2;

            spriteBatch.DrawString(xboxc, text, Position, col, 0, origin, GG.Scale1, SpriteEffects.None, 0);

            StartxP += 60;

            Position = new Vector2(StartxP, 290);
            text = "Thrust";

            col = Color.White;
            col.A = fade;

            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, Position, col, 0, origin, 0.8f, SpriteEffects.None, 0);
            StartxP += 140;

            Position = new Vector2(StartxP, 300);
            text = ")";

            col = Color.Lavender;
            col.A = fade;

            origin = xboxc.MeasureString(text) / 2;

            spriteBatch.DrawString(xboxc, text, Position, col, 0, origin, GG.Scale1, SpriteEffects.None, 0);

            StartxP += 60;

            Position = new Vector2(StartxP, 290);
            text = "Fire";

            col = Color.White;
            col.A = fade;

            origin = gameFont.MeasureString(text) / 2;

            spriteBatch.DrawString(gameFont, text, Position, col, 0, origin, 0.8f, SpriteEffects.None, 0);


        }
        /// <summary>
        /// Draws three columns 400 px apart (x 220, 620, 1020), each with two gate sprites 100 px
        /// apart and a centred label between them. Gates use the colour's RGB with the blinking
        /// fadeLamp alpha, while labels keep that RGB but take the page fade, so only the gates
        /// blink.
        /// </summary>
        private void drawgaterace(SpriteBatch spriteBatch, byte fade)
        {
            Vector2 Position = new Vector2();
            Vector2 origin = new Vector2();
            string text;

            Color col = Color.White;
            byte fadeLamp;
            float scaleGB = 0.8f;

            // Blink alpha 0.5 * 255 * (cos(lamptime / maxlamptime) + 1) stays within 0..255: 255
            // at lamptime 0, 0 at about 0.314 s where the cosine reaches -1, and 255 again at
            // about 0.628 s.
            fadeLamp = (byte)(.5f * 255 * (System.Math.Cos((lamptime / maxlamptime)) + 1));

            col = Color.Green;
            col.A = fadeLamp;
            int xpos = 220;
            int ypos = 375;
            // Gates are placed by their top-left corner, unlike the labels, which are centred on
            // their position.
            spriteBatch.Draw(gate, new Vector2(xpos, ypos), col);

            spriteBatch.Draw(gate, new Vector2(xpos, ypos + 100), col);

            Position = new Vector2(xpos + 20, ypos + 50);
            text = "Next Gate To Go";
            col.A = fade;
            origin = gameFont.MeasureString(text) / 2;
            spriteBatch.DrawString(gameFont, text, Position, col, 0, origin, scaleGB, SpriteEffects.None, 0);

            col = Color.Yellow;
            col.A = fadeLamp;

            
            xpos += 400;
            spriteBatch.Draw(gate, new Vector2(xpos, ypos), col);

            spriteBatch.Draw(gate, new Vector2(xpos, ypos + 100), col);

            Position = new Vector2(xpos + 20, ypos + 50);
            text = "Gate Passed";
            col.A = fade;
            origin = gameFont.MeasureString(text) / 2;
            spriteBatch.DrawString(gameFont, text, Position, col, 0, origin, scaleGB, SpriteEffects.None, 0);

            col = Color.Red;
            col.A = fadeLamp;


            xpos += 400;
            spriteBatch.Draw(gate, new Vector2(xpos, ypos), col);

            spriteBatch.Draw(gate, new Vector2(xpos, ypos + 100), col);

            Position = new Vector2(xpos + 20, ypos + 50);
            text = "Wrong Gate";
            col.A = fade;
            origin = gameFont.MeasureString(text) / 2;
            spriteBatch.DrawString(gameFont, text, Position, col, 0, origin, scaleGB, SpriteEffects.None, 0);

        }
        /// <summary>
        /// Draws nine power-up icons in three columns of three at x 220, 620 and 920, rows 70 px
        /// apart from y 360, each labelled with its GG.PowerUpType name. Icon n, counted down each
        /// column in turn, uses sheet cell n and enum value n + 1; for the middle column's second
        /// row n = 4, so Source.X is 80 and the enum value is 5.
        /// </summary>
        private void drawpowerup(SpriteBatch spriteBatch, byte fade)
        {
            Color col = Color.GreenYellow;

            Vector2 Position = new Vector2();
            Vector2 origin = new Vector2();
            string text;
            GG.PowerUpType pwtype;

            float scaleGB = 0.8f;

            int dx = 120;
            int dy = 10;
            int fx;

            Color colPU = Color.White;
            byte fadeLamp;
            // Same blink formula as drawgaterace, applied only to the icons; their labels use the
            // page fade.
            fadeLamp = (byte)(.5f * 255 * (System.Math.Cos((lamptime / maxlamptime)) + 1));
            colPU.A = fadeLamp;

            for (int y = 0; y < 3; y++)
            {
                fx = 220;
                // Sprite drawing
                Destination.X = fx;
                Destination.Y = 360 + y * 70;
                Source.X = 0 + y * 20;
                spriteBatch.Draw(puTexture,
                    Destination,
                    Source, colPU);
                // Each label is centred 120 px right and 10 px down from its icon's top-left
                // corner.
                Position = new Vector2(fx + dx, 360 + dy + y * 70);

                pwtype = (GG.PowerUpType)(y + 1);
                // Concatenating with an empty string turns the enum value into its name, or its
                // number if that value has no name.
                text = "" + pwtype;
                col = Color.Lavender;
                col.A = fade;

                origin = gameFont.MeasureString(text) / 2;
            
                spriteBatch.DrawString(gameFont, text, Position, col, 0, origin, scaleGB, SpriteEffects.None, 0);

            }

            for (int y = 0; y < 3; y++)
            {
                fx = 620;

                // Sprite drawing
                Destination.X = fx;
                Destination.Y = 360 + y * 70;
                Source.X = (y + 3) * 20;
                spriteBatch.Draw(puTexture,
                    Destination,
                    Source, colPU);
                Position = new Vector2(fx + dx, 360 + dy + y * 70);

                pwtype = (GG.PowerUpType)(y + 4);
                text = "" + pwtype;
                col = Color.Lavender;
                col.A = fade;

                origin = gameFont.MeasureString(text) / 2;

                spriteBatch.DrawString(gameFont, text, Position, col, 0, origin, scaleGB, SpriteEffects.None, 0);

            }

            for (int y = 0; y < 3; y++)
            {
                fx = 920;

                // Sprite drawing
                Destination.X = fx;
                Destination.Y = 360 + y * 70;
                Source.X = (y + 6) * 20;
                spriteBatch.Draw(puTexture,
                    Destination,
                    Source, colPU);
                Position = new Vector2(fx + dx, 360 + dy + y * 70);

                pwtype = (GG.PowerUpType)(y + 7);
                text = "" + pwtype;
                col = Color.Lavender;
                col.A = fade;

                origin = gameFont.MeasureString(text) / 2;

                spriteBatch.DrawString(gameFont, text, Position, col, 0, origin, scaleGB, SpriteEffects.None, 0);

            }




        }

        /// <summary>
        /// Draws a glyph from the xboxc font with its top-left at pos and GG.Scale1, then text2 in
        /// gameFont just after it; both are opaque white, so these prompts ignore the page fade.
        /// </summary>
        private void drawtextxc(SpriteBatch spriteBatch, Vector2 pos, string text1, string text2)
        {
            Color col = Color.White;

            Vector2 Po = new Vector2();
            Vector2 Ms = new Vector2();


            col = Color.White;
        
            Ms = xboxc.MeasureString(text1);

            spriteBatch.DrawString(xboxc, text1, pos, col, 0, Vector2.Zero, 
                                            GG.Scale1, SpriteEffects.None, 0);
 
            col = Color.White;
        
            Po = gameFont.MeasureString(text2);

            // Moves right by the glyph's scaled width plus a 4-pixel gap, and down by half the
            // difference of the two scaled heights, so the centre of the label lines up with the
            // centre of the glyph. For a 40x40 glyph at Scale1 1 and a 30-high label at Scale2
            // 0.8, x moves 44 and y moves 20 - 12 = 8.
            pos.X += 2 * 2 + Ms.X * GG.Scale1;
            pos.Y += Ms.Y * GG.Scale1 / 2 - Po.Y * GG.Scale2 / 2;
            spriteBatch.DrawString(gameFont, text2, pos, col, 0, Vector2.Zero, GG.Scale2, SpriteEffects.None, 0);

        }


        /// <summary>
        /// Draws the screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Clear the background
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0f, 0);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Get the viewport to calcolate the safe area
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            Rectangle fullscreen = new Rectangle(0, 0,
                                                     viewport.Width,
                                                     viewport.Height);

            // Setup the fade
            byte fade = TransitionAlpha;

            // Position of the Continue prompt; the Menu prompt goes 180 px to its right.
            int xpos = 470;
            int ypos = 600;

           

            // The page fade alpha replaces TransitionAlpha only while one of the page fade flags
            // is set.
            if (transitionIn || transitionOut) fade = fadeLocal;

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            // A Page value with no block here draws nothing but the cleared black background.
            if (Page == 0)
            {
                drawtext_race(spriteBatch, fade);

                draw_race_control(spriteBatch, fade);
                
                drawgaterace(spriteBatch, fade);

                drawtextxc(spriteBatch, new Vector2(xpos, ypos), "'","Continue");
                drawtextxc(spriteBatch, new Vector2(xpos + 180, ypos), ")", "Menu");
            }
            if (Page == 1)
            {
                drawtext_duel(spriteBatch, fade);
                draw_duel_control(spriteBatch, fade);

                drawpowerup(spriteBatch, fade);
                drawtextxc(spriteBatch, new Vector2(xpos, ypos), "'", "Continue");
                drawtextxc(spriteBatch, new Vector2(xpos + 180, ypos), ")", "Menu");
            }

            // Once the batch has ended, the screen-level transition darkens the whole back buffer
            // by 255 - TransitionAlpha whenever TransitionPosition is above zero, on top of the
            // per-item alpha.
            spriteBatch.End();

            // If the screen is in the process of transitioning, on or off,
            // then use a fade effect
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }



        #endregion

    }
}
