using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using GameStateManagement;
namespace GameStateManagement
{
    /// <summary>
    /// Short-lived point particle. Speed is in units per update and is not scaled by dt. Gravity is
    /// added per second, friction is a per-update multiplier.
    /// </summary>
    class Particle
    {

        /// <summary>
        /// current position
        /// </summary>
        public Vector2 CurrOffSet;
        /// <summary>
        /// future position
        /// </summary>
        public Vector2 NewOffSet;

        /// <summary>
        /// rotation angle
        /// </summary>
        public float Rotation;
        /// <summary>
        /// inv massa
        /// </summary>
        public float InvMass;

        /// <summary>
        /// friction
        /// </summary>
        public float Attrito;

        /// <summary>
        /// gravita vincida come accellerazione di caduta
        /// </summary>
        public float Gravita;


        public bool Rimbalza;
        public int MaxRimalzi;
        /// <summary>
        /// Bounce counter checked against MaxRimalzi by NuovoRimalzo.
        /// </summary>
        int NumRimalzi;
        float cosr;
        float sinr;

        public Vector2 Speed;
        public Vector2 dSpeed;
        public float MaxLive;
        public float currentLive;

        public Vector2 O = new Vector2(1, 1);

        /// <summary>
        /// 2x2 box centred on CurrOffSet, used by InSide. Every place that moves CurrOffSet must
        /// also update Box.X and Box.Y.
        /// </summary>
        private RectangleF Box = new RectangleF(0, 0, 2, 2);
        public Color col;
        /// <summary>
        /// Set by Off. It tells the owner the particle is dead and can be reused.
        /// </summary>
        public bool ToOff;

        /// <summary>
        /// Class construction. Here the inv mass for infinity is specificied
        /// </summary>
        public Particle(float _InvMass, float _Attrito, float _Gravita)
        {
            CurrOffSet = Vector2.Zero;
            NewOffSet = Vector2.Zero;
            Rotation = 0;

            InvMass = _InvMass;

            Attrito = _Attrito;

            Gravita = _Gravita;
            Speed = Vector2.Zero;
            dSpeed = Vector2.Zero;

            Box.X = CurrOffSet.X - 1;
            Box.Y = CurrOffSet.Y - 1;
            ToOff = false;
            col = Color.White;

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
        /// Counts one bounce. It returns true once the count exceeds MaxRimalzi, so with MaxRimalzi
        /// = 2 the third bounce returns true.
        /// </summary>
        public bool NuovoRimalzo()
        {
            NumRimalzi++;
            if (NumRimalzi > MaxRimalzi)
            {
                return true;
            }
            else return false;
        }
        /// <summary>
        /// Switch onto the particle setting starting position and motion
        /// </summary>
        /// <param name="Pos"> Position</param>
        /// <param name="dir">Angle of the motion</param>
        /// <param name="speed"> speed of advancement</param>
        /// <param name="maxlive">max alive time in second</param>
        public void On(Vector2 Pos, float dir, float speed, float maxlive)
        {
            MaxLive = maxlive;
            currentLive = MaxLive;
            col = Color.White;

            CurrOffSet = Pos;
            NewOffSet = Pos;
            Rotation = dir;

            cosr = (float)Math.Cos(Rotation);
            sinr = (float)Math.Sin(Rotation);
            // Angle 0 points up, toward negative Y, and angles increase clockwise. At dir = π/2
            // the motion is purely +X.
            Speed.X = sinr * speed;
            Speed.Y = -cosr * speed;
            dSpeed = Vector2.Zero;

            Box.X = CurrOffSet.X - 1;
            Box.Y = CurrOffSet.Y - 1;
            ToOff = false;

        }

        /// <summary>
        /// Switch off the particle, clear all data
        /// </summary>
        public void Off()
        {
            CurrOffSet = Vector2.Zero;
            NewOffSet = Vector2.Zero;
            Speed = Vector2.Zero;
            dSpeed = Vector2.Zero;

            Box.X = CurrOffSet.X - 1;
            Box.Y = CurrOffSet.Y - 1;
            ToOff = true;
        }
        /// <summary>
        /// Update the particle position based on delta time
        /// </summary>
        public void Update(float dt)
        {
            // Lifetime runs down by real seconds. Below zero the particle switches off without
            // moving that frame.
            currentLive -= dt;
            if (currentLive < 0)
            {
                Off();
            }
            else
            {
                dSpeed.X = 0;
                dSpeed.Y = Gravita * dt;
                Speed += dSpeed;
                // Friction is applied after gravity on every call. Attrito = 0.98 keeps 98% of
                // speed per update, and 1 means no drag.
                Speed *= Attrito;
                // CurrOffSet trails NewOffSet by one step, so drawing and the Box use the previous
                // prediction.
                CurrOffSet = NewOffSet;
                NewOffSet += Speed;
                Box.X = CurrOffSet.X - 1;
                Box.Y = CurrOffSet.Y - 1;

                // Colour fades to black with remaining life: at half life the tone is 127. MaxLive
                // must be nonzero.
                byte tone = (byte)(currentLive / MaxLive * 255);

                col.R = tone;
                col.G = tone;
                col.B = tone;
            }

        }

        /// <summary>
        /// True only if the whole 2x2 box lies inside viewArea. A particle touching the edge counts
        /// as outside.
        /// </summary>
        public bool InSide(ref RectangleF viewArea)
        {
            return viewArea.Contains(Box);
        }


    }
}
