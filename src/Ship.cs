/*
 * Simulates one player ship: a small state machine (blinking spawn, a timed slide back to the
 * start point after death, free flight), plus the power-up timer, drawing, and collision tests
 * against the map, other ships and bullets. Update picks one phase per call. In flight it adds
 * thrust, gravity and friction to BC.LinVelocity, shifts NewOffSet into CurrOffSet and advances
 * NewOffSet by the velocity. UpdatePosVert then places the rotated triangle and flame point at
 * both offsets. Collision methods test the CurrVert→NewVert segments and the NewVert edges, so
 * they must run after Update. The RH variants push the result through BC.Collide and recompute
 * positions.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GameStateManagement
{
    /// <summary>
    /// Cuore del gioio la nostra navicella
    /// </summary>
    public class Ship
    {

        /// <summary>
        /// Set only by the constructor; Init does not change it, and the Dying phase slides the
        /// ship back toward it.
        /// </summary>
        public Vector2 StartPos; //posizione di partenza

        /// <summary>
        /// Current and next position bracket one frame's move: flight copies NewOffSet into
        /// CurrOffSet and then adds the velocity, and Render draws at NewOffSet.
        /// </summary>
        public Vector2 CurrOffSet; // posizione attuale per il punto del cento di massa della spaceship
        /// <summary>
        /// Also the interpolated position while Dying.
        /// </summary>
        public Vector2 NewOffSet; // nuova posiozione del punto.
        /// <summary>
        /// Overwritten on every flight Update with that frame's thrust and gravity increment.
        /// </summary>
        public Vector2 dSpeed; // incremento di velocità deltaV

        //parametri di spostamento e rotazione della nave
        public float Spinta;
        /// <summary>
        /// Multiplied into LinVelocity every flight frame after the increment is added; for example
        /// 0.99 keeps 99% of the speed per frame.
        /// </summary>
        public float Attrito;
        /// <summary>
        /// The constructor starts it equal to Attrito; it multiplies AngVelocity after each
        /// rotation step.
        /// </summary>
        public float RotAttrito;
        /// <summary>
        /// Added to the Y velocity as Gravita*dt each flight frame, with or without thrust.
        /// </summary>
        public float Gravita;
        //backup dei valori di gioco per ripristinarli dopo un po up
        public float DSpinta;
        public float DAttrito;
        public float DRotAttrito;
        public float DGravita;
        public float Ddrot;
        /// <summary>
        /// FastRate halves it and SlowRate doubles it, always relative to DRateFire, so repeated
        /// power-ups do not compound.
        /// </summary>
        public float RateFire;
        public float DRateFire;
        public float TimeRateFire;
        /// <summary>
        /// Bullet speed. FastShot doubles it and SlowShot sets it to 0.2 of DBSpeed.
        /// </summary>
        public float BSpeed;
        public float DBSpeed;
        /// <summary>
        /// 0 normally and 6 under the Bounce power-up.
        /// </summary>
        public int BBounce;
        public int DBBounce=0;

        #region begin end of the game and shot
        /// <summary>
        /// Update tests Starting before Dying, so Starting wins if both are set. The end of Dying
        /// sets Starting and Restart together.
        /// </summary>
        public bool Starting; // parte lampeggiando all'inizio del livello
        public bool Dying;    // parte mori sul posto
        public bool Restart;  // parte morto da free mode parte lampeggiando

        /// <summary>
        /// Toggled every TimeLampOn seconds while Starting and forced true when Starting ends;
        /// Render draws nothing while it is false.
        /// </summary>
        public bool On;      // lampegiando
        // vibrazioni su emulatore
        public bool VibraSm; // parte vibra all'inizio forte
        public bool VibraSs; // parte vibra all'incidente solo la prima volta
        public bool VibraDm; // parte vibra quando muore forte
        public bool VibraDs; // parte vibra alla fine solo la prima volta
        #endregion
        /// <summary>
        /// One timer shared by the Starting and Dying phases; both add dt to it.
        /// </summary>
        public float TimeStart;
        /// <summary>
        /// Length of the slide back in seconds, 3 from the constructor.
        /// </summary>
        public float TimeDie;
        /// <summary>
        /// Blink accumulator, reset to 0 at each toggle, so any excess over TimeLampOn is dropped.
        /// </summary>
        public float TimeLamp;
        public float TimeLampOn;
        public float TimeToStart;

        /// <summary>
        /// Tint passed to SpriteBatch.Draw.
        /// </summary>
        public Color Col;  // colore di base per caricare le texture
        public byte fade; // quanto sono trasparente 

        #region key status
        /// <summary>
        /// Set from outside. When Left and Right are both true the two rotation branches cancel and
        /// nothing turns.
        /// </summary>
        public bool Fire;
        public bool Thrust;
        public bool Right;
        public bool Left;
        #endregion

        //poligono della navicella
        public Vector2[] VertO = new Vector2[3]{
            new Vector2(0, -24), new Vector2(+18, 22), new Vector2(-18, 22)   
        };
        //baricentro modificare se si modifica lìasse
        public HexO Cell = new HexO(GG.Lato, GG.HexW, GG.HexH);
        /// <summary>
        /// Flame point in local coordinates, 26 units behind the origin. It is rotated with the
        /// hull in UpdatePosVert.
        /// </summary>
        public Vector2 EPO = new Vector2(0, 26); // cenroide per fiamma con un po di spazio dalla navicella
        public Vector2 CurrEP = new Vector2(0, 00); // posizione attuale fiamma
        public Vector2 NewEP = new Vector2(0, 00); // nuova posizione
        //parametri poligono attuale e nuove posizioni
        //nuove sono attuali spostati sulle coordinate reali
        public Vector2[] CurrVert = new Vector2[3] {
            new Vector2(0, 00), new Vector2(0, 00), new Vector2(0, 00)};
        /// <summary>
        /// UpdatePosVert first uses it as scratch for the rotated local vertices, then adds
        /// NewOffSet to it.
        /// </summary>
        public Vector2[] NewVert = new Vector2[3] {
            new Vector2(0, 00), new Vector2(0, 00), new Vector2(0, 00) };
        
        /// <summary>
        /// Own triangle moved by one step of relative velocity for ship-against-ship tests.
        /// </summary>
        public Vector2[] CrashVert = new Vector2[3] {
            new Vector2(0, 00), new Vector2(0, 00), new Vector2(0, 00) };
        public Vector2 CrashOffSet = new Vector2(0.0f, 0.0f);
        public Vector2 CrashSpeed = new Vector2(0.0f, 0.0f);

        private Vector2 Scale = new Vector2(1f, 1f);  // scala per le texture
        /// <summary>
        /// Source rectangle 0,0,W,H, sized in the constructor.
        /// </summary>
        private Rectangle ShipTex = new Rectangle(00, 00, 00, 00); // dimensioni della navicella per texture
        /// <summary>
        /// Maps the texture onto the local origin of VertO: the nose is at y=-24 and the base at
        /// y=22, so 24 from the top of a 46-high texture, and x spans ±18 of a 36-wide one.
        /// </summary>
        public Vector2 O = new Vector2(18f, 24f); // pivot per la rotazione
        public int W = 36; // larghezza del rettangolo
        public int H = 46; // altezza se si cambia la W e la H devono devono corripondere alle dim di VERTO

        /// <summary>
        /// Degrees per Update call, converted with ToRadians. It is not scaled by dt, so turning
        /// speed follows the call rate.
        /// </summary>
        public float drot = 6; // delta rotazione

        public Body BC; // corpo rigido per la fisica

        /// <summary>
        /// Cached by UpdatePosVert (and by the thrust branch). Crash and CrashRH reuse the last
        /// values instead of recomputing them.
        /// </summary>
        float cosr = 0.0f;
        float sinr = 0.0f;

        public bool HavePU = false;       // powerUp attivo

        public GG.PowerUpType PUType = GG.PowerUpType.None; // power Up  

        /// <summary>
        /// Power up attivo valori da backuppare
        /// </summary>
        public float PUMaxTime = 0; // tempo massimo attivo
        /// <summary>
        /// Counts down by dt in Update. PowerUpEnd does not reset it, so after expiry it stays
        /// negative.
        /// </summary>
        public float PUTime = 0;    // tempo sacrificato
        /// <summary>
        /// Shots per fire: 1 by default, 2 for DubbleShot, 3 for TripleShot.
        /// </summary>
        public int FireType = 1;


        /// <summary>
        /// Init for start
        /// </summary>
        /// <param name="Pos"></param>
        public void Init(Vector2 Pos)
        {
            // Respawns at Pos without touching tunables, power-up state or StartPos.
            CurrOffSet = Pos;
            NewOffSet = Pos;
            Starting = true;
            Dying = false;
            On= false;
            VibraSm  = false;
            VibraSs  = false;
            VibraDm  = false;
            VibraDs  = false;

            Thrust = false;
            Restart = false;
            TimeStart = 0.0f;
            TimeLamp = 0.0f;
            // Clearing velocity and orientation makes the respawn start upright and still.
            BC.LinVelocity = Vector2.Zero;
            BC.Orientation = 0.0f;
            // Both vertex sets start unrotated at the same offset, so the first sweep segments
            // have zero length.
            CurrVert[0] = VertO[0] + NewOffSet;
            CurrVert[1] = VertO[1] + NewOffSet;
            CurrVert[2] = VertO[2] + NewOffSet;
            NewVert[0] = VertO[0] + NewOffSet;
            NewVert[1] = VertO[1] + NewOffSet;
            NewVert[2] = VertO[2] + NewOffSet;
            CurrEP = EPO + NewOffSet;
            NewEP = EPO + NewOffSet;
        }//init

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Pos"></param>
        /// <param name="_Spinta"></param>
        /// <param name="_density"></param>
        /// <param name="_Attrito"></param>
        /// <param name="_Gravita"></param>
        /// <param name="t1"></param>
        /// <param name="t2"></param>
        /// <param name="c"></param>
        public Ship(Vector2 Pos, float _Spinta, float _density, float _Attrito, float _Gravita,
            ref Texture2D t1,ref  Texture2D t2,  Color c)
        {
            // Hull texture without flame, then hull with flame; Render picks one by Thrust.
            sh = t1;
            shon = t2;
            CurrOffSet = Pos;
            NewOffSet = Pos;
            StartPos = Pos;
            Spinta = _Spinta;
            Attrito = _Attrito;
            // Linear and angular friction share the same starting value.
            RotAttrito = _Attrito;
            Gravita = _Gravita;
            Dying = false;
            Starting = true;
            On = false;
            VibraSm = false;
            VibraSs = false;
            VibraDm = false;
            VibraDs = false;

            Restart = false;
            Thrust = false;
            TimeStart = 0.0f;
            // Phase lengths in seconds: 3 for the slide back, 0.2 per blink, 1 for the spawn.
            TimeDie = 3.0f;
            TimeLamp = 0.0f;
            TimeLampOn = 0.2f;
            TimeToStart = 1.0f;

            HavePU = false;
            PUType = GG.PowerUpType.None;

            FireType = 1;

            // The physics body is built from the same three local vertices used for drawing and
            // collision.
            BC = new Body(3, ref VertO, _density, Pos);
            Col = c;

            ShipTex.Width = W ;
            ShipTex.Height = H ;

            // Same unrotated seeding as Init.
            CurrVert[0] = VertO[0] + NewOffSet;
            CurrVert[1] = VertO[1] + NewOffSet;
            CurrVert[2] = VertO[2] + NewOffSet;
            NewVert[0] = VertO[0] + NewOffSet;
            NewVert[1] = VertO[1] + NewOffSet;
            NewVert[2] = VertO[2] + NewOffSet;
            CurrEP = EPO + NewOffSet;
            NewEP = EPO + NewOffSet;
            // Six slots for the per-frame list of hexes that CollisionMappaRH collects.
            HexCol = new Vector2[6];
            for (int i = 0; i < 6; i++)
            {
                HexCol[i] = new Vector2(0, 0);
            }

            // The backups must be taken after every tunable is set, so PowerUpEnd restores the
            // constructor values.
            DSpinta = Spinta;
            DAttrito = Attrito;
            DRotAttrito = RotAttrito;
            DGravita = Gravita;
            Ddrot = drot;
            RateFire = GG.DefaultRateFire;
            DRateFire = RateFire;
            TimeRateFire = 0;
            BSpeed = GG.BSpeed;
            DBSpeed = BSpeed;
            BBounce = 0;
            DBBounce = BBounce;

        }//costruct

        /// <summary>
        /// In teoria simula la massa di un poligono 2D ma a me non sembra corretta, comunque meglio far vedere due navi distrutte che correttamente e far pensare che quella
        /// di dietro fosse lì in erba apposta per quello
        /// </summary>
        private static float CalculateMass(Microsoft.Xna.Framework.Vector2[] A, int Anum, float density)
        {
            //http://www.gamedev.net/community/forums/topic.asp?topic_id=338937
            if (Anum < 2)
                return 5.0f * density;

            // Sums |Cross(v1,v2)| over consecutive vertex pairs, a fan around the origin. If Cross
            // is the usual 2D cross product, VertO gives 432+792+432 = 1656, and halving that
            // gives 828, the area of the 36×46 triangle.
            float area = 0.0f;
            for (int i1 = Anum - 1, i2 = 0; i2 < Anum; i1 = i2, ++i2)
            {
                Microsoft.Xna.Framework.Vector2 v1 = A[i1];
                Microsoft.Xna.Framework.Vector2 v2 = A[i2];
                area += Math.Abs(Matrix2x2.Cross(v1, v2));
            }
            // With exactly two vertices the area is forced to 10, which after the 0.5 factor gives
            // 5*density, matching the early return for fewer than two.
            if(Anum <= 2) 
                area = 10f;
            area *=  density * 0.5f;
            return area;
        }

        /// <summary>
        /// In teoria simula il momento di inerzia di un poligono 2D e io sono convinto che sia esatta
        /// </summary>
        private static float CalculateInertia(Microsoft.Xna.Framework.Vector2[] A, int Anum, float mass)
        {
            //http://www.gamedev.net/community/forums/topic.asp?topic_id=297400
            if (Anum == 1)
                return 0.0f;

            // acc0 weights each edge's D by p1·p1+p1·p0+p0·p0, acc1 sums the D values, and mass/6
            // times their ratio gives the inertia about the origin. With zero vertices acc1 stays
            // 0 and the result is NaN.
            float acc0 = 0.0f;
            float acc1 = 0.0f;
            int i1 = Anum - 1, i2 = 0;
            for (; i2 < Anum; i1 = i2, ++i2)
            {
                Microsoft.Xna.Framework.Vector2 xP0 = A[i1];
                Microsoft.Xna.Framework.Vector2 xP1 = A[i2];
                float D = Math.Abs(Matrix2x2.Cross(xP0, xP1));
                float A1 =  Microsoft.Xna.Framework.Vector2.Dot(xP1, xP1)
                          + Microsoft.Xna.Framework.Vector2.Dot(xP1, xP0)
                          + Microsoft.Xna.Framework.Vector2.Dot(xP0, xP0);
                acc0 += D * A1;
                acc1 += D;
            }
            float I = mass / 6.0f * (acc0 / acc1);
            return I;
        }

        /// <summary>
        /// sprite of the ship
        /// </summary>
        private Texture2D sh;
        /// <summary>
        /// sprite of the ship with flame
        /// </summary>
        private Texture2D shon;

        #region Only the 

        /// <summary>
        /// Set all value to the defaultvalue
        /// </summary>
        public void PowerUpEnd()
        {
            // Clears the active power-up and writes every backed-up tunable back; PUTime is left
            // as it is.
            HavePU = false;
            PUType = GG.PowerUpType.None;
            //ripristino
            Spinta = DSpinta;
            Attrito = DAttrito;
            RotAttrito = DRotAttrito;
            Gravita = DGravita;
            drot = Ddrot;
            RateFire = DRateFire;
            BSpeed = DBSpeed;
            BBounce = DBBounce;
            FireType = 1;
        }

        /// <summary>
        /// attiva il power up per la nave
        /// </summary>
        public void PowerUpStart(GG.PowerUpType Tp,float MT)
        {
            // Ending first makes a new power-up replace the previous one, so FastShot followed by
            // FastRate leaves only the faster fire rate.
            PowerUpEnd();
            HavePU = true;
            PUType = Tp;
            // Both start at MT; PUTime is then counted down by Update.
            PUMaxTime = MT;
            PUTime = MT;
            switch (PUType)
            {
                // None undoes the setup just made, clearing HavePU again.
                case GG.PowerUpType.None:
                    PowerUpEnd();
                    break;

                case GG.PowerUpType.Bounce: // rimbalzino
                    BBounce = 6;
                    break;
                case GG.PowerUpType.DubbleShot: // doppio sparo
                    FireType = 2;
                    break;
                case GG.PowerUpType.FastShot: // mitra 
                    BSpeed = 2.0f*DBSpeed;
                    break;
                case GG.PowerUpType.FastRate: // mitraugliatrice
                    RateFire = 0.5f*DRateFire;
                    break;
                case GG.PowerUpType.SlowShot: // più lento ci si avvicina
                    BSpeed = 0.2f * DBSpeed;
                    break;
                case GG.PowerUpType.SlowRate:// più lento ci si avvicina
                    RateFire = 2.0f * DRateFire;
                    break;
                case GG.PowerUpType.MoreGrav:// gravità maggiore
                    // For example, DGravita 10 becomes 23.
                    Gravita = 2.3f*DGravita;
                    break;
                case GG.PowerUpType.NoGrav: // niente gravità
                    Gravita = 0;
                    break;
                case GG.PowerUpType.TripleShot: // triplo sparo
                    FireType = 3;
                    break;
            }
        }



#endregion
        #region Update gestione comportamenti

        /// <summary>
        /// aggiorna i comportamenti della nave secondo i casi
        /// </summary>
        public void Update(float dt)
        {
            // PUTime starts at 0, which is not below 0, so no restore runs before the first
            // power-up. After expiry PUTime stays negative and the restore repeats every frame,
            // each time rewriting the same defaults, until PowerUpStart sets a new time.
            if (HavePU) PUTime-=dt;
            if (PUTime < 0) PowerUpEnd();
            //se si sta formando
            if (Starting)
            {
                // Raises the one-shot spawn vibration on the first Starting frame.
                if(!VibraSm) { VibraSs = true; VibraSm = true; }
                TimeStart += dt;
                TimeLamp += dt;
                // Blinks with a 0.2 s half-period during the 1 s spawn.
                if (TimeLamp > TimeLampOn)
                {
                    On = !On;
                    TimeLamp = 0;
                }
                // End of spawn: the ship becomes visible for good, the shared timer resets and the
                // start sound plays.
                if (TimeStart > TimeToStart)
                {
                    Starting = false;
                    Restart = false;
                    On = true;
                    TimeStart = 0;
                    GG.Audio.PlayStart();
                }

                // Turning is allowed during spawn but there is no translation. Zeroing AngVelocity
                // stops any spin when the player steers. The wrap keeps Orientation within one
                // turn; for example 0.05 rad minus 6° (0.1047 rad) gives -0.0547 rad, which
                // becomes 6.2285 rad.
                if (Left && !Right)
                {
                    BC.Orientation -= MathHelper.ToRadians(drot);
                    BC.AngVelocity = 0;
                    if (BC.Orientation > MathHelper.TwoPi)
                    {
                        BC.Orientation -= MathHelper.TwoPi;
                    }
                    else if (BC.Orientation < 0)
                    {
                        BC.Orientation += MathHelper.TwoPi;
                    }
                }
                if (!Left && Right)
                {
                    BC.Orientation += MathHelper.ToRadians(drot);
                    BC.AngVelocity = 0;
                    if (BC.Orientation > MathHelper.TwoPi)
                    {
                        BC.Orientation -= MathHelper.TwoPi;
                    }
                    else if (BC.Orientation < 0)
                    {
                        BC.Orientation += MathHelper.TwoPi;
                    }
                }
                // The offsets are unchanged here, so this only rotates the triangle in place.
                UpdatePosVert();
            }
            //se sta morendo
            else if (Dying)
            {
                // Raises the one-shot death vibration on the first Dying frame.
                if (!VibraDm) { VibraDs = true; VibraDm = true; }
                TimeStart += dt;
                
                // CurrOffSet is not updated in this phase, so it stays the crash point and the
                // ratio runs from 0 to 1 over TimeDie; at 1.5 s of 3 the ship is halfway to
                // StartPos with eased motion. UpdatePosVert is not called, so the vertices stay
                // where the crash left them.
                NewOffSet.X = MathHelper.SmoothStep(CurrOffSet.X, StartPos.X, TimeStart / TimeDie);
                NewOffSet.Y = MathHelper.SmoothStep(CurrOffSet.Y, StartPos.Y, TimeStart / TimeDie);
                if (TimeStart > TimeDie)
                {
                    // Hands over to the spawn phase with On false, so the ship stays hidden until
                    // the first blink.
                    Dying = false;
                    On = false;

                    Restart = true;
                    Starting = true;
                }
            }
            else
            {
                // se sta viaggiando con la spinta
                if (Thrust)
                {
                    // Orientation 0 points up on screen: dSpeed is (sin, -cos)·Spinta·dt, so at 0
                    // it is (0, -Spinta·dt), and at π/2 it is (+Spinta·dt, 0).
                    cosr = (float)Math.Cos((double)BC.Orientation);
                    sinr = (float)Math.Sin((double)BC.Orientation);
                    dSpeed.X = sinr * Spinta * dt;
                    dSpeed.Y = -cosr * Spinta * dt+ Gravita*dt;
                    BC.LinVelocity += dSpeed;
                    // Friction is applied after the increment, so the velocity has a limit where
                    // the added thrust equals the friction loss.
                    BC.LinVelocity *= Attrito;
                }
                else
                {
                    // Without thrust only gravity accelerates the ship, and friction still decays
                    // the velocity.
                    dSpeed.X = 0;
                    dSpeed.Y = Gravita * dt;
                    BC.LinVelocity += dSpeed;
                    BC.LinVelocity *= Attrito;
                }
                //se gira a sinistra
                if (Left && !Right)
                {
                    BC.Orientation -= MathHelper.ToRadians(drot);
                    BC.AngVelocity = 0;
                    if (BC.Orientation > MathHelper.TwoPi)
                    {
                        BC.Orientation -= MathHelper.TwoPi;
                    }
                    else if (BC.Orientation < 0)
                    {
                        BC.Orientation += MathHelper.TwoPi;
                    }
                }
                //se gira a destra
                if (!Left && Right)
                {
                    BC.Orientation += MathHelper.ToRadians(drot);
                    BC.AngVelocity = 0;
                    if (BC.Orientation > MathHelper.TwoPi)
                    {
                        BC.Orientation -= MathHelper.TwoPi;
                    }
                    else if (BC.Orientation < 0)
                    {
                        BC.Orientation += MathHelper.TwoPi;
                    }
                }
                // impostazione coordinate
                CurrOffSet = NewOffSet;
                NewOffSet += BC.LinVelocity;
                BC.Position = CurrOffSet;
                // Spin left by collisions keeps turning the ship and decays by RotAttrito each
                // frame.
                BC.Orientation += BC.AngVelocity;
                BC.AngVelocity *= RotAttrito;
                //aggiorno le coordinate
                UpdatePosVert();
            }
        }//update

        private void UpdatePosVert()
        {
            //aggiorna le posizioni del poligono della nave e della sua fiamma
            cosr = (float)Math.Cos((double)BC.Orientation);
            sinr = (float)Math.Sin((double)BC.Orientation);
            NewVert[0].X = cosr * VertO[0].X - sinr * VertO[0].Y;
            NewVert[0].Y = cosr * VertO[0].Y + sinr * VertO[0].X;
            NewVert[1].X = cosr * VertO[1].X - sinr * VertO[1].Y;
            NewVert[1].Y = cosr * VertO[1].Y + sinr * VertO[1].X;
            NewVert[2].X = cosr * VertO[2].X - sinr * VertO[2].Y;
            NewVert[2].Y = cosr * VertO[2].Y + sinr * VertO[2].X;
            // CurrVert and NewVert share one rotation and differ only by translation, so each
            // CurrVert[i]→NewVert[i] is that vertex's straight sweep path for the frame.
            CurrVert[0] = NewVert[0] + CurrOffSet;
            CurrVert[1] = NewVert[1] + CurrOffSet;
            CurrVert[2] = NewVert[2] + CurrOffSet;
            NewVert[0] = NewVert[0] + NewOffSet;
            NewVert[1] = NewVert[1] + NewOffSet;
            NewVert[2] = NewVert[2] + NewOffSet;

            // The flame point follows the same rotation and both offsets.
            NewEP.X = cosr * EPO.X - sinr * EPO.Y;
            NewEP.Y = cosr * EPO.Y + sinr * EPO.X;
            CurrEP = NewEP + CurrOffSet;
            NewEP = NewEP + NewOffSet;
        }//updatePosVert

#endregion
        /// <summary>
        /// visualizza la nave se accesa ovvio
        /// </summary>
        public void Render(SpriteBatch spriteBatch)
        {
            // Nothing is drawn while blinked off or during the whole Dying phase.
            if (On)
            {

                if (Dying)
                {
                }
                else
                {
                    if (Thrust)
                    {
                        // The flame texture is used while thrusting. Both textures are drawn at
                        // NewOffSet, rotated about pivot O.
                        spriteBatch.Draw(shon,
                                        NewOffSet,
                                        ShipTex,
                                        Col,
                                        BC.Orientation,
                                        O,
                                        Scale,
                                        SpriteEffects.None,
                                        0);
                    }
                    else
                    {
                        spriteBatch.Draw(sh,
                                         NewOffSet,
                                         ShipTex,
                                         Col,
                                         BC.Orientation,
                                         O,
                                         Scale,
                                         SpriteEffects.None,
                                         0);
                    }

                }
            }
        }//render

        #region ENEMY
        /// <summary>
        /// Colllide con la mappa
        /// </summary>
        public bool CollisionMappa(ref MappaBox Mappa)
        {
            /// <summary>
            /// Punto di impatto
            /// </summary>
            Vector2 XPos = new Vector2();
            /// <summary>
            /// normale di impatto
            /// </summary>
            Vector2 Normal = new Vector2();

            // Spawning and dying ships cannot hit the map. The three new edges and the three
            // vertex sweeps are tested, and the first hit returns true; XPos and Normal are
            // discarded.
            if (!Starting && !Dying)
            {
                if (Mappa.Collision(NewVert[0], NewVert[1], ref XPos, ref Normal)) return true;
                if (Mappa.Collision(NewVert[1], NewVert[2], ref XPos, ref Normal)) return true;
                if (Mappa.Collision(NewVert[2], NewVert[0], ref XPos, ref Normal)) return true;
                if (Mappa.Collision(CurrVert[0], NewVert[0], ref XPos, ref Normal)) return true;
                if (Mappa.Collision(CurrVert[1], NewVert[1], ref XPos, ref Normal)) return true;
                if (Mappa.Collision(CurrVert[2], NewVert[2], ref XPos, ref Normal)) return true;

            }
            return false;
        }


        /// <summary>
        /// creare una lista di esagoni con fuzzy logic o nello spazio corrsipondente
        /// </summary>
        Vector2[] HexCol;
        /// <summary>
        /// Returns the new count. A duplicate returns pos unchanged. For example, with
        /// HexCol[0]=(3,4) and pos 1, inserting (3,4) returns 1, while inserting (5,4) writes slot
        /// 1 and returns 2. The scan also compares slot pos, which still holds the cleared value.
        /// </summary>
        int InsertColHex(Vector2 Hex, int pos)
        {
            for (int i = 0; i < pos+1; i++)
            {
                if (HexCol[i] == Hex)
                {
                    // è già presente non aumentare ritorna com'era
                    return pos;
                }
            }
            HexCol[pos] = Hex;
            return pos + 1;
        }//InsertColHex

        /// <summary>
        /// Cleared slots hold (-1,-1), so they only match a hex reported at that coordinate.
        /// </summary>
        void AzzeraColHex()
        {
            for (int i = 0; i < 6; i++)
            {
                HexCol[i].X = -1;
                HexCol[i].Y = -1;
            }
        }
        /// <summary>
        /// collisione triangolo navetta con esagono e rimbalza
        /// </summary>
        /// <param name="Mappa"></param>
        /// <returns></returns>
        public bool CollisionMappaRH(ref MappaBox Mappa, float dt)
        {
            /// <summary>
            /// Punto di impatto
            /// </summary>
            Vector2 XPos = new Vector2();
           
            int Hexcol = 0;
            bool collision = false;

            // The list must be cleared every call, or hexes from the previous frame would be
            // resolved again.
            AzzeraColHex();

            // Only the spawn phase is skipped here.
            if (!Starting)
            {
                // Twelve segment tests: three vertex sweeps, the three new edges, the sweeps
                // reversed and the edges reversed. Testing from the other end can report a
                // different hex, and InsertColHex drops repeats.
                if (Mappa.CollisionHex(CurrVert[0], NewVert[0], ref XPos))
                {
                    collision = true;
                    Hexcol = InsertColHex(XPos, Hexcol);
                }
                if (Mappa.CollisionHex(CurrVert[1], NewVert[1], ref XPos))
                {
                    collision = true;
                    Hexcol = InsertColHex(XPos, Hexcol);
                }
                if (Mappa.CollisionHex(CurrVert[2], NewVert[2], ref XPos))
                {
                    collision = true;
                    Hexcol = InsertColHex(XPos, Hexcol);
                }

                if (Mappa.CollisionHex(NewVert[0], NewVert[1], ref XPos))
                {
                    collision = true;
                    Hexcol = InsertColHex(XPos, Hexcol);
                }
                if (Mappa.CollisionHex(NewVert[1], NewVert[2], ref XPos))
                {
                    collision = true;
                    Hexcol = InsertColHex(XPos, Hexcol);
                }
                if (Mappa.CollisionHex(NewVert[2], NewVert[0], ref XPos))
                {
                    collision = true;
                    Hexcol = InsertColHex(XPos, Hexcol);
                }

                if (Mappa.CollisionHex(NewVert[0], CurrVert[0], ref XPos))
                {
                    collision = true;
                    Hexcol = InsertColHex(XPos, Hexcol);
                }
                if (Mappa.CollisionHex(NewVert[1], CurrVert[1], ref XPos))
                {
                    collision = true;
                    Hexcol = InsertColHex(XPos, Hexcol);
                }
                if (Mappa.CollisionHex(NewVert[2], CurrVert[2], ref XPos))
                {
                    collision = true;
                    Hexcol = InsertColHex(XPos, Hexcol);
                }

                if (Mappa.CollisionHex(NewVert[1], NewVert[0], ref XPos))
                {
                    collision = true;
                    Hexcol = InsertColHex(XPos, Hexcol);
                }
                if (Mappa.CollisionHex(NewVert[2], NewVert[1], ref XPos))
                {
                    collision = true;
                    Hexcol = InsertColHex(XPos, Hexcol);
                }
                if (Mappa.CollisionHex(NewVert[0], NewVert[2], ref XPos))
                {
                    collision = true;
                    Hexcol = InsertColHex(XPos, Hexcol);
                }

                if (collision)
                {
                    // Every collected hex is resolved twice, first with half dt and then with full
                    // dt. The list is not rebuilt between passes, so the second pass starts from
                    // the positions the first pass produced.
                    for (int i = 0; i < Hexcol; i++)
                    {
                        ResolveCollision(HexCol[i],dt/2.0f);
                    }
                    for (int i = 0; i < Hexcol; i++)
                    {
                        ResolveCollision(HexCol[i],dt);
                    }
                }
            }
    
            return collision;
        }
        /// <summary>
        /// Risolve collisione con l'esagono
        /// </summary>
        /// <param name="Hex"></param>
        private void ResolveCollision(Vector2 Hex, float dt)
        {
            // Puts the hex's world centre into the shared GG.BodyHex and collides against it.
            // Because that body is shared, each call overwrites the previous hex.
            Cell.RectToWorldC(Hex, ref GG.BodyHex.m_xPosition);
            BC.Collide(ref GG.BodyHex,dt);

            // assegna le coordinate aggiornate al vettore
            CurrOffSet = BC.Position;
            NewOffSet = CurrOffSet + BC.LinVelocity;
            BC.Orientation += BC.AngVelocity;
            BC.AngVelocity *= RotAttrito;

            UpdatePosVert();

        }//resolveCollition
        /// <summary>
        /// Risolve collisione con la nave
        /// </summary>
        /// <param name="SH"></param>
        private void ResolveCollisionShip(ref Ship SH, float dt)
        {

            // Collides the two bodies, then refreshes both ships' offsets and vertices, so neither
            // ship keeps a pre-collision triangle.
            BC.Collide(ref SH.BC,dt);

            // assegna le coordinate aggiornate al vettore
            CurrOffSet = BC.Position;
            NewOffSet = CurrOffSet + BC.LinVelocity;
            BC.Orientation += BC.AngVelocity *dt;
            BC.AngVelocity *= RotAttrito;

            UpdatePosVert();

            SH.CurrOffSet = SH.BC.Position;
            SH.NewOffSet = SH.CurrOffSet + SH.BC.LinVelocity;
            SH.BC.Orientation += SH.BC.AngVelocity * dt;
            SH.BC.AngVelocity *= SH.RotAttrito;

            SH.UpdatePosVert();


        }//resolveCollitionShip

        /// <summary>
        /// Colllidono due navi
        /// </summary>
        public bool Crash(ref Ship S1)
        {
            // Only two fully active ships can crash.
            if (!Dying && !S1.Dying && !Starting && !S1.Starting)
            {
                /// <summary>
                /// Punto di impatto 
                /// </summary>
                Vector2 XPos = new Vector2();

                // Works in S1's frame: this ship moves by the relative velocity from CurrOffSet
                // while S1 stays at CurrVert. cosr and sinr hold the orientation from the last
                // UpdatePosVert.
                CrashSpeed = BC.LinVelocity - S1.BC.LinVelocity;
                CrashOffSet = CurrOffSet + CrashSpeed;

                CrashVert[0].X = cosr * VertO[0].X - sinr * VertO[0].Y;
                CrashVert[0].Y = cosr * VertO[0].Y + sinr * VertO[0].X;
                CrashVert[1].X = cosr * VertO[1].X - sinr * VertO[1].Y;
                CrashVert[1].Y = cosr * VertO[1].Y + sinr * VertO[1].X;
                CrashVert[2].X = cosr * VertO[2].X - sinr * VertO[2].Y;
                CrashVert[2].Y = cosr * VertO[2].Y + sinr * VertO[2].X;

                CrashVert[0] = CrashVert[0] + CrashOffSet;
                CrashVert[1] = CrashVert[1] + CrashOffSet;
                CrashVert[2] = CrashVert[2] + CrashOffSet;

                // Nine edge-pair tests, returning on the first crossing.
                if (Cell.Intersect(CrashVert[0], CrashVert[1], S1.CurrVert[0], S1.CurrVert[1], ref XPos)) return true;
                if (Cell.Intersect(CrashVert[0], CrashVert[1], S1.CurrVert[1], S1.CurrVert[2], ref XPos)) return true;
                if (Cell.Intersect(CrashVert[0], CrashVert[1], S1.CurrVert[2], S1.CurrVert[0], ref XPos)) return true;

                if (Cell.Intersect(CrashVert[1], CrashVert[2], S1.CurrVert[0], S1.CurrVert[1], ref XPos)) return true;
                if (Cell.Intersect(CrashVert[1], CrashVert[2], S1.CurrVert[1], S1.CurrVert[2], ref XPos)) return true;
                if (Cell.Intersect(CrashVert[1], CrashVert[2], S1.CurrVert[2], S1.CurrVert[0], ref XPos)) return true;

                if (Cell.Intersect(CrashVert[2], CrashVert[0], S1.CurrVert[0], S1.CurrVert[1], ref XPos)) return true;
                if (Cell.Intersect(CrashVert[2], CrashVert[0], S1.CurrVert[1], S1.CurrVert[2], ref XPos)) return true;
                if (Cell.Intersect(CrashVert[2], CrashVert[0], S1.CurrVert[2], S1.CurrVert[0], ref XPos)) return true;

            }
            return false;



        }
        /// <summary>
        /// Colllidono due navi e si rimbalzano indietro
        /// </summary>
        public bool CrashRH(ref Ship S1, float dt)
        {
            /// <summary>
            /// Punto di impatto 
            /// </summary>
            Vector2 XPos = new Vector2();

            // Same projection as Crash, but without the phase check, and it resolves the first
            // crossing through ResolveCollisionShip.
            CrashSpeed = BC.LinVelocity - S1.BC.LinVelocity;
            CrashOffSet = CurrOffSet + CrashSpeed;

            CrashVert[0].X = cosr * VertO[0].X - sinr * VertO[0].Y;
            CrashVert[0].Y = cosr * VertO[0].Y + sinr * VertO[0].X;
            CrashVert[1].X = cosr * VertO[1].X - sinr * VertO[1].Y;
            CrashVert[1].Y = cosr * VertO[1].Y + sinr * VertO[1].X;
            CrashVert[2].X = cosr * VertO[2].X - sinr * VertO[2].Y;
            CrashVert[2].Y = cosr * VertO[2].Y + sinr * VertO[2].X;

            CrashVert[0] = CrashVert[0] + CrashOffSet;
            CrashVert[1] = CrashVert[1] + CrashOffSet;
            CrashVert[2] = CrashVert[2] + CrashOffSet;

            if (Cell.Intersect(CrashVert[0], CrashVert[1], S1.CurrVert[0], S1.CurrVert[1], ref XPos))
            {
                ResolveCollisionShip(ref S1,dt);
                return true;
            }
            else if (Cell.Intersect(CrashVert[0], CrashVert[1], S1.CurrVert[1], S1.CurrVert[2], ref XPos)) 
            {
                ResolveCollisionShip(ref S1, dt);
                return true;
            }
            else if (Cell.Intersect(CrashVert[0], CrashVert[1], S1.CurrVert[2], S1.CurrVert[0], ref XPos))
            {
                ResolveCollisionShip(ref S1, dt);
                return true;
            }

            else if (Cell.Intersect(CrashVert[1], CrashVert[2], S1.CurrVert[0], S1.CurrVert[1], ref XPos))
            {
                ResolveCollisionShip(ref S1, dt);
                return true;
            }
            else if (Cell.Intersect(CrashVert[1], CrashVert[2], S1.CurrVert[1], S1.CurrVert[2], ref XPos))
            {
                ResolveCollisionShip(ref S1, dt);
                return true;
            }
            else if (Cell.Intersect(CrashVert[1], CrashVert[2], S1.CurrVert[2], S1.CurrVert[0], ref XPos))
            {
                ResolveCollisionShip(ref S1, dt);
                return true;
            }

            else if (Cell.Intersect(CrashVert[2], CrashVert[0], S1.CurrVert[0], S1.CurrVert[1], ref XPos))
            {
                ResolveCollisionShip(ref S1, dt);
                return true;
            }
            else if (Cell.Intersect(CrashVert[2], CrashVert[0], S1.CurrVert[1], S1.CurrVert[2], ref XPos))
            {
                ResolveCollisionShip(ref S1, dt);
                return true;
            }
            else if (Cell.Intersect(CrashVert[2], CrashVert[0], S1.CurrVert[2], S1.CurrVert[0], ref XPos))
            {
                ResolveCollisionShip(ref S1, dt);
                return true;
            }

            else return false;

        }

        /// <summary>
        /// Sparo
        /// </summary>
        /// <returns></returns>
        public bool Bullet(Vector2 XS, Vector2 XE)
        {
            /// <summary>
            /// Punto di noncollisione
            /// </summary>
            Vector2 XPos = new Vector2();
            // Moving the segment end by minus the ship velocity tests the bullet path relative to
            // the moving hull. A hit exactly at the segment's start point XS is not counted.
            XE -= BC.LinVelocity;
            if (Cell.Intersect(XS, XE, NewVert[0], NewVert[1], ref XPos)) 
                if (XPos != XS) return true;
            if (Cell.Intersect(XS, XE, NewVert[1], NewVert[2], ref XPos)) 
                if (XPos != XS) return true;
            if (Cell.Intersect(XS, XE, NewVert[2], NewVert[0], ref XPos)) 
                if (XPos != XS) return true;

            return false;
        }
#endregion








    }//class ship
  
}
