using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace GameStateManagement
{
    /// <summary>
    /// A 2D camera that frames two points inside a world rectangle at a fixed 16:9 ratio and builds
    /// the matrix used to draw the world.
    /// </summary>
    public class XNA2dCameraZ
    {
        //A camera needs 4 things, position, rotation, zoom, and somewhere to display the result.
        //To focus the display with vectors return the rotation transitions the world matrix, not the mesh Matrix
        //When testing against constructing a new matrix using mathematics, I've used the matrix translation methods.
        protected Vector2 P1 = Vector2.Zero;
        protected Vector2 P2 = Vector2.Zero;

        //A transformation matrix is the conversion of an objects vertex coordinates from local object world space to screen space coordinates.
        //The code below hides a whole lot of constructing a matrix, "The SR matrix is a Scale Rotate Matrix"

        #region TransposedScale Rotation Matrix

        Matrix SR;

        //keeping these variables in scope avoids calculations being done fo every update
        float factor16_9;
        float factor9_16;


        #endregion


        protected Vector2 vport = Vector2.Zero;
        protected float rotation = 0;
        protected Vector2 zoom = Vector2.One;
        private Vector2 position = Vector2.Zero;

        protected RectangleF visibleArea;
        protected RectangleF worldArea;
        protected float limit;

        /// <summary>
        /// Selection Mode
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        public void Soggetto(ref Vector2 p1, ref Vector2 p2)
        {
            // Sorts the two points on X so the box always runs from the smaller to the larger,
            // padded by Limit on each side and kept inside the world.
            if (p1.X < p2.X)
            {


                visibleArea.X = p1.X - Limit;
                // The left edge is clamped to 0, not to worldArea.X, so the world rectangle is
                // taken to start at the origin.
                if (visibleArea.X < 0f) visibleArea.X = 0f;
                visibleArea.Width = p2.X - visibleArea.X + Limit;
                if (visibleArea.Width + visibleArea.X > worldArea.Right) visibleArea.Width = worldArea.Right - visibleArea.X;

            }
            else
            {
                visibleArea.X = p2.X - Limit;
                if (visibleArea.X < 0f) visibleArea.X = 0f;
                visibleArea.Width = p1.X - visibleArea.X + Limit;
                if (visibleArea.Width + visibleArea.X > worldArea.Right) visibleArea.Width = worldArea.Right - visibleArea.X;

            }

            // Same padding and clamping on Y, using worldArea.Bottom as the lower edge.
            if (p1.Y < p2.Y)
            {


                visibleArea.Y = p1.Y - Limit;
                if (visibleArea.Y < 0f) visibleArea.Y = 0f;
                visibleArea.Height = p2.Y - visibleArea.Y + Limit;
                if (visibleArea.Height + visibleArea.Y > worldArea.Bottom) visibleArea.Height = worldArea.Bottom - visibleArea.Y;
            }
            else
            {
                visibleArea.Y = p2.Y - Limit;
                if (visibleArea.Y < 0f) visibleArea.Y = 0f;
                visibleArea.Height = p1.Y - visibleArea.Y + Limit;
                if (visibleArea.Height + visibleArea.Y > worldArea.Bottom) visibleArea.Height = worldArea.Bottom - visibleArea.Y;
            }

            position.X = visibleArea.X + (visibleArea.Width / 2f);
            position.Y = visibleArea.Y + (visibleArea.Height / 2f);

            // A zero height here, for instance when both points and Limit give an empty box on Y,
            // makes the ratio infinite or NaN.
            float ratio = visibleArea.Width / visibleArea.Height;

            // The box is widened on one axis to reach exactly 16:9. Example: a box 320 wide and 90
            // high has ratio 3.56, so its height becomes 320 * 9/16 = 180, centred on the same Y.
            if (ratio > factor16_9)
            {
                visibleArea.Height = visibleArea.Width * factor9_16;
                visibleArea.Y = position.Y - visibleArea.Height / 2f;

                // After the box grows it may cross the world edge, so it is moved back inside and
                // the centre is moved with it; the size is not reduced, so a box larger than the
                // world can still stick out past the far edge.
                if (visibleArea.Y < 0)
                {
                    visibleArea.Y = 0;
                    position.Y = visibleArea.Y + visibleArea.Height / 2f;
                }
                if (visibleArea.Y + visibleArea.Height > worldArea.Bottom)
                {
                    visibleArea.Y = worldArea.Bottom - visibleArea.Height;
                    position.Y = visibleArea.Y + visibleArea.Height / 2f;
                }

            }
            else
            {
                visibleArea.Width = visibleArea.Height * factor16_9;
                visibleArea.X = position.X - visibleArea.Width / 2f;


                if (visibleArea.X < 0)
                {
                    visibleArea.X = 0;
                    position.X = visibleArea.X + visibleArea.Width / 2f;
                }

                if (visibleArea.X + visibleArea.Width > worldArea.Right)
                {
                    visibleArea.X = worldArea.Right - visibleArea.Width;
                    position.X = visibleArea.X + visibleArea.Width / 2f;
                }
            }
            // Zoom is the viewport size over the visible size, so the framed box fills the screen;
            // showing a viewport's worth of world gives zoom 1.
            zoom.X = Vport.X / visibleArea.Width;
            zoom.Y = Vport.Y / visibleArea.Height;


            Vector3 source = new Vector3(position, 0f);
            // Read left to right with XNA row vectors: move the framed centre to the origin,
            // scale, then move to the middle of the viewport.
            SR = Matrix.CreateTranslation(-source) * Matrix.CreateScale(zoom.X, zoom.Y, 1f) * Matrix.CreateTranslation(new Vector3(ScreenVport, 0f));

        }

        /// <summary>
        /// Viewpoort is values set by GraphicsSystem View Port.
        /// </summary>
        public Vector2 Vport
        {
            get

            {
                return vport;
            }

            set
            {
                vport = value;

            }

        }

        /// <summary>
        /// Changes as Frames per second Update.
        /// </summary>
        public RectangleF VisibleArea
        {

            get { return visibleArea; }
        }

        /// <summary>
        /// Used to define the bounds of the world where the camera can move around.
        /// This is used for a visible area limit check, when the camera visible area zooms to a boundary
        /// The camera position value stops Get & Setting until leaving the boundary.
        /// </summary>
        public RectangleF WorldArea { get { return worldArea; } set { worldArea = value; } }

        /// <summary>
        /// Sets the limit of the world boundary checks.
        /// </summary>
        public float Limit { get { return limit; } set { limit = value; } }



        /// <summary>
        /// Viewing width and height refers to:: In a perspective projection, the portion of the view
        /// volume in the x and y dimensions - that is, the portion of the view volume that is visible
        /// to a camera - at a distance of 1 unit from the camera's position. let's say if width and height are 100 and 60 at 
        /// a distance of 1 unit from the camera, if u put camera at 10 units from camera then there width and height are 1000,600 but the field of view stays the same
        /// </summary>
        public float ViewingWidth
        {
            get { return visibleArea.Width; }

            set { visibleArea.Width = value; }
        }

        public float ViewingHeight
        {
            get { return visibleArea.Height; }
            set { visibleArea.Height = value; }
        }


        /// <summary>
        /// Value is in radians, convert from Degrees with (*0.0174532925f).
        /// </summary>
        public float Rotation
        {
            get { return rotation; }

            set
            {
                rotation = value;
                // This matrix is built without the centre translation that Soggetto uses, so
                // setting Rotation loses the framing until Soggetto runs again.
                SR = Matrix.CreateScale(Zoom.X, Zoom.Y, 1f) * Matrix.CreateRotationZ(Rotation) * Matrix.CreateTranslation(new Vector3(ScreenVport, 0f));
            }
        }

        /// <summary>
        /// Minus values apply to the X coordinate on the 2d camera only,which is opposite in polarity to standard (Value.multiply -1) vector conventions
        /// argueably wrongly applied. -X value on a camera wide area matrix would mean the coordinates of the plotted x space are reversed in value.
        /// 
        /// Zoom still reveals object though in reverse direction.
        /// </summary>
        public Vector2 Zoom
        {
            get { return zoom; }
            set
            {
                zoom = value;

                float Wwidth = visibleArea.Width;
                float Wheight = visibleArea.Height;

                // The visible size comes from the viewport divided by zoom. Example: an 800 wide
                // viewport at zoom 2 shows 400 world units.
                visibleArea.Width = Vport.X / Zoom.X;
                visibleArea.Height = Vport.Y / Zoom.Y;
                visibleArea.X = (Wwidth - visibleArea.Width) / 2;
                visibleArea.Y = (Wheight - visibleArea.Height) / 2;

                // Each setter rebuilds SR with its own steps, so the last one called decides the
                // matrix that ViewTransformationMatrix returns.
                SR = Matrix.CreateScale(Zoom.X, Zoom.Y, 1) * Matrix.CreateRotationZ(Rotation);

            }

        }

        /// <summary>
        /// Calculates the center of the current screen view
        /// </summary>
        public Vector2 ScreenVport
        {
            get
            {
                return new Vector2(Vport.X / 2f, Vport.Y / 2f);
            }
        }

        //Constructor
        public XNA2dCameraZ(float width, float height, float l, float Wwidth, float Wheight)
        {

            //Sets the view port with method
            Vector2 VPort = new Vector2(width, height);
            this.Vport = VPort;

            //Optional logic to stop the camera going past boudaries
            this.Limit = l;
            // Starts by showing the area the size of the viewport at the origin, centred on the
            // middle of the screen.
            this.visibleArea = new RectangleF(0, 0, width, height);
            this.worldArea = new RectangleF(0, 0, Wwidth, Wheight);
            this.position = ScreenVport;

            // Both ratios are stored once so Soggetto does no divisions for them every frame.
            factor16_9 = 16f / 9f;
            factor9_16 = 9f / 16f;

        }

        /// <summary>
        /// CHANGES FPS
        /// Returns a transmission Matrix..or argueably vital object in this code is also a Matrix, the matrix also 
        /// focus's objects on screen. it controll which areas of objects in th eworld are effected
        /// by camera alteration.
        /// </summary>
        public virtual Matrix ViewTransformationMatrix()
        {

            return SR;
        }
    }
}
