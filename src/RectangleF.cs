namespace GameStateManagement
{
    /// <summary>
    /// A rectangle with float position and size, used for the camera areas and the bullet and
    /// particle boxes.
    /// </summary>
    public struct RectangleF
    {
        public float X;
        public float Y;
        public float Width;
        public float Height;

        public RectangleF(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public float Left { get { return X; } }
        public float Right { get { return X + Width; } }
        public float Top { get { return Y; } }
        public float Bottom { get { return Y + Height; } }

        /// <summary>
        /// True when value lies wholly inside this rectangle.
        /// </summary>
        public bool Contains(RectangleF value)
        {
            return X <= value.X && value.Right <= Right && Y <= value.Y && value.Bottom <= Bottom;
        }
    }
}
