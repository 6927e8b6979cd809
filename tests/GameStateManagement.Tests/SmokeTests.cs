/*
 * Builds the race map and a separate smoke simulator on the harness's graphics device, fires
 * particles, steps the simulation, and reads the particle state back from its render targets
 * livesRT, posRT and velRT. Each slot holds one Vector2. A life slot is living while Y is above X
 * and dead when the two are equal. The constructor parks both ships as tiny triangles at Far, so
 * they push no smoke unless a test moves one. A new instance per test means every test starts with
 * no living particles.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace GameStateManagement.Tests
{
    /// <summary>
    /// The smoke's physics step through SmokeSH and the real effects, read back from its targets.
    /// </summary>
    [Collection("Game")]
    public class SmokeTests
    {
        readonly GameHarness game;
        readonly MappaBox map;
        readonly SmokeSH smoke;
        /// <summary>
        /// A point off the map with negative coordinates, where both ships are parked.
        /// </summary>
        static readonly Vector2 Far = new Vector2(-100, -100);

        public SmokeTests(GameHarness harness)
        {
            game = harness;
            // The map must be loaded and processed for the race before the smoke, which takes it
            // by ref, is built.
            map = new MappaBox(GG.MapSize, GG.Lato);
            map.carica("mappaL1Race");
            map.elabora(GG.GameQuadro.Race);
            SpriteBatch spriteBatch = game.Manager.SpriteBatch;
            smoke = new SmokeSH(game.Game.GraphicsDevice, GG.Content, spriteBatch, ref map);
            smoke.ShipData1(Far, Far + Vector2.UnitX, Far + Vector2.UnitY);
            smoke.ShipData2(Far, Far + Vector2.UnitX, Far + Vector2.UnitY);
        }

        /// <summary>
        /// Copies the whole SMB_W by SMB_H grid of a target into an array.
        /// </summary>
        Vector2[] Read(string target)
        {
            RenderTarget2D rt = GameHarness.Field<RenderTarget2D>(smoke, target);
            Vector2[] data = new Vector2[GG.SMB_W * GG.SMB_H];
            rt.GetData(data);
            return data;
        }

        /// <summary>The thrust smoke of player one: the first SSL slots of row 0.</summary>
        int[] Slots { get { return Enumerable.Range(0, GG.SSL).ToArray(); } }

        [Fact]
        public void SmokeAgesMovesBySpeedSlowsAndDies()
        {
            // Player one's thrust smoke, fired at speed GG.SP and then stepped once so the
            // particles come alive.
            smoke.Fire1(new Vector2(600, 1200), new Vector2(640, 1200), MathHelper.PiOver2, GG.SP, 0.02f);
            smoke.Sim(0.02f);
            Vector2[] lives = Read("livesRT"), pos = Read("posRT"), vel = Read("velRT");
            foreach (int i in Slots)
                Assert.True(lives[i].Y > lives[i].X);

            smoke.Sim(0.5f);
            Vector2[] lives2 = Read("livesRT"), pos2 = Read("posRT"), vel2 = Read("velRT");
            foreach (int i in Slots)
            {
                // One step of 0.5 takes exactly 0.5 off the life and multiplies the velocity by SA
                // once, whatever the step length. The position then moves by the new velocity, not
                // by the velocity times the step.
                Assert.Equal(lives[i].Y - 0.5f, lives2[i].Y, 0.001f);
                Assert.Equal(vel[i].X * GG.SA, vel2[i].X, 0.001f);
                Assert.Equal(pos[i].X + vel2[i].X, pos2[i].X, 0.01f);
                Assert.Equal(pos[i].Y + vel2[i].Y, pos2[i].Y, 0.01f);
            }
            // Slot SSL, the first one past player one's range, stays unused with a life of 0.
            Assert.Equal(0f, Read("livesRT")[GG.SSL].Y);

            // After 10 more seconds every fired particle is dead.
            smoke.Sim(10f);
            Vector2[] lives3 = Read("livesRT");
            foreach (int i in Slots)
                Assert.Equal(lives3[i].X, lives3[i].Y);
        }

        [Fact]
        public void SmokeBouncesOffTheFloorAndStaysOutOfWalls()
        {
            // straight down onto the bottom wall, which starts at y = 1390
            smoke.Fire1(new Vector2(600, 1350), new Vector2(660, 1350), MathHelper.Pi, GG.SP, 0.02f);
            // Becomes true once any particle's vertical velocity points up (negative Y) during the
            // 30 steps of 0.02.
            bool bounced = false;
            for (int step = 0; step < 30; step++)
            {
                smoke.Sim(0.02f);
                Vector2[] pos = Read("posRT"), vel = Read("velRT");
                foreach (int i in Slots)
                {
                    // it may stand on the wall's edge, a pixel or two into the wall's cell
                    Assert.False(map.IsPienoPixel(pos[i] - new Vector2(0, 3)), "a particle is inside a wall at " + pos[i]);
                    bounced |= vel[i].Y < 0;
                }
            }
            Assert.True(bounced);
        }

        [Fact]
        public void AShipPushesSmokeOutOfItsTriangle()
        {
            // Zero speed keeps the particles near where they were fired. Ship two's triangle is
            // then placed over them, with its nose at (760, 1200).
            smoke.Fire1(new Vector2(600, 1200), new Vector2(640, 1200), MathHelper.PiOver2, 0f, 0.02f);
            smoke.Sim(0.02f);
            smoke.ShipData2(new Vector2(560, 1140), new Vector2(760, 1200), new Vector2(560, 1260));
            smoke.Sim(0.02f);
            Vector2[] pos = Read("posRT");
            foreach (int i in Slots)
                Assert.True(pos[i].X < 560 || pos[i].X > 760 || Math.Abs(pos[i].Y - 1200) > (760 - pos[i].X) * 0.3f,
                            "a particle is still inside the ship at " + pos[i]);
        }

        [Fact]
        public void RenderDrawsLivingParticlesOnly()
        {
            GraphicsDevice device = game.Game.GraphicsDevice;
            RenderTarget2D screen = new RenderTarget2D(device, 320, 180);
            Color[] pixels = new Color[320 * 180];
            // The 2560 by 1440 view on a 320 by 180 target is 8 world units a pixel.
            RectangleF view = new RectangleF(0, 0, 2560, 1440);

            device.SetRenderTarget(screen);
            device.Clear(Color.Black);
            smoke.Render(new Viewport(0, 0, 320, 180), view);
            device.SetRenderTarget(null);
            screen.GetData(pixels);
            // With no particles fired yet, nothing is drawn.
            Assert.All(pixels, p => Assert.Equal(Color.Black, p));

            smoke.Explosion1(new Vector2(1280, 1200));
            smoke.Sim(0.02f);
            device.SetRenderTarget(screen);
            device.Clear(Color.Black);
            smoke.Render(new Viewport(0, 0, 320, 180), view);
            device.SetRenderTarget(null);
            screen.GetData(pixels);
            // The explosion at (1280, 1200) lands on pixel (160, 150), which is index 150 × 320 +
            // 160.
            Assert.True(pixels[(1200 / 8) * 320 + 1280 / 8].R > 0);
        }
    }
}
