/*
 * Holds four surface coefficients for a physics material (friction, restitution, static friction
 * and separation) as read-write properties; the parameterless constructor gives 0.2, 0.3, 0.4 and
 * 1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using GameStateManagement;

namespace GameStateManagement
{
    class Material
    {

        float m_fCoF, m_fCoR, m_fSep, m_fCoS;

        /// <summary>
        /// Arguments come in the order friction, restitution, static friction, separation, which
        /// differs from the field declaration order.
        /// </summary>
        public Material(float fCoF, float fCoR, float fCoS, float fSep)
        {
            m_fCoF = fCoF;
            m_fCoR = fCoR;
            m_fCoS = fCoS;
            m_fSep = fSep;
        }

        public Material()
        {
            m_fCoF = 0.2f;
            m_fCoR = 0.3f;
            m_fCoS = 0.4f;

            m_fSep = 1;
        }

        public float Separation { get { return m_fSep; } set { m_fSep = value; } }
        public float Friction { get { return m_fCoF; } set { m_fCoF = value; } }
        public float StaticFriction { get { return m_fCoS; } set { m_fCoS = value; } }
        public float Restitution { get { return m_fCoR; } set { m_fCoR = value; } }


    }
}
