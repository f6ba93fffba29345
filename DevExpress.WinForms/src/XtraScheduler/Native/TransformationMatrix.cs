/*
 * Immutable 2D affine matrix in row-vector form, where (x, y) maps to (x*a + y*c + e, x*b + y*d +
 * f). Translate, Scale, Rotate and Multiply each return a new matrix and leave their inputs
 * unchanged. The parameterless constructor gives the identity, and the Transform methods round
 * results to integer points.
 */
#region Using Directives

using System;
using System.Drawing;
#endregion

namespace DevExpress.XtraScheduler.Native {
	#region TransformationMatrix
	public class TransformationMatrix {
		public static TransformationMatrix Translate(TransformationMatrix matrix, double translateX, double translateY) {
			return new TransformationMatrix(matrix.a, matrix.b, matrix.c, matrix.d, matrix.e + translateX, matrix.f + translateY);
		}
		public static TransformationMatrix Scale(TransformationMatrix matrix, double scaleX, double scaleY) {
			// The scale is applied after the existing transform, so the translation parts e and f
			// are scaled too.
			return new TransformationMatrix(matrix.a * scaleX, matrix.b * scaleY, matrix.c * scaleX, matrix.d * scaleY, matrix.e * scaleX, matrix.f * scaleY);
		}
		/// <summary>
		/// Composes matrix1 then matrix2: transforming a point by the result equals transforming it
		/// by matrix1 and then by matrix2.
		/// </summary>
		public static TransformationMatrix Multiply(TransformationMatrix matrix1, TransformationMatrix matrix2) {
			double a1 = matrix1.a;
			double b1 = matrix1.b;
			double c1 = matrix1.c;
			double d1 = matrix1.d;
			double e1 = matrix1.e;
			double f1 = matrix1.f;
			double a2 = matrix2.a;
			double b2 = matrix2.b;
			double c2 = matrix2.c;
			double d2 = matrix2.d;
			return new TransformationMatrix(a1 * a2 + b1 * c2, a1 * b2 + b1 * d2, c1 * a2 + d1 * c2, c1 * b2 + d1 * d2, e1 * a2 + f1 * c2 + matrix2.e, e1 * b2 + f1 * d2 + matrix2.f);
		}
		public static TransformationMatrix Rotate(TransformationMatrix matrix, double degree) {
			// Converts degrees to radians, so 90 gives pi/2. The rotation is applied after the
			// given matrix.
			double radians = degree / (180.0 / Math.PI);
			double sin = Math.Sin(radians);
			double cos = Math.Cos(radians);
			return Multiply(matrix, new TransformationMatrix(cos, sin, -sin, cos, 0, 0));
		}

		readonly double a;
		readonly double b;
		readonly double c;
		readonly double d;
		readonly double e;
		readonly double f;

		public TransformationMatrix(double a, double b, double c, double d, double e, double f) {
			this.a = a;
			this.b = b;
			this.c = c;
			this.d = d;
			this.e = e;
			this.f = f;
		}
		public TransformationMatrix() : this(1, 0, 0, 1, 0, 0) {
		}
		public Point Transform(int x, int y) {
			// Convert.ToInt32 rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
			return new Point(Convert.ToInt32(x * a + y * c + e), Convert.ToInt32(x * b + y * d + f));
		}
		public Point Transform(Point point) {
			return Transform(point.X, point.Y);
		}
		public TransformationMatrix Clone() {
			return new TransformationMatrix(a, b, c, d, e, f);
		}
		/// <summary>
		/// Exact floating-point comparison, so matrices reached by different but mathematically
		/// equal steps can compare unequal.
		/// </summary>
		internal bool Equals(TransformationMatrix matrix) {
			return a == matrix.a && b == matrix.b && c == matrix.c && d == matrix.d && e == matrix.e && f == matrix.f;
		}
		public void TransformPoints(Point[] points) {
			int count = points.Length;
			for (int i = 0; i < count; i++)
				points[i] = Transform(points[i]);
		}
		/// <summary>
		/// Only two opposite corners are mapped, so under rotation the result comes from
		/// RectUtils.CreateRectangle on those two points, not from the bounds of all four corners.
		/// </summary>
		public Rectangle Transform(Rectangle rectangle) {
			Point topLeft = Transform(rectangle.Left, rectangle.Top);
			Point bottomRight = Transform(rectangle.Right, rectangle.Bottom);
			return RectUtils.CreateRectangle(topLeft, bottomRight);
		}
	}
	#endregion
}
