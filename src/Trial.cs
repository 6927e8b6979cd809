using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace GameStateManagement
{
    /// <summary>
    /// Keeps the game's trial state: IsTrial follows Guide.IsTrialMode on every update.
    /// </summary>
    public class Trial : GameComponent
    {
        bool isTrial;

        public Trial(Game game)
            : base(game)
        {
            isTrial = Guide.IsTrialMode;
        }

        public bool IsTrial
        {
            get { return isTrial; }
        }

        public override void Update(GameTime gameTime)
        {
            isTrial = Guide.IsTrialMode;
            base.Update(gameTime);
        }
    }
}
