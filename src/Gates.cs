/*
 * Times laps around a track marked by gates, each a segment between gate[0][i] and gate[1][i].
 * Update is called once per frame with the ship and finds the first gate that any of its first
 * three vertices crossed this frame. It then advances a lap state machine: CurrentLap is -1 before
 * the start gate, 0 during the warm-up lap, and then counts timed laps. Gates must be crossed in
 * index order, and hitting any other gate restarts the run. Render and Render2 draw the gate
 * endpoints, blinking and coloured by progress.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameStateManagement;

namespace GameStateManagement
{
    public class Gates
    {
        /// <summary>
        /// gate holds segment endpoints in world space for the crossing tests. pgate holds the same
        /// endpoints converted from their integer cell coordinates, for drawing.
        /// </summary>
        public Vector2[][] gate;
        public Vector2[][] pgate;
        public HexO Cell = new HexO(GG.Lato, GG.HexW, GG.HexH);
        public int Numgates;

        Vector2 In = new Vector2();
        Vector2 VV = new Vector2();

        public string Time;
        public float time;
        public string Lap;
        public float lap;
        public string LastLap;
        public float lastlap;
        public string WarmUp;
        public float warmup;
        public string BestLap;
        public float bestlap;

        /// <summary>
        /// NextGateToGo is the gate that advances progress; GoingGate is the last one passed, or -1
        /// when none has been.
        /// </summary>
        public int NextGateToGo;
        public int CurrentLap;
        public int GoingGate;

        int minuti;
        int decinesecondi;
        int secondi;
        int decimi;
        int centesimi;
        int millesimi;

        Texture2D gateTexture;

        float lamptime;
        float maxlamptime;


        public bool NewLap;

        /// <summary>
        /// Lines[0] and Lines[1] must each hold at least NumLines points; entry i of both together
        /// forms gate i.
        /// </summary>
        public Gates(ref Vector2[][] Lines, int NumLines, ref Texture2D gateT)
        {
            Numgates = NumLines;
            gateTexture = gateT;
            gate = new Vector2[2][];
            pgate = new Vector2[2][];
            for (int i = 0; i < 2; i++)
            {
                gate[i] = new Vector2[Numgates];
                pgate[i] = new Vector2[Numgates];
            }
            for (int z = 0; z < 2; z++)
                for (int i = 0; i < Numgates; i++)
                {
                    Cell.RectToWorldC(Lines[z][i], ref gate[z][i]);
                    Cell.RectToWorld((int)Lines[z][i].X, (int)Lines[z][i].Y, ref pgate[z][i]);
                }

            Time = ""; time = 0f;
            Lap = ""; lap = 0f;
            LastLap = ""; lastlap = 0f;
            WarmUp = ""; warmup = 0f;
            // A huge starting best lap makes the first recorded lap always become the best.
            BestLap = ""; bestlap = 999999f;

            NextGateToGo = 0;
            CurrentLap = -1;
            GoingGate = -1;

            lamptime = 0f;
            maxlamptime = 0.1f;

            NewLap = false;
        }

        /// <summary>
        /// Restarts the run but keeps the overall time, the last lap and the best lap.
        /// </summary>
        public void Reset()
        {
            Lap = ""; lap = 0f;
            WarmUp = ""; warmup = 0f;

            NextGateToGo = 0;
            CurrentLap = -1;
            GoingGate = -1;

            lamptime = 0f;
            maxlamptime = 0.1f;
        }

        public void Dispose()
        {
            for (int i = 0; i < 2; i++)
            {
                gate[i] = null;
            }
            gate = null;
        }

        /// <summary>
        /// Splits seconds into minutes, tens of seconds, seconds and three fractional digits, each
        /// truncated rather than rounded. For 83.456 this gives 1 minute, 2 tens, 3 seconds, then
        /// 4, 5 and 6, producing 1:23:456.
        /// </summary>
        private void TimeToString(float time, ref string ST)
        {
            float tempo = time;

            minuti = (int)(tempo / 60);
            tempo -= minuti * 60;
            decinesecondi = (int)(tempo / 10);
            tempo -= decinesecondi * 10;
            secondi = (int)(tempo);
            tempo -= secondi;
            decimi = (int)(tempo / 0.1f);
            tempo -= decimi * 0.1f;
            centesimi = (int)(tempo / 0.01f);
            tempo -= centesimi * 0.01f;
            millesimi = (int)(tempo / 0.001f);
            tempo -= decimi * 0.001f;

            ST = minuti + ":" + decinesecondi + secondi + ":" + decimi + centesimi + millesimi;
        }

        public void Update(float dt, ref Ship Ship)
        {
            float oldtime = time;
            time += dt;
            NewLap = false;

            lamptime += dt;

            TimeToString(time, ref Time);
            // 99999 means no crossing has been found for the current gate.
            float tempo = 99999f;
            int i;
            for (i = 0; i < Numgates; i++)
            {
                tempo = 99999f;
                // Only the ship's first three vertices are tested, each as the segment it swept
                // this frame.
                for (int z = 0; z < 3; z++)
                {
                    if (Cell.Intersect(gate[0][i], gate[1][i], Ship.CurrVert[z], Ship.NewVert[z], ref In))
                    {
                        VV = Ship.CurrVert[z] - Ship.NewVert[z];
                        float scale1 = VV.Length();
                        VV = Ship.CurrVert[z] - In;
                        float scale2 = VV.Length();
                        // This is the part of the frame that passed before this vertex reached the
                        // gate, scaled by dt; the earliest vertex wins. For dt 0.02 with a 10-unit
                        // move that crosses 4 units in, this gives 0.008.
                        if (dt * scale2 / scale1 < tempo)
                            tempo = dt * scale2 / scale1;
                    }
                }
                // The lowest-indexed gate crossed this frame is the one acted on.
                if (tempo < 99999f)
                    break;
            }
            // With no crossing, the whole frame goes to the warm-up or lap timer; nothing accrues
            // before the start.
            if (i == Numgates)
            {
                if (CurrentLap == 0)
                {
                    warmup += dt;
                    TimeToString(warmup, ref WarmUp);
                }
                else if (CurrentLap > 0)
                {
                    lap += dt;
                    TimeToString(lap, ref Lap);
                }

                return;
            }

            // Crossing the gate just passed again does not count as progress. Only the start
            // gate splits laps, so the whole frame counts here.
            if (i == GoingGate)
            {
                if (CurrentLap == 0)
                {
                    warmup += dt;
                    TimeToString(warmup, ref WarmUp);
                }
                else if (CurrentLap > 0)
                {
                    lap += dt;
                    TimeToString(lap, ref Lap);
                }

                return;
            }

            if (i == NextGateToGo)
            {
                // Crossing the start gate moves to the next lap. From -1 it opens the warm-up.
                // From CurrentLap 2 onward, the closing lap gets tempo added, is stored as last
                // lap, and becomes best if faster. The new lap timer then restarts at dt - tempo,
                // so dt 0.02 with tempo 0.008 puts 0.012 into the new lap.
                if (NextGateToGo == 0)
                {
                    GG.Audio.PlayBleep();
                    CurrentLap++;
                    if (CurrentLap == 0)
                    {
                        warmup += tempo;
                        TimeToString(warmup, ref WarmUp);
                    }
                    else if (CurrentLap > 0)
                    {
                        lap += tempo;
                        TimeToString(lap, ref Lap);
                        if (CurrentLap > 1)
                        {
                            if (lap < bestlap)
                            {
                                bestlap = lap;
                                TimeToString(bestlap, ref BestLap);
                            }

                            lastlap = lap;
                            TimeToString(lastlap, ref LastLap);
                            NewLap = true;
                        }
                        lap = dt - tempo;
                        TimeToString(lap, ref Lap);
                    }
                }
                else
                {
                    GG.Audio.PlayBeep();
                    if (CurrentLap == 0)
                    {
                        warmup += dt;
                        TimeToString(warmup, ref WarmUp);
                    }
                    else if (CurrentLap > 0)
                    {
                        lap += dt;
                        TimeToString(lap, ref Lap);
                    }
                }
                // After the last gate, progress wraps to the start gate, with the last gate
                // counted as the one just passed.
                GoingGate = NextGateToGo;
                NextGateToGo++;
                if (NextGateToGo == Numgates)
                {
                    NextGateToGo = 0;
                    GoingGate = Numgates - 1;
                }

                return;
            }

            // Any gate crossed out of order drops the run back to before the start; last and best
            // lap survive.
            warmup = 0f;
            lap = 0f;
            TimeToString(warmup, ref WarmUp);
            TimeToString(lap, ref Lap);

            NextGateToGo = 0;
            CurrentLap = -1;
            GoingGate = -1;

            GG.Audio.PlayExpire();
        }

        public void Render(SpriteBatch spriteBatch)
        {
            Color col = Color.White;

            for (int i = 0; i < Numgates; i++)
            {
                // Green marks the next gate, yellow the gate just passed, and red the rest.
                if (i == NextGateToGo)
                {
                    col = Color.Green;
                }
                else if (i == GoingGate)
                {
                    col = Color.Yellow;
                }
                else
                {
                    col = Color.Red;
                }
                // All gates blink in step: alpha is 255 when lamptime is a multiple of about 0.63
                // s (2π × 0.1) and 0 halfway between.
                byte alpha = (byte)(127.5f * (Math.Cos(lamptime / maxlamptime) + 1));
                col.A = alpha;

                spriteBatch.Draw(gateTexture, pgate[0][i], col);
                spriteBatch.Draw(gateTexture, pgate[1][i], col);
            }
        }

        public void Render2(SpriteBatch spriteBatch, int NextGateToGo2, int GoingGate2)
        {
            Color col = Color.White;

            for (int i = 0; i < Numgates; i++)
            {
                // Also shows a second racer's progress. A gate that is next for either racer is
                // green, even if the other racer just passed it.
                if (i == NextGateToGo || i == NextGateToGo2)
                {
                    col = Color.Green;
                }
                else if (i == GoingGate || i == GoingGate2)
                {
                    col = Color.Yellow;
                }
                else
                {
                    col = Color.Red;
                }
                byte alpha = (byte)(127.5f * (Math.Cos(lamptime / maxlamptime) + 1));
                col.A = alpha;

                spriteBatch.Draw(gateTexture, pgate[0][i], col);
                spriteBatch.Draw(gateTexture, pgate[1][i], col);
            }
        }
    }
}
