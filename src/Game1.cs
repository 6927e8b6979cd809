using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GameStateManagement
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Graviton : Microsoft.Xna.Framework.Game
    {
        public GraphicsDeviceManager graphics;
        ScreenManager screenManager;

        private void SignedInGamer_SignedIn(SignedInGamer gamer)
        {

        }

        private void SignedInGamer_SignedOut(SignedInGamer gamer)
        {

        }
        
        public Graviton()
        {
            Content.RootDirectory = "Content";

            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = (int)GG.BufferSize.X;
            graphics.PreferredBackBufferHeight = (int)GG.BufferSize.Y;
            graphics.PreferMultiSampling = false;
            graphics.IsFullScreen = false;

            screenManager = new ScreenManager(this);

            GG.TrialMode = new Trial(this);

            GG.Services = new GamerServicesComponent(this);
            
            graphics.SynchronizeWithVerticalRetrace = true;
            this.IsFixedTimeStep = false;

            Components.Add(screenManager);
            Components.Add(GG.TrialMode);
            Components.Add(GG.Services);

            GG.GameConfig = new GameConfigDataManagement();
            GG.GameScore = new HighScoreDataManagement(31);
            GG.MapBackground = false;

            // Activate the first screens.
            screenManager.AddScreen(new BackgroundMapScreen(), null);
            screenManager.AddScreen(new MainMenuScreen(), null);
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);
            
            base.Draw(gameTime);
        }
    }
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            using (Graviton game = new Graviton())
            {
                game.Run();
            }
        }
    }
#endif
}
