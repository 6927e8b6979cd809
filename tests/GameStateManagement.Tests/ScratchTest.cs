using System;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace GameStateManagement.Tests
{
    [Collection("Game")]
    public class ScratchTest
    {
        readonly GameHarness game;
        public ScratchTest(GameHarness h) { game = h; }

        [Fact]
        public void Dump()
        {
            Stopwatch w = Stopwatch.StartNew();
            MappaBox map = new MappaBox(GG.MapSize, GG.Lato);
            map.carica("mappaL1Race");
            map.elabora(GG.GameQuadro.Race);
            Console.WriteLine("map " + w.ElapsedMilliseconds);
            SpriteBatch sb = game.Manager.SpriteBatch;
            Texture2D norm = GG.Content.Load<Texture2D>("norm");
            Texture2D d = new Texture2D(game.Game.GraphicsDevice, 2560, 1440, false, SurfaceFormat.HalfVector4);
            w.Restart(); map.MakeNorm(ref d, ref norm); Console.WriteLine("norm " + w.ElapsedMilliseconds);
            w.Restart();
            SmokeSH smoke = new SmokeSH(game.Game.GraphicsDevice, GG.Content, sb, ref map);
            Console.WriteLine("smoke " + w.ElapsedMilliseconds);
            w.Restart(); for (int i = 0; i < 10; i++) smoke.Sim(0.02f); Console.WriteLine("sim10 " + w.ElapsedMilliseconds);
            w.Restart(); for (int i = 0; i < 10; i++) smoke.Render(new Viewport(0,0,1280,720), new RectangleF(0,0,1280,720)); Console.WriteLine("render10 " + w.ElapsedMilliseconds);
            var px = new Color[4]; var t2 = new RenderTarget2D(game.Game.GraphicsDevice, 2, 2); game.Game.GraphicsDevice.SetRenderTarget(t2); game.Game.GraphicsDevice.SetRenderTarget(null); t2.GetData(px);
            Console.WriteLine("flush " + w.ElapsedMilliseconds);
            RenderTarget2D rt = new RenderTarget2D(game.Game.GraphicsDevice, 2560, 1440, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);
            Texture2D cur = null, gate = GG.Content.Load<Texture2D>("gate"), bullet = GG.Content.Load<Texture2D>("bullet");
            Effect copy = GG.Content.Load<Effect>("Copy");
            w.Restart(); map.DrawBGTex3(ref sb, game.Game.GraphicsDevice, ref rt, ref cur, ref gate, ref bullet, ref copy); Console.WriteLine("bg3 " + w.ElapsedMilliseconds);
        }
    }
}
