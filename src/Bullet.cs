/*
 * Simulates one reusable projectile. On places it at a position and gives it a velocity from a
 * heading plus an extra velocity. Update applies gravity and a per-step damping factor, then
 * advances a two-point position pair. Off zeroes the state and raises ToOff. A square box centred
 * on the current position follows every move, so InSide can test the projectile against a view
 * rectangle. A separate counter, armed by Rimalza and stepped by NuovoRimalzo, reports when a
 * bounce limit is passed.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace GameStateManagement
{
    class Bullet
    {
        public Vector2 CurrOffSet, NewOffSet, Speed, dSpeed;
        public float Rotation;
        public float InvMass,Attrito,Gravita;
        public Vector2 O = new Vector2(GG.BulletTexW / 2, GG.BulletTexW / 2);
        /// <summary>
        /// Square of side GG.BulletTexW; every method that moves the projectile sets X and Y to
        /// CurrOffSet minus half the side, so the box stays centred on CurrOffSet.
        /// </summary>
        private RectangleF Box = new RectangleF(0, 0, GG.BulletTexW, GG.BulletTexW);
        public float Life;
        public bool Rimbalza;
        public int MaxRimalzi;
        int NumRimalzi;
        /// <summary>
        /// Cached in On from the launch heading; nothing else in this class reads them afterwards.
        /// </summary>
        float cosr, sinr;
        public bool ToOff;
        public Bullet(float _InvMass,float _Attrito,float _Gravita)
        {
            CurrOffSet = Vector2.Zero;
            NewOffSet = Vector2.Zero;
            Rotation=0;           
            InvMass = _InvMass;
            Attrito = _Attrito;
            Gravita = _Gravita;
            Speed = Vector2.Zero;
            dSpeed = Vector2.Zero;
            Box.X = CurrOffSet.X - GG.BulletTexW / 2;
            Box.Y = CurrOffSet.Y - GG.BulletTexW / 2;
            ToOff = false;
            Life = 0;

            Rimbalza = true;
            MaxRimalzi = 0;
            NumRimalzi = 0;
        }
        public void Rimalza(int num)
        {
            Rimbalza = true;
            MaxRimalzi = num;
            NumRimalzi = 0;
        }
        /// <summary>
        /// The counter is incremented before the comparison, so with MaxRimalzi = 2 the first two
        /// calls return false and the third returns true; with the constructor's 0, the very first
        /// call already returns true.
        /// </summary>
        public bool NuovoRimalzo()
        {
            NumRimalzi++;
            if (NumRimalzi > MaxRimalzi)
            {
                return true;
            }
            return false;
        }


        public void On(Vector2 Pos, float dir, float speed, Vector2 RS)
        {
            CurrOffSet = Pos;
            NewOffSet = Pos;
            Rotation=dir;
            Life = 0;
            cosr = (float)Math.Cos(Rotation);
            sinr = (float)Math.Sin(Rotation);
            // Heading 0 points toward negative Y, and angles turn clockwise: dir = π/2 gives sin 1
            // and cos 0, so Speed = (speed, 0) before RS is added.
            Speed.X = sinr*speed; Speed.Y = -cosr*speed; Speed +=RS;
            dSpeed = Vector2.Zero;
            Box.X = CurrOffSet.X - GG.BulletTexW / 2;
            Box.Y = CurrOffSet.Y - GG.BulletTexW / 2;
            ToOff = false;
            NumRimalzi = 0;
        }

        public void Off()
        {
            CurrOffSet = Vector2.Zero;
            NewOffSet = Vector2.Zero;
            Speed = Vector2.Zero;
            dSpeed = Vector2.Zero;
            Box.X = CurrOffSet.X - GG.BulletTexW / 2;
            Box.Y = CurrOffSet.Y - GG.BulletTexW / 2;
            Life = 0;
            ToOff = true;
        }

        public void Update(float dt)
        {
            dSpeed.X = 0;
            // Gravity is scaled by dt, but the position step below adds Speed unscaled. Gravity is
            // added before damping, so Attrito also damps the new gravity: with Gravita 10, dt
            // 0.1, Attrito 0.9 and Speed (0,0), Speed becomes (0,1) and then (0,0.9).
            dSpeed.Y = Gravita * dt;
            Speed += dSpeed;
            Speed *= Attrito;
            Life += dt;
            // CurrOffSet takes the previous step's NewOffSet before NewOffSet advances, so the box
            // and InSide always trail the newest position by one step.
            CurrOffSet = NewOffSet;
            NewOffSet += Speed;
            Box.X = CurrOffSet.X - GG.BulletTexW / 2;
            Box.Y = CurrOffSet.Y - GG.BulletTexW / 2;
        }
        /// <summary>
        /// Tests the box centred on CurrOffSet, not NewOffSet, against viewArea.
        /// </summary>
        public bool InSide(ref RectangleF viewArea)
        {
            return (viewArea.Contains(Box));
        }
    }
}
