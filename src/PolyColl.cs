#region File Description
//-----------------------------------------------------------------------------
// PolyColl.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace GameStateManagement
{
    #region PolyColl
/// /// /// /// /// /// /// /// ////
///              PolyColl Class  ////
/// /// /// /// /// /// /// /// ////

    class PolyColl
    {
        public PolyColl()
        {
        }

        /// <summary>
        /// Swaps two floats through their references; ConvertSupportPointsToContacts uses it to
        /// keep each projection interval ordered as min then max.
        /// </summary>
        static void swapf(ref float a, ref float b)
        {
            float f = a;
            a = b;
            b = f;
        }
//-----------------
// Mass & Inertia
static public float CalculateMass(Vector2[] A, int Anum, float density)
{
    // With zero or one vertex the loop is skipped and a fixed mass of 5 times density is returned.
    if (Anum < 2)
        return 5 * density;
    float area = 0; //equal to twice the polygon's area
    
    // Walks each edge once, with i trailing j, so the first pair is the closing edge from the last
    // vertex back to vertex 0; the absolute value keeps each term positive whichever way the
    // polygon winds.
    for (int i = Anum - 1, j = 0; j < Anum; i = j, j++)
    {
        Vector2 v0 = A[i];
        Vector2 v1 = A[j];
        area += Math.Abs(Matrix2x2.Cross(v0, v1));
    }
    // A two-vertex segment encloses no area, so its sum is replaced by 10; after the halving below
    // it gets the same 5 * density as a single point.
    if (Anum <= 2)
        area = 10f;
    
    area *= density * 0.5f;
    return area;
}
//
static public float CalculateInertia(Vector2[] A, int Anum, float mass)
{
    // This is the moment about the origin. Example: a 2x2 box with mass 4 has w=2 and rx=4 for
    // each edge, giving 4/6*32/8 ≈ 2.667, which is m(w²+h²)/12. When both sums stay 0 (Anum 0,
    // or a segment through the origin) there is no inertia.
    if (Anum == 1)        // no inertia !!
        return 0;

    float ui = 0; // unscaled inertia
    float ua = 0; // unscaled area

    int i, j;
    // Same closing-edge walk as CalculateMass: each edge adds its cross term w to ua, and w times
    // the three dot products of its end vertices to ui.
    for (i = Anum - 1, j = 0; j < Anum; i = j, j++)
    {
        Vector2 v0 = A[i];
        Vector2 v1 = A[j];
        float w = Math.Abs(Matrix2x2.Cross(v0, v1));
        float rx = Vector2.Dot(v1, v1) + Vector2.Dot(v1, v0) + Vector2.Dot(v0, v0);
        ui += w * rx;
        ua += w;
    }
    // Guards the division below: ua is 0 only when every edge's two vertices are in line with the
    // origin.
    if (ua == 0)
        return 0;
    // Using the ratio ui/ua, not an absolute area, makes the result depend on mass and vertex
    // positions only.
    float inertia = mass / 6.0f * (ui / ua);
    return inertia;
}
//
#region Shape Utility Functions
        static public void BuildBox(float width, float height, ref Vector2[] axVertices)
        {
            // Writes the corners at ±width/2, ±height/2 around the origin into slots 0 to 3, so
            // the array must already hold four entries; width 4 and height 2 give (-2,-1), (2,-1),
            // (2,1), (-2,1).
            Matrix2x2.AssignVector(-width / 2, -height / 2, ref axVertices[0]);
            Matrix2x2.AssignVector(width / 2, -height / 2, ref axVertices[1]);
            Matrix2x2.AssignVector(width / 2, height / 2, ref axVertices[2]);
            Matrix2x2.AssignVector(-width / 2, height / 2, ref axVertices[3]);
        }
//
        static public void BuildBlob(int iNumVertices, float radiusx, float radiusy,
                                                    ref Vector2[] axVertices)
        {
            // A count of zero writes nothing, as does a negative count, whose loop never runs.
            if (iNumVertices == 0)
            {
                // its all wrong !!!
            }
            else if (iNumVertices == 1)
            {
                Matrix2x2.AssignVector(0.0f, 0.0f, ref axVertices[0]);
            }
            else
            {
                // tMin starts half a step past zero and is advanced before each use, so vertex j
                // sits at angle (2j + 3)π/n; for n = 4 and both radii 1 the vertices land on the
                // diagonals at (±0.707, ±0.707), not on the axes.
                float tMin = MathHelper.Pi / iNumVertices;
                float tRange = MathHelper.TwoPi / iNumVertices;
                for (int j = 0; j < iNumVertices; ++j)
                {
                    tMin += tRange;
                    Matrix2x2.AssignVector((float)Math.Cos(tMin) * radiusx,
                                    (float)Math.Sin(tMin) * radiusy,
                                    ref axVertices[j]);
                }
            }
        }
#endregion

        /// <summary>
        /// Returns the lowest and highest dot product of the vertices with the axis; the axis is
        /// not normalised, so both ends scale with its length, and vertex 0 is read even for a
        /// count of zero.
        /// </summary>
        static void GetInterval(ref Vector2[] axVertices, int iNumVertices,
                                ref Vector2 xAxis, ref float min, ref float max)
        {
            min = max = Vector2.Dot(axVertices[0], xAxis);

            for (int iVertex = 1; iVertex < iNumVertices; ++iVertex)
            {
                float tProjection = Vector2.Dot(axVertices[iVertex], xAxis);

                if (tProjection < min)
                    min = tProjection;
                else if (tProjection > max)
                    max = tProjection;
            }
        }

        /// <summary>
        /// Tests one axis in B's local frame: A's vertices are projected on the axis turned by the
        /// relative orientation, then shifted by the offset; B's are projected on the axis as
        /// given. On success taxis holds a positive time when the intervals first meet under xVel,
        /// or, if they already overlap, a value of zero or less whose size is the overlap.
        /// </summary>
        static bool IntervalIntersect(ref Vector2[] A, int Anum,
                ref Vector2[] B, int Bnum, ref Vector2 xAxis, ref Vector2 xOffset, ref Vector2 xVel,
                ref Matrix2x2 xOrient, ref float taxis, float tmax)
        {
            float min0=0, max0=0;
            float min1=0, max1=0;

            Vector2 A_axis = Vector2.Zero;
            Matrix2x2.Vector2CxMatrix(ref xAxis, ref xOrient, ref A_axis);
            GetInterval(ref A, Anum, ref A_axis, ref min0, ref max0);
            GetInterval(ref B, Bnum, ref xAxis, ref min1, ref max1);

            float proj = Vector2.Dot(xOffset, xAxis);
            min0 += proj;
            max0 += proj;

            // d0 is the gap with A's interval above B's and d1 the gap with B's above A's; a
            // positive value means the intervals are apart on this axis.
            float d0 = min0 - max1;
            float d1 = min1 - max0;

            if (d0 > 0.0f || d1 > 0.0f)
            {
                float vel = Vector2.Dot(xVel, xAxis);

                // Apart and not moving along this axis means they can never meet, so the axis
                // separates them.
                if (Math.Abs(vel) < 0.0000001f)
                    return false;

                // Example: A on [3,5], B on [0,2] and vel -2 give d0 = 1 and d1 = -5, so t0 = 0.5
                // and t1 = 2.5; taxis becomes 0.5, when A's low end has slid down to 2.
                float t0 = -d0 / vel;
                float t1 = d1 / vel;

                if (t0 > t1)
                {
                    float tswap = t0;
                    t0 = t1;
                    t1 = tswap;
                }

                taxis = t0 > 0 ? t0 : t1;

                // A meeting in the past or after tmax counts as separation; tmax is the t the
                // caller passed to Collide.
                if (taxis < 0 || taxis > tmax)
                    return false;
            }
            else
            {
                // Both gaps are negative here, and the larger is the smaller overlap: A on [1,3]
                // and B on [0,2] give d0 = -1, d1 = -3 and taxis = -1.
                taxis = (d0 > d1) ? d0 : d1;
            }
            return true;
        }

        /// <summary>
        /// Chooses, from the per-axis values written by IntervalIntersect, the axis that decides
        /// the result, setting N to it and t to its value; returns false only when there are no
        /// axes.
        /// </summary>
        static bool FindMTD(ref Vector2[] xAxis, ref float[] taxis, int iNumAxes,
                                ref Vector2 N, ref float t)
        {
            // first check for intersections (t>=0)
            int iMinAxis = -1;
            t = 0;
            int iAxis;

            // If any axis reports a future meeting, the largest time wins, since the shapes touch
            // only once every axis overlaps. A time does not depend on axis length, because gap
            // and speed were both scaled by it, so only N is normalised.
            for (iAxis = 0; iAxis < iNumAxes; ++iAxis)
            {
                if (taxis[iAxis] > 0.0f)
                {
                    if (taxis[iAxis] > t)
                    {
                        iMinAxis = iAxis;
                        t = taxis[iAxis];
                        N = xAxis[iAxis];
                        N.Normalize();
                    }
                }
            }

            if (iMinAxis != -1)
                return true;

            iMinAxis = -1;
            // Otherwise every value is a current overlap: each is divided by the length Normalise
            // returns, making it a distance, and the largest (least negative) gives the shallowest
            // overlap. The iMinAxis test admits the first axis although t starts at 0. This pass
            // normalises the caller's axis array in place.
            for (iAxis = 0; iAxis < iNumAxes; ++iAxis)
            {
                float len = Matrix2x2.Normalise(ref xAxis[iAxis]);
                taxis[iAxis] /= len;
                if (taxis[iAxis] > t || iMinAxis == -1)
                {
                    iMinAxis = iAxis;
                    t = taxis[iAxis];
                    N = xAxis[iAxis];
                }
            }
            return iMinAxis != -1;
        }

        /// <summary>
        /// Swept separating-axis test of two convex vertex sets, each in its own frame with
        /// position, velocity and orientation. On entry t is the longest time allowed for a
        /// meeting; on true, t is the meeting time if positive or minus the overlap depth
        /// otherwise, and N is a unit world normal pointing from B toward A.
        /// </summary>
        static public bool Collide(ref Vector2[] A, int Anum, 
                ref Vector2 PA, ref Vector2 VA, ref Matrix2x2 OA,
                ref Vector2[] B, int Bnum,
                ref Vector2 PB, ref Vector2 VB, ref Matrix2x2 OB,
                ref Vector2 N, ref float t)
        {
            if ((A == null) || (B == null))
                return false;

            // Two single points are never tested; a point against a polygon still is.
            if ((Anum < 2) && (Bnum < 2))
                return false;

            // All work happens in B's frame: DestMatrix relates A's orientation to B's, and TA and
            // TVA are A's position and velocity relative to B, expressed through OB.
            Matrix2x2 DestMatrix;
            Matrix2x2.CrossMultiply(ref OA, ref OB, out DestMatrix);

            Vector2 TA = Vector2.Zero;
            Vector2 d = PA - PB;
            Matrix2x2.Vector2CxMatrix(ref d, ref OB, ref TA);

            Vector2 TVA = Vector2.Zero;
            d = VA - VB;
            Matrix2x2.Vector2CxMatrix(ref d, ref OB, ref TVA);

            // Each polygon adds one axis per edge, plus one for motion and one per two-vertex
            // shape; a total above 64 makes the indexing throw.
            Vector2[] axis = new Vector2[64];
            float[] taxis = new float[64];
            int iNumAxes = 0;

            // When the relative speed is not tiny, the perpendicular to the motion is tested too,
            // rejecting shapes that would slide past each other.
            float tvaLenSq = Vector2.Dot(TVA, TVA);
            if (tvaLenSq > 0.00001f)
            {
                Matrix2x2.AssignVector(-TVA.Y, TVA.X, ref axis[iNumAxes]);

                if (IntervalIntersect(ref A, Anum, ref B, Bnum,
                                      ref axis[iNumAxes], ref TA, ref TVA,
                                      ref DestMatrix, ref taxis[iNumAxes], t) == false)
                {
                    return false;
                }
                ++iNumAxes;
            }

            int i0, i1;
            Vector2 v0, v1, e0;
            // A's edge normals are turned into B's frame before use; B's edges are already there.
            if (Anum > 1)
            {
                i0 = Anum - 1;
                for (i1 = 0; i1 < Anum; i0 = i1++)
                {
                    v0 = A[i0];
                    v1 = A[i1];
                    e0 = v1 - v0;
                    Matrix2x2.AssignVector(-e0.Y, e0.X, ref d);
                    Matrix2x2.Vector2xxMatrix(ref d, ref DestMatrix, ref axis[iNumAxes]);
                    
                    if (IntervalIntersect(ref A, Anum, ref B, Bnum, 
                            ref axis[iNumAxes], ref TA, ref TVA, ref DestMatrix, 
                            ref taxis[iNumAxes], t) == false)
                    {
                        return false;
                    }
                    ++iNumAxes;
                }
            }
            if (Bnum > 1)
            {
                i0 = Bnum - 1;
                for (i1 = 0; i1 < Bnum; i0 = i1++)
                {
                    v0 = B[i0];
                    v1 = B[i1];
                    e0 = v1 - v0;
                    Matrix2x2.AssignVector(-e0.Y, e0.X, ref axis[iNumAxes]);

                    if (IntervalIntersect(ref A, Anum, ref B, Bnum,
                            ref axis[iNumAxes], ref TA, ref TVA, ref DestMatrix, 
                            ref taxis[iNumAxes], t) == false)
                    {
                        return false;
                    }
                    ++iNumAxes;
                }
            }
            // A two-vertex shape's two edges give opposite normals, so its own direction is added
            // as an axis to bound it along its length.
            if (Bnum == 2)
            {
                e0 = B[1] - B[0];
                axis[iNumAxes] = e0;
                if (IntervalIntersect(ref A, Anum, ref B, Bnum, ref axis[iNumAxes],
                        ref TA, ref TVA, ref DestMatrix, ref taxis[iNumAxes], t) == false)
                {
                    return false;
                }
                ++iNumAxes;
            }
            if (Anum == 2)
            {
                e0 = A[1] - A[0];
                Matrix2x2.Vector2xxMatrix(ref e0, ref DestMatrix, ref axis[iNumAxes]);
                if (IntervalIntersect(ref A, Anum, ref B, Bnum, ref axis[iNumAxes],
                                      ref TA, ref TVA, ref DestMatrix, 
                                      ref taxis[iNumAxes], t) == false)
                {
                    return false;
                }
                ++iNumAxes;
            }

            if (!FindMTD(ref axis, ref taxis, iNumAxes, ref N, ref t))
            {
                return false;
            }
            // TA points from B to A, so turning N to agree with it makes the normal push A away
            // from B.
            if(Vector2.Dot(N, TA) < 0)
                N = -N;

            // N is turned from B's frame back into world space through OB.
            Matrix2x2.Vector2xxMatrix(ref N, ref OB, ref d);
            N = d;
        return true;
        }

        /// <summary>
        /// Builds up to two contact pairs along N at time t: CA gets points on A, CB the matching
        /// points on B, Cnum their count, so CA and CB need two entries. Returns false when either
        /// side yields no support points or their tangent spans do not overlap.
        /// </summary>
        static public bool FindContacts(ref Vector2[] A, int Anum,                      
                ref Vector2 PA, ref Vector2 VA, ref Matrix2x2 OA,
                ref Vector2[] B, int Bnum, 
                ref Vector2 PB, ref Vector2 VB, ref Matrix2x2 OB,
                ref Vector2 N, float t, ref Vector2[] CA, ref Vector2[] CB, ref int Cnum)
        {
            Vector2[] SA = new Vector2[4];
            Vector2[] SB = new Vector2[4];
            
            // A's support points are those lowest along N, which face B since N points from B to
            // A; B uses -N so its points face A.
            Vector2 MN = -N;
            int SA_num = FindSupportPoints(ref N, t, ref A, Anum,
                                           ref PA, ref VA, ref OA, ref SA);
            int SB_num = FindSupportPoints(ref MN, t, ref B, Bnum,
                                           ref PB, ref VB, ref OB, ref SB);
            
            if (!ConvertSupportPointsToContacts(ref N, ref SA, SA_num, ref SB, SB_num,
                                                ref CA, ref CB, ref Cnum))
                return false;
            
            return true;
        }
        

/// <summary>
/// Puts in W the point of AB nearest V, with the parameter clamped to [0,1], and always returns
/// true. Example: A (0,0), B (4,0), V (6,3) give 24/16 = 1.5, clamped to 1, so W = (4,0). A
/// zero-length AB gives 0/0, a NaN that passes both tests and makes W NaN.
/// </summary>
static bool ProjectPointOnSegment(ref Vector2 V, ref Vector2 A, ref Vector2 B,
                                                 ref Vector2 W)
{
    Vector2 AV = V - A;
    Vector2 AB = B - A;

    // Compute how far along AB V lies
    float t = Vector2.Dot(AV, AB) / Vector2.Dot(AB, AB);

    // If t is between 0 and 1 W is on AB. If not we
    // cap out the range and use the point either A or B that is 
    // closer to V
    if (t < 0)
        t = 0.0f;
    else if (t > 1)
        t = 1.0f;

    // W is off *AB* by the given percentage
    W = A + t * AB;

    return true;

    }

        // Find the transform of a point with the given position/velocity/orientation matrix and time
        static private Vector2 Transform(ref Vector2 Vertex,
                                         ref Vector2 P, 
                                         ref Vector2 V, 
                                         ref Matrix2x2 xOrient,
                                         float t)
        {
            // Turns a local vertex by the orientation and places it at P; only a t above zero
            // moves it by V * t, so a negative t from Collide, an overlap depth, leaves the point
            // where it is now.
            Vector2 transOut = Vector2.Zero;
            
            Matrix2x2.Vector2xxMatrix(ref Vertex, ref xOrient, ref transOut);
            
            transOut += P;

            // X = V t + X0
            if (t > 0)
                transOut += V * t;

            return transOut;
        }
        
        // Find distance_max on direction_axis
        static private int FindSupportPoints(ref Vector2 N, float t,
            ref Vector2[] A, int Anum, ref Vector2 PA, ref Vector2 VA, ref Matrix2x2 OA,
            ref Vector2[] S)
        {
            // Transform N (N world) to A Body
            Vector2 Ndir = Vector2.Zero;
            Matrix2x2.Vector2CxMatrix(ref N, ref OA, ref Ndir);

            // Find projection on axis
            float[] taxis = new float[64];
            // Vertices are projected in A's local frame; the taxis buffer limits A to 64 vertices,
            // and A[0] is read even when Anum is 0.
            float min = taxis[0] = Vector2.Dot(A[0], Ndir);
            
            int Anum_i;
            for (Anum_i = 1; Anum_i < Anum; ++Anum_i)
            {
                taxis[Anum_i] = Vector2.Dot(A[Anum_i], Ndir);
                if (taxis[Anum_i] < min)
                {
                    min = taxis[Anum_i];
                }
            }

            // Find max
            int SN = 0;
            // Sproj holds the tangent projections of the two kept points, and Sswap records
            // whether slot 1 holds the larger.
            float[] Sproj = new float[2];
            bool Sswap = false;
            Vector2 r = Vector2.Zero;
            Matrix2x2.AssignVector(-Ndir.Y, Ndir.X, ref r);

            for (Anum_i = 0; Anum_i < Anum; ++Anum_i)
            {
                // Each vertex within 0.001 of the lowest projection is a support point, so both
                // ends of an edge facing along N qualify; the lowest vertex itself always does, so
                // one or more vertices give at least 1.
                if (taxis[Anum_i] < min + 0.001f)
                {
                    // This is a support point, find projection along axis
                    Vector2 v = Transform(ref A[Anum_i], ref PA, ref VA, ref OA, t);
                    float proj = Vector2.Dot(v, r);

                    if (SN < 2)
                    {   //This is one of the possible contact points
                        Sproj[SN] = proj;
                        S[SN] = v;
                        ++SN;

                        // Keep points in winding order
                        if (SN > 1)
                        {
                            Sswap = Sproj[1] > Sproj[0];
                        }
                    }
                    else
                    {
                        // Past two points only the extremes stay: a point below the lower kept
                        // projection replaces that slot, one above the higher replaces the other,
                        // and points between are dropped.
                        int I0 = Sswap ? 0 : 1;
                        int I1 = Sswap ? 1 : 0;
                        int SI0 = Sswap ? 0 : 1;
                        int SI1 = Sswap ? 1 : 0;

                        if (proj < Sproj[I0])
                        {
                            Sproj[I0] = proj;
                            S[SI0] = v;
                        }
                        else if (proj > Sproj[I1])
                        {
                            Sproj[I1] = proj;
                            S[SI1] = v;
                        }
                    }
                }
            }

            return SN;
        }

        /// <summary>
        /// Pairs the support points of the two bodies into contacts by sorting each pair along the
        /// tangent NP and taking contacts from where the two tangent spans overlap.
        /// </summary>
        static private bool ConvertSupportPointsToContacts(ref Vector2 N, ref Vector2[] S0, int S0num,
                                        ref Vector2[] S1, int S1num, ref Vector2[] C0, ref Vector2[] C1, ref int Cnum)
        {
            Cnum = 0;

            if (S0num == 0 || S1num == 0)
            {
                return false;
            }
            else if (S0num == 1 && S1num == 1)
            {
                // One contact point is a special case
                C0[Cnum] = S0[0];
                C1[Cnum] = S1[0];
                Cnum++;
                return true;
            }

            Vector2 NP = Vector2.Zero;
            Matrix2x2.AssignVector(-N.Y, N.X, ref NP);

            // Compute the projection intervals
            float min0 = Vector2.Dot(S0[0], NP);
            float max0 = min0;

            float min1 = Vector2.Dot(S1[0], NP);
            float max1 = min1;

            Vector2 v;
            // Reorders each pair so index 0 has the smaller tangent projection, swapping the
            // caller's arrays in place; a single point keeps min equal to max.
            if (S0num == 2)
            {
                max0 = Vector2.Dot(S0[1], NP);

                if (max0 < min0)
                {
                    swapf(ref min0, ref max0);
                    
                    v = S0[0];
                    S0[0] = S0[1];
                    S0[1] = v;
                }
            }

            if (S1num == 2)
            {
                max1 = Vector2.Dot(S1[1], NP);

                if (max1 < min1)
                {
                    swapf(ref min1, ref max1);
                    
                    v = S1[0];
                    S1[0] = S1[1];
                    S1[1] = v;
                }
            }

            // Intervals do not overlap, so no contacts.
            if (min0 > max1 || min1 > max0)
                return false;

            // One of S1's verts could be projected within S0's projection.
            if (min0 > min1)
            {
                // The span that starts later gives its first point, matched to the nearest place
                // on the other body's segment. Example: spans S0 [0,4] and S1 [1,6] take the else
                // branch and project S1[0] onto S0's edge.
                Vector2 V = Vector2.Zero;
                if (ProjectPointOnSegment(ref S0[0], ref S1[0], ref S1[1], ref V))
                {
                    C0[Cnum] = S0[0];
                    C1[Cnum] = V;
                    Cnum++;
                }
            }
            else
            {
                Vector2 V = Vector2.Zero;
                if (ProjectPointOnSegment(ref S1[0], ref S0[0], ref S0[1], ref V))
                {
                    C0[Cnum] = V;
                    C1[Cnum] = S1[0];
                    Cnum++;
                }
            }

            // One of the other points may conibute to the manifold
            if (max0 != min0 && max1 != min1)
            {
                // A second contact needs two distinct points on both sides, and the span that ends
                // first gives its end point: in the example max0 4 is below max1 6, so S0[1] is
                // projected onto S1's edge and the contacts bound the shared span [1,4].
                if (max0 < max1)
                {
                    Vector2 V = Vector2.Zero;
                    if (ProjectPointOnSegment(ref S0[1], ref S1[0], ref S1[1], ref V))
                    {
                        C0[Cnum] = S0[1];
                        C1[Cnum] = V;
                        Cnum++;
                    }
                }
                else
                {
                    Vector2 V = Vector2.Zero;
                    if (ProjectPointOnSegment(ref S1[1], ref S0[0], ref S0[1], ref V))
                    {
                        C0[Cnum] = V;
                        C1[Cnum] = S1[1];
                        Cnum++;
                    }
                }
            }

            return true;
        }
        
        /// <summary>
        /// Clips the segment from xStart to xEnd against convex polygon A placed at xOffset,
        /// unrotated. Parameter 0 is xStart and 1 is xEnd; tnear and tfar come in as the allowed
        /// range and leave narrowed to the inside part, with Nnear and Nfar the unit normals of the
        /// edges that set them.
        /// </summary>
        bool ClipSegment(ref Vector2[] A, int Anum, ref Vector2 xOffset, 
            ref Vector2 xStart, ref Vector2 xEnd,
            ref float tnear, ref float tfar, ref Vector2 Nnear, ref Vector2 Nfar)
        {
            if (A == null)
                return false;

            Vector2 xDir = xStart - xOffset;
            Vector2 xVel = xEnd - xStart;
            Vector2 v0, v1, v2;

            // Clip our segment against all the edge planes
            int i0, i1;
            for (i0 = Anum - 1, i1 = 0; i1 < Anum; i0 = i1++)
            {
                v0 = A[i0];
                v1 = A[i1];

                v2 = v1 - v0;
                Vector2 xAxis = Vector2.Zero;
                Matrix2x2.AssignVector(v2.Y, -v2.X, ref xAxis);

                // Vv0 is the start's signed distance to the edge line, scaled by edge length, and
                // Vv0/Vv1 is where the segment crosses it. Example: edge (1,-1) to (1,1) has axis
                // (2,0); start at the origin with xVel (4,0) gives Vv0 = 2, Vv1 = 8, d0 = 0.25,
                // the point (1,0).
                v0 = v0 - xDir;
                float Vv0 = Vector2.Dot(v0, xAxis);
                float Vv1 = Vector2.Dot(xVel, xAxis);

                if (Math.Abs(Vv1) < 0.00000001f)
                {
                    // Segment is parallel to plane
                    if (Vv0 < 0.0f)
                        // Segment is outside of plane
                        return false;
                }
                else
                {
                    float d0 = Vv0 / Vv1;
                    if (Vv1 < 0)
                    {
                        // Segment is moving from outisde to inside
                        // so record the plane that gives a the near point.
                        if (d0 > tfar)
                            return false;
                        if (d0 > tnear)
                        {
                            tnear = d0;
                            Nnear = xAxis;
                            Nnear.Normalize();
                        }
                    }
                    else
                    {
                        // Segment is moving ftom inside to outside
                        // so record the plane that gives the far point.
                        if (d0 < tnear)
                            return false;
                        if (d0 < tfar)
                        {
                            tfar = d0;
                            Nfar = xAxis;
                            Nfar.Normalize();
                        }
                    }
                }
            }
            // Every edge left some of the segment; with Anum of 0 the loop never runs and the
            // inputs come back unchanged.
            return true;
        }
    }
    #endregion
}
