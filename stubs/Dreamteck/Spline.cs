// Stand-in for Dreamteck.Splines (Dreamteck Splines package): the spline maths (Spline, SplinePoint, SplineSample).
// A percent 0..1 is spread evenly over the segments; curved types are evaluated as a Catmull-Rom curve through the points
// (BSpline and Bezier included), Linear as straight segments; a closed spline adds the segment from the last point to the first.
using UnityEngine;
namespace Dreamteck.Splines
{
    public struct SplinePoint
    {
        public Vector3 position;
        public Vector3 normal;

        public SplinePoint(Vector3 p) { position = p; normal = Vector3.up; }
    }

    public struct SplineSample
    {
        public Vector3 position;
        public Vector3 forward;
        public Vector3 up;
        public double percent;
    }

    public class Spline
    {
        public enum Type { CatmullRom, BSpline, Bezier, Linear }
        public enum Direction { Forward = 1, Backward = -1 }

        public SplinePoint[] points = new SplinePoint[0];
        public Type type = Type.CatmullRom;
        public bool isClosed;

        int Segments => points.Length < 2 ? 0 : isClosed ? points.Length : points.Length - 1;

        SplinePoint P(int i)
        {
            int n = points.Length;
            if (isClosed) return points[((i % n) + n) % n];
            return points[i < 0 ? 0 : i >= n ? n - 1 : i];
        }

        public Vector3 EvaluatePosition(double percent)
        {
            if (points.Length == 0) return Vector3.zero;
            int segs = Segments;
            if (segs == 0) return points[0].position;
            double t = (percent < 0 ? 0 : percent > 1 ? 1 : percent) * segs;
            int i = t >= segs ? segs - 1 : (int)t;
            float f = (float)(t - i);
            Vector3 p1 = P(i).position, p2 = P(i + 1).position;
            // Bezier and BSpline also reach this Catmull-Rom formula in this stub, unlike
            // Dreamteck Splines, where Bezier follows each point's tangents and BSpline uses its
            // own basis, so the curves can differ.
            if (type == Type.Linear) return Vector3.Lerp(p1, p2, f);
            Vector3 p0 = P(i - 1).position, p3 = P(i + 2).position;
            float f2 = f * f, f3 = f2 * f;
            return 0.5f * (2f * p1 + (p2 - p0) * f + (2f * p0 - 5f * p1 + 4f * p2 - p3) * f2 + (3f * p1 - p0 - 3f * p2 + p3) * f3);
        }

        public SplineSample Evaluate(double percent)
        {
            const double d = 1e-4;
            double a = percent - d < 0 ? 0 : percent - d, b = percent + d > 1 ? 1 : percent + d;
            int segs = Segments;
            double t = (percent < 0 ? 0 : percent > 1 ? 1 : percent) * segs;
            int i = segs == 0 ? 0 : t >= segs ? segs - 1 : (int)t;
            Vector3 up = points.Length == 0 ? Vector3.up : Vector3.Lerp(P(i).normal, P(i + 1).normal, (float)(t - i));
            return new SplineSample
            {
                position = EvaluatePosition(percent),
                forward = (EvaluatePosition(b) - EvaluatePosition(a)).normalized,
                up = up.sqrMagnitude > 0f ? up.normalized : Vector3.up,
                percent = percent
            };
        }
    }
}
