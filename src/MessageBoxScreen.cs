/*
 * Pops up a message over the screens beneath it, which are darkened, with "Accept" and "Back"
 * prompts made of a controller-font glyph and a label. A menu-select input raises Accepted, and a
 * cancel input raises Cancelled. Either one then plays a menu sound and exits the screen.
 * LoadContent loads the background texture once. Draw recomputes the text size, the centred
 * position and the padded background rectangle from the viewport on every call.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Horizontal and vertical padding, in pixels, that the background rectangle extends beyond
        /// the text area.
        /// </summary>
        const int hPad = 32;
        const int vPad = 16;

        string message;
        Texture2D gradientTexture;
        SpriteBatch spriteBatch;
        SpriteFont font;
        SpriteFont xcnt;
        Viewport viewport;
        Vector2 viewportSize;
        Vector2 textSize;
        Vector2 textPosition;
        Rectangle backgroundRectangle;                

        #endregion

        #region Events

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion

        #region Initialization

 
        /// <summary>
        /// Constructs a new message box screen with a cancel option.
        /// </summary>
        public MessageBoxScreen(string message) : this(message, true)
        { }
        /// <summary>
        /// Constructs a new message box screen.
        /// </summary>
        public MessageBoxScreen(string message, bool includeUsageText)
        {
            if(includeUsageText)
                this.message = message;
            else
                this.message = message;
            IsPopup = true;
            // Transitioning on and off each take 0.2 seconds.
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }



        #endregion

        #region Overrides

      

        #endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input,GameTime gameTime)
        {
            // Filled by whichever check matches, with the player who pressed, and forwarded in the
            // event arguments.
            PlayerIndex playerIndex;

            // Select is checked before cancel, so when both occur in the same frame, only Accepted
            // is raised. Each event fires before the sound and ExitScreen, so its handlers run
            // while this screen is still exiting.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));
                GG.Audio.PlayMenuOk();
                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));
                GG.Audio.PlayMenuCancel();
                ExitScreen();

            }
        }

        #endregion

        #region Draw
        public override void LoadContent()
        {
            ContentManager content =this.ScreenManager.Game.Content;
            gradientTexture = content.Load<Texture2D>("gradient");

        }
        /// <summary>
        /// Draws the glyph text1 in the controller font at pos with GG.Scale1, then draws text2 in
        /// the game font 4 pixels to its right with GG.Scale2, vertically centred on the glyph. For
        /// example, with a glyph 40 high, a label 20 high and both scales 1, the label moves down
        /// by 20 - 10 = 10. It relies on the font fields that Draw sets.
        /// </summary>
        private void drawtextxc(SpriteBatch spriteBatch, Vector2 pos, string text1, string text2)
        {
            Color COL;
            Vector2 TSize, TSize1, TSize2;
            COL = Color.White;
            TSize1 = xcnt.MeasureString(text1);
            spriteBatch.DrawString(xcnt, text1, pos, COL, 0, Vector2.Zero, GG.Scale1, SpriteEffects.None, 0);
            COL = Color.White;
            TSize2 = font.MeasureString(text2);
            pos.X += 4 + TSize1.X * GG.Scale1; pos.Y += TSize1.Y * GG.Scale1 / 2 - TSize2.Y * GG.Scale2 / 2;
            spriteBatch.DrawString(font, text2, pos, COL, 0, Vector2.Zero, GG.Scale2, SpriteEffects.None, 0);
        }
        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The batch and the fonts are fetched again on every Draw; drawtextxc reads the fields
            // set here.
            spriteBatch = this.ScreenManager.SpriteBatch;
            font = this.ScreenManager.Gamefont;
            xcnt = this.ScreenManager.Controllerfont;

            Vector2 pos = Vector2.Zero, TSize;
            // Darken down any other screens that were drawn beneath the popup.
            viewport = this.ScreenManager.GraphicsDevice.Viewport;
            viewportSize = new Vector2(viewport.Width, viewport.Height);

           
            // Center the message text in the viewport.
            textSize = font.MeasureString(message); textSize.Y *= 3.2f;
            textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            backgroundRectangle = new Rectangle((int)textPosition.X - hPad,
                                                    (int)textPosition.Y - vPad,
                                                    (int)textSize.X + hPad * 2,
                                                    (int)textSize.Y + vPad * 2);
            // Darkens everything already drawn to two thirds of this screen's transition alpha.
            this.ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);



            // Fade the popup alpha during transitions.
            Color color = new Color((byte)255, (byte)255, (byte)255, TransitionAlpha);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            // Draw the background rectangle.
            spriteBatch.Draw(gradientTexture, backgroundRectangle, color);

            // Draw the message box text.
            spriteBatch.DrawString(font, message, textPosition, color);

            // The prompts sit at fixed offsets from the message's top-left corner: 60 pixels down,
            // and 220 and 380 pixels right. They do not depend on the message width.
            drawtextxc(spriteBatch, new Vector2(textPosition.X + 220, textPosition.Y + 60), "'", "Accept");
            drawtextxc(spriteBatch, new Vector2(textPosition.X + 380, textPosition.Y + 60), ")", "Back");

            spriteBatch.End();
        }


        #endregion
    }
}
