/*
 * Checks deathmatch rules on a real deathmatch map, outside any screen. Each test gets a freshly
 * loaded map and two textureless ships 300 pixels apart on one row. Shot tests drive Bullets by
 * hand, calling CollisionMappa before Update in each frame, and read the live shots through a
 * private list. Ship tests call the collision and power-up methods directly.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace GameStateManagement.Tests
{
    /// <summary>
    /// The rules a deathmatch rests on: shots bouncing off walls and hitting ships, and power-ups.
    /// </summary>
    [Collection("Game")]
    public class DuelRulesTests
    {
        readonly GameHarness game;
        MappaBox map;
        Ship one, two;
        /// <summary>
        /// Kept as a field because the Ship and PowerUp constructors take their textures by ref.
        /// </summary>
        Texture2D none = null;

        public DuelRulesTests(GameHarness harness)
        {
            game = harness;
            map = new MappaBox(GG.MapSize, GG.Lato);
            map.carica("mappaL1Deadmatch");
            map.elabora(GG.GameQuadro.Deadmatch);
            one = new Ship(new Vector2(600, 1200), GG.Spinta, GG.Density, GG.Attrito, GG.Gravita, ref none, ref none, Color.White);
            two = new Ship(new Vector2(900, 1200), GG.Spinta, GG.Density, GG.Attrito, GG.Gravita, ref none, ref none, Color.White);
            one.Init(new Vector2(600, 1200));
            two.Init(new Vector2(900, 1200));
        }

        static Bullet First(Bullets shots)
        {
            // Reads the private list of live shots by reflection, and gives null when none is
            // live.
            return GameHarness.Field<System.Collections.Generic.List<Bullet>>(shots, "On").FirstOrDefault();
        }

        [Fact]
        public void AShotBouncesOffTheFloorWhileItHasBouncesLeftAndIsThenRetired()
        {
            SmokeSH smoke = new SmokeSH(game.Game.GraphicsDevice, GG.Content, game.Manager.SpriteBatch, ref map);
            Bullets shots = new Bullets(GG.MaxBullet, GG.BInvMass, GG.BAttrito, GG.BGravita, ref smoke);
            bool hit1 = false, hit2 = false;
            // straight down from the middle of the floor's top hex edge
            shots.Fire(new Vector2(612, 1370), MathHelper.Pi, Vector2.Zero, GG.BSpeed, 1, 0.02f);
            Bullet shot = First(shots);
            // Collision is checked before the move, and the loop stops at the first frame in which
            // the shot moves up again, after six frames at most.
            for (int i = 0; i < 6 && shot.Speed.Y > 0; i++)
            {
                shots.CollisionMappa(ref map, ref one, ref two, ref hit1, ref hit2);
                shots.Update(0.02f);
            }
            Assert.True(shot.Speed.Y < 0, "the shot did not bounce");
            // The bounce reverses the direction but keeps the speed at BSpeed to three decimals,
            // and leaves the shot outside the wall.
            Assert.Equal(GG.BSpeed, shot.Speed.Length(), 3);
            Assert.False(map.IsPienoPixel(shot.NewOffSet));

            // back down again: no bounce left
            shot.Speed = -shot.Speed;
            for (int i = 0; i < 8 && shots.OnBullet > 0; i++)
            {
                shots.CollisionMappa(ref map, ref one, ref two, ref hit1, ref hit2);
                shots.Update(0.02f);
            }
            Assert.Equal(0, shots.OnBullet);
            Assert.False(hit1 || hit2);
        }

        [Fact]
        public void AShotHitsTheShipItCrossesButNotTheOneItLeaves()
        {
            Assert.True(two.Bullet(new Vector2(850, 1200), new Vector2(950, 1200)));
            Assert.False(two.Bullet(new Vector2(850, 1100), new Vector2(950, 1100)));
            // A segment that starts at a ship's own nose vertex and runs away from it is not a hit
            // on that ship.
            Assert.False(one.Bullet(one.NewVert[0], one.NewVert[0] + new Vector2(0, -8)));
        }

        [Fact]
        public void ARammedShipIsPushedOnAndTheRammerHeldBack()
        {
            two.Init(new Vector2(628, 1200));
            // Start-up and gravity are off, so only the horizontal velocity given to one moves the
            // ships, and 28 pixels apart they touch within one frame.
            one.Starting = two.Starting = false;
            one.Gravita = two.Gravita = 0;
            one.BC.LinVelocity = new Vector2(6, 0);
            one.Update(0.016f);
            two.Update(0.016f);
            Assert.True(one.CrashRH(ref two, 0.016f));
            // the rammed ship is pushed on, the rammer held back
            Assert.True(two.BC.LinVelocity.X > 0.5f);
            Assert.True(one.BC.LinVelocity.X < 5.5f);
            // The sum of the two X velocities is pinned at 5.94, within 0.01, against the 6 that
            // one started with.
            Assert.Equal(5.94f, one.BC.LinVelocity.X + two.BC.LinVelocity.X, 0.01f);
        }

        [Fact]
        public void ASegmentThroughItsCentreHasNoInertia()
        {
            Vector2[] segment = { new Vector2(0, -10), new Vector2(0, 10) };
            // With two vertices on a line through the centre and a mass of 5, the inertia must
            // come out as zero.
            Assert.Equal(0f, PolyColl.CalculateInertia(segment, 2, 5f));
        }

        [Fact]
        public void APowerUpIsTakenByTheShipThatTouchesItOrGoesAwayUntaken()
        {
            Texture2D pu = null;
            PowerUp power = new PowerUp(ref pu, ref map);
            power.Spawn();
            Assert.False(map.IsPieno(power.MapPowerUpCoord));
            // The spawned type lies between 1 and MaxPowerUp - 1, and its cell is not wall.
            Assert.InRange((int)power.PUType, 1, GG.MaxPowerUp - 1);

            power.PUTime = 1f;
            power.Update(0.5f, ref one, ref two);
            Assert.True(power.IsPowerUp);
            // After 1.1 seconds in all, the 1-second power-up is gone and neither ship has taken
            // it.
            power.Update(0.6f, ref one, ref two);
            Assert.False(power.IsPowerUp);
            Assert.False(power.Ship1PU || power.Ship2PU);

            power.Spawn();
            map.Cell.WorldToRect(two.NewVert[0].X, two.NewVert[0].Y, ref power.MapPowerUpCoord);
            power.Update(0.01f, ref one, ref two);
            Assert.True(power.Ship2PU);
            Assert.False(power.Ship1PU);
            Assert.False(power.IsPowerUp);
        }

        [Fact]
        public void APowerUpChangesTheShipUntilItsTimeRunsOut()
        {
            one.PowerUpStart(GG.PowerUpType.TripleShot, 1f);
            Assert.Equal(3, one.FireType);
            one.PowerUpStart(GG.PowerUpType.NoGrav, 1f);
            // Starting NoGrav replaces TripleShot: FireType goes back to 1 and gravity drops to
            // zero.
            Assert.Equal(1, one.FireType);
            Assert.Equal(0f, one.Gravita);
            one.Update(0.6f);
            Assert.True(one.HavePU);
            // At 1.2 seconds the power-up has ended and gravity is back to GG.Gravita.
            one.Update(0.6f);
            Assert.False(one.HavePU);
            Assert.Equal(GG.Gravita, one.Gravita);
        }
    }
}
