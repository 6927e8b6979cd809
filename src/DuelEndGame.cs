/*
 * End-of-match screen that names the winner and offers to replay the same mode or return to the
 * main menu. LoadContent borrows the shared fonts from the ScreenManager. Draw centres the winner
 * line and lays out two controller-glyph prompts, and HandleInput reacts to cancel and select for
 * the controlling player. Leaving for the menu re-adds the background map and main menu screens.
 * Replay goes through LoadingScreen with a fresh gameplay screen chosen by GG.currentGameQuadro.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace GameStateManagement
{
    class DuelEndGame : GameScreen
    {
        SpriteFont gameFont;
        SpriteFont xboxc;

        public DuelEndGame()
        {
            // Fades in over 1.5 seconds and out over 0.5; Draw darkens the back buffer while
            // either transition runs.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            gameFont = this.ScreenManager.Gamefont;
            xboxc = this.ScreenManager.Controllerfont;

            // Resetting elapsed time keeps the time spent loading from arriving as one large step
            // on the next update.
            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            gameFont = null;
            xboxc = null;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsActive)
            {
            }
        }

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Look up inputs for the active player profile.
            PlayerIndex playerIndex;
            int i = (int)GG.controllingPlayer1;
            int iotherPlayer = (int)GG.controllingPlayer2;
            KeyboardState keyboardState = input.CurrentKeyboardStates[i];
            GamePadState gamePadState = input.CurrentGamePadStates[i];

            bool gamePadDisconnected = !gamePadState.IsConnected &&
                                       input.GamePadWasConnected[i];

            // Cancel exits and rebuilds the same screen stack the game starts with: the background
            // map below and the main menu on top.
            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                GG.Audio.PlayMenuCancel();
                this.ExitScreen();
                this.ScreenManager.AddScreen(new BackgroundMapScreen(), null);
                this.ScreenManager.AddScreen(new MainMenuScreen(), null);
            }
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                GG.Audio.PlayMenuSelect();
                // Only Race and Deadmatch restart a game. With any other mode, only the select
                // sound plays and the screen stays.
                if (GG.currentGameQuadro == GG.GameQuadro.Race)
                {
                    this.ExitScreen();
                    LoadingScreen.Load(this.ScreenManager, true, ControllingPlayer, new GameplayRace());
                }
                if (GG.currentGameQuadro == GG.GameQuadro.Deadmatch)
                {
                    this.ExitScreen();
                    LoadingScreen.Load(this.ScreenManager, true, ControllingPlayer, new GameplayDuel());
                }
            }
        }
        
        /// <summary>
        /// Any winner other than P1 is shown as player two. The origin is half the measured text
        /// size, so the text is centred on the title position and scaled by 1.2 around its centre.
        /// </summary>
        void GameOver(SpriteBatch spriteBatch)
        {
            float scale = 1.2f;
            Color c = Color.White;
            Vector2 pos = new Vector2();
            Vector2 siz = new Vector2();
            string text;
            if (GG.PLWinner == GG.Player.P1)
            {
                pos = GG.P1TitlePOS;
                text = "Player One Win!";
                siz = gameFont.MeasureString(text) / 2;
                spriteBatch.DrawString(gameFont, text, pos, c, 0, siz, scale, SpriteEffects.None, 0);
            }
            else
            {
                pos = GG.P2TitlePOS;
                text = "Player Two Win!";
                siz = gameFont.MeasureString(text) / 2;
                spriteBatch.DrawString(gameFont, text, pos, c, 0, siz, scale, SpriteEffects.None, 0);
            }
        }
        
        /// <summary>
        /// Draws text1 in the controller font at pos, then text2 in the game font 4 pixels to its
        /// right, vertically centred on it. For example, a glyph 40 high at Scale1 1 and a label 20
        /// high at Scale2 1 lowers the label by 20 - 10 = 10.
        /// </summary>
        private void drawtextxc(SpriteBatch spriteBatch, Vector2 pos, string text1, string text2)
        {
            Color c;
            Vector2 size1 = new Vector2();
            Vector2 size2 = new Vector2();
            c = Color.White;
            size1 = xboxc.MeasureString(text1);
            spriteBatch.DrawString(xboxc, text1, pos, c, 0, Vector2.Zero, GG.Scale1, SpriteEffects.None, 0);
            c = Color.White;
            size2 = gameFont.MeasureString(text2);
            pos.X += 4 + size1.X * GG.Scale1;
            pos.Y += size1.Y * GG.Scale1 / 2 - size2.Y * GG.Scale2 / 2;
            spriteBatch.DrawString(gameFont, text2, pos, c, 0, Vector2.Zero, GG.Scale2, SpriteEffects.None, 0);
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport screenViewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, screenViewport.Width, screenViewport.Height);
            byte fade = TransitionAlpha;
            // Fixed pixel coordinates for the prompt row; the second prompt sits 180 to the right
            // of the first.
            int rigaxc = 600;
            int colxc = 490;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            GameOver(spriteBatch);
            drawtextxc(spriteBatch, new Vector2(colxc, rigaxc), "'", "Play");
            drawtextxc(spriteBatch, new Vector2(colxc + 180, rigaxc), ")", "Menu");

            spriteBatch.End();

            // TransitionPosition is above zero while fading in or out; the black overlay's
            // strength is the inverse of the transition alpha.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
    }
}
