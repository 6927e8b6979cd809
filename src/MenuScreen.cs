#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to back out of the screen.
    /// </summary>
    internal abstract class MenuScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Drawn centred on TitlePos with titleColor and titleScale; the parameterless constructor
        /// leaves all three at their defaults.
        /// </summary>
        private string menuTitle;
        /// <summary>
        /// Gets the list of menu entries, so derived classes can add
        /// or change the menu contents.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        List<MenuEntry> menuEntries = new List<MenuEntry>();
        /// <summary>
        /// Index of the highlighted entry. It starts on the first entry, and HandleInput wraps it
        /// at both ends.
        /// </summary>
        int selectedEntry = 0;

        public Vector2 MenuPos;
        private Vector2 TitlePos;
        Vector2 temppos;

        private SpriteBatch spriteBatch;
        private SpriteFont font;

        private Vector2 titleOrigin;
        private Color titleColor;
        private float titleScale;

        #endregion

        #region Initialization


        public MenuScreen(string menuTitle, Vector2 menupos,  Vector2 titlepos)
        {
            this.menuTitle = menuTitle;
            MenuPos = menupos;
            TitlePos = titlepos;
            temppos= Vector2.Zero;
            titleColor = GG.MenuCOLSelNo;
            titleScale = GG.TitleScale;
            // Only the screen with this exact title gets the larger scale, and Draw adds the
            // credit line and trial badge for that same title.
            if (menuTitle == "Graviton")
                titleScale = 4.0f;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        
        }

        public MenuScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input,GameTime gameTime)
        {
            // Move to the previous menu entry?
            PlayerIndex playerIndex;

            if (input.IsMenuUp(ControllingPlayer, out playerIndex))
            { 
                    selectedEntry--;

                // Moving up from the first entry wraps to the last one. With three entries, 0
                // becomes 2.
                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
                GG.Audio.PlayMenuMove();
            }

            // Move to the next menu entry?
            if (input.IsMenuDown(ControllingPlayer, out playerIndex))
            {
                    selectedEntry ++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
                GG.Audio.PlayMenuMove();
            }

            // Only one of select, cancel, left and right is handled per call, in this order, so
            // select wins over the others. Up and down are separate checks and are not blocked by
            // them.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
            else if (input.IsMenuLeft(ControllingPlayer, out playerIndex))
            {
                OnSelectEntryL(selectedEntry, playerIndex);
            }
            else if (input.IsMenuRight(ControllingPlayer, out playerIndex))
            {
                OnSelectEntryR(selectedEntry, playerIndex);
            } 
        }


        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            GG.Audio.PlayMenuSelect();
            // Acts on the highlighted entry through selectedEntry, whatever index is passed in.
            menuEntries[selectedEntry].OnSelectEntry(playerIndex);
        }

        protected virtual void OnSelectEntryL(int entryIndex, PlayerIndex playerIndex)
        {
            GG.Audio.PlayMenuSelect();
            menuEntries[selectedEntry].OnSelectEntryL(playerIndex);
        }


        protected virtual void OnSelectEntryR(int entryIndex, PlayerIndex playerIndex)
        {
            GG.Audio.PlayMenuSelect();
            menuEntries[selectedEntry].OnSelectEntryR(playerIndex);
        }
        
        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            GG.Audio.PlayMenuCancel();
            ExitScreen();
        }

        /// <summary>
        /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }
        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Update each nested MenuEntry object.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // A menu that is not active shows no highlighted entry.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            spriteBatch = ScreenManager.SpriteBatch;
            font = ScreenManager.Gamefont;

            titleOrigin = font.MeasureString(menuTitle) / 2;
            temppos = MenuPos;
            // Squaring the transition position eases the slide. At 0.5 the menu is 64 px left
            // while sliding on, or 128 px right while sliding off. At 0 there is no offset.
            float pow = (float)Math.Pow(TransitionPosition, 2);
            if (ScreenState == ScreenState.TransitionOn)
                temppos.X -= pow * 256;
            else
            {
                temppos.X += pow * 512;
            }
            
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            // Draw each menu entry in turn.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, temppos, isSelected, gameTime);
                // Entries stack downward, each one moved by its height times the shared menu entry
                // scale.
                temppos.Y += menuEntry.GetHeight(this) * GG.MenuEntryScale;
            }
 
            temppos = TitlePos;
            // The title fades with the screen and rises by up to 100 px as the transition position
            // grows.
            titleColor.A = TransitionAlpha;
            temppos.Y -= pow * 100;

            spriteBatch.DrawString(font, menuTitle, temppos , titleColor, 0,
                                   titleOrigin, titleScale, 0, 0);
        
            spriteBatch.End();


            // The credit line and trial badge use their own Begin/End pair and appear only on the
            // screen with this title.
            if (menuTitle == "Graviton")
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                string temp = "CopyRight (c) 2010 - Dario Fenwick";
                spriteBatch.DrawString(font, temp, new Vector2(640,640), Color.White, 0,
                           font.MeasureString(temp)/2, 0.65f, 0, 0);

                if (GG.TrialMode.IsTrial == true)
                {
                    temp = "Trial";
                    spriteBatch.DrawString(font, temp, new Vector2(950, 235), Color.Red, 0, font.MeasureString(temp) / 2, 1f, 0, 0);

                }
                    spriteBatch.End();
            }
    }
        #endregion
    }
}
