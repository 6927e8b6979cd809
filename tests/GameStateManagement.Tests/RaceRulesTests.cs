using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace GameStateManagement.Tests
{
    /// <summary>
    /// The rules a race rests on: gates counting and timing laps, the map's collisions and bounce,
    /// and the best laps table.
    /// </summary>
    [Collection("Game")]
    public class RaceRulesTests
    {
        readonly Gates gates;
        Ship ship;
        readonly Vector2[] gateX = new Vector2[4];

        public RaceRulesTests(GameHarness harness)
        {
            // four upright gates, posts at rows 2 and 12 of columns 10, 20, 30, 40
            Vector2[][] lines = { new Vector2[GG.MaxLine], new Vector2[GG.MaxLine] };
            HexO cell = new HexO(GG.Lato, GG.HexW, GG.HexH);
            for (int i = 0; i < 4; i++)
            {
                lines[0][i] = new Vector2(10 + 10 * i, 2);
                lines[1][i] = new Vector2(10 + 10 * i, 12);
                cell.RectToWorldC(lines[0][i], ref gateX[i]);
            }
            Texture2D none = null;
            gates = new Gates(ref lines, 4, ref none);
            ship = new Ship(new Vector2(50, 150), GG.Spinta, GG.Density, GG.Attrito, GG.Gravita, ref none, ref none, Color.White);
        }

        /// <summary>One frame of dt in which the ship flies across gate i, half way through the frame.</summary>
        void Cross(int i, float dt = 0.1f)
        {
            for (int z = 0; z < 3; z++)
            {
                ship.CurrVert[z] = new Vector2(gateX[i].X - 5, 150);
                ship.NewVert[z] = new Vector2(gateX[i].X + 5, 150);
            }
            gates.Update(dt, ref ship);
        }

        /// <summary>Frames of dt in which the ship crosses no gate.</summary>
        void Fly(int frames, float dt = 0.1f)
        {
            for (int z = 0; z < 3; z++)
                ship.CurrVert[z] = ship.NewVert[z] = new Vector2(5, 150);
            for (int f = 0; f < frames; f++)
                gates.Update(dt, ref ship);
        }

        void Lap(int idleFrames)
        {
            Fly(idleFrames);
            Cross(1); Cross(2); Cross(3); Cross(0);
        }

        [Fact]
        public void GatesInOrderCountLapsAndKeepTheBestTime()
        {
            Cross(0);
            Assert.Equal(0, gates.CurrentLap);
            Lap(10);
            Assert.Equal(1, gates.CurrentLap);
            Assert.False(gates.NewLap);

            Lap(20);
            Assert.True(gates.NewLap);
            Assert.Equal(2, gates.CurrentLap);
            // half of the first frame, 20 frames, the three middle gates' whole frames and half
            // of the start gate's frame
            Assert.Equal(2.4f, gates.bestlap, 0.001f);
            // the float sum lands just under 2.4, and the time is cut, not rounded
            Assert.Equal("0:02:399", gates.BestLap);

            Lap(30);
            Assert.Equal(3.4f, gates.lastlap, 0.001f);
            Assert.Equal(2.4f, gates.bestlap, 0.001f);
            Fly(1);
            Assert.False(gates.NewLap);
        }

        [Fact]
        public void AGateOutOfOrderVoidsTheRunAndTheGateJustPassedDoesNotCount()
        {
            Cross(0); Cross(1);
            Cross(1);
            Assert.Equal(2, gates.NextGateToGo);
            Cross(3);
            Assert.Equal(-1, gates.CurrentLap);
            Assert.Equal(0, gates.NextGateToGo);
        }

        [Fact]
        public void TheMapBouncesAPathOffTheFloorAndLetsAnOpenOneThrough()
        {
            MappaBox map = new MappaBox(GG.MapSize, GG.Lato);
            map.carica("mappaL1Race");
            map.elabora(GG.GameQuadro.Race);
            Assert.Equal(new Vector2(55, 65), map.StartPosition[0]);
            Assert.Equal(4, map.NumLines);

            Vector2 cross = Vector2.Zero, bounce = Vector2.Zero, hex = Vector2.Zero;
            Assert.True(map.Collision(new Vector2(612, 1370), new Vector2(612, 1400), ref cross, ref bounce));
            Assert.Equal(new Vector2(612, 1390), cross);
            Assert.Equal(new Vector2(612, 1380), bounce);
            Assert.True(map.CollisionHex(new Vector2(612, 1370), new Vector2(612, 1400), ref hex));
            Assert.True(map.IsPieno(hex));

            Assert.False(map.Collision(new Vector2(605, 1100), new Vector2(700, 1200), ref cross, ref bounce));

            // up along the island's side, through a hex corner where only one of the two hexes
            // ahead is wall
            Assert.True(map.Collision(new Vector2(602, 500), new Vector2(602, 458), ref cross, ref bounce));
            Assert.Equal(new Vector2(602, 499), cross);
        }

        [Fact]
        public void TheCameraFramesTwoPointsToFillTheScreenAtOneScale()
        {
            XNA2dCameraZ camera = new XNA2dCameraZ(1280, 720, 100, 3000, 1000);
            Vector2 p1 = new Vector2(1000, 500), p2 = new Vector2(1400, 600);
            camera.Soggetto(ref p1, ref p2);
            RectangleF view = camera.VisibleArea;
            Matrix m = camera.ViewTransformationMatrix();
            Vector2 topLeft = Vector2.Transform(new Vector2(view.Left, view.Top), m);
            Vector2 bottomRight = Vector2.Transform(new Vector2(view.Right, view.Bottom), m);
            Assert.Equal(0f, topLeft.X, 2);
            Assert.Equal(0f, topLeft.Y, 2);
            Assert.Equal(1280f, bottomRight.X, 2);
            Assert.Equal(720f, bottomRight.Y, 2);
        }

        [Fact]
        public void BestLapsKeepTheFastestTimeOfEachLevel()
        {
            HighScoreDataManagement score = new HighScoreDataManagement(31);
            score.Insert(75.5f, 3);
            Assert.Equal("1:15:500", score.Data.Lap[3]);
            score.Insert(80f, 3);
            Assert.Equal(75.5f, score.Data.LapTime[3]);
            score.Insert(70f, 3);
            Assert.Equal("1:10:000", score.Data.Lap[3]);
            Assert.Equal("", score.Data.Lap[4]);
        }
    }
}
