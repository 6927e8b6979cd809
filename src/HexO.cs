#region File Description
//-----------------------------------------------------------------------------
// HexO.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace GameStateManagement
{
    #region HexO
/// /// /// /// /// /// /// /// ////
///              HexO Class      ////
/// /// /// /// /// /// /// /// ////
    public class HexO
    {
        /// <summary>
        /// Number of sides. AdjHex and HexVert return without writing anything for a side index at
        /// or above this.
        /// </summary>
        public static int NumLati = 6;
        /// <summary>
        /// Offsets are kept relative to the hex centre. W34 is the horizontal step between columns,
        /// H2 is half a row, and WH is the slope of the slanted edges. Example: HexW=64, HexH=56
        /// gives W2=32, W34=48, W14=16, H2=28, WH≈0.571.
        /// </summary>
        public HexO(int lato, int HexW, int HexH)
        {
            Lato = lato;        // in pixel
            WidthX = HexW; 
            HeightY = HexH;
            W2 = (int)(WidthX * 0.5f);
            W34 = (int)(WidthX * 0.75f);
            W14 = (int)(WidthX * 0.25f);
            H2 = (int)(HeightY * 0.5f);
            WH = (float)W14 / (float)H2;

// Vert rispetto a centro del poligono
// 6 Lati
//-------------------------------
            Vert[0].X = -W14;   // top up (right)
            Vert[0].Y = -H2;
            Vert[1].X = -W2;    // top left
            Vert[1].Y = 0;
            Vert[2].X = -W14;   // down left
            Vert[2].Y = H2;
            //
            Vert[3].X = W14;    // bottom right
            Vert[3].Y = H2;
            Vert[4].X = W2;     // right top
            Vert[4].Y = 0;
            Vert[5].X = W14;    // top up (left)
            Vert[5].Y = -H2;
        }
        /// <summary>
        /// V needs at least 6 slots. The corners are written in a different order from Vert,
        /// starting at the top-left corner and going round through the right.
        /// </summary>
        public static void InitVert(ref Vector2[] V, int W, int H)
        {
            int cnt;
            for(cnt=0; cnt<NumLati; cnt++)
            {
                V[cnt] = new Vector2(0, 0);
            }
            int WidthX = W;        // in pixel
            int HeightY = H;
            int W2 = (int)(WidthX * 0.5f);
            int W34 = (int)(WidthX * 0.75f);
            int W14 = (int)(WidthX * 0.25f);
            int H2 = (int)(HeightY * 0.5f);
            V[0].X = -W14;   // top up (left)
            V[0].Y = -H2;
            V[1].X = W14;    // top up (right)
            V[1].Y = -H2;
            V[2].X = W2;     // right top
            V[2].Y = 0;
            //
            V[3].X = W14;    // bottom right
            V[3].Y = H2;
            V[4].X = -W14;   // down left
            V[4].Y = H2;
            V[5].X = -W2;    // top left
            V[5].Y = 0;
        }
//
// TOOLS
//--------------------------------------------
        bool FloatEquals(float a, float b, float delta)
        {
            return FloatInRange(a, b-delta, b+delta);
        }
        bool FloatInRange(float a, float min, float max)
        {
            return a >= min && a <= max;
        }
//
// This algorithm will determine whether (and where) 
// two segments intersect.
//------------------------------------------------------

        public bool Intersect(Vector2 P1, Vector2 P2, 
                              Vector2 P3, Vector2 P4, 
                              ref Vector2 In)
        {
            float Dy34 = P4.Y - P3.Y;
            float Dx12 = P2.X - P1.X;
            float Dx34 = P4.X - P3.X;
            float Dy12 = P2.Y - P1.Y;
            // This is the cross product of the two directions. If it is near zero the segments are
            // parallel or degenerate, and they report no intersection even when they overlap
            // collinearly.
            float deno = Dy34 * Dx12 - Dx34 * Dy12;  // both denominator//

            // check if they are parallel
            if (FloatEquals(deno, 0, GG.floatTolerance))
            {
                return false;
            }

            float Cy = P1.Y - P3.Y;
            float Cx = P1.X - P3.X;
            float invDeno = 1f / deno;

            // alpha tests//
            float AlfaN = Dx34 * Cy - Dy34 * Cx;
            // AlfaN is the position along P1-P2 and BetaN the position along P3-P4. Both are
            // tested inclusively, so touching endpoints count.
            AlfaN *= invDeno;
            if (!FloatInRange(AlfaN, 0, 1))
            {
                return false;
            }

            // beta tests //
            float BetaN = Dx12 * Cy - Dy12 * Cx;
            BetaN *= invDeno;
            if (!FloatInRange(BetaN, 0, 1))
            {
                return false;
            }

            // both at the starting vertex: not an intersection
            if (FloatEquals(AlfaN, 0, GG.floatTolerance) && FloatEquals(BetaN, 0, GG.floatTolerance))
            {
                return false;
            }

            // On any false return, In keeps its previous value.
            In = (P3 + (P4 - P3) * BetaN);  // BetaT;
            return true;
        }
//
// Return the Hex to add in Opened or Closed nodes
//-------------------------------------------------
        public void AdjHex(Vector2 coord, int lato, ref Vector2 Adj)
         {
             // Odd columns sit half a row lower (see RectToWorld), so the diagonal neighbours
             // depend on column parity. Example: side 0 of (2,3) is (1,2), but side 0 of (3,3) is
             // (2,3).
             if (lato >= NumLati)
                 return;

             switch (lato)
             {
// 6 Lati Fase I: AdjHex di base e direzioni per tutti i casi
//-----------------------------------------------------------
                   case 0:
                       Adj.X = coord.X - 1;
                       Adj.Y = coord.Y - (int)(coord.X + 1) % 2;
                       break;
                   case 1:
                       Adj.X = coord.X - 1;
                       Adj.Y = coord.Y + (int)coord.X % 2;
                       break;
                   case 2:
                       Adj.X = coord.X;
                       Adj.Y = coord.Y + 1;
                       break;
                   case 3:
                       Adj.X = coord.X + 1;
                       Adj.Y = coord.Y + (int)coord.X % 2;
                       break;
                   case 4:
                       Adj.X = coord.X + 1;
                       Adj.Y = coord.Y - (int)(coord.X + 1) % 2;
                       break;
                   case 5:
                       Adj.X = coord.X;
                       Adj.Y = coord.Y - 1;
                       break;
             }
         }
// 
// Return Vert Start & End of lato (vert of the poly)
//-----------------------------------------------------
        public void HexVert(Vector2 coord, int lato, ref Vector2 Start, ref Vector2 End)
        {
            // Side i runs from Vert[i] to Vert[(i+1)%6] and uses the same numbering as AdjHex. For
            // example, side 2 is the bottom edge and its neighbour is at row+1.
            if (lato >= NumLati)
                return;

// Vert rispetto a centro del poligono
// 6 Lati
//-------------------------------
            RectToWorldC(coord, ref Start);
            // Start and End both begin at the centre, so each only needs its own corner offset.
            End = Start;
            switch (lato)
            {
                case 0:
                    Start = Start + Vert[0];     // top up (right)
                    End = End + Vert[1];     // upper left
                    break;
                case 1:
                    Start = Start + Vert[1];     // upper left
                    End = End + Vert[2];    // down left
                     break;
                case 2:
                    Start = Start + Vert[2];    // down left
                    End = End + Vert[3];     // bottom right
                    break;
                case 3:
                    Start = Start + Vert[3];     // bottom right
                    End = End + Vert[4];     // right top
                    break;
                case 4:
                    Start = Start + Vert[4];     // right top
                    End = End + Vert[5];     // top up (left)
                    break; 
                case 5:
                    Start = Start + Vert[5];     // top up (left)
                    End = End + Vert[0];     // top up (right)
                    break;
             }
         }
//
// Return col, row of world mouse coord.
//-------------------------------------------------------
        public void WorldToRect(float mx, float my, ref Vector2 Pos)
        {
            mx -= GG.OffSet.X;
            my -= GG.OffSet.Y;

            // W34 by H2 cells are tested first. The slanted edge in the left W14 of a cell decides
            // whether the point belongs to the previous column, and r+c parity picks the slant
            // direction. W34 and H2 must be non-zero. Example with 64x56 and no offset: (60,30)
            // gives c=1, r=1, then c=0, so the result is (0,0).
            int c = (int)mx / W34;
            int r = (int)my / H2;

            if ((r + c) % 2 == 0)
            {
                    // first quadrant
                if (W14 - WH * ((float)my % H2) >= (float)mx % W34)
                    c--;
            }
            else
            {
                    // 2nd quadrant : test 2nd lato
                if (WH * ((float)my % H2) >= (float)mx % W34)
                    c--;
            }
            Pos.X = c;
            // Subtracting the column parity removes the half-row shift of odd columns before
            // halving.
            Pos.Y = (float)Math.Floor((r - Math.Abs(c % 2)) / 2f);
        }
//
// Return world coord of rect coord c, r
//------------------------------------------------
        public void RectToWorld(int c, int r, ref Vector2 Pos)
        {
            // Gives the top-left of the hex's bounding box, while RectToWorldC gives the centre.
            // Example: c=1, r=0 at 64x56 gives (48,28).
            Pos.X = GG.OffSet.X + c * WidthX * 0.75f; 
            Pos.Y = GG.OffSet.Y + r * HeightY + (c & 1) * HeightY * 0.5f;
        }
//
// Return world coord of rect coord C, R
//------------------------------------------------
        public void RectToWorldC(Vector2 coord, ref Vector2 Pos)
        {
            Pos.X = GG.OffSet.X 
                    + coord.X * WidthX * 0.75f + WidthX * 0.5f; 
            Pos.Y = GG.OffSet.Y 
                    + coord.Y * HeightY + ((int)coord.X & 1) * HeightY * 0.5f
                    + HeightY * 0.5f;
        }
//
// Return cols & raws number
//--------------------------------------
        public int Colonne(int dim)
        {
            // Assumes a hex width of 2*Lato, so the column step is 1.5*Lato. Integer maths:
            // dim=800, Lato=32 gives 3200/192=16, so 15.
            return (int)((4 * dim) / (6 * Lato)) - 1;
        }
        public int Righe(int dim)
        {
            // 1.732 is √3, which assumes a hex height of √3*Lato. Example: dim=600, Lato=32 gives
            // 10.8, then 10, then 9.
            return (int)((dim) / (1.73205075f * Lato)) - 1;
        }
//
// Return Size in pixels from HexO size
//----------------------------------------------------
        public Vector2 World(Vector2 Size)
        {
            Vector2 RetSiz = new Vector2(0, 0);
            // The extra W14 covers the last column's outer point, and H2 covers the half-row shift
            // of odd columns. Example: Size (10,8) at 64x56 gives 496x476.
            RetSiz.X = W34 * Size.X + W14;
            RetSiz.Y = HeightY * Size.Y + H2;
            return RetSiz;
        }
//
// Variables...
//-----------------------
        public int Lato;
        public int WidthX;
        public int HeightY;
        private int W2;
        private int W34;
        private int W14;
        private int H2;
        private float WH;
        /// <summary>
        /// The constructor always fills indices 0 to 5, so NumLati must be at least 6 when an
        /// instance is created.
        /// </summary>
        public Vector2[] Vert = new Vector2[NumLati];
    }
    #endregion
}
