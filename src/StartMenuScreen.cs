/*
 * Popup menu titled "Paused": Start Game closes it, and Quit Game asks for confirmation, after
 * which a loading screen brings up BackgroundMapScreen and MainMenuScreen. Draw dims the screens
 * beneath before drawing the menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace GameStateManagement
{
    class StartMenuScreen : MenuScreen
    {
        public StartMenuScreen()
            : base("Paused", GG.MenuPOS, GG.TitlePOS)
        {
            IsPopup = true;
            MenuEntry StartGameMenuEntry = new MenuEntry("Start Game");
            MenuEntry QuitGameMenuEntry = new MenuEntry("Quit Game");
            StartGameMenuEntry.Selected += OnCancel;
            QuitGameMenuEntry.Selected += QuitGameMenuEntrySelected;
            MenuEntries.Add(StartGameMenuEntry);
            MenuEntries.Add(QuitGameMenuEntry);
        }


        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Clearing the flag switches BackgroundMapScreen to the wave-only mode, and it stays
            // cleared even if the quit is declined.
            GG.MapBackground = false;
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Are you sure you want to exit this game?");
            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;
            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }

        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundMapScreen(), new MainMenuScreen());
        }
        public override void Draw(GameTime gameTime)
        {
            // The fade is two thirds of the transition alpha, in integer maths: 255 gives 170.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha*2/3);
            base.Draw(gameTime);
        }
   }
}
