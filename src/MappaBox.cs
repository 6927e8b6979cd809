/*
 * Holds a hex-grid playfield and does three jobs with it. It loads per-cell map codes from a
 * content file. It answers solidity and segment-collision queries by walking the hexes a segment
 * crosses. It renders the grid into background textures and a displacement map. The constructor
 * leaves an empty grid framed by solid cells; carica then overwrites Box from the file, and
 * elabora must follow it to pull start positions and line points out of the codes. Collision,
 * CollisionHex, MakeNorm, DrawBGTex and DrawBGTex3 all read the shared Box grid. DrawBGTex3 also
 * rebuilds BoxI, and both background methods reuse the TRender target once it exists.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System.IO;
using Microsoft.Xna.Framework.Storage;

namespace GameStateManagement
{
    public class MappaBox
    {
        /// <summary>
        /// Map code per hex, indexed [column][row]. Codes above 5 count as solid for IsPieno.
        /// elabora reads codes 1–5 as start positions and codes 7–54 as line points.
        /// </summary>
        public GG.MapType[][] Box;
        /// <summary>
        /// Per-hex integer layer rebuilt by DrawBGTex3: 1 for solid and 0 otherwise. ProcessTC3
        /// then raises values inside solid regions and lowers them inside open ones.
        /// </summary>
        public int[][] BoxI;
        public int WidthX, HeightY;
        /// <summary>
        /// Five start hexes in grid coordinates. Slot k is filled from code k+1, and slot 0 falls
        /// back to the grid centre when no code 1 is found.
        /// </summary>
        public Vector2[] StartPosition;
        /// <summary>
        /// Two sequences of GG.MaxLine hex coordinates, filled by elabora from codes 7–30
        /// (Lines[0]) and 31–54 (Lines[1]), each at index code minus the range start.
        /// </summary>
        public Vector2[][] Lines;
        public int NumLines;
        /// <summary>
        /// Created on the first background draw and reused afterwards. PreserveContents keeps its
        /// pixels when the device switches to another target.
        /// </summary>
        RenderTarget2D TRender;
        Texture2D waveT;
        /// <summary>
        /// Hex geometry used for every conversion between world pixels and grid coordinates, and
        /// for side vertices and neighbours.
        /// </summary>
        public HexO Cell;
        /// <summary>
        /// Marks an empty hex slot or an unset crossing point during the segment walks.
        /// </summary>
        readonly Vector2 NUL = new Vector2(-1, -1);
        public PrimitiveBatch primitiveBatch;

        /// <summary>
        /// Grid size is truncated from MSize, so (40.7, 30) gives a 40×30 grid. Both jagged arrays
        /// are allocated column first, matching the [x][y] indexing used everywhere else.
        /// </summary>
        public MappaBox(Vector2 MSize, int lato)
        {
            TRender = null;
            WidthX = (int)MSize.X;
            HeightY = (int)MSize.Y;
            Box = new GG.MapType[WidthX][];
            for (int a = 0; a < WidthX; a++)
            {
                Box[a] = new GG.MapType[HeightY];
            }
            BoxI = new int[WidthX][];
            for (int a = 0; a < WidthX; a++)
            {
                BoxI[a] = new int[HeightY];
            }
            for (int a = 0; a < WidthX; a++)
            {
                for (int b = 0; b < HeightY; b++)
                {
                    BoxI[a][b] = 0;
                }
            }
            for (int a = 0; a < WidthX; a++)
            {
                for (int b = 0; b < HeightY; b++)
                {
                    Box[a][b] = GG.MapType.Vuoto;
                    if (a == 0 | b == 0 | a == WidthX - 1 | b == HeightY - 1)
                    {
                        Box[a][b] = GG.MapType.Pieno;
                    }
                }
            }

            StartPosition = new Vector2[5];
            Lines = new Vector2[2][];
            for (int a = 0; a < 2; a++)
            {
                Lines[a] = new Vector2[GG.MaxLine];
            }
            for (int a = 0; a < 2; a++)
            {
                for (int b = 0; b < GG.MaxLine; b++)
                {
                    Lines[a][b] = Vector2.Zero;
                }
            }
            Cell = new HexO(GG.Lato, GG.HexW, GG.HexH);
            initbox();
            resetpos();
            // carica does not call elabora, so after loading a file elabora has to be called again
            // to pick up that file's start and line codes.
            elabora(GG.GameQuadro.Race);
        }

        /// <summary>
        /// Coordinates are truncated toward zero before the test, so (-0.5, 3) counts as column 0
        /// and passes.
        /// </summary>
        bool IsInMap(Vector2 coord)
        {
            return ((int)coord.X >= 0 & (int)coord.X < WidthX & (int)coord.Y >= 0 & (int)coord.Y < HeightY);
        }
        bool IsNotInBorder(Vector2 coord)
        {
            return ((int)coord.X > 0 & (int)coord.X < WidthX - 1 & (int)coord.Y > 0 & (int)coord.Y < HeightY - 1);
        }
        /// <summary>
        /// The pixel must map to a hex inside the grid, because the converted coordinate is used
        /// directly as an index. The &gt;5 rule is the same as in IsPieno.
        /// </summary>
        public bool IsPienoPixel(Vector2 coord)
        {
            Vector2 hexes = Vector2.Zero;
            Cell.WorldToRect(coord.X, coord.Y, ref hexes);
            if ((int)Box[(int)hexes.X][(int)hexes.Y] > 5) return true; else return false;
        }

        /// <summary>
        /// A line code (7–54) also counts as solid unless elabora cleared it in deathmatch mode.
        /// Start codes 1–5 stay passable.
        /// </summary>
        public bool IsPieno(Vector2 coord)
        {
            if ((int)Box[(int)coord.X][(int)coord.Y] > 5) return true; else return false;
        }
        /// <summary>
        /// Reflects the segment's end point across the crossed side VS–VE, pivoting on the crossing
        /// point In, and writes the result to Rim. For a horizontal side (0,0)–(10,0), In = (4,0)
        /// and XEnd = (5,3): the normal is (0,1) and the vector (1,3) becomes (1,-3), so Rim =
        /// (5,-3).
        /// </summary>
        void Rimbalzo(Vector2 XStart, Vector2 XEnd, Vector2 VS, Vector2 VE, Vector2 In, ref Vector2 Rim)
        {
            Vector2 normal = Vector2.Zero;
            Vector2 normEntraA;
            Vector2 normEntraAU;
            // If the end lies exactly on the crossing, the vector to reflect would be zero and Rim
            // would collapse onto In. Moving the end 0.1% further along the segment keeps a
            // direction to reflect.
            if (XEnd == In)
            {
                XEnd = XStart + ((XEnd - XStart) * 1.001f);
            }
            // (VS.Y−VE.Y, VE.X−VS.X) is the side direction turned 90°. After normalising, the
            // reflection below only depends on the side's orientation.
            normal.X = VS.Y - VE.Y;
            normal.Y = VE.X - VS.X;
            normal.Normalize();
            normEntraA = XEnd - In;
            float projEn = Vector2.Dot(normEntraA, normal);

            // Standard mirror formula v − 2(v·n)n: it removes the component of v along the normal
            // twice, which flips it to the other side of the edge.
            normEntraAU = normEntraA - (2 * projEn) * normal;
            Rim = normEntraAU + In;
        }
        /// <summary>
        /// Sends the end point back through In on each axis where the segment moves. On an axis
        /// where it doesn't move, XStart's coordinate is kept. With XStart (0,0), XEnd (12,13) and
        /// In (10,10), Rim is (8,7), pointing back the way the segment came.
        /// </summary>
        void Riflesso(Vector2 XStart, Vector2 XEnd, Vector2 In, ref Vector2 Rim)
        {
            if (XStart.X == XEnd.X)
            {
                Rim.X = XStart.X;
            }
            else
            {
                Rim.X = In.X - (XEnd.X - In.X);
            }
            if (XStart.Y == XEnd.Y)
            {
                Rim.Y = XStart.Y;
            }
            else
            {
                Rim.Y = In.Y - (XEnd.Y - In.Y);
            }
        }

        /// <summary>
        /// Walks the hexes that the segment XStart→XEnd crosses, starting at the start hex and
        /// heading for the end hex. It keeps up to two current hexes (E and N), because the segment
        /// can pass between two hexes at once, and the two previous ones (SD, SP) so it never steps
        /// back. A true result sets In to the crossing point and Rim to the bounced end. When the
        /// walk ends without a hit, In is left as NUL and Rim is not written.
        /// </summary>
        public bool Collision(Vector2 XStart, Vector2 XEnd, ref Vector2 In, ref Vector2 Rim)
        {
            bool collisione = false;
            Vector2 XSWorld = Vector2.Zero;
            Vector2 XEWorld = Vector2.Zero;
            Vector2 VS = Vector2.Zero;
            Vector2 VE = Vector2.Zero;
            Vector2 SquaraoPrima = Vector2.Zero;
            Vector2 SquaraoDa = Vector2.Zero;
            Vector2 SquaraoS;
            Vector2 SquaraoE;
            Vector2 SquaraoP;
            Vector2 SquaraoN;
            Vector2 SquaraoSD;
            Vector2 SquaraoSP;
            Vector2 SquaraoMin;
            SquaraoMin = NUL;
            Vector2 Cross = Vector2.Zero;
            // A zero-length segment crosses no side.
            if (XStart == XEnd) return false;
            else
            {

                Cell.WorldToRect(XStart.X, XStart.Y, ref XSWorld);
                Cell.WorldToRect(XEnd.X, XEnd.Y, ref XEWorld);
                // An end hex outside the grid is replaced by hex (0,0), which then serves only as
                // the target the loop compares against.
                if (!IsInMap(XEWorld))
                {
                    XEWorld = Vector2.Zero;

                }
                // Start and end in the same hex means no side is crossed, so there is nothing to
                // hit.
                if (XSWorld == XEWorld)
                {
                    return false;
                }
                else
                {
                    // P and S collect the next hexes to step into. E starts at the start hex, and
                    // N stays NUL until the segment has run between two hexes.
                    SquaraoP = SquaraoS = NUL;
                    SquaraoE = XSWorld;
                    SquaraoN = NUL;
                    SquaraoSD = SquaraoSP = NUL;
                    In = NUL;
                    while (true)
                    {
                        // Reaching the end hex through either current hex ends the walk without a
                        // hit.
                        if ((SquaraoE == XEWorld) || (SquaraoN == XEWorld)) break;
                        SquaraoP = SquaraoS = NUL;
                        In = NUL;

                        // Tests each side of the current hex against the segment. Each crossed
                        // side names the neighbour across it.
                        for (int i = 0; i < HexO.NumLati; i++)
                        {
                            Cell.HexVert(SquaraoE, i, ref VS, ref VE);
                            if (Cell.Intersect(XStart, XEnd, VS, VE, ref Cross))
                            {
                                Cell.AdjHex(SquaraoE, i, ref SquaraoPrima);
                                // A neighbour is a new step only if it is neither a current,
                                // previous nor already chosen hex. P fills first, then S; a third
                                // new neighbour is dropped.
                                if ((SquaraoPrima != SquaraoE) & (SquaraoPrima != SquaraoN) & (SquaraoPrima != SquaraoP) & (SquaraoPrima != SquaraoS) & (SquaraoPrima != SquaraoSP) & (SquaraoPrima != SquaraoSD))
                                {
                                    if (SquaraoP == NUL) SquaraoP = SquaraoPrima;
                                    else if (SquaraoS == NUL) SquaraoS = SquaraoPrima;
                                }
                                if (IsPieno(SquaraoPrima))
                                {
                                    // A solid hex the walk stands on or just left is not a new
                                    // hit. The side loop does not stop at a hit, so when several
                                    // crossed sides lead to solid hexes, the last one in side
                                    // order sets In and Rim.
                                    if (SquaraoPrima != SquaraoE & SquaraoPrima != SquaraoN & SquaraoPrima != SquaraoSP & SquaraoPrima != SquaraoSD)
                                    {
                                        Rimbalzo(XStart, XEnd, VS, VE, Cross, ref Rim); In = Cross;
                                        collisione = true;
                                    }
                                }
                            }
                        }
                        // Repeats the side scan for the second current hex. Here a solid neighbour
                        // counts even if it is a previous hex.
                        if (SquaraoN != NUL)
                        {
                            for (int i = 0; i < HexO.NumLati; i++)
                            {
                                Cell.HexVert(SquaraoN, i, ref VS, ref VE);
                                if (Cell.Intersect(XStart, XEnd, VS, VE, ref Cross))
                                {
                                    Cell.AdjHex(SquaraoN, i, ref SquaraoDa);
                                    if ((SquaraoDa != SquaraoE) & (SquaraoDa != SquaraoN) & (SquaraoDa != SquaraoP) & (SquaraoDa != SquaraoS) & (SquaraoDa != SquaraoSP) & (SquaraoDa != SquaraoSD))
                                    {
                                        if (SquaraoP == NUL) SquaraoP = SquaraoDa;
                                        else if (SquaraoS == NUL) SquaraoS = SquaraoDa;

                                    }
                                    if (IsPieno(SquaraoDa))
                                    {
                                        Rimbalzo(XStart, XEnd, VS, VE, Cross, ref Rim); In = Cross;
                                        collisione = true;
                                    }
                                }
                            }
                        }
                        // A hit returns at once. If both next hexes are known, Rim is only
                        // replaced when both are solid.
                        if (collisione)
                        {
                            if ((SquaraoP != NUL) & (SquaraoS != NUL))
                            {
                                // Two solid hexes on the way out means the segment ran into the
                                // meeting point of two walls. The point reflection in Riflesso
                                // replaces the single-edge bounce.
                                if (IsPieno(SquaraoP) & IsPieno(SquaraoS))
                                {
                                    Riflesso(XStart, XEnd, In, ref Rim);
                                    return true;
                                }
                                // Only one of them is solid: the edge reflection in Rim stands.
                                return true;
                            }
                            else
                            {
                                Cell.WorldToRect(Rim.X, Rim.Y, ref SquaraoMin);
                                if (IsPieno(SquaraoMin)) SquaraoMin = NUL;
                                return true;
                            }
                        }
                        // No new hex was crossed, so the segment ends inside the current hexes
                        // without meeting anything solid.
                        if ((SquaraoP == NUL) & (SquaraoS == NUL)) return false;
                        // Shifts the window: the current pair becomes the previous pair and the
                        // chosen next hexes become current.
                        SquaraoSD = SquaraoE;
                        SquaraoSP = SquaraoN;
                        SquaraoE = SquaraoP;
                        SquaraoN = SquaraoS;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Uses the same hex walk as Collision but reports which solid hex the segment first runs
        /// into rather than a bounce. hex is set to NUL at entry and keeps that value on every
        /// false result.
        /// </summary>
        public bool CollisionHex(Vector2 XStart, Vector2 XEnd, ref Vector2 hex)
        {
            Vector2 VS = Vector2.Zero;
            Vector2 VE = Vector2.Zero;
            Vector2 XSWorld = Vector2.Zero;
            Vector2 XEWorld = Vector2.Zero;
            Vector2 SquaraoP;
            Vector2 SquaraoS;
            Vector2 SquaraoPrima = Vector2.Zero;
            Vector2 SquaraoDa = Vector2.Zero;
            Vector2 SquaraoE;
            Vector2 SquaraoN;
            Vector2 SquaraoSD;
            Vector2 SquaraoSP;
            Vector2 DebugHex;
            DebugHex = NUL;
            hex = NUL;
            if (XStart == XEnd) return false;
            else
            {
                Cell.WorldToRect(XStart.X, XStart.Y, ref XSWorld);
                Cell.WorldToRect(XEnd.X, XEnd.Y, ref XEWorld);
                if (!IsInMap(XEWorld))
                {
                    XEWorld = Vector2.Zero;

                }
                if (XSWorld == XEWorld)
                {
                    return false;
                }
                else
                {

                    SquaraoP = SquaraoS = NUL;
                    SquaraoE = XSWorld;
                    SquaraoN = NUL;
                    SquaraoSD = SquaraoSP = NUL;
                    DebugHex = NUL;
                    while (true)
                    {
                        if ((SquaraoE == XEWorld) || (SquaraoN == XEWorld)) break;
                        SquaraoP = SquaraoS = NUL;
                        DebugHex = NUL;
                        for (int i = 0; i < HexO.NumLati; i++)
                        {
                            Cell.HexVert(SquaraoE, i, ref VS, ref VE);
                            // DebugHex only receives the crossing point and plays no part in the
                            // result.
                            if (Cell.Intersect(XStart, XEnd, VS, VE, ref DebugHex))
                            {
                                Cell.AdjHex(SquaraoE, i, ref SquaraoPrima);
                                if ((SquaraoPrima != SquaraoE) & (SquaraoPrima != SquaraoN) & (SquaraoPrima != SquaraoP) & (SquaraoPrima != SquaraoS) & (SquaraoPrima != SquaraoSP) & (SquaraoPrima != SquaraoSD))
                                {
                                    if (SquaraoP == NUL) SquaraoP = SquaraoPrima;
                                    else if (SquaraoS == NUL) SquaraoS = SquaraoPrima;
                                }
                                if (IsPieno(SquaraoPrima))
                                {
                                    if (SquaraoPrima != SquaraoE & SquaraoPrima != SquaraoN & SquaraoPrima != SquaraoSP & SquaraoPrima != SquaraoSD)
                                    {
                                        // Unlike Collision, the first solid neighbour in side
                                        // order ends the search, so hex is the earliest hit found,
                                        // not the last.
                                        hex = SquaraoPrima;
                                        return true;
                                    }
                                }
                            }
                        }
                        if (SquaraoN != NUL)
                        {
                            for (int i = 0; i < HexO.NumLati; i++)
                            {
                                Cell.HexVert(SquaraoN, i, ref VS, ref VE);
                                if (Cell.Intersect(XStart, XEnd, VS, VE, ref DebugHex))
                                {
                                    Cell.AdjHex(SquaraoN, i, ref SquaraoDa);
                                    if ((SquaraoDa != SquaraoE) & (SquaraoDa != SquaraoN) & (SquaraoDa != SquaraoP) & (SquaraoDa != SquaraoS) & (SquaraoDa != SquaraoSP) & (SquaraoDa != SquaraoSD))
                                    {
                                        if (SquaraoP == NUL) SquaraoP = SquaraoDa;
                                        else if (SquaraoS == NUL) SquaraoS = SquaraoDa;

                                    }
                                    if (IsPieno(SquaraoDa))
                                    {
                                        hex = SquaraoDa;
                                        return true;
                                    }
                                }
                            }


                        }
                        if ((SquaraoP == NUL) & (SquaraoS == NUL)) return false;
                        SquaraoSD = SquaraoE;
                        SquaraoSP = SquaraoN;
                        SquaraoE = SquaraoP;
                        SquaraoN = SquaraoS;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Checks one given hex only, with no walk: true as soon as the segment crosses any of its
        /// sides.
        /// </summary>
        public bool CollisionHexSimple(Vector2 XStart, Vector2 XEnd, Vector2 hex)
        {
            Vector2 VS = Vector2.Zero;
            Vector2 VE = Vector2.Zero;
            Vector2 DebugHex = Vector2.Zero;

            for (int i = 0; i < HexO.NumLati; i++)
            {
                Cell.HexVert(hex, i, ref VS, ref VE);
                if (Cell.Intersect(XStart, XEnd, VS, VE, ref DebugHex))
                {
                    return true;

                }
            }
            return false;

        }

        /// <summary>
        /// Resets Box to empty cells inside a ring of solid ones. The ring is every cell with a =
        /// 0, b = 0, a = WidthX−1 or b = HeightY−1, so a 4×3 grid ends up with 10 solid and 2 empty
        /// cells.
        /// </summary>
        void initbox()
        {
            for (int a = 0; a < WidthX; a++)
            {
                for (int b = 0; b < HeightY; b++)
                {
                    Box[a][b] = GG.MapType.Vuoto;
                    if (a == 0 | b == 0 | a == WidthX - 1 | b == HeightY - 1)
                    {
                        Box[a][b] = GG.MapType.Pieno;
                    }
                }
            }

        }
        /// <summary>
        /// Clears all five start slots to (0,0), which elabora later treats as "slot 0 unset".
        /// </summary>
        void resetpos()
        {
            for (int a = 0; a < 5; a++)
            {
                StartPosition[a] = Vector2.Zero;
            }

        }


        /// <summary>
        /// Reads one byte per hex from the named file in the Content folder next to the title.
        /// File.Open throws if the file is missing, and disposing the reader also closes the
        /// stream.
        /// </summary>
        public void carica(string filename)
        {
            FileStream fs = File.Open(Path.Combine(StorageContainer.TitleLocation, "Content", filename), FileMode.Open, FileAccess.Read, FileShare.Read);
            // The buffer is zero-filled, so if the file is shorter than WidthX×HeightY bytes, the
            // cells past the end of the data receive code 0.
            byte[] loader = new byte[WidthX * HeightY];
            using (BinaryReader Mappreader = new BinaryReader(fs))
            {
                Mappreader.Read(loader, 0, WidthX * HeightY);
            }


            for (int a = 0; a < WidthX; a++)
            {
                for (int b = 0; b < HeightY; b++)
                {
                    // Bytes are stored column by column: with HeightY = 10, byte 23 is cell a = 2,
                    // b = 3. Each byte becomes a map code with no range check.
                    Box[a][b] = (GG.MapType)loader[a * HeightY + b];
                }
            }
            loader = null;
        }
        /// <summary>
        /// Scans the loaded codes. Codes 1–5 set start positions at index code-1. Codes 7–30 set
        /// points of line 0 at index code-7, and codes 31–54 set points of line 1 at index code-31.
        /// This must run after carica and before anything uses StartPosition or Lines.
        /// </summary>
        public void elabora(GG.GameQuadro sfidaT)
        {
            // Tracks the highest line index seen in either line. Whenever a cell outside both
            // ranges is scanned, NumLines is set to that index plus one, so line codes 7, 8, 9 and
            // 31, 32 give NumLines = 3 once a later ordinary cell is reached.
            int heightindex = 0;
            for (int a = 0; a < WidthX; a++)
            {
                for (int b = 0; b < HeightY; b++)
                {
                    // In deathmatch the line codes are wiped before the tests below, so those
                    // cells register neither as line points nor as solid.
                    if (sfidaT == GG.GameQuadro.Deadmatch)
                    {
                        if ((int)Box[a][b] >= 7 & (int)Box[a][b] <= 54)
                        {
                            Box[a][b] = GG.MapType.Vuoto;
                        }
                    }
                    // Cells are scanned column by column, so if a start or line code appears
                    // twice, the later cell overwrites the earlier entry. Slots whose code is
                    // absent keep whatever they held before.
                    if ((int)Box[a][b] >= 1 & (int)Box[a][b] <= 5)
                    {
                        StartPosition[(int)Box[a][b] - 1].X = a;
                        StartPosition[(int)Box[a][b] - 1].Y = b;
                    }
                    else
                        if ((int)Box[a][b] >= 7 & (int)Box[a][b] <= 30)
                    {
                        Lines[0][(int)Box[a][b] - 7].X = a;
                        Lines[0][(int)Box[a][b] - 7].Y = b;
                        if ((int)Box[a][b] - 7 > heightindex) heightindex = (int)Box[a][b] - 7;
                    }
                    else if ((int)Box[a][b] >= 31 & (int)Box[a][b] <= 54)
                    {
                        Lines[1][(int)Box[a][b] - 31].X = a;
                        Lines[1][(int)Box[a][b] - 31].Y = b;
                        if ((int)Box[a][b] - 31 > heightindex) heightindex = (int)Box[a][b] - 31;
                    }
                    else NumLines = heightindex + 1;
                }
            }
            // Without a code-1 cell the first start falls back to the centre with integer
            // division, e.g. (20, 15) on a 40×30 grid. A code-1 cell at (0,0) also looks unset
            // here.
            if (StartPosition[0] == Vector2.Zero)
            {
                StartPosition[0].X = WidthX / 2; StartPosition[0].Y = HeightY / 2;
            }
        }

        /// <summary>
        /// Linear search over the first l palette entries. It returns the first matching index, or
        /// −1 when the colour is absent.
        /// </summary>
        int CMapInd(Color NormC, ref Color[] CMap, int l)
        {
            int index = -1;
            for (int a = 0; a < l; a++)
            {
                if (NormC == CMap[a])
                {
                    index = a;
                    break;
                }
            }
            return index;
        }
        /// <summary>
        /// Same search for half-precision vectors. Both sides are packed to half precision, so an
        /// entry written from the palette compares equal when found again.
        /// </summary>
        int HVMapInd(Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4 NormC, ref Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4[] CMap, int l)
        {
            int index = -1;
            for (int a = 0; a < l; a++)
            {
                if (NormC == CMap[a])
                {
                    index = a;
                    break;
                }
            }
            return index;
        }
        /// <summary>
        /// Builds a per-pixel HalfVector4 displacement map covering the world. It stamps the
        /// hex-sized norm texture onto every solid or line cell, translating each stamp colour into
        /// a vector through two parallel 14-entry palettes, and uploads the result to
        /// displacementMap.
        /// </summary>
        public void MakeNorm(ref Texture2D displacementMap, ref Texture2D norm)
        {
            Vector2 loc = new Vector2(0, 0);
            int MWidthX = (int)GG.WorldSizePixel.X;
            int MHeightY = (int)GG.WorldSizePixel.Y;
            // The stamp is one hex's pixel block, Cell.WidthX×Cell.HeightY pixels, read row by
            // row.
            Color[] Mappa = new Color[Cell.WidthX * Cell.HeightY];
            norm.GetData<Color>(Mappa);
            Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4 Hpixel = new Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4(0, 0, 0, 0);
            // Row-major world buffer that starts as the zero vector everywhere, the same value as
            // DrawHColor[0].
            Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4[] Hcolor = new Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4[MWidthX * MHeightY];
            for (int i = 0; i < MWidthX; i++)
            {
                for (int j = 0; j < MHeightY; j++)
                {
                    Hcolor[j * MWidthX + i] = Hpixel;
                }
            }
            // Stamp colours. Index i here selects DrawHColor[i] below; index 0 is fully
            // transparent.
            Color[] DrawColor = { new Color(0, 0, 0, 0), new Color(255, 175, 15, 255), new Color(10, 0, 0, 255), new Color(20, 0, 0, 255), new Color(30, 0, 0, 255), new Color(40, 0, 0, 255), new Color(50, 0, 0, 255), new Color(60, 0, 0, 255), new Color(70, 0, 0, 255), new Color(80, 0, 0, 255), new Color(90, 0, 0, 255), new Color(100, 0, 0, 255), new Color(110, 0, 0, 255), new Color(120, 0, 0, 255) };

            // Entry 0 is zero and entry 1 is (2,0,0,0). Entries 2–13 are (1, y, z, 0), where (y,
            // z) lies on the unit circle in 30° steps.
            Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4[] DrawHColor = {   new Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4(0, 0, 0, 0),  new Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4(2, 0, 0, 0),  
     new Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4(1, 0, -1, 0),
                    new Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4(1, 0.5f, -0.866f, 0),
                    new Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4(1, 0.866f, -0.5f, 0),
                    new Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4(1, 1, 0, 0),
                    new Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4(1, 0.866f, 0.5f, 0),
                    new Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4(1, 0.5f, 0.866f, 0),
                    new Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4(1, 0, 1, 0),
                    new Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4(1, -0.5f, 0.866f, 0),
                    new Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4(1, -0.866f, 0.5f, 0),
                    new Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4(1, -1, 0, 0),
                    new Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4(1, -0.866f, -0.5f, 0),
                    new Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4(1, -0.5f, -0.866f, 0)};
            Color NormC;
            Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4 HNormC;
            int aindex;
            int hindex;
            for (int i = 0; i < (int)GG.MapSize.X; i++)
            {
                for (int j = 0; j < (int)GG.MapSize.Y; j++)
                {
                    // Only solid cells and line cells (7–54) are stamped. The loop bounds come
                    // from GG.MapSize, which must not exceed the Box dimensions.
                    if (Box[i][j] == GG.MapType.Pieno | (((int)Box[i][j] >= 7) & ((int)Box[i][j] <= 54)))
                    {
                        // loc is where stamp pixel (0,0) lands in the world. The whole stamp must
                        // fit inside WorldSizePixel, or the buffer index runs out of range.
                        Cell.RectToWorld(i, j, ref loc);
                        int starti, startj;
                        starti = (int)loc.X;
                        startj = (int)loc.Y;


                        for (int ix = 0; ix < Cell.WidthX; ix++)
                        {
                            for (int iy = 0; iy < Cell.HeightY; iy++)
                            {
                                NormC = Mappa[iy * Cell.WidthX + ix];
                                // World index = (iy+startj)·MWidthX + (ix+starti); with MWidthX =
                                // 800, starti = 30, startj = 20, ix = 2, iy = 1 this is 21·800+32
                                // = 16832.
                                HNormC = Hcolor[(iy + startj) * MWidthX + (ix + starti)];

                                aindex = CMapInd(NormC, ref DrawColor, 14);
                                hindex = HVMapInd(HNormC, ref DrawHColor, 14);
                                // A stamp pixel is written only if its colour is in the palette
                                // and is not the transparent entry. Where stamps of two cells
                                // overlap, the cell scanned later wins.
                                if (aindex != -1 & hindex != -1)
                                {
                                    if (aindex > 0)
                                    {
                                        Hcolor[(iy + startj) * MWidthX + (ix + starti)] = DrawHColor[aindex];
                                    }
                                }

                            }
                        }


                    }
                }
            }
            // Uploads the whole buffer, so displacementMap must hold exactly MWidthX×MHeightY
            // HalfVector4 pixels.
            displacementMap.SetData<Microsoft.Xna.Framework.Graphics.PackedVector.HalfVector4>(Hcolor);
        }
        /// <summary>
        /// Renders the grid as flat tinted hex sprites plus ship marks and border strips into
        /// TRender. That image is then copied through the effect's CopyTexture technique into
        /// backgroundRenderer, and currentTexture is pointed at the result.
        /// </summary>
        public void DrawBGTex(ref SpriteBatch spriteBatch, GraphicsDevice device, ref RenderTarget2D backgroundRenderer, ref Texture2D currentTexture, ref Texture2D pieno, ref Texture2D ship, ref Texture2D bullet, ref Effect _effect)
        {
            Vector2 loc = new Vector2(0, 0);
            Vector2 MarkS1 = new Vector2(0, 0);
            Vector2 MarkS2 = new Vector2(0, 0);
            Color DrawBGColor = new Color(255, 255, 255, 255);
            int BulSizeP = 18;
            int MWidthX = (int)GG.WorldSizePixel.X;
            int MHeightY = (int)GG.WorldSizePixel.Y;
            if (TRender == null) TRender = new RenderTarget2D(device, (int)GG.WorldSizePixel.X, (int)GG.WorldSizePixel.Y, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);
            device.SetRenderTarget(0, TRender);
            device.Clear(Color.Black);
            // With additive blending, each sprite's tint adds to the colour already under it, so
            // overlapping hex sprites combine their channels.
            spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Deferred, SaveStateMode.None);
            for (int i = 0; i < (int)GG.MapSize.X; i++)
            {
                for (int j = 0; j < (int)GG.MapSize.Y; j++)
                {
                    // Tint scheme: solid cells green 251, empty cells blue 50, line cells red 251.
                    if (Box[i][j] == GG.MapType.Pieno)
                    {
                        DrawBGColor = Color.Black;
                        DrawBGColor.G = 251;
                        Cell.RectToWorld(i, j, ref loc);
                        spriteBatch.Draw(pieno, loc, DrawBGColor);
                    }
                    else if (Box[i][j] == GG.MapType.Vuoto)
                    {
                        DrawBGColor = Color.Black;
                        DrawBGColor.B = 50;
                        Cell.RectToWorld(i, j, ref loc);
                        spriteBatch.Draw(pieno, loc, DrawBGColor);
                    }
                    else if ((int)Box[i][j] >= 7 && (int)Box[i][j] <= 54)
                    {
                        DrawBGColor = Color.Black;
                        DrawBGColor.R = 251;
                        Cell.RectToWorld(i, j, ref loc);
                        spriteBatch.Draw(pieno, loc, DrawBGColor);
                    }
                    else if (Box[i][j] == GG.MapType.P0StartRace && GG.currentGameType == GG.GameType.OnePlayer)
                    {
                        DrawBGColor = Color.White;
                        Cell.RectToWorld(i, j, ref loc);
                        // In one-player mode the race start cell draws no tile and only records
                        // where the first ship is drawn, at the cell position minus (18,23).
                        MarkS1 = loc - new Vector2(18, 23);
                    }
                    else
                    {
                        // Any other code falls down this chain. Each level draws the cell tile
                        // before testing the next start code, and a start code matching the
                        // two-player mode records the position for ship 1 or ship 2.
                        DrawBGColor = Color.Black;
                        DrawBGColor.B = 50;
                        Cell.RectToWorld(i, j, ref loc);
                        spriteBatch.Draw(pieno, loc, DrawBGColor);
                        if (Box[i][j] == GG.MapType.P1StartRace && GG.currentGameType == GG.GameType.TwoPlayer)
                        {
                            DrawBGColor = Color.White;
                            Cell.RectToWorld(i, j, ref loc);
                            MarkS1 = loc - new Vector2(18, 23);
                        }
                        else
                        {
                            DrawBGColor = Color.Black;
                            DrawBGColor.B = 50;
                            Cell.RectToWorld(i, j, ref loc);
                            spriteBatch.Draw(pieno, loc, DrawBGColor);
                            if (Box[i][j] == GG.MapType.P2StartRace && GG.currentGameType == GG.GameType.TwoPlayer)
                            {
                                DrawBGColor = Color.White;
                                Cell.RectToWorld(i, j, ref loc);
                                MarkS2 = loc - new Vector2(18, 23);
                            }
                            else
                            {
                                DrawBGColor = Color.Black;
                                DrawBGColor.B = 50;
                                Cell.RectToWorld(i, j, ref loc);
                                spriteBatch.Draw(pieno, loc, DrawBGColor);
                                if (Box[i][j] == GG.MapType.P1StartDuel && GG.currentGameType == GG.GameType.TwoPlayer)
                                {
                                    DrawBGColor = Color.White;
                                    Cell.RectToWorld(i, j, ref loc);
                                    MarkS1 = loc - new Vector2(18, 23);
                                }
                                else
                                {
                                    DrawBGColor = Color.Black;
                                    DrawBGColor.B = 50;
                                    Cell.RectToWorld(i, j, ref loc);
                                    spriteBatch.Draw(pieno, loc, DrawBGColor);
                                    if (Box[i][j] == GG.MapType.P2StartDuel && GG.currentGameType == GG.GameType.TwoPlayer)
                                    {
                                        DrawBGColor = Color.White;
                                        Cell.RectToWorld(i, j, ref loc);
                                        MarkS2 = loc - new Vector2(18, 23);
                                    }
                                    else
                                    {
                                        DrawBGColor = Color.Black;
                                        DrawBGColor.B = 50;
                                        Cell.RectToWorld(i, j, ref loc);
                                        spriteBatch.Draw(pieno, loc, DrawBGColor);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // A ship whose start code never matched is drawn at (0,0), because its mark keeps its
            // initial value.
            if (GG.currentGameType == GG.GameType.OnePlayer)
            {
                DrawBGColor = GG.Ship1C;
                spriteBatch.Draw(ship, MarkS1, DrawBGColor);
            }
            else
            {
                DrawBGColor = GG.Ship1C;
                spriteBatch.Draw(ship, MarkS1, DrawBGColor);
                DrawBGColor = GG.Ship2C;
                spriteBatch.Draw(ship, MarkS2, DrawBGColor);
            }
            // Four 18-pixel strips frame the image. Top and bottom span the full width; left and
            // right run from y = 18 down to the bottom edge.
            DrawBGColor = Color.Black;
            DrawBGColor.G = 251;
            spriteBatch.Draw(bullet, new Rectangle(0, 0, MWidthX, BulSizeP), DrawBGColor);
            spriteBatch.Draw(bullet, new Rectangle(0, MHeightY - BulSizeP, MWidthX, BulSizeP), DrawBGColor);
            spriteBatch.Draw(bullet, new Rectangle(0, BulSizeP, BulSizeP, MHeightY - BulSizeP), DrawBGColor);
            spriteBatch.Draw(bullet, new Rectangle(MWidthX - BulSizeP, BulSizeP, BulSizeP, MHeightY - BulSizeP), DrawBGColor);
            spriteBatch.End();
            // The target is unbound before its texture is read, and only then is
            // backgroundRenderer bound for the copy.
            device.SetRenderTarget(0, (RenderTarget2D)null);
            waveT = TRender.GetTexture();
            device.SetRenderTarget(0, backgroundRenderer);
            device.Clear(Color.Black);
            // Blending is off for the copy, so the pixels pass through the effect unchanged by
            // what was in backgroundRenderer.
            spriteBatch.Begin(SpriteBlendMode.None);
            _effect.CurrentTechnique = _effect.Techniques["CopyTexture"];
            _effect.Begin();
            _effect.CurrentTechnique.Passes[0].Begin();
            spriteBatch.Draw(waveT, Vector2.Zero, Color.White);
            _effect.CurrentTechnique.Passes[0].End();
            _effect.End();
            spriteBatch.End();
            device.SetRenderTarget(0, (RenderTarget2D)null);
            // currentTexture refers to backgroundRenderer's texture, so a later draw into that
            // target changes what callers see.
            currentTexture = backgroundRenderer.GetTexture();
        }
        bool IsInMap(int x, int y)
        {
            return (x > 0 & x < (int)GG.WorldSizePixel.X & y > 0 & y < (int)GG.WorldSizePixel.Y);
        }
        /// <summary>
        /// Turns the 1/0 layer in BoxI into depth values, working in place across passes. Phase one
        /// gives StopCount+1 to each cell whose in-map neighbours are all ≥ StopCount, raising
        /// StopCount until a pass changes nothing. For example, a solid cell with six solid
        /// neighbours becomes 2 in the first pass and 3 in the next only if all of them reached 2.
        /// Phase two does the same downward: an all-empty neighbourhood at 0 turns a cell into −1,
        /// then −2, and so on.
        /// </summary>
        void ProcessTC3()
        {
            bool cambiato, next;
            int StopCount,i,j,h;
            int MapWidth= (int)GG.MapSize.X;
            int MapHeight = (int)GG.MapSize.Y;
            Vector2 CurrentHex= Vector2.Zero, AdjHex = Vector2.Zero;

            StopCount = 1;
            do
            {
                cambiato = false;
                for (i = 0; i < MapWidth; i++)
                {
                    for (j = 0; j < MapHeight; j++)
                    {
                        CurrentHex.X = i;
                        CurrentHex.Y = j;

                        //verifico che siano tutte minore di stopcount escluse quelle oltre il bordo dalla mappa
                        next = true;
                        for (h = 0; h < HexO.NumLati; h++)
                        {
                            Cell.AdjHex(CurrentHex, h, ref AdjHex);
                            if (IsInMap(AdjHex))
                            {
                                if (BoxI[(int)AdjHex.X][(int)AdjHex.Y] < StopCount)
                                {
                                    next = false;
                                    // Setting h to 6 leaves the side loop after the first failing
                                    // neighbour, as long as HexO.NumLati is at most 6.
                                    h = 6;
                                }
                            }
                        }
                        if (next)
                        {
                            cambiato = true;
                            //faccio lo scatto sulla cella
                            BoxI[i][j] = StopCount + 1;
                        }
                    }
                }
                StopCount++;
            }
            while (cambiato);
            // The descent starts from 0, the value of open cells before this phase.
            StopCount = 0;
            do
            {
                cambiato = false;
                for (i = 0; i < MapWidth; i++)
                {
                    for (j = 0; j < MapHeight; j++)
                    {
                        CurrentHex.X = i;
                        CurrentHex.Y = j;

                        //verifico che siano tutte maggiore di stopcount escluse quelle oltre il bordo dalla mappa
                        next = true;
                        for (h = 0; h < HexO.NumLati; h++)
                        {
                            Cell.AdjHex(CurrentHex, h, ref AdjHex);
                            if (IsInMap(AdjHex))
                            {
                                if (BoxI[(int)AdjHex.X][(int)AdjHex.Y] > StopCount)
                                {
                                    next = false;
                                    h = 6;
                                }
                            }
                        }
                        if (next)
                        {
                            cambiato = true;
                            //faccio lo scatto sulla cella
                            BoxI[i][j] = StopCount - 1;
                        }
                    }
                }
                StopCount--;
            }
            while (cambiato);
        }
        /// <summary>
        /// Queues one triangle with a colour per vertex. It is only valid between
        /// primitiveBatch.Begin(TriangleList) and End.
        /// </summary>
        void DrawTriangle(Vector2 V1, Vector2 V2, Vector2 V3, Color C1, Color C2, Color C3)
        {
            primitiveBatch.AddVertex(V1, C1);
            primitiveBatch.AddVertex(V2, C2);
            primitiveBatch.AddVertex(V3, C3);

        }
        /// <summary>
        /// Draws the background as a fan of shaded triangles per hex. The fill is green, darker the
        /// deeper the cell lies in solid ground; open cells get their colour on the blue channel
        /// from their negative depth. Each corner mixes the depths of the cell and of the two
        /// neighbours meeting there, so colours blend smoothly across hexes. The image is then
        /// copied into backgroundRenderer like DrawBGTex.
        /// </summary>
        public void DrawBGTex3(ref SpriteBatch spriteBatch, GraphicsDevice device, ref RenderTarget2D backgroundRenderer, ref Texture2D currentTexture, ref Texture2D pieno, ref Texture2D bullet, ref Effect _effect)
        {
            // A new batch is created on every call and kept in the field so that Dispose can
            // release it.
            primitiveBatch = new PrimitiveBatch(device,GG.Content, GG.WorldSizePixel);

            Vector2 HexV1 = Vector2.Zero, HexV2 = Vector2.Zero, HexW = Vector2.Zero, HexC = Vector2.Zero, AdjHex = Vector2.Zero;
            Color TriangleC1 = Color.Black, TriangleC2 = Color.Black, TriangleC3 = Color.Black;
            int BulSizeP = 18;
            int MWidthX = (int)GG.WorldSizePixel.X;
            int MHeightY = (int)GG.WorldSizePixel.Y;
            int AdjV = 0, AdjVV = 0, StartI=0, CountI=0, ByCount=0;

            //prepara boxI
            for (int i = 0; i < WidthX; i++)
            {
                for (int j = 0; j < HeightY; j++)
                {
                    // Seeds BoxI from the current codes: 1 for solid cells, 0 for all others,
                    // including line and start codes.
                    if (Box[i][j] == GG.MapType.Pieno) BoxI[i][j] = 1; else BoxI[i][j] = 0;
                }
            }

            //calculate boxI
            ProcessTC3();

            if (TRender == null) TRender = new RenderTarget2D(device, (int)GG.WorldSizePixel.X, (int)GG.WorldSizePixel.Y, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);
            device.SetRenderTarget(0, TRender);
            device.Clear(Color.Black);
            spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Deferred, SaveStateMode.None);
            TriangleC1 = Color.Black;
            // StartI is still 0 here, so the border strips get full green 255.
            TriangleC1.G = (byte)(255 - StartI * 2 * 2);
            spriteBatch.Draw(bullet, new Rectangle(0, 0, MWidthX, BulSizeP), TriangleC1);
            spriteBatch.Draw(bullet, new Rectangle(0, MHeightY - BulSizeP, MWidthX, BulSizeP), TriangleC1);
            spriteBatch.Draw(bullet, new Rectangle(0, BulSizeP, BulSizeP, MHeightY - BulSizeP), TriangleC1);
            spriteBatch.Draw(bullet, new Rectangle(MWidthX - BulSizeP, BulSizeP, BulSizeP, MHeightY - BulSizeP), TriangleC1);
            spriteBatch.End();

            primitiveBatch.Begin(PrimitiveType.TriangleList);
                
            for (int i = 0; i < WidthX; i++)
            {
                for (int j = 0; j < HeightY; j++)
                {

                    CountI = 8;
                    ByCount = 2;

                    HexW.X = i;
                    HexW.Y = j;
                    Cell.RectToWorldC(HexW, ref HexC);
                    TriangleC1 = Color.Black;
                    StartI = BoxI[i][j];
                    if (StartI > 0)
                    {
                        // Centre colour for solid depth: green = 255 − clamp(StartI·64, 0, 255).
                        // Depth 1 gives 191, 2 gives 127, 3 gives 63, and 4 or more gives 0.
                        float iv = StartI * CountI * CountI;
                        iv = MathHelper.Clamp(iv, 0, 255);
                        TriangleC1.G = (byte)(255 - iv);
                    }
                    else
                    {
                        // A plain open cell (0) is treated as −1 so that it still takes part in
                        // the blue formula.
                        if (StartI == 0) StartI = -1;
                        
                        TriangleC1.B = (byte)(255 - StartI * ByCount);
                    }

                    for (int h = 0; h < HexO.NumLati; h++)
                    {
                        Cell.AdjHex(HexW, h, ref AdjHex);
                        if (IsInMap(AdjHex))
                        {
                            AdjV = BoxI[(int)AdjHex.X][(int)AdjHex.Y];
                        }
                        // Side h−1 (taken modulo 6) is the other neighbour meeting at the corner
                        // that V1 uses below.
                        Cell.AdjHex(HexW, (h + 5) % 6, ref AdjHex);
                        if (IsInMap(AdjHex)) AdjVV = BoxI[(int)AdjHex.X][(int)AdjHex.Y];

                        TriangleC2 = Color.Black;
                        if (StartI > 0)
                        {
                            // Corner colour for a solid cell: green = 255 − clamp(sum·8, 0, 255).
                            // With StartI 2 and neighbours 1 and 2 the sum is 5, giving 255 − 40 =
                            // 215.
                            float iv = (StartI + AdjV + AdjVV) * CountI;
                            iv = MathHelper.Clamp(iv, 0, 255);
                            TriangleC2.G = (byte)(255 - iv);
                        }
                        else
                        {
                            if (StartI == 0) StartI = -1;
                            if (AdjV == 0) AdjV = -1;
                            if (AdjVV == 0) AdjVV = -1;
                            // For an open cell, two solid neighbours with value 1 around the same
                            // corner are counted as open (−1), so the blue term is not reduced at
                            // that corner.
                            if ((AdjV == 1) & (AdjVV == 1))
                            {
                                AdjV = -1;
                                AdjVV = -1;
                            }
                            TriangleC2.B = (byte)(255 - (StartI + AdjV + AdjVV) * ByCount);
                        }


                        Cell.AdjHex(HexW, (h + 1) % 6, ref AdjHex);
                        if (IsInMap(AdjHex))
                        {
                            AdjV = BoxI[(int)AdjHex.X][(int)AdjHex.Y];
                        }
                        // (h+6)%6 is just h. This corner pairs side h with side h+1 and is used
                        // for V2.
                        Cell.AdjHex(HexW, (h + 6) % 6, ref AdjHex);
                        if (IsInMap(AdjHex)) AdjVV = BoxI[(int)AdjHex.X][(int)AdjHex.Y];

                        TriangleC3 = Color.Black;
                        if (StartI > 0)
                        {
                            float iv = (StartI + AdjV + AdjVV) * CountI;
                            iv = MathHelper.Clamp(iv, 0, 255);
                            TriangleC3.G = (byte)(255 - iv);
                        }
                        else
                        {
                            if (StartI == 0) StartI = -1;
                            if (AdjV == 0) AdjV = -1;
                            if (AdjVV == 0) AdjVV = -1;
                            if ((AdjV == 1) & (AdjVV == 1))
                            {
                                AdjV = -1;
                                AdjVV = -1;
                            }
                            TriangleC3.B = (byte)(255 - (StartI + AdjV + AdjVV) * ByCount);
                        }
                        Cell.HexVert(HexW, h, ref HexV1, ref HexV2);
                        // Vertices lying exactly on the offset edge, or on the far edge at OffSet
                        // + WorldSizePixelT, are moved to the render target's edges, so the outer
                        // hexes reach the borders of the image.
                        if (HexV1.X == GG.OffSet.X) HexV1.X = 0;
                        if (HexV2.X == GG.OffSet.X) HexV2.X = 0;
                        if (HexV1.Y == GG.OffSet.Y) HexV1.Y = 0;
                        if (HexV2.Y == GG.OffSet.Y)HexV2.Y =0;
                        if (HexV1.X == GG.OffSet.X + GG.WorldSizePixelT.X) HexV1.X = GG.WorldSizePixel.X;
                        if (HexV2.X == GG.OffSet.X + GG.WorldSizePixelT.X)HexV2.X =GG.WorldSizePixel.X;
                        if (HexV1.Y == GG.OffSet.Y +GG.WorldSizePixelT.Y) HexV1.Y = GG.WorldSizePixel.Y;
                        if (HexV2.Y == GG.OffSet.Y + GG.WorldSizePixelT.Y) HexV2.Y = GG.WorldSizePixel.Y;
                        // Each side adds one triangle from its two ends to the hex centre. V2
                        // takes the h/h+1 corner colour, V1 the h/h−1 corner colour and the centre
                        // the depth colour.
                        DrawTriangle(HexV2, HexV1, HexC, TriangleC3, TriangleC2, TriangleC1);
                    }
                }
            }

            primitiveBatch.End();
            device.SetRenderTarget(0, (RenderTarget2D)null);
            waveT = TRender.GetTexture();
            device.SetRenderTarget(0, backgroundRenderer);
            device.Clear(Color.Black);
            // The target was just cleared to black, so additive blending here gives the same
            // pixels as a plain copy.
            spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Deferred, SaveStateMode.None);
            _effect.CurrentTechnique = _effect.Techniques["CopyTexture"];
            _effect.Begin();
            _effect.CurrentTechnique.Passes[0].Begin();
            spriteBatch.Draw(waveT, Vector2.Zero, Color.White);
            _effect.CurrentTechnique.Passes[0].End();
            _effect.End();
            spriteBatch.End();
            device.SetRenderTarget(0, (RenderTarget2D)null);
            currentTexture = backgroundRenderer.GetTexture();
        }
        /// <summary>
        /// Releases the array references, and the render target (waveT is the same texture) and
        /// primitive batch that drawing the background made.
        /// </summary>
        public void Dispose()
        {
            if (TRender != null) TRender.Dispose();
            if (primitiveBatch != null) primitiveBatch.Dispose();
            // After this call Box, StartPosition and Lines are null, so any later query or draw on
            // this object throws.
            for (int a = 0; a < WidthX; a++)
            {
                Box[a] = null;
            }
            Box = null;
            StartPosition = null;
            for (int a = 0; a < 2; a++)
            {
                Lines[a] = null;
            }
            Lines = null;
        }
    }
}
