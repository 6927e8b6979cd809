/*
 * A popup menu lets a second controller claim the player-two slot. When the single entry is
 * selected from a controller other than GG.controllingPlayer1, that controller is stored in
 * GG.controllingPlayer2 and a gameplay screen matching GG.currentGameQuadro is loaded. Draw dims
 * the screens beneath, lays a gradient panel behind the menu, then lets the base class draw the
 * entries. LoadContent must run before Draw, which uses the texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace GameStateManagement
{
    class InputP2MenuScreen : MenuScreen
    {
        Texture2D gradientTexture;

        SpriteBatch spriteBatch;

        Rectangle backgroundRectangle;

        public InputP2MenuScreen() : base("PLAYER TWO!", GG.P2MenuPOS, GG.P2TitlePOS)
        {
            IsPopup = true;

            // Built once from MenuPos, spanning X-230 to X+222 and Y-165 to Y+160, so later
            // changes to MenuPos do not move it.
            backgroundRectangle = new Rectangle((int)MenuPos.X - 230, (int)MenuPos.Y - 165, 452, 325);

            MenuEntry continueMenuEntry = new MenuEntry("CS");

            continueMenuEntry.Selected += ContinueMenuEntrySelected;

            MenuEntries.Add(continueMenuEntry);

        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {

            // Cancelling leaves GG.controllingPlayer2 unchanged.
            ExitScreen();
        }


        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            gradientTexture = content.Load<Texture2D>("gradient");

        }

        void ContinueMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // A press from player one's controller is ignored and the screen stays open.
            if (e.PlayerIndex != GG.controllingPlayer1)
            {

                GG.controllingPlayer2 = e.PlayerIndex;

                // If neither mode matches, the controller is stored but no screen loads.
                if (GG.currentGameQuadro == GG.GameQuadro.Race)
                {
                    LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayRace());
                }

                if (GG.currentGameQuadro == GG.GameQuadro.Deadmatch)
                {
                    LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayDuel());
                }
            }

        }

        public override void Draw(GameTime gameTime)
        {

            spriteBatch = ScreenManager.SpriteBatch;

            // Integer math: a TransitionAlpha of 255 darkens by 170, leaving the screens beneath
            // visible.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            Color color = new Color((byte)255, (byte)255, (byte)255, TransitionAlpha);
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            spriteBatch.Draw(gradientTexture, backgroundRectangle, color);
            spriteBatch.End();

            // Called last so the entries draw over the gradient.
            base.Draw(gameTime);

        }
    }
}
