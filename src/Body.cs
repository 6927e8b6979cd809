/*
 * Models a rigid polygon body for 2D physics: position, velocity, orientation, and mass and
 * inertia derived from its vertices and density. The Density and Orientation setters keep the
 * derived values in sync, and construction goes through both of them. Collide hands both bodies'
 * state to PolyColl to find a time of impact and normal, then to gather contact points. It passes
 * those to a Contact that resolves the collision.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameStateManagement;

namespace GameStateManagement
{
    public class Body
    {
        /// <summary>
        /// Collide reads these fields directly on the other body. Writing m_fOrientation here
        /// bypasses the Orientation setter, so m_xOrientation is not refreshed.
        /// </summary>
        public Vector2 m_xVelocity;
        public Vector2 m_xPosition;
        public float m_fOrientation;
        public float m_fAngVelocity;

        /// <summary>
        /// Holds the caller's array reference, not a copy, so later edits to that array change this
        /// body's shape. Only the first m_iNumVertices entries are meant to count.
        /// </summary>
        private Vector2[] m_axVertices;
        private int m_iNumVertices;

        private float m_fDensity;
        private float m_fMass;
        private float m_fInertia;
        private float m_fInvMass;
        private float m_fInvInertia;

        private Matrix2x2 m_xOrientation;


        /// <summary>
        /// Velocity and angular velocity start at zero and orientation at 0. The density passed in
        /// fixes mass and inertia at once.
        /// </summary>
        public Body(int lati, ref Vector2[] V, float density, Vector2 Pos)
        {
            m_iNumVertices = lati;
            m_axVertices = V;
            Initialise(ref Pos, density, 0.0f);
        }



        // > PROPERTIES -------------------------------------------------------------------



        public bool IsUnmovable
        {
            // A mass under 0.0001 marks the body as immovable; this includes the zero left by a
            // non-positive density or an empty shape. IsMovable is the exact complement.
            get { return (m_fMass < 0.0001f); }
        }

        public bool IsMovable
        {
            get { return (m_fMass >= 0.0001f); }
        }
        public Vector2 Position
        {
            get { return m_xPosition; }
            set { m_xPosition = value; }
        }

        public int Lati
        {
            get { return m_iNumVertices; }
            set { m_iNumVertices = value; }
        }

        public Vector2 LinVelocity
        {
            get { return m_xVelocity; }
            set { m_xVelocity = value; }
        }

        public float AngVelocity
        {
            get { return m_fAngVelocity; }
            set { m_fAngVelocity = value; }
        }

        public float Mass
        {
            get { return m_fMass; }
            set { m_fMass = value; }
        }

        public float InvMass
        {
            get { return m_fInvMass; }
            set { m_fInvMass = value; }
        }

        public float InvInertia
        {
            get { return m_fInvInertia; }
            set { m_fInvInertia = value; }
        }
        
        public float Orientation
        {
            get { return m_fOrientation; }
            // Rebuilding the rotation matrix here keeps it matched to the angle whose matrix
            // Collide passes to PolyColl.
            set { m_fOrientation = value; m_xOrientation = new Matrix2x2(value); }
        }

        public float Density
        {
            get { return m_fDensity; }
            set
            {
                // All four values are cleared first. A density of zero or below, or a body with no
                // vertices, therefore ends with zero mass and inverses and counts as unmovable.
                m_fMass = 0.0f;
                m_fInertia = 0.0f;
                m_fInvMass = 0.0f;
                m_fInvInertia = 0.0f;

                m_fDensity = value;

                if (m_fDensity > 0.0f && m_axVertices != null && m_iNumVertices != 0)
                {
                    // Calclulate Mass
                    m_fMass = PolyColl.CalculateMass(m_axVertices, m_iNumVertices, m_fDensity);

                    // Calculate the moment of inertia
                    m_fInertia = PolyColl.CalculateInertia(m_axVertices, m_iNumVertices, m_fMass);

                    // Store inverses to save 3 divisions per update
                    m_fInvMass = m_fMass > 0.0f ? 1.0f / m_fMass : 0.0f;
                    m_fInvInertia = m_fInertia > 0.0f ? 1.0f / m_fInertia : 0.0f;
                }
            }
        }

        /// <summary>
        /// After this the vertex data is gone, so setting Density again would leave the body
        /// massless.
        /// </summary>
        public void Shutdown()
        {
            m_axVertices = null;
            m_iNumVertices = 0;
        }
        // Init this object
        private void Initialise(ref Vector2 xPosition, float fDensity, float angle)
        {
            // Clear out the velocity
            m_xVelocity = new Vector2(0, 0);
            // Set default position
            m_xPosition = xPosition;
            // Set the density. This also calculates mass and inertia of this object
            Density = fDensity;
            // Clear angular velocities
            m_fAngVelocity = 0.0f;
            // Set default orientation
            Orientation = angle;
        }

        public bool Collide(ref Body xBody, float dt)
        {
            // Do we both have infinate mass - if so then do nothing
            if (IsUnmovable && xBody.IsUnmovable)
                return false;

            // The time of impact starts at the full step and n at zero; both go by ref, so
            // PolyColl.Collide can overwrite them, and FindContacts reuses the results.
            float fTOI = dt;
            Vector2 n = Microsoft.Xna.Framework.Vector2.Zero;

            // Look for a separating axis for this configuration
            Vector2[] v = m_axVertices;
            // The fields are copied into locals because the calls take ref arguments. The Vector2
            // locals are copies, so anything PolyColl writes to them stays out of either body.
            int ll = m_iNumVertices;
            Vector2 xr = m_xPosition;
            Vector2 vd = m_xVelocity;
            Matrix2x2 xa = m_xOrientation;

            Vector2[] vdd = xBody.m_axVertices;
            int llo = xBody.m_iNumVertices;
            Vector2 xrr = xBody.m_xPosition;
            Vector2 vddo = xBody.m_xVelocity;
            Matrix2x2 xaa = xBody.m_xOrientation;
            if (!PolyColl.Collide(ref v, ll, ref xr, ref vd, ref xa,
                                  ref vdd, llo, ref xrr, ref vddo, ref xaa,
                                  ref n, ref fTOI))
            {
                return false;
            }

            // Generate contact information
            Vector2[] pn = new Vector2[4];
            // Room for four contact pairs; FindContacts reports through contacts how many it
            // filled.
            Vector2[] ind = new Vector2[4];
            int contacts = 0;
            PolyColl.FindContacts(ref v, ll, ref xr, ref vd, ref xa,
                                  ref vdd, llo, ref xrr, ref vddo, ref xaa,
                                  ref n, fTOI,
                                  ref pn, ref ind, ref contacts);

            // this cannot be passed by ref, so it goes through a local.
            Body o1 = this;
            Contact xC = new Contact(ref pn, ref ind, contacts, ref n, fTOI, ref o1, ref xBody);
            // Solve Contact
            xC.Solve();

            // On collision
            return true;
        }
    }
}
