// Stand-in for Dreamteck.Splines.SplineFollower and its helpers (Dreamteck Splines package): each Update the follower
// travels followSpeed units per second along its SplineComputer (the one on its own GameObject unless set), fires the
// triggers it passes, raises onEndReached on arriving at the end, and puts its
// transform on the curve (position plus customOffsets; rotation along the curve when motion.applyRotation).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;

namespace Dreamteck.Splines
{
    public delegate void SplineReachHandler();

    public class Trigger
    {
        public enum Type { Double, Forward, Backward }

        public double position;
        public Type type = Type.Double;
        public bool workOnce;
        public Color color;
        [System.NonSerialized] bool worked;
        [System.NonSerialized] readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }

        // Fires when the move from previous to current crosses the trigger's position in its direction.
        public bool Check(double previous, double current)
        {
            if ((workOnce && worked) || previous == current) return false;
            bool forward = previous < current && previous <= position && current >= position;
            bool backward = previous > current && previous >= position && current <= position;
            if (!(type == Type.Forward ? forward : type == Type.Backward ? backward : forward || backward)) return false;
            worked = true;
            foreach (UnityAction a in calls.ToArray()) a();
            return true;
        }
    }

    public class TransformModule
    {
        public bool applyRotation = true;
    }

    public class OffsetModifier
    {
        public class OffsetKey
        {
            public Vector2 offset;
            public double start, end;
            public float centerStart;
            public AnimationCurve interpolation;
        }

        public OffsetKey[] keys = new OffsetKey[0];

        public void AddKey(Vector2 offset, double start = 0.0, double end = 1.0, float centerStart = 0.5f)
        {
            OffsetKey[] k = new OffsetKey[keys.Length + 1];
            keys.CopyTo(k, 0);
            k[keys.Length] = new OffsetKey { offset = offset, start = start, end = end, centerStart = centerStart };
            keys = k;
        }

        // Sum of the offsets of the keys whose range holds percent (the blend curve is kept, not applied).
        internal Vector2 Evaluate(double percent)
        {
            Vector2 o = Vector2.zero;
            foreach (OffsetKey k in keys)
                if (percent >= k.start && percent <= k.end) o += k.offset;
            return o;
        }
    }

    public class SplineFollower : MonoBehaviour
    {
        public SplineComputer spline;
        public float followSpeed = 1f;
        public double resolution = 1.0;
        public bool autoFollow = true;
        // Fresh per instance (a copy made by Instantiate does not share them with its original).
        [System.NonSerialized] public TransformModule motion = new TransformModule();
        [System.NonSerialized] public OffsetModifier customOffsets = new OffsetModifier();
        public Trigger[] triggers = new Trigger[0];
        [System.NonSerialized] double percent;

        [field: System.NonSerialized] public event SplineReachHandler onEndReached;

        SplineComputer Computer => spline != null ? spline : (spline = GetComponent<SplineComputer>());

        public void AddTrigger(Trigger.Type type, UnityAction call, double position = 0.0, Trigger.Type updateType = Trigger.Type.Double)
        {
            Trigger t = new Trigger { type = type, position = position };
            t.AddListener(call);
            Trigger[] a = new Trigger[triggers.Length + 1];
            triggers.CopyTo(a, 0);
            a[triggers.Length] = t;
            triggers = a;
        }

        public void Restart(double startPosition = 0.0)
        {
            percent = startPosition < 0 ? 0 : startPosition > 1 ? 1 : startPosition;
            ApplyMotion();
        }

        void Update()
        {
            SplineComputer sc = Computer;
            if (!autoFollow || followSpeed == 0f || sc == null || sc.pointCount < 2) return;
            Spline.Direction dir = followSpeed < 0f ? Spline.Direction.Backward : Spline.Direction.Forward;
            double from = percent;
            percent = sc.Travel(from, Mathf.Abs(followSpeed) * Time.deltaTime, dir);
            ApplyMotion();
            foreach (Trigger t in triggers) t?.Check(from, percent);
            if (dir == Spline.Direction.Forward && percent >= 1.0 && from < 1.0) onEndReached?.Invoke();
        }

        void ApplyMotion()
        {
            SplineComputer sc = Computer;
            if (sc == null || sc.pointCount == 0) return;
            SplineSample s = sc.Evaluate(percent);
            Vector2 off = customOffsets.Evaluate(percent);
            Vector3 right = Vector3.Cross(s.up, s.forward).normalized;
            transform.position = s.position + right * off.x + s.up * off.y;
            Vector3 fwd = followSpeed < 0f ? -s.forward : s.forward;
            if (motion.applyRotation && fwd.sqrMagnitude > 0f) transform.rotation = Quaternion.LookRotation(fwd, s.up);
        }
    }

    public class SplineRenderer : MonoBehaviour { }

    public class TubeGenerator : MonoBehaviour { }
}
