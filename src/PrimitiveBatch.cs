using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// Batches coloured vertices and draws them as primitives of one type, in world pixels of the
    /// size given to the constructor (0,0 at the top left).
    /// </summary>
    public class PrimitiveBatch
    {
        const int DefaultBufferSize = 3 * 500;

        VertexPositionColor[] vertices = new VertexPositionColor[DefaultBufferSize];
        int positionInBuffer = 0;
        BasicEffect basicEffect;
        GraphicsDevice device;
        PrimitiveType primitiveType;
        int numVertsPerPrimitive;
        bool hasBegun = false;

        public PrimitiveBatch(GraphicsDevice graphicsDevice, ContentManager content, Vector2 size)
        {
            device = graphicsDevice;
            basicEffect = new BasicEffect(device);
            basicEffect.VertexColorEnabled = true;
            basicEffect.Projection = Matrix.CreateOrthographicOffCenter(0, size.X, size.Y, 0, 0, 1);
        }

        public void Begin(PrimitiveType primitiveType)
        {
            if (hasBegun)
                throw new InvalidOperationException("End must be called before Begin can be called again.");

            this.primitiveType = primitiveType;
            // Only lists are batched: a strip would join the primitives of two flushes.
            numVertsPerPrimitive = primitiveType == PrimitiveType.LineList ? 2 : 3;
            device.RasterizerState = RasterizerState.CullNone;
            basicEffect.CurrentTechnique.Passes[0].Apply();
            hasBegun = true;
        }

        public void AddVertex(Vector2 vertex, Color color)
        {
            if (!hasBegun)
                throw new InvalidOperationException("Begin must be called before AddVertex can be called.");

            // A full buffer is drawn only on a primitive boundary, so no primitive is split.
            if (positionInBuffer % numVertsPerPrimitive == 0 &&
                positionInBuffer + numVertsPerPrimitive > vertices.Length)
                Flush();

            vertices[positionInBuffer].Position = new Vector3(vertex, 0);
            vertices[positionInBuffer].Color = color;
            positionInBuffer++;
        }

        public void End()
        {
            if (!hasBegun)
                throw new InvalidOperationException("Begin must be called before End can be called.");

            Flush();
            hasBegun = false;
        }

        void Flush()
        {
            int primitiveCount = positionInBuffer / numVertsPerPrimitive;
            if (primitiveCount > 0)
                device.DrawUserPrimitives(primitiveType, vertices, 0, primitiveCount);
            positionInBuffer = 0;
        }

        public void Dispose()
        {
            basicEffect.Dispose();
        }
    }
}
