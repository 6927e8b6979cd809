#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Popup menu that comes up over the top of the other screens and
    /// records which controller belongs to player one.
    /// </summary>
    internal class InputP1MenuScreen: MenuScreen
    {
        #region Fields

        Texture2D gradientTexture;

        SpriteBatch spriteBatch;
 
        Rectangle backgroundRectangle;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public InputP1MenuScreen():base("PLAYER ONE!",GG.P1MenuPOS,GG.P1TitlePOS )
        {
            // A popup leaves the screens underneath visible. Draw darkens them instead of hiding
            // them.
            IsPopup = true;

            // MenuPos is already set by the base constructor. The panel is 452x325 and starts 230
            // px left of and 165 px above the menu position. A menu at (640,360) gives a panel at
            // (410,195).
            backgroundRectangle = new Rectangle((int)MenuPos.X - 230,
                                                (int)MenuPos.Y - 165, 452, 325);


            MenuEntry continueGameMenuEntry = new MenuEntry("CS");
            // Hook up menu event handlers.
                         

            continueGameMenuEntry.Selected += ContinueMenuEntrySelected; 
            // Add entries to the menu.
            MenuEntries.Add(continueGameMenuEntry);
         
        }

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content; 

            gradientTexture = content.Load<Texture2D>("gradient");
        
           
        }


        #endregion

         void ContinueMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Whichever controller pressed select becomes player one. The player-two screen is
            // then opened over this one, and this popup is not exited.
            GG.controllingPlayer1 = e.PlayerIndex;
            ScreenManager.AddScreen(new InputP2MenuScreen(), null);
          
        }

        
        #region Draw


        /// <summary>
        /// Draws the popup menu screen. This darkens down the screens
        /// that are underneath us, and then chains to the base MenuScreen.Draw.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            spriteBatch = ScreenManager.SpriteBatch;
            // Darkens the screens below to two thirds of this screen's alpha, so 255 gives 170.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3); 
         
          
           Color colour=new Color((byte)255, (byte)255, (byte)255, TransitionAlpha);
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            spriteBatch.Draw(gradientTexture, backgroundRectangle, colour);

            spriteBatch.End();
            // Called last so the menu and title draw over the gradient panel.
            base.Draw(gameTime);
        }


        #endregion
    }
}
