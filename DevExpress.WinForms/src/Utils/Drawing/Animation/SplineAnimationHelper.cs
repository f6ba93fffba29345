/*
 * Builds an ease-out curve from two spline nodes that meet at 30% of the duration, where the value
 * has covered about 87% of the way from start to end. Each node gets its control points at 20% of
 * its width, and the points next to the join follow the average slope. CalcSpline picks the node
 * whose time range contains the argument.
 */
namespace DevExpress.Utils.Drawing.Animation {
	public struct PointD {
		public double X { get; set; }
		public double Y { get; set; }
	}
	public class SplineAnimationHelper {
		SplineNode node;
		SplineNode node2;
		public SplineAnimationHelper() {
			node = SplineNode.Empty;
			node2 = SplineNode.Empty;
		}
		public void Init(double start, double end, double time) {
			double ct = time * 0.3f;
			double cv = start + (end - start) * 0.87f;
			node.P1.X = 0;
			node.P1.Y = start;
			node.P2.X = ct;
			node.P2.Y = cv;
			node2.P1.X = ct;
			node2.P1.Y = cv;
			node2.P2.X = time;
			node2.P2.Y = end;
			double s2 = (end - start) / time;
			// For start 0, end 100 and time 1000, the join is near (300, 87), the first node's
			// inner points are (60, 0) and (240, 81), and the second node's are (440, 101) and
			// (800, 100).
			node.P3.X = node.P1.X + (node.P2.X - node.P1.X) * 0.2f;
			node.P3.Y = node.P1.Y;
			node.P4.X = node.P2.X - (node.P2.X - node.P1.X) * 0.2f;
			node.P4.Y = node.P2.Y - (node.P2.X - node.P1.X) * 0.2f * s2;
			node2.P3.X = node2.P1.X + (node2.P2.X - node2.P1.X) * 0.2f;
			node2.P3.Y = node2.P1.Y + (node2.P2.X - node2.P1.X) * 0.2f * s2;
			node2.P4.X = node2.P2.X - (node2.P2.X - node2.P1.X) * 0.2f;
			node2.P4.Y = node2.P2.Y;
			node.CalcParams();
			node2.CalcParams();
		}
		public double CalcSpline(double time) {
			if(time < node.P2.X) return node.Calc(time);
			return node2.Calc(time);
		}
	}
}
