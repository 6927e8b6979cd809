using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// Ripple of the menu background, a wave cellular automaton on a grid of cells of CellSize
    /// screen pixels. DowaveMethod disturbs the cell under a screen position, DoPhysic steps the
    /// wave once and Render draws the heights over the whole screen.
    /// </summary>
    public class WaveCA
    {
        const int CellSize = 8;
        const float Damping = 0.97f;
        const float Strength = 400f;

        GraphicsDevice device;
        SpriteBatch spriteBatch;
        Texture2D waveTexture;
        int WidthX, HeightY;
        float[] current, previous;
        Color[] pixels;

        public WaveCA(GraphicsDevice graphicsDevice, ContentManager content, SpriteBatch sB)
        {
            device = graphicsDevice;
            spriteBatch = sB;
            WidthX = (int)GG.BufferSize.X / CellSize;
            HeightY = (int)GG.BufferSize.Y / CellSize;
            current = new float[WidthX * HeightY];
            previous = new float[WidthX * HeightY];
            pixels = new Color[WidthX * HeightY];
            waveTexture = new Texture2D(device, WidthX, HeightY);
        }

        /// <summary>
        /// Pushes the surface down under a screen position; positions off the screen are ignored.
        /// </summary>
        public void DowaveMethod(Vector2 pos)
        {
            int x = (int)(pos.X / CellSize);
            int y = (int)(pos.Y / CellSize);
            if (x < 1 || y < 1 || x >= WidthX - 1 || y >= HeightY - 1)
                return;
            current[y * WidthX + x] = Strength;
        }

        /// <summary>
        /// One step: each inner cell takes half the sum of its four neighbours less its value of
        /// the step before, then loses a little energy. The border cells stay flat.
        /// </summary>
        public void DoPhysic()
        {
            for (int y = 1; y < HeightY - 1; y++)
            {
                for (int x = 1; x < WidthX - 1; x++)
                {
                    int i = y * WidthX + x;
                    float next = (current[i - 1] + current[i + 1] + current[i - WidthX] + current[i + WidthX]) / 2f - previous[i];
                    previous[i] = next * Damping;
                }
            }
            float[] swap = current;
            current = previous;
            previous = swap;
        }

        /// <summary>
        /// Draws the wave over the screen, brighter where the surface is higher or lower.
        /// </summary>
        public void Render()
        {
            for (int i = 0; i < pixels.Length; i++)
            {
                int level = (int)Math.Min(Math.Abs(current[i]), 255f);
                pixels[i] = new Color(0, level / 2, level);
            }
            waveTexture.SetData(pixels);
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive, SamplerState.LinearClamp, null, null);
            spriteBatch.Draw(waveTexture, new Rectangle(0, 0, device.Viewport.Width, device.Viewport.Height), Color.White);
            spriteBatch.End();
        }
    }
}
