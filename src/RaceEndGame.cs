/*
 * Shows the end-of-match result and lets the player replay or return to the menus. Draw calls
 * GameOver each frame, which lays out a winner or game-over title, the level name and the best
 * lap, and records a new best lap in GG.GameScore the first time it qualifies, latching that in
 * best so the insert is not repeated. HandleInput either reloads gameplay for the current
 * GG.currentGameQuadro through LoadingScreen or replaces this screen with the background map and
 * main menu. The fonts come from ScreenManager in LoadContent, which must run before Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    /// <summary>
    /// Presents the end of race screen, showing the result and
    /// offering to play again or go back to the menu.
    /// </summary>
    class RaceEndGame : GameScreen
    {
        #region Fields

        /// <summary>
        /// Fonts borrowed from ScreenManager; UnloadContent only drops these references.
        /// </summary>
        SpriteFont gameFont;
        SpriteFont xboxc;
        /// <summary>
        /// Latched true once the best lap has been inserted, so Insert happens at most once per
        /// screen and the notice stays up on later frames.
        /// </summary>
        bool best;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public RaceEndGame()
        {
            // Transition times the base screen uses for TransitionAlpha and TransitionPosition,
            // which Draw uses to darken the frame.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            best = false;
         
        }


        /// <summary>
        /// Loads the shared fonts used by this screen.
        /// </summary>
        public override void LoadContent()
        {
            gameFont = ScreenManager.Gamefont;
            xboxc = ScreenManager.Controllerfont;

            // Resets the game clock's elapsed time so the load does not show up as one long frame.
            ScreenManager.Game.ResetElapsedTime();
        }


        /// <summary>
        /// Free the content.
        /// </summary>
        public override void UnloadContent()
        {
            gameFont = null;
            xboxc = null;
           
        }


        #endregion

        #region Update and Draw

        /// <summary>
        /// Beyond the base transition update, nothing changes per frame here.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsActive)
             {
                 
             }
        }


        /// <summary>
        /// Responds to user input, replaying the race or going back to the menu.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            
            
            // Look up inputs for the active player profile.
            PlayerIndex controllingPlayer;
            int PlayerNumber = (int)GG.controllingPlayer1;
            int PlayerNumber2 = (int)GG.controllingPlayer2;

            KeyboardState keyboardState = input.CurrentKeyboardStates[PlayerNumber];
            GamePadState gamePadState = input.CurrentGamePadStates[PlayerNumber];

            bool gamePadDisconnected = !gamePadState.IsConnected &&
                                       input.GamePadWasConnected[PlayerNumber];

            // Cancel exits and pushes the background map and main menu directly, with a null
            // controlling player, instead of going through LoadingScreen.
            if (input.IsMenuCancel(ControllingPlayer,out controllingPlayer))
            {
                GG.Audio.PlayMenuCancel();
                ExitScreen();
                ScreenManager.AddScreen(new BackgroundMapScreen(), null);
                ScreenManager.AddScreen(new MainMenuScreen(), null);
            }

            // Select replays the same mode: LoadingScreen gets a fresh GameplayRace or
            // GameplayDuel chosen by GG.currentGameQuadro. In any other mode only the select sound
            // plays and the screen stays.
            if (input.IsMenuSelect(ControllingPlayer, out controllingPlayer))
            {
                GG.Audio.PlayMenuSelect();
                if ( GG.currentGameQuadro == GG.GameQuadro.Race )
                {
                   ExitScreen();
                   LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayRace());
                }

                if ( GG.currentGameQuadro == GG.GameQuadro.Deadmatch )
                {
                   ExitScreen();
                   LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayDuel());
                }
            }

        }

        /// <summary>
        /// Two-player games centre a winner title at that player's title position and stack lines
        /// below it by the scaled line spacing; other games use fixed positions down from (640,
        /// 180). Both layouts show the level name, the best-lap text and, when earned, a new-best
        /// notice, all at scale 1.2.
        /// </summary>
        private void GameOver(SpriteBatch spriteBatch)
        {
            float s = 1.2f; // Scale

            Color cFont = Color.White;
            Vector2 position = new Vector2();
            Vector2 origin = new Vector2();

            string text;

            if (GG.currentGameType == GG.GameType.TwoPlayer)
            {
                if (GG.PLWinner == GG.Player.P1)
                {
                    position = GG.P1TitlePOS;
                    text = "Player One Win!";
                    origin = gameFont.MeasureString(text) / 2;
                    spriteBatch.DrawString(gameFont, text, position, cFont,
                                            0, origin, s, SpriteEffects.None, 0);
                }
                else
                {
                    position = GG.P2TitlePOS;
                    text = "Player Two Win!";
                    origin = gameFont.MeasureString(text) / 2;
                    spriteBatch.DrawString(gameFont, text, position, cFont,
                                            0, origin, s, SpriteEffects.None, 0);

                }
                // Each following line steps down by LineSpacing × GG.MenuEntryScale from the
                // winner's title.
                position.Y += (gameFont.LineSpacing * GG.MenuEntryScale);
                // GG.RaceLevelName is indexed by the current level's numeric value.
                text = GG.RaceLevelName[(int)GG.currentGameLevel];
                origin = gameFont.MeasureString(text) / 2;
                spriteBatch.DrawString(gameFont, text, position, cFont,
                                        0, origin, s, SpriteEffects.None, 0);

                position.Y += gameFont.LineSpacing * GG.MenuEntryScale;
                text = GG.TBestLap;
                // A null best-lap text is replaced by a dash placeholder so MeasureString and
                // DrawString always get a string.
                if (text == null) text = "-:--:---";
                origin = gameFont.MeasureString(text) / 2;
                spriteBatch.DrawString(gameFont, text, position, cFont,
                                        0, origin, s, SpriteEffects.None, 0);

                // Draw a New Best laptime ( If any )
                if (GG.GameScore.IsBest(GG.BestLap, (int)GG.currentGameLevel) || best )
                {
                    // Insert runs once, on the first Draw that finds the new best lap.
                    if (!best) GG.GameScore.Insert(GG.BestLap, (int)GG.currentGameLevel);
                    // Setting best keeps the notice drawn on later frames whatever IsBest then
                    // returns.
                    best = true;
                    position.Y += gameFont.LineSpacing * GG.MenuEntryScale;
                    text = "New Best Lap!";
                    origin = gameFont.MeasureString(text) / 2;
                    spriteBatch.DrawString(gameFont, text, position, cFont,
                                            0, origin, s, SpriteEffects.None, 0);
                }
            }
            else
            {
                // Single-player layout: fixed steps of 90, 60 and 60 pixels below the title.
                position = new Vector2(640, 180);
                text = "GAME OVER";
                origin = gameFont.MeasureString(text) / 2;
                spriteBatch.DrawString(gameFont, text, position, cFont,
                                        0, origin, s, SpriteEffects.None, 0);

                position.Y += 90;
                text = GG.RaceLevelName[(int)GG.currentGameLevel];
                origin = gameFont.MeasureString(text) / 2;
                spriteBatch.DrawString(gameFont, text, position, cFont,
                                        0, origin, s, SpriteEffects.None, 0);

                position.Y += 60;
                text = GG.TBestLap;
                if ( text == null ) text = "-:--:---";
                origin = gameFont.MeasureString(text) / 2;
                spriteBatch.DrawString(gameFont, text, position, cFont,
                                        0, origin, s, SpriteEffects.None, 0);

                // Draw a New Best laptime ( If any )
                if (GG.GameScore.IsBest(GG.BestLap, (int)GG.currentGameLevel) || best )
                {
                    // Same guard as the two-player branch: Insert runs only on the first Draw that
                    // qualifies.
                    if (!best) GG.GameScore.Insert(GG.BestLap, (int)GG.currentGameLevel);
                    best = true;
                    position.Y += 60;
                    text = "New Best Lap!";
                    origin = gameFont.MeasureString(text) / 2;
                    spriteBatch.DrawString(gameFont, text, position, cFont,
                                            0, origin, s, SpriteEffects.None, 0);
                }
            }

        }

        /// <summary>
        /// Same glyph-plus-label layout as the credits screen: label 4 pixels right of the scaled
        /// glyph, vertical centres aligned.
        /// </summary>
        private void drawtextxc(SpriteBatch spriteBatch, Vector2 pos, string text1, string text2)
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
        /// Draws without clearing the back buffer, with the Play prompt at (490, 600) and the Menu
        /// prompt 180 pixels to its right.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);
            byte fade = TransitionAlpha;

            int y = 600;
            int x = 490;

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            GameOver(spriteBatch);

           drawtextxc(spriteBatch, new Vector2(x,y), "'", "Play");
           drawtextxc(spriteBatch, new Vector2(x + 180, y), ")", "Menu");

            spriteBatch.End();

            // If the game is transitioning, darken the entire screen.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }


        #endregion
    }
}
