using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// Health bar drawn as a column of segments, red for the remaining energy
    /// and yellow for the rest.
    /// </summary>
    public  class HealthBar
    {
        private float energia;

        private SpriteBatch spriteBatch;
        private Texture2D mHealthBar;

        private int level;

        private float div = 18;

        private Vector2 pos = Vector2.Zero; 
        
        
        /// <summary>
        /// HealthBar Constructor
        /// </summary>
        /// <param name="e">Health</param> 
        public HealthBar(Vector2 p, float e,SpriteBatch sB,Texture2D mH)
        {
            pos = p;
            energia = e;
            spriteBatch = sB;
            mHealthBar = mH;
            level = 0;
        }

        public void Dispose()
        {
        }

        public void Update(float e){
            energia = e;
            // Energy 0.5 gives 9 red segments out of 18. The value is truncated, and energy above
            // 1 gives more than 18 red segments and no yellow ones.
            level = (int)(energia * div);
        }
        
        /// <summary>
        /// Render this character health
        /// </summary>
        public void Render(Vector2 ps)
        {
            Vector2 p = Vector2.Zero;
            Color c = Color.Red;
            c.A = 125;
            p.X = pos.X + ps.X;
            for (int i = 0; i < level; i++)
            {
                c = Color.Red;
                c.A = 125;
                // Segments stack upward from pos + ps, 3 pixels apart.
                p.Y = pos.Y + ps.Y - i * 3;
                spriteBatch.Draw(mHealthBar, p, c);
            }

            c = Color.Yellow;
            c.A = 125;

            // Yellow fills from level up to 18, so there are always 18 segments while energy
            // stays within 0 to 1.
            for (int i = level; i < div; i++)
            {
                c = Color.Yellow;
                c.A = 125;
                p.Y = pos.Y + ps.Y - i * 3;
                spriteBatch.Draw(mHealthBar, p, c);
            }

        }
    }
}
