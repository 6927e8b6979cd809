using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume, restart or quit.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        #region Initialization

        
        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen() : base ( "Paused",GG.MenuPOS, GG.TitlePOS ) 
        {
            // Marked as a popup so the gameplay screen underneath keeps drawing and is darkened by
            // Draw instead of being hidden.
            IsPopup = true;

            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            MenuEntry restartGameMenuEntry = new MenuEntry("ReStart Game");
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Game");
            
            // Resume reuses the base cancel handler, so selecting it behaves the same as pressing
            // back and simply closes this popup.
            resumeGameMenuEntry.Selected += OnCancel;
            restartGameMenuEntry.Selected += OnRestart;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;
            
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(restartGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }

        #endregion


        #region Handle Input


        /// <summary>
        /// Event handler for when the ReStart Game menu entry is selected.
        /// </summary>
        void OnRestart(object sender, PlayerIndexEventArgs e)
        {
            // Restart reloads a fresh gameplay screen for the current mode; if the mode is neither
            // Race nor Deadmatch, nothing happens.
            if (GG.currentGameQuadro == GG.GameQuadro.Race)
                LoadingScreen.Load(this.ScreenManager, true, ControllingPlayer, new GameplayRace());

            if (GG.currentGameQuadro == GG.GameQuadro.Deadmatch)
                LoadingScreen.Load(this.ScreenManager, true, ControllingPlayer, new GameplayDuel());
            
        }

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Cleared before the confirmation box is shown, and cleared again on accept.
            GG.MapBackground = false;
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Are you sure you want to exit this game?");

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);

        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to quit" message box. This uses the loading screen to
        /// transition from the game back to the main menu screen.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e )
        {
            GG.MapBackground = false;
            // The loading screen replaces every screen, including the paused game, with the
            // background map and the main menu; passing null means no single player controls the
            // menu.
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundMapScreen(),new MainMenuScreen());
        }


        #endregion


        #region Draw

        
        /// <summary>
        /// Draws the pause menu screen. This darkens down the gameplay screen
        /// that is underneath us, and then chains to the base MenuScreen.Draw.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            
            // Draw the menu.
            base.Draw(gameTime);
        }


        #endregion
    }
}
