/*
 * Builds the title menu: six entries, each wired to a handler that stores game settings in GG or
 * pushes the next screen onto ScreenManager. Cancelling, or choosing Exit, either asks for
 * confirmation before quitting or, in trial mode, goes through profile sign-in and a purchase
 * offer. Building the menu also starts the menu music and sets GG.FromMenu.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen()
            : base("Graviton", GG.MenuPOS, GG.TitlePOS)
        {
            // Create our menu entries.
            MenuEntry Play1GameMenuEntry = new MenuEntry("One Player");
            MenuEntry Play2GameMenuEntry = new MenuEntry("Two Players");

            MenuEntry optionsMenuEntry = new MenuEntry("Options");
            MenuEntry helpMenuEntry = new MenuEntry("Help");
            MenuEntry creditsMenuEntry = new MenuEntry("Credits");
            MenuEntry exitMenuEntry = new MenuEntry("Exit");

            // Hook up menu event handlers.
            Play1GameMenuEntry.Selected += Play1GameMenuEntrySelected;
            Play2GameMenuEntry.Selected += Play2GameMenuEntrySelected;

            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            helpMenuEntry.Selected += HelpMenuEntrySelected;
            creditsMenuEntry.Selected += CreditsMenuEntrySelected;

            // Exit is bound to the base class's OnCancel event handler rather than to a handler of
            // its own.
            exitMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(Play1GameMenuEntry);
            MenuEntries.Add(Play2GameMenuEntry);

            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(helpMenuEntry);
            MenuEntries.Add(creditsMenuEntry);
            MenuEntries.Add(exitMenuEntry);

            // Runs each time a MainMenuScreen is constructed, not on every return to it.
            GG.Audio.PlayMusic1();
            GG.FromMenu = true;
        }


        #endregion

        #region Handle Input



        ///// <summary>
        ///// Event handler for when the Play Game menu entry is selected.
        ///// </summary>
        void Play1GameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {

            // Both play handlers fix the mode to Race and turn the map background on before
            // opening player setup; they differ only in game type and in the screen they open.
            GG.currentGameType = GG.GameType.OnePlayer;
            GG.currentGameQuadro = GG.GameQuadro.Race;
            GG.MapBackground = true;
            ScreenManager.AddScreen(new Player1MenuScreen(), e.PlayerIndex);
            
        }

        void Play2GameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {

            GG.currentGameType = GG.GameType.TwoPlayer;
            GG.currentGameQuadro = GG.GameQuadro.Race;
            GG.MapBackground = true;
            ScreenManager.AddScreen(new Player2MenuScreen(), e.PlayerIndex);
            
        }

        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Each screen opened from this menu is added for the player who made the selection.
            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Help menu entry is selected.
        /// </summary>
        void HelpMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {

            ScreenManager.AddScreen(new HelpScreen(), e.PlayerIndex);

        }
        void CreditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {

            ScreenManager.AddScreen(new CreditsScreen(), e.PlayerIndex);

        }

        /// <summary>
        /// When the user cancels the main menu, ask if they want to exit the sample.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {

            MessageBoxScreen confirmExitMessageBox;

            ProfileSignInScreen profileSignInscreen;


            // The cancel sound plays before either branch, so it is heard whether the game then
            // asks to exit or offers a purchase.
            GG.Audio.PlayMenuCancel();

            // Full version: a single confirm box, and accepting it quits through
            // ConfirmExitMessageBoxAccepted.
            if (!GG.TrialMode.IsTrial)
            {

                confirmExitMessageBox = new MessageBoxScreen("Are you sure you want to exit this game?", false);

                confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;
                ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
            }
            else
            {

                // Trial version: the background is switched off and a sign-in screen is prepared
                // whose handler offers the purchase once a profile signs in.
                GG.MapBackground = false;
                profileSignInscreen = new ProfileSignInScreen();
                profileSignInscreen.ProfileSignedIn +=
                    delegate
                    {
                        MessageBoxScreen confirmPurchaseMessageBox =
                            new MessageBoxScreen("Would you like to purchase this game?");
                        confirmPurchaseMessageBox.Accepted += (object o, PlayerIndexEventArgs thisPIE) =>
                        {
                            // Marked as offered even when the gamer cannot purchase, so once
                            // haveShownGuide is also set, a later cancel skips straight to the
                            // exit box.
                            GG.haveShownMarketplace = true;
                            if (ValidProfileSignedIn(playerIndex))
                                Guide.ShowMarketplace(playerIndex);
                        };
                        confirmPurchaseMessageBox.Cancelled += (object o, PlayerIndexEventArgs thisPIE) =>
                        {
                            // Declining the purchase quits the game at once, with no further
                            // confirmation.
                            ScreenManager.Game.Exit();
                        };
                        ScreenManager.AddScreen(confirmPurchaseMessageBox, playerIndex);
                    };

                // Once both the guide and the marketplace have been shown, no purchase offer is
                // made and only the exit confirmation appears.
                if (GG.haveShownGuide && GG.haveShownMarketplace)
                {
                    confirmExitMessageBox = new MessageBoxScreen("You can't purchase. Exit this game?", false);

                    confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;
                    ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
                }
                else
                {
                    ScreenManager.AddScreen(profileSignInscreen, playerIndex);
                }

                

            }

          


        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Turns the map background off before asking the game to exit.
            GG.MapBackground = false;
            ScreenManager.Game.Exit();
        }
        /// <summary>
        /// A purchase needs all three: a gamer signed in at that index, a Live sign-in, and the
        /// purchase-content privilege; if any is missing it returns false and the marketplace is
        /// not shown.
        /// </summary>
        private bool ValidProfileSignedIn(PlayerIndex playerindex)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[playerindex];
            if (gamer == null)
                return false;
            if (!gamer.IsSignedInToLive)
                return false;
            if (!gamer.Privileges.AllowPurchaseContent)
                return false;
            return true;
        }
        #endregion
    }
}
