using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace GameStateManagement
{
    /// <summary>
    /// One power-up cell that appears after a random wait, blinks, lasts a set time and is taken
    /// when a ship's edge or movement path touches its cell.
    /// </summary>
    public class PowerUp
    {
        private Texture2D puTexture;

        Rectangle Source = new Rectangle(0, 0, 20, 18);
        Rectangle Destination = new Rectangle(0, 0, 20, 18);

        public MappaBox Mappa;

        /// <summary>
        /// Sizes come from GG and turn map cell coordinates into screen positions in Spawn.
        /// </summary>
        public HexO Cell = new HexO(GG.Lato, GG.HexW, GG.HexH);
        public Vector2 MapPowerUpCoord = Vector2.Zero;
        public Vector2 CSPowerUpCoord = Vector2.Zero;
        public Vector2 TSPowerUpCoord = Vector2.Zero;

        private float lamptime;
        private float maxlamptime;

        public bool IsPowerUp;
        public GG.PowerUpType PUType;

        public float PUTime;
        public float NoPUTime;

        Random rand = new Random();

        public bool Ship1PU;//indica che la nave 1 ha preso il p.u.
        public bool Ship2PU;//indica che la nave 2 ha preso il p.u.
        public PowerUp(ref Texture2D pu, ref MappaBox M)
        {
            puTexture = pu;
            Mappa = M;
            // Reset sets a random waiting time before the first spawn, between 0 and
            // GG.DefaultNOPUTime.
            Reset();
        }
        public void Reset()
        {
            lamptime = 0;
            maxlamptime = 0.1f;
            IsPowerUp = false;
            NoPUTime = (float)rand.NextDouble() * GG.DefaultNOPUTime;
            Ship1PU = false;
            Ship2PU = false;

        }
        public void Dispose()
        {
            Mappa = null;
            Cell = null;
            puTexture = null;
        }
        public void Update(float dt, ref Ship Ship1, ref Ship Ship2)
        {
            lamptime += dt;
            // These flags hold for one frame only; a caller must read them after this Update and
            // before the next one.
            Ship1PU = false;//gli informatori dello stato di PU della navicella riportano lo stato iniziale
            Ship2PU = false;

            if (IsPowerUp)//è presente il PowerUp
            {
                PUTime -= dt;

                // Once PUTime runs out the power-up goes away untaken and a new random wait
                // starts.
                if (PUTime < 0)//il tempo in cui il pu puo' essere preso è scaduto
                {
                    IsPowerUp = false;
                    NoPUTime = (float)rand.NextDouble() * GG.DefaultNOPUTime;//inizializza il "tempo di non presenza"
                }
                else
                {
                    //controlla la collisione con la prima nave

                    if (Mappa.CollisionHexSimple(Ship1.NewVert[0], Ship1.NewVert[1], MapPowerUpCoord))
                    {
                        // Later checks are not skipped, so one touch can run this block several
                        // times in a frame; Ship1 is tested before Ship2, which then finds the
                        // power-up taken.
                        Ship1PU = true;
                        IsPowerUp = false;//la nave ha preso il PU e quindi non è piu presente
                        NoPUTime = (float)rand.NextDouble() * GG.DefaultNOPUTime;
                        GG.Audio.PlayGetpu();
                    }
                    if (Mappa.CollisionHexSimple(Ship1.NewVert[1], Ship1.NewVert[2], MapPowerUpCoord))
                    {
                        Ship1PU = true;
                        IsPowerUp = false;//la nave ha preso il PU e quindi non è piu presente
                        NoPUTime = (float)rand.NextDouble() * GG.DefaultNOPUTime;
                        GG.Audio.PlayGetpu();
                    }
                    if (Mappa.CollisionHexSimple(Ship1.NewVert[2], Ship1.NewVert[0], MapPowerUpCoord))
                    {
                        Ship1PU = true;
                        IsPowerUp = false;//la nave ha preso il PU e quindi non è piu presente
                        NoPUTime = (float)rand.NextDouble() * GG.DefaultNOPUTime;
                        GG.Audio.PlayGetpu();
                    }
                    if (Mappa.CollisionHexSimple(Ship1.CurrVert[0], Ship1.NewVert[0], MapPowerUpCoord))
                    {
                        Ship1PU = true;
                        IsPowerUp = false;//la nave ha preso il PU e quindi non è piu presente
                        NoPUTime = (float)rand.NextDouble() * GG.DefaultNOPUTime;
                        GG.Audio.PlayGetpu();
                    }
                    if (Mappa.CollisionHexSimple(Ship1.CurrVert[1], Ship1.NewVert[1], MapPowerUpCoord))
                    {
                        Ship1PU = true;
                        IsPowerUp = false;//la nave ha preso il PU e quindi non è piu presente
                        NoPUTime = (float)rand.NextDouble() * GG.DefaultNOPUTime;
                        GG.Audio.PlayGetpu();
                    }
                    if (Mappa.CollisionHexSimple(Ship1.CurrVert[2], Ship1.NewVert[2], MapPowerUpCoord))
                    {
                        Ship1PU = true;
                        IsPowerUp = false;//la nave ha preso il PU e quindi non è piu presente
                        NoPUTime = (float)rand.NextDouble() * GG.DefaultNOPUTime;
                        GG.Audio.PlayGetpu();
                    }

                    if (Ship1PU) return;
                    //controlla la collisione con la seconda nave
                    if (Mappa.CollisionHexSimple(Ship2.NewVert[0], Ship2.NewVert[1], MapPowerUpCoord))
                    {
                        Ship2PU = true;
                        IsPowerUp = false;//la nave ha preso il PU e quindi non è piu presente
                        NoPUTime = (float)rand.NextDouble() * GG.DefaultNOPUTime;
                        GG.Audio.PlayGetpu();
                    }
                    if (Mappa.CollisionHexSimple(Ship2.NewVert[1], Ship2.NewVert[2], MapPowerUpCoord))
                    {
                        Ship2PU = true;
                        IsPowerUp = false;//la nave ha preso il PU e quindi non è piu presente
                        NoPUTime = (float)rand.NextDouble() * GG.DefaultNOPUTime;
                        GG.Audio.PlayGetpu();
                    }
                    if (Mappa.CollisionHexSimple(Ship2.NewVert[2], Ship2.NewVert[0], MapPowerUpCoord))
                    {
                        Ship2PU = true;
                        IsPowerUp = false;//la nave ha preso il PU e quindi non è piu presente
                        NoPUTime = (float)rand.NextDouble() * GG.DefaultNOPUTime;
                        GG.Audio.PlayGetpu();
                    }
                    if (Mappa.CollisionHexSimple(Ship2.CurrVert[0], Ship2.NewVert[0], MapPowerUpCoord))
                    {
                        Ship2PU = true;
                        IsPowerUp = false;//la nave ha preso il PU e quindi non è piu presente
                        NoPUTime = (float)rand.NextDouble() * GG.DefaultNOPUTime;
                        GG.Audio.PlayGetpu();
                    }
                    if (Mappa.CollisionHexSimple(Ship2.CurrVert[1], Ship2.NewVert[1], MapPowerUpCoord))
                    {
                        Ship2PU = true;
                        IsPowerUp = false;//la nave ha preso il PU e quindi non è piu presente
                        NoPUTime = (float)rand.NextDouble() * GG.DefaultNOPUTime;
                        GG.Audio.PlayGetpu();
                    }
                    if (Mappa.CollisionHexSimple(Ship2.CurrVert[2], Ship2.NewVert[2], MapPowerUpCoord))
                    {
                        Ship2PU = true;
                        IsPowerUp = false;//la nave ha preso il PU e quindi non è piu presente
                        NoPUTime = (float)rand.NextDouble() * GG.DefaultNOPUTime;
                        GG.Audio.PlayGetpu();
                    }
                }
            }
            else//non è presente il PowerUp
            {
                NoPUTime -= dt;
                // Spawn is called only after the waiting time drops below zero.
                if (NoPUTime < 0)//il tempo in cui non è possibile mostrare i PU è scaduto
                    Spawn();//il PowerUp viene mostrato
            }

        }

        public void Render(SpriteBatch spriteBatch)
        {
            Color c = Color.White;
            // The alpha follows a cosine from 255 down to 0 and back. With maxlamptime 0.1 a full
            // blink takes 2 * pi * 0.1, about 0.63 seconds.
            byte al = (byte)(127.5f * ((float)Math.Cos(lamptime / maxlamptime) + 1));
            c.A = al;

            Destination.X = (int)TSPowerUpCoord.X;
            Destination.Y = (int)TSPowerUpCoord.Y;
            // The sheet holds the types side by side in 20-pixel frames; the enum starts at 1, so
            // type 1 uses x = 0.
            Source.X = ((int)PUType - 1) * 20;

            spriteBatch.Draw(puTexture, Destination, Source, c);
        }

        public void Spawn()
        {
            IsPowerUp = true;
            Ship1PU = false;
            Ship2PU = false;

            // Coordinates are whole cell indices from 0 to WidthX - 1 and 0 to HeightY - 1.
            MapPowerUpCoord.X = (int)(rand.NextDouble() * Mappa.WidthX);
            MapPowerUpCoord.Y = (int)(rand.NextDouble() * Mappa.HeightY);
            // Tries random cells until a free one is found; if every cell is full this loop never
            // ends.
            while (Mappa.IsPieno(MapPowerUpCoord))//Cerca una posizione "vuota" in cui visualizzare il PU
            {
                MapPowerUpCoord.X = (int)(rand.NextDouble() * Mappa.WidthX);
                MapPowerUpCoord.Y = (int)(rand.NextDouble() * Mappa.HeightY);
            }

            Cell.RectToWorldC(MapPowerUpCoord, ref CSPowerUpCoord);
            Cell.RectToWorld((int)MapPowerUpCoord.X, (int)MapPowerUpCoord.Y, ref TSPowerUpCoord);

            // Random.Next leaves out its upper bound, so the types run from 1 to GG.MaxPowerUp -
            // 1.
            PUType = (GG.PowerUpType)rand.Next(1, GG.MaxPowerUp);
            PUTime = GG.DefaultPUTime;
            GG.Audio.PlaySpawnpu();
        }

    }
}
