using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// A particle vertex: only the texture coordinate of the particle's slot in the smoke maps.
    /// </summary>
    public struct VertexPos : IVertexType
    {
        public Vector2 Position;

        public static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0)
        };

        static readonly VertexDeclaration declaration = new VertexDeclaration(VertexElements);

        VertexDeclaration IVertexType.VertexDeclaration { get { return declaration; } }
    }
}
