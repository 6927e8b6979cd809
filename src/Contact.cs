/*
 * Resolves one contact between two bodies, given up to two pairs of contact points, a normal and a
 * time of impact. When the time is negative, Solve first pushes the bodies apart by relaxation. It
 * then applies an impulse for each stored pair, changing the linear and angular velocity of both
 * bodies. Restitution, friction, static friction and separation come from a Material that each
 * Contact creates. A body whose inverse mass is zero is neither moved nor given any velocity
 * change.
 */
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
    /// Questa classe gestisce i contatti tra due body (SOLO 2 contatti per body)
    /// </summary>
    class Contact
    {
        /// <summary>
        /// Index 0 is body A and index 1 is body B. Reset sets both to null, and both resolve
        /// passes return at once when either is null, so Solve on a Contact made with the
        /// parameterless constructor does nothing.
        /// </summary>
        private Body[] m_pxBodies = new Body[2];			// Bodies
        private Microsoft.Xna.Framework.Vector2 m_xNormal;
        private float m_t;
        /// <summary>
        /// Row i holds pair i: column 0 is the point on body A and column 1 the point on body B.
        /// Only the first m_iNumContacts rows are used.
        /// </summary>
        private Microsoft.Xna.Framework.Vector2[,] m_xContacts = new Microsoft.Xna.Framework.Vector2[2,2];
        private int m_iNumContacts;

        private bool dbg_UseFriction;
        private Material s_xContactMaterial;

        public Contact()
        {
            dbg_UseFriction = true;
            s_xContactMaterial = new Material();

            Reset();
        }
        /// <summary>
        /// Copies Cnum point pairs from CA and CB, so both arrays need at least Cnum elements; any
        /// pairs past the second are dropped by AddContactPair.
        /// </summary>
        public Contact(ref Microsoft.Xna.Framework.Vector2[] CA, ref Microsoft.Xna.Framework.Vector2[] CB, int Cnum, ref Microsoft.Xna.Framework.Vector2 N, float t, ref Body pxBodyA, ref Body pxBodyB)
        {
            m_iNumContacts = 0;
            // Initialise variables
            m_pxBodies[0] = pxBodyA;
            m_pxBodies[1] = pxBodyB;
            m_xNormal = N;
            m_t = t;

            dbg_UseFriction = true;
            s_xContactMaterial = new Material();
            for (int i = 0; i < Cnum; ++i)
            {
                AddContactPair(ref CA[i], ref CB[i]);
            }
        }

        void Reset()
        {
            m_pxBodies[0] = m_pxBodies[1] = null;
            m_iNumContacts = 0;
        }
        void AddContactPair(ref Microsoft.Xna.Framework.Vector2 CA, ref Microsoft.Xna.Framework.Vector2 CB)
        {
            // With two pairs already stored, further pairs are silently ignored.
            if (m_iNumContacts >= 2)
                return; // troppi contatti
            m_xContacts[m_iNumContacts,0] = CA;
            m_xContacts[m_iNumContacts,1] = CB;
            ++m_iNumContacts;
        }
        /// <summary>
        /// V and w are updated in place through ref. m0 and m1 are inverse masses and i0 and i1
        /// inverse inertias. Because the caller swaps the bodies, side 0 here is body B of the
        /// contact.
        /// </summary>
        void ResolveCollision(
                    ref Microsoft.Xna.Framework.Vector2 Ncoll, float t, float fCoF, float fCoR,
                    ref Microsoft.Xna.Framework.Vector2 C0, ref Microsoft.Xna.Framework.Vector2 P0, ref Microsoft.Xna.Framework.Vector2 V0, ref float w0, float m0, float i0,
                    ref Microsoft.Xna.Framework.Vector2 C1, ref Microsoft.Xna.Framework.Vector2 P1, ref Microsoft.Xna.Framework.Vector2 V1, ref float w1, float m1, float i1)
        {
            // Find positions at t
            float T = (t > 0.0f) ? t : 0.0f;
            // Both bodies are advanced to the impact time; a negative (overlapping) time is
            // clamped to 0, so the current positions are used.
            Microsoft.Xna.Framework.Vector2 Pos0 = P0 + V0 * T;
            Microsoft.Xna.Framework.Vector2 Pos1 = P1 + V1 * T;

            // Calc V , vettore da centro a colpo
            Microsoft.Xna.Framework.Vector2 Dist0 = C0-Pos0;
            Microsoft.Xna.Framework.Vector2 Dist1 = C1-Pos1;

            // Find normal velocity
            Microsoft.Xna.Framework.Vector2 rv0 = new Microsoft.Xna.Framework.Vector2(-Dist0.Y, Dist0.X);		// normale a V
            Microsoft.Xna.Framework.Vector2 rv1 = new Microsoft.Xna.Framework.Vector2(-Dist1.Y, Dist1.X);		// normale a V
            // Velocity of each contact point: the linear velocity plus the angular velocity times
            // the lever arm rotated by 90 degrees.
            Microsoft.Xna.Framework.Vector2 rvT0 = V0 + rv0 * w0;
            Microsoft.Xna.Framework.Vector2 rvT1 = V1 + rv1 * w1;
            Microsoft.Xna.Framework.Vector2 v = rvT0 - rvT1;
            float m = Microsoft.Xna.Framework.Vector2.Dot(v, Ncoll);		// componenente normale dell-impulso
            Microsoft.Xna.Framework.Vector2 n = m * Ncoll;                      // V normale
            Microsoft.Xna.Framework.Vector2 t1 = v - n;							// V tangente alla normale
            // A positive normal component means the points are already separating along Ncoll, so
            // no impulse is applied.
            if (m > 0.0f)	return;

            float Vtangent = Matrix2x2.Normalise(ref t1);

            Microsoft.Xna.Framework.Vector2 imp;
            Microsoft.Xna.Framework.Vector2 impNormal = Microsoft.Xna.Framework.Vector2.Zero;
            Microsoft.Xna.Framework.Vector2 impFriction = Microsoft.Xna.Framework.Vector2.Zero;

            float nCross0 = Matrix2x2.Cross(Dist0, Ncoll);
            float nCross1 = Matrix2x2.Cross(Dist1, Ncoll);
            float nCross0Sq = nCross0 * nCross0;
            float nCross1Sq = nCross1 * nCross1;

            float invMasses = m0 + m1;
            // Effective inverse mass along the normal. For example, with m0 = m1 = 1, zero
            // inertias, m = -4 and fCoR = 0.5: nCrosses = 2, lambda = -2 and impNormal = 3·Ncoll.
            // Body 0 gains +3 and body 1 gains -3 along Ncoll, so the relative normal speed goes
            // from -4 to +2, which is -fCoR times the incoming speed.
            float nCrosses = invMasses + i0 * nCross0Sq + i1 * nCross1Sq;

            float lambda = m / nCrosses;
            impNormal = -(1.0f + fCoR) * lambda * Ncoll;

            if (dbg_UseFriction)
            {
                // Lambda is zero or negative once the early return has passed, so this friction
                // term points against t1, the tangential part of the relative velocity.
                impFriction = fCoF * lambda * Matrix2x2.Direction(t1);
            }

            imp = impNormal + impFriction;

            Microsoft.Xna.Framework.Vector2 lin0 = imp * m0;
            Microsoft.Xna.Framework.Vector2 lin1 = -imp * m1;
            float angular0 = Matrix2x2.Cross(Dist0, imp) * i0;
            float angular1 = -Matrix2x2.Cross(Dist1, imp) * i1;

            // Bodies with zero inverse mass get no change, not even in angular velocity.
            if (m0 > 0.0f) V0 = V0 + lin0;
            if (m1 > 0.0f) V1 = V1 + lin1;
            if (m0 > 0.0f) w0 = w0 + angular0;
            if (m1 > 0.0f) w1 = w1 + angular1;

            // Static Friction

            if (m < 0.0f && fCoF > 0.0f)
            {
                float normalImpulseEst = -Vtangent / m;							// compute estimated normal impulse
                if (normalImpulseEst < fCoF)
                {
                    Microsoft.Xna.Framework.Vector2 dir = -Matrix2x2.Direction(t1);	// static friction direction
                    float fCoSF = s_xContactMaterial.StaticFriction;
                    ResolveCollision(ref dir, 0.0f, 0.00f, fCoSF,
                        ref  C0, ref P0, ref V0, ref w0, m0, i0,
                        ref  C1, ref P1, ref V1, ref w1, m1, i1);
                }
            }
        }
        /// <summary>
        /// Positions are corrected before velocities, and only for contacts whose time of impact is
        /// negative.
        /// </summary>
        public void Solve()
        {
            if (m_t < 0)
                ResolveOverlap();
            ResolveCollision();
        }
        void ResolveOverlap()
        {
            if (m_pxBodies[0] == null || m_pxBodies[1] == null)
                return;
            for (int i = 0; i < m_iNumContacts; ++i)
            {
                ResolveOverlap(ref m_xContacts[i,0], ref m_xContacts[i,1]);
            }
        }
        /// <summary>
        /// Moves body 0 toward C1 and body 1 away by Separation times the gap, split by inverse
        /// mass. For example, with m0 = 1, m1 = 3, C1 - C0 = (4,0) and s = 0.5: disp = (2,0), body
        /// 0 moves by (0.5,0) and body 1 by (-1.5,0). The stored points are not updated.
        /// </summary>
        void ResolveOverlap(ref Microsoft.Xna.Framework.Vector2 C0, ref Microsoft.Xna.Framework.Vector2 C1)
        {
            // Position resolution using a simple relaxation method

            float m0 = m_pxBodies[0].InvMass;		// Body masses
            float m1 = m_pxBodies[1].InvMass;
            float mass = m0 + m1;			// total mass
            Microsoft.Xna.Framework.Vector2 disp = C1 - C0;
            float s = s_xContactMaterial.Separation;
            disp *= s;
            Microsoft.Xna.Framework.Vector2 disp0 = new Microsoft.Xna.Framework.Vector2(0,0);
            Microsoft.Xna.Framework.Vector2 disp1 = new Microsoft.Xna.Framework.Vector2(0, 0);
            if (m0 > 0.0f)
            {
                disp0 = disp * (m0 / mass);
                m_pxBodies[0].Position = m_pxBodies[0].Position + disp0;
            }
            if (m1 > 0.0f)
            {
                disp1 = disp * -(m1 / mass);
                m_pxBodies[1].Position = m_pxBodies[1].Position + disp1;
            }

        }
        void ResolveCollision()
        {
            if (m_pxBodies[0] == null || m_pxBodies[1] == null)
                return;
            for (int i = 0; i < m_iNumContacts; ++i)
            {
                ResolveCollision(ref m_xContacts[i,0], ref m_xContacts[i,1]);
            }
        }
        void ResolveCollision(ref Microsoft.Xna.Framework.Vector2 C0, ref Microsoft.Xna.Framework.Vector2 C1)
        {
            float invMass0 = m_pxBodies[0].InvMass;		// Body masses
            float invMass1 = m_pxBodies[1].InvMass;
            // Velocity resolution
            float invInertia0 = m_pxBodies[0].InvInertia;	// Body interias
            float invInertia1 = m_pxBodies[1].InvInertia;
            Microsoft.Xna.Framework.Vector2 P0 = m_pxBodies[0].Position;
            Microsoft.Xna.Framework.Vector2 P1 = m_pxBodies[1].Position;
            float restitution = s_xContactMaterial.Restitution;
            float friction = s_xContactMaterial.Friction;
            Microsoft.Xna.Framework.Vector2 Normal = m_xNormal;
            // The normal is negated and the bodies are passed in reverse order, so body B becomes
            // side 0 of the impulse routine.
            Normal = -Normal;

            ResolveCollision(ref Normal, m_t, s_xContactMaterial.Friction, s_xContactMaterial.Restitution,
                ref   C1, ref P1, ref m_pxBodies[1].m_xVelocity, 
                ref m_pxBodies[1].m_fAngVelocity, invMass1, invInertia1,
                ref C0, ref P0, ref m_pxBodies[0].m_xVelocity, 
                ref m_pxBodies[0].m_fAngVelocity, invMass0, invInertia0);
        }
    }
}
