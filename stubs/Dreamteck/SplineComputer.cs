// Stand-in for Dreamteck.Splines.SplineComputer (Dreamteck Splines package): holds the spline's points (kept in world space)
// and answers Evaluate/EvaluatePosition, Project (percent of the nearest point along the curve) and Travel (percent reached after a distance along the curve) from a table of samples, 10 per segment.
using UnityEngine;
namespace Dreamteck.Splines
{
    public class SplineComputer : MonoBehaviour
    {
        public enum Space { World, Local }

        const int SamplesPerSegment = 10;
        public Space space = Space.World;
        SplinePoint[] m_points = new SplinePoint[0];
        Spline.Type m_type = Spline.Type.CatmullRom;
        bool m_closed;
        [System.NonSerialized] Spline spline;
        [System.NonSerialized] Vector3[] samples;
        [System.NonSerialized] double[] lengths;

        public Spline.Type type { get => m_type; set { m_type = value; samples = null; } }
        public int pointCount => m_points.Length;

        public void SetPoints(SplinePoint[] points, Space space = Space.World)
        {
            SplinePoint[] p = (SplinePoint[])points.Clone();
            // Local points are turned into world points once here, and the space field is not
            // read, so moving the transform later leaves the curve in place, unlike Dreamteck's
            // SplineComputer, whose local-space curve moves with its object.
            if (space == Space.Local)
                for (int i = 0; i < p.Length; i++) p[i].position = transform.TransformPoint(p[i].position);
            m_points = p;
            samples = null;
        }

        public void Close() { if (m_points.Length > 2) { m_closed = true; samples = null; } }

        public Vector3 EvaluatePosition(double percent) { Sample(); return spline.EvaluatePosition(percent); }
        public SplineSample Evaluate(double percent) { Sample(); return spline.Evaluate(percent); }

        void Sample()
        {
            if (samples != null) return;
            spline = new Spline { points = m_points, type = m_type, isClosed = m_closed };
            int n = (m_points.Length < 2 ? 1 : (m_closed ? m_points.Length : m_points.Length - 1) * SamplesPerSegment) + 1;
            samples = new Vector3[n];
            lengths = new double[n];
            for (int i = 0; i < n; i++)
            {
                samples[i] = spline.EvaluatePosition((double)i / (n - 1));
                if (i > 0) lengths[i] = lengths[i - 1] + Vector3.Distance(samples[i - 1], samples[i]);
            }
        }

        // Length along the curve from its start to percent.
        double LengthAt(double percent)
        {
            Sample();
            double t = (percent < 0 ? 0 : percent > 1 ? 1 : percent) * (samples.Length - 1);
            int i = System.Math.Min((int)t, samples.Length - 2);
            return lengths[i] + (lengths[i + 1] - lengths[i]) * (t - i);
        }

        // Percent at a length along the curve from its start.
        double PercentAt(double length)
        {
            Sample();
            int last = samples.Length - 1;
            if (length <= 0) return 0;
            if (length >= lengths[last]) return 1;
            int i = 0;
            while (i < last - 1 && lengths[i + 1] < length) i++;
            double seg = lengths[i + 1] - lengths[i];
            return (i + (seg > 0 ? (length - lengths[i]) / seg : 0)) / last;
        }

        public double Travel(double start, float distance, Spline.Direction direction = Spline.Direction.Forward)
        {
            return PercentAt(LengthAt(start) + (direction == Spline.Direction.Forward ? distance : -distance));
        }

        public double Project(Vector3 point, double from = 0.0, double to = 1.0)
        {
            Sample();
            int last = samples.Length - 1;
            double best = from, bestSq = double.MaxValue;
            for (int i = 0; i < last; i++)
            {
                Vector3 a = samples[i], ab = samples[i + 1] - a;
                float l2 = ab.sqrMagnitude;
                float t = l2 > 0f ? Mathf.Clamp01(Vector3.Dot(point - a, ab) / l2) : 0f;
                double sq = (a + ab * t - point).sqrMagnitude;
                double pc = (i + t) / (double)last;
                if (sq < bestSq && pc >= from && pc <= to) { bestSq = sq; best = pc; }
            }
            return best;
        }
    }
}
