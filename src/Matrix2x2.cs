using System;
using Microsoft.Xna.Framework;

namespace GameStateManagement
{

    #region 2x2 Matrix

    /// <summary>
    /// A value type holding a 2x2 matrix as four floats named by row then column; the static
    /// helpers take ref arguments so the struct is not copied on each call.
    /// </summary>
    public struct Matrix2x2
    {

        #region Time Saving Static's

        static Matrix2x2 _identity;
        #endregion

        #region Operators and Methods

        /// <summary>
        /// Rows and Columns main diagonal (0)
        /// </summary>
        public float M11;

        /// <summary>
        /// Columns diagonal,descending left to right (1)
        /// </summary>
        public float M12;

        /// <summary>
        /// Rows diagonal,ascending left to right (2)
        /// </summary>
        public float M21;

        /// <summary>
        /// Rox and Columns main diagonal (3)
        /// </summary>
        public float M22;


        static Matrix2x2()
        {
            // Built once in the static constructor so Identity hands back a copy of a ready value
            // instead of building a new one each time.
            _identity = new Matrix2x2(1, 0, 0, 1);

        }

        public Matrix2x2(float m11, float m12, float m21, float m22)
        {
            this.M11 = m11;
            this.M12 = m12;
            this.M21 = m21;
            this.M22 = m22;
        }

        /// <summary>
        /// Standard counter-clockwise rotation matrix for an angle in radians; angle 0 gives the
        /// identity, and angle pi/2 gives M11 = 0, M12 = -1, M21 = 1, M22 = 0.
        /// </summary>
        public Matrix2x2(float angle)
        {
            float cosangle = (float)Math.Cos(angle);
            float sinangle = (float)Math.Sin(angle);

            this.M11 = cosangle;
            this.M12 = -sinangle;
            this.M21 = sinangle;
            this.M22 = cosangle;

        }

        /// <summary>
        /// Returns the static identity matrix, ones on the main diagonal, for identity calculations.
        /// </summary>
        public static Matrix2x2 Identity
        {
            get
            {
                return _identity;

            }

        }

        /// <summary>
        /// Transposes a single Matrix2x2.
        /// </summary>
        /// <param name="matrix"></param>
        /// <param name="result"></param>
        public static void Transpose(ref Matrix2x2 matrix, out Matrix2x2 result)
        {

            // Every field of result is assigned because it is an out parameter; the diagonal is
            // copied and the two off-diagonal values swap.
            result.M11 = matrix.M11;
            result.M12 = matrix.M21;
            result.M21 = matrix.M12;
            result.M22 = matrix.M22;
        }

        /// <summary>
        /// Calculates the vector result of 2 source matrices.
        /// </summary>
        /// <param name="matrix1"></param>
        /// <param name="matrix2"></param>
        /// <param name="result"></param>
        public static void Multiply(ref Matrix2x2 matrix1, ref Matrix2x2 matrix2, out Matrix2x2 result)
        {

            // Ordinary row-by-column product matrix1 x matrix2; the order matters, so swapping the
            // arguments gives a different result unless the matrices commute.
            result.M11 = matrix1.M11 * matrix2.M11 + matrix1.M12 * matrix2.M21;
            result.M21 = matrix1.M21 * matrix2.M11 + matrix1.M22 * matrix2.M21;
            result.M12 = matrix1.M11 * matrix2.M12 + matrix1.M12 * matrix2.M22;
            result.M22 = matrix1.M21 * matrix2.M12 + matrix1.M22 * matrix2.M22;
        }

        /// <summary>
        /// Calculates the vector result of 2 non-opposite source matrices.
        /// </summary>
        /// <param name="matrix1"></param>
        /// <param name="matrix2"></param>
        /// <param name="result"></param>
        public static void CrossMultiply(ref Matrix2x2 matrix1, ref Matrix2x2 matrix2, out Matrix2x2 result)
        {
            // Multiplies matrix1 by the transpose of matrix2, since matrix2 is read by rows here; for a
            // rotation matrix this gives matrix1 times the inverse rotation.
            result.M11 = matrix1.M11 * matrix2.M11 + matrix1.M12 * matrix2.M12;
            result.M21 = matrix1.M21 * matrix2.M11 + matrix1.M22 * matrix2.M12;
            result.M12 = matrix1.M11 * matrix2.M21 + matrix1.M12 * matrix2.M22;
            result.M22 = matrix1.M21 * matrix2.M21 + matrix1.M22 * matrix2.M22;
        }

        /// <summary>
        /// Adds 2 source matrices.
        /// </summary>
        /// <param name="matrix1"></param>
        /// <param name="matrix2"></param>
        /// <param name="result"></param>
        public static void Add(ref Matrix2x2 matrix1, ref Matrix2x2 matrix2, out Matrix2x2 result)
        {

            result.M11 = matrix1.M11 + matrix2.M11;
            result.M21 = matrix1.M21 + matrix2.M21;
            result.M12 = matrix1.M12 + matrix2.M12;
            result.M22 = matrix1.M22 + matrix2.M22;
        }

        /// <summary>
        /// Scale a matrix by a single float value.
        /// </summary>
        /// <param name="matrix1"></param>
        /// <param name="value"></param>
        /// <param name="result"></param>
        public static void Multiply(ref Matrix2x2 matrix1, float value, out Matrix2x2 result)
        {
            result.M11 = matrix1.M11 * value;
            result.M21 = matrix1.M21 * value;
            result.M12 = matrix1.M12 * value;
            result.M22 = matrix1.M22 * value;
        }

        /// <summary>
        /// Multiply a Vector2 by a matrix.
        /// </summary>
        /// <param name="matrix"></param>
        /// <param name="Vector"></param>
        /// <param name="result"></param>
        public static void Multiply(ref Matrix2x2 matrix, ref Vector2 Vector, ref Vector2 result)
        {
            // Treats Vector as a row vector on the left, so this equals Vector2CxMatrix; with a
            // rotation matrix it turns the vector the opposite way to Vector2xxMatrix.
            result.X = matrix.M11 * Vector.X + matrix.M21 * Vector.Y;
            result.Y = matrix.M12 * Vector.X + matrix.M22 * Vector.Y;
        }

        #endregion

        #region Vector2+x+x+x+x+Matrix2x2
        /// <summary>
        /// My Vector2 x Matrix2x2 based on OpenGL colum major ordering. In standard vector based MultiPlying order, between VECTOR and Matrix2x2, the VECTOR is the equivilent of a double dimension matrix column instead off the expected row vector.
        /// It is debatable which is right. But as Vector2.Transorm uses Row Vector based multiplcation, I've stuck to it for sake of interchangeable standards.
        /// Why on Earth was this done I hear you cry and ask. xD! There is a list of downsides, including Matrix2x2 classes needing to be incompatible with  different matrix class types, including nesting within themselves.
        /// However there is an upside as well. Any predefined matrix gets built as a row vector type structure and as is the industry standard.
        /// Then if you want the transposed Matrix to multiply by a Vector2 array as column vectors do this calculation to work out all the vector values.
        /// Vector1[value] x Matrix2x2(x,y)
        /// in shape = [1]x[value],[1x2]x[2x2]
        /// The Matrix2x2 would be declared something like (x.a,x.b,x.c,x.d)
        /// This would equal a matrix written below
        /// x.y
        /// a b
        /// c d
        /// </summary>
        /// <param name="Vector1"></param>
        /// <param name="matrix1"></param>
        /// <param name="result"></param>
        public static void Vector2CxMatrix(ref Vector2 Vector1, ref Matrix2x2 matrix1, ref Vector2 result)
        {
            // Row vector times matrix: X uses column one (M11, M21) and Y uses column two (M12,
            // M22). Example: (1,0) times the pi/2 rotation gives (0,-1).
            result.X = Vector1.X * matrix1.M11 + Vector1.Y * matrix1.M21;
            result.Y = Vector1.X * matrix1.M12 + Vector1.Y * matrix1.M22;
        }
        #endregion

        #region Vector2xxMatrix

        /// <summary>
        /// Multiply a Vector2 by a standard Matrix2x2 expressed as in language.
        /// </summary>
        /// <param name="Vector1"></param>
        /// <param name="matrix1"></param>
        /// <param name="result"></param>
        public static void Vector2xxMatrix(ref Vector2 Vector1, ref Matrix2x2 matrix1, ref Vector2 result)
        {
            // Matrix times column vector: X uses row one (M11, M12). Example: (1,0) with the pi/2
            // rotation gives (0,1), a counter-clockwise turn.
            result.X = Vector1.X * matrix1.M11 + Vector1.Y * matrix1.M12;
            result.Y = Vector1.X * matrix1.M21 + Vector1.Y * matrix1.M22;
        }

        #endregion

        #region Support Vector Methods

        /// <summary>
        /// Standard Vector Normalise method ( see metod Math, else)
        /// Returns the magnitude of the vector, length.
        /// Returns zero if vector {0f,0f}
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public static float Normalise(ref Vector2 vector)
        {
            // The vector is changed in place and its old length is returned; (3,4) becomes
            // (0.6,0.8) and 5 is returned.
            float length = vector.Length();
            // Exact zero check guards the division below; a zero vector is left as it is and 0 is
            // returned.
            if (length == 0)
                return 0;

            vector = vector * (1 / length);
            return length;
        }

        /// <summary>
        /// Secondary Method to Normalise, returns Vector2.Zero if the vector is 0f,0f.
        /// Returns a Normal Vector2
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Vector2 Direction(Vector2 value)
        {
            // Normalize on a zero vector would divide by zero and give NaN components, so zero is
            // returned unchanged instead.
            if (value.Length() == 0f)
            {
                return Vector2.Zero;
            }

            else
            {
                value.Normalize();
                return value;
            }
        }

        /// <summary>
        /// Assigns any float value x and y to a vector;
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="result"></param>
        public static void AssignVector(float x, float y, ref Vector2 result)
        {
            result.X = x;
            result.Y = y;
        }

        /// <summary>
        /// VERY IMPORTANT METHOD
        /// Called the DOT PRODUCT
        /// The Dot product checks the relationship between two vectors, relationship is defined as their direction disregarding both magnitudes.
        /// Only two vectors of an equal dimensional type can have this logic applied to them,
        /// Values of the DOT have 3 outcomes,
        /// The values are the cosign of the difference between the angles.
        /// 
        /// Condition:
        /// If value is Zero, vectors are orthogonal.
        /// If value is greater than Zero, vector angles are sharp, "tip directions" tend to the same direction.
        /// If value is less than Zero, vector angles are wide, "tip directions" go away from each other
        /// 
        /// Use it to determine dot value difference in macthing vector angles,<=,>=, -/+, 0.
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        public static float Dot(Vector2 value1, Vector2 value2)
        {

            // Equals the product of the two lengths times the cosine of the angle between them; it
            // is that cosine alone only when both vectors have length 1.
            return value1.X * value2.X + value1.Y * value2.Y;
        }

        /// <summary>
        /// VERY IMPORTANT METHOD...
        /// Called the CROSS PRODUCT.
        /// Not a traditional cross product.
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        public static float Cross(Vector2 value1, Vector2 value2)
        {

            // Signed area of the parallelogram of the two vectors: positive when value2 lies
            // counter-clockwise from value1, zero when they are parallel. Example: (1,0) and (0,1)
            // give 1.
            return value1.X * value2.Y - value1.Y * value2.X;
        }

        #endregion

    }

    #endregion
}
