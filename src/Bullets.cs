/*
 * Keeps a fixed pool of bullets in two lists: On holds the active ones and Off the free ones. Fire
 * takes the first free bullet, moves it to On and advances it once; Update advances every active
 * bullet, and Render draws those inside the visible area. CollisionMappa traces each active bullet
 * against the map and both ships, bouncing it, ending it or flagging a ship hit, then moves ended
 * bullets back to Off. OnBullet follows On.Count after each move, and no bullet is created after
 * the constructor.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GameStateManagement
{
    class Bullets
    {
        /// <summary>
        /// Optional trail effect; when null, trails and bullet explosions are not drawn.
        /// </summary>
        public SmokeSH Scia;
        public int MAXBULLET;
        public int OnBullet;
        private List<Bullet> On = new List<Bullet>();
        private List<Bullet> Off = new List<Bullet>();
        private Random rand = GG.Rand;
        private Rectangle BulletTex = new Rectangle(0, 0, GG.BulletTexW, GG.BulletTexW);
        private Vector2 Scale = new Vector2(0.4f, 0.4f);

        /// <summary>
        /// All numbullet bullets are built here with the same mass, friction and gravity, and all
        /// start in Off.
        /// </summary>
        public Bullets(int numbullet, float _InvMass, float _Attrito, float _Gravita, ref SmokeSH SH)
        {
            MAXBULLET = numbullet;
            OnBullet = 0;
            Scia = SH;
            for (int t = 0; t < MAXBULLET; t++)
            {
                Bullet b = new Bullet(_InvMass, _Attrito, _Gravita);
                Off.Add(b);
            }
        }

        public void Fire(Vector2 Pos, float dir, Vector2 Rspeed, float speed, int mrimb, float dt)
        {
            // With every bullet in use, the shot is dropped.
            if (Off.Count <= 0) return;
            Bullet b = Off[0];
            b.On(Pos, dir, speed, Rspeed);
            // A negative mrimb leaves the bullet's bounce limit as it was; b.On restarts the count.
            if (mrimb >= 0) b.Rimalza(mrimb);
            Off.Remove(b);
            On.Add(b);
            OnBullet = On.Count;
            b.Update(dt);
        }

        /// <summary>
        /// Fires in a random direction in [0, 2π) from a random point in the box spanned by Min and
        /// Max, whichever corner is smaller. For Min (10, 0) and Max (0, 20), x falls in [0, 10)
        /// and y in [0, 20).
        /// </summary>
        public void FireRandom(Vector2 Min, Vector2 Max, float speed, int mrimb, float dt)
        {
            Vector2 rpos = new Vector2();
            float dir = (float)rand.NextDouble() * 2 * MathHelper.Pi;
            if (Min.X < Max.X) rpos.X = Min.X + (float)rand.NextDouble() * (Max.X - Min.X);
            else rpos.X = Max.X + (float)rand.NextDouble() * (Min.X - Max.X);
            if (Min.Y < Max.Y) rpos.Y = Min.Y + (float)rand.NextDouble() * (Max.Y - Min.Y);
            else rpos.Y = Max.Y + (float)rand.NextDouble() * (Min.Y - Max.Y);
            Fire(rpos, dir, Vector2.Zero, speed, mrimb,dt);
        }

        public void Update(float dt)
        {
            foreach (Bullet b in On)
            {
                b.Update(dt);
            }
        }
        public void Render(SpriteBatch spriteBatch, RectangleF visibleArea, ref Texture2D bullettex)
        {
            foreach (Bullet b in On)
            {
                if (b.InSide(ref visibleArea))
                    spriteBatch.Draw(bullettex, b.NewOffSet, BulletTex, Color.White, b.Rotation, b.O, Scale, SpriteEffects.None, 0);
            }
        }

        public void CollisionMappa(ref MappaBox Mappa, ref Ship ship1, ref Ship ship2, ref bool sh1, ref bool sh2)
        {
            bool coll;
            Vector2 rimpos = new Vector2();
            Vector2 OldPos = new Vector2();
            Vector2 Cella = new Vector2();
            foreach (Bullet b in On)
            {
                coll = true;
                // Each pass tests the segment from CurrOffSet to NewOffSet. After a bounce the
                // segment becomes OldPos to rimpos and is tested again, so a bullet can bounce
                // several times in one frame.
                while (coll)
                {
                    coll = Mappa.Collision(b.CurrOffSet, b.NewOffSet, ref OldPos, ref rimpos);
                    // A ship hit sets that ship's flag, marks the bullet to end and stops further
                    // passes; both ships are tested on the same segment.
                    if (ship1 != null && !ship1.Dying) if (ship1.Bullet(b.CurrOffSet, b.NewOffSet)) { sh1 = true; b.ToOff = true; coll = false; }
                    if (ship2 != null && !ship2.Dying) if (ship2.Bullet(b.CurrOffSet, b.NewOffSet)) { sh2 = true; b.ToOff = true; coll = false; }
                    // Without a map contact the trail is drawn, and continue with coll false
                    // leaves the loop.
                    if (!coll)
                    {
                        if (Scia != null)
                            Scia.SciaBullet(b.CurrOffSet, b.NewOffSet, b.Rotation + MathHelper.Pi);
                        continue;
                    }
                    // NuovoRimalzo returning true ends the bullet with an explosion.
                    if (b.NuovoRimalzo())
                    {
                        b.ToOff = true;
                        if (Scia != null)
                            Scia.ExpSciaBullet(b.CurrOffSet);
                        GG.Audio.PlayExplosion1();
                        break;
                    }
                    b.NewOffSet = rimpos;
                    b.CurrOffSet = OldPos;
                    Mappa.Cell.WorldToRect(rimpos.X, rimpos.Y, ref Cella);
                    // A bounce point inside a solid cell ends the bullet.
                    if (Mappa.IsPieno(Cella))
                    {
                        b.ToOff = true;
                        break;
                    }
                    Vector2 newdir = new Vector2(); 
                    // The new direction runs from OldPos to rimpos and keeps the old speed
                    // magnitude.
                    newdir = rimpos - OldPos;
                    float speed = b.Speed.Length();
                    newdir.Normalize();
                    b.Speed = newdir * speed;
                    // Rotation is measured clockwise from straight up: speed (0, -1) gives 0 and
                    // (1, 0) gives π/2.
                    b.Rotation = (float)Math.Atan2(b.Speed.X, -b.Speed.Y);
                    GG.Audio.PlayCollision2();
                }
            }

            // Ended bullets are moved after the foreach, since On can't change during it, and the
            // walk runs backwards so RemoveAt leaves the unvisited indices in place.
            for (int t=On.Count-1; t>=0; t--)
            {
                if (On[t].ToOff)
                {
                    Off.Add(On[t]);
                    On.RemoveAt(t);
                    OnBullet = On.Count;
                }
            }
        }

        /// <summary>
        /// Sets every entry of both lists to null, and the lists keep their counts.
        /// </summary>
        public void Dispose()
        {
            for (int i = On.Count - 1; i >= 0; i--)
            {
                On[i] = null;
            }
            for (int i = Off.Count - 1; i >= 0; i--)
            {
                Off[i] = null;
            }
        }
    }
}
