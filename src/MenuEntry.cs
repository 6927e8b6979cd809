#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// just draws the entry text string, but it can be customized to display menu
    /// entries in different ways. This also provides an event that will be raised
    /// when the menu entry is selected.
    /// </summary>
    class MenuEntry
    {
        /// <summary>
        /// The text rendered for this entry.
        /// </summary>
        string text;

        /// <summary>
        /// Tracks a fading selection effect on the entry.
        /// </summary>
        /// <remarks>
        /// The entries transition out of the selection effect when they are deselected.
        /// </remarks>
        float selectionFade;

        /// <summary>
        /// Gets or sets the text of this menu entry.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;
        /// <summary>
        /// Raised through OnSelectEntryL and OnSelectEntryR. Handlers subscribe to these separately
        /// from Selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> SelectedL;
        public event EventHandler<PlayerIndexEventArgs> SelectedR;

        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }
        protected internal virtual void OnSelectEntryL(PlayerIndex playerIndex)
        {
            if (SelectedL != null)
                SelectedL(this, new PlayerIndexEventArgs(playerIndex));
        }
        protected internal virtual void OnSelectEntryR(PlayerIndex playerIndex)
        {
            if (SelectedR != null)
                SelectedR(this, new PlayerIndexEventArgs(playerIndex));
        }

        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MenuEntry(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // When the menu selection changes, entries gradually fade between
            // their selected and deselected appearance, rather than instantly
            // popping to the new state.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            // selectionFade stays within 0 to 1 and moves 4 units per second, so a full fade takes
            // 0.25 s. At 60 frames per second that is about 0.067 per frame.
            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }

        /// <summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        public virtual void Draw(MenuScreen screen, Vector2 position,
                                     bool isSelected, GameTime gameTime)
        {
            // Draw the selected entry in COLSelSi. All other entries
            // are drawn in COLSelNo.

            Color color = isSelected ? GG.MenuCOLSelSi : GG.MenuCOLSelNo;
            // Pulsate the size of the selected menu entry.
            double time = gameTime.TotalGameTime.TotalSeconds;
            // pulsate runs from 0 to 2, so a fully selected entry swings between MenuEntryScale
            // and MenuEntryScale + 0.2, once every 2π/6 ≈ 1.05 s. Multiplying by selectionFade
            // removes the pulse from deselected entries.
            float pulsate = (float)Math.Sin(time * 6) + 1;
            float scale = GG.MenuEntryScale + pulsate * 0.1f * selectionFade;

            // Modify the alpha to fade text out during transitions.
            color = new Color(color.R, color.G, color.B, screen.TransitionAlpha);

            // Draw text, centered on the middle of each line.
            ScreenManager manager = screen.ScreenManager;
            SpriteBatch spriteBatch = manager.SpriteBatch;
            SpriteFont fontGame = manager.Gamefont;
            SpriteFont fontController = manager.Controllerfont;

            Color COL;
            Vector2 TSize,TSize1,TSize2;
            Vector2 pos;
            string text1, text2;

            // "CS" is a marker, not shown text. Such an entry draws two hints, 40 above and 40
            // below position and shifted 50 left, in plain white. It gets no pulse or transition
            // fade.
            if (text == "CS")
            {


                pos = position;
                pos.X -= 50; pos.Y -= 40;
                text1 = "'";
                text2 = "Join";
                COL = Color.White;
                TSize1 = fontController.MeasureString(text1);
                spriteBatch.DrawString(fontController, text1, pos, COL, 0, Vector2.Zero, GG.Scale1, SpriteEffects.None, 0);
                COL = Color.White;
                TSize2 = fontGame.MeasureString(text2);
                // Puts the label just right of the glyph, centred on its height, the same way as
                // drawtextxc.
                pos.X += 4 + TSize1.X * GG.Scale1; pos.Y += TSize1.Y * GG.Scale1 / 2 - TSize2.Y * GG.Scale2 / 2;
                spriteBatch.DrawString(fontGame, text2, pos, COL, 0, Vector2.Zero, GG.Scale2, SpriteEffects.None, 0);

                pos = position;
                pos.X -= 50; pos.Y += 40;
                text1 = ")";
                text2 = "Back";
                COL = Color.White;
                TSize1 = fontController.MeasureString(text1);
                spriteBatch.DrawString(fontController, text1, pos, COL, 0, Vector2.Zero, GG.Scale1, SpriteEffects.None, 0);
                COL = Color.White;
                TSize2 = fontGame.MeasureString(text2);
                pos.X += 4 + TSize1.X * GG.Scale1; pos.Y += TSize1.Y * GG.Scale1 / 2 - TSize2.Y * GG.Scale2 / 2;
                spriteBatch.DrawString(fontGame, text2, pos, COL, 0, Vector2.Zero, GG.Scale2, SpriteEffects.None, 0);

            }
            else
                if (text == "Exit")
                {
                    // Only the drawn label changes in trial mode; Text stays "Exit", so
                    // comparisons against Text still match.
                    if (GG.TrialMode.IsTrial)
                    {
                        text1 = "Exit/Buy";
                        // An origin of half the text size centres the string on position and
                        // scales it about that centre.
                        TSize = fontGame.MeasureString(text1) / 2;
                        spriteBatch.DrawString(fontGame, text1, position, color, 0,
                        TSize, scale, SpriteEffects.None, 0);
                    }
                    else
                    {
                        TSize = fontGame.MeasureString(text) / 2;
                        spriteBatch.DrawString(fontGame, text, position, color, 0,
                        TSize, scale, SpriteEffects.None, 0);
                    }
                }
                else
                {
                    TSize = fontGame.MeasureString(text) / 2;
                    spriteBatch.DrawString(fontGame, text, position, color, 0,
                    TSize, scale, SpriteEffects.None, 0);
                }
        }

        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            // Always one line of the game font, whatever the pulse scale, even for the two-row
            // "CS" hints.
            return screen.ScreenManager.Gamefont.LineSpacing;
        }
    }
}
