using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GameStateManagement.Tests
{
    /// <summary>
    /// The game, started once for all tests (it needs a display: DISPLAY), with helpers to step
    /// its screen manager and to hand screens the keys a player presses.
    /// </summary>
    public class GameHarness : IDisposable
    {
        public readonly Graviton Game;
        public readonly ScreenManager Manager;
        TimeSpan total = TimeSpan.Zero;

        public GameHarness()
        {
            Game = new Graviton();
            Game.RunOneFrame();
            Manager = Game.Components.OfType<ScreenManager>().Single();
        }

        /// <summary>The topmost screen that is not on its way out.</summary>
        public GameScreen Top { get { return Manager.GetScreens().Last(s => !s.IsExiting); } }

        /// <summary>Runs update and draw for the given number of frames of the given length.</summary>
        public void Step(int frames = 1, double seconds = 0.05, bool draw = true)
        {
            for (int i = 0; i < frames; i++)
            {
                total += TimeSpan.FromSeconds(seconds);
                GameTime time = new GameTime(total, TimeSpan.FromSeconds(seconds));
                foreach (IUpdateable component in Game.Components.OfType<IUpdateable>())
                    component.Update(time);
                if (draw)
                    Manager.Draw(time);
            }
        }

        /// <summary>Lets every transition finish.</summary>
        public void Settle() { Step(10, 0.2); }

        /// <summary>A private field of one of the game's objects.</summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>An input state in which the keys were just pressed.</summary>
        public static InputState Keys(params Keys[] keys)
        {
            InputState input = new InputState();
            for (int i = 0; i < InputState.MaxInputs; i++)
                input.CurrentKeyboardStates[i] = new KeyboardState(keys);
            return input;
        }

        /// <summary>Hands the topmost screen the keys held in this frame, then runs the frame.</summary>
        public void Hold(double seconds, bool draw, params Keys[] keys)
        {
            Top.HandleInput(Keys(keys), new GameTime(total, TimeSpan.FromSeconds(seconds)));
            Step(1, seconds, draw);
        }

        /// <summary>Presses the keys, one after the other, on the topmost screen.</summary>
        public void Press(params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                Top.HandleInput(Keys(key), new GameTime(total, TimeSpan.FromSeconds(0.05)));
                Step();
            }
        }

        /// <summary>Back to the main menu over the background, in trial mode, with default options.</summary>
        public void Reset()
        {
            Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode = true;
            GG.GameConfig = new GameConfigDataManagement();
            GG.haveShownGuide = false;
            GG.haveShownMarketplace = false;
            GG.currentGameLevel = GG.GameLevel.L1;
            GG.currentGameQuadro = GG.GameQuadro.Race;
            GG.currentGameType = GG.GameType.OnePlayer;
            GG.MapBackground = false;
            foreach (GameScreen screen in Manager.GetScreens())
                Manager.RemoveScreen(screen);
            Manager.AddScreen(new BackgroundMapScreen(), null);
            Manager.AddScreen(new MainMenuScreen(), null);
            Settle();
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameHarness> { }
}
