// Stand-in for the Cinemachine package (namespace Cinemachine): virtual cameras with a framing-transposer body, the target
// group and the brain. Computed, without damping or drawing: the target group's position is the centre of its weighted
// members; a virtual camera with a framing transposer sits behind its Follow target along its own forward, at the distance
// that frames the group (clamped to min/max); a LookAt target turns it; the brain copies the live (highest Priority,
// active) virtual camera onto its own transform each LateUpdate.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineComponentBase
    {
        public CinemachineVirtualCamera VirtualCamera { get; internal set; }
        internal abstract void MutateCamera(Transform cam, Transform follow);
    }

    public class CinemachineFramingTransposer : CinemachineComponentBase
    {
        const float FieldOfView = 60f;
        public float m_CameraDistance = 10f;
        public float m_MinimumDistance = 1f;
        public float m_MaximumDistance = 5000f;
        public float m_XDamping = 1f, m_YDamping = 1f, m_ZDamping = 1f;
        public float m_GroupFramingSize = 0.8f;

        internal override void MutateCamera(Transform cam, Transform follow)
        {
            if (follow == null) return;
            float distance = m_CameraDistance;
            CinemachineTargetGroup group = follow.GetComponent<CinemachineTargetGroup>();
            if (group != null && group.m_Targets.Length > 0)
            {
                group.DoUpdate();
                float height = group.Size / Mathf.Max(0.01f, m_GroupFramingSize);
                distance = Mathf.Clamp(height / (2f * Mathf.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad)), m_MinimumDistance, m_MaximumDistance);
            }
            cam.position = follow.position - cam.rotation * Vector3.forward * distance;
        }
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        internal static readonly List<CinemachineVirtualCamera> live = new List<CinemachineVirtualCamera>();
        public int m_Priority = 10;
        public Transform m_LookAt;
        public Transform m_Follow;
        [System.NonSerialized] List<CinemachineComponentBase> pipeline;

        public int Priority { get => m_Priority; set => m_Priority = value; }

        // The scene sets the body stage in the inspector; here the stage asked for is made the first time it is asked.
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase, new()
        {
            pipeline ??= new List<CinemachineComponentBase>();
            foreach (CinemachineComponentBase c in pipeline)
                if (c is T t) return t;
            T n = new T { VirtualCamera = this };
            pipeline.Add(n);
            return n;
        }

        internal void UpdateCameraState()
        {
            if (pipeline != null)
                foreach (CinemachineComponentBase c in pipeline) c.MutateCamera(transform, m_Follow);
            if (m_LookAt != null)
            {
                Vector3 d = m_LookAt.position - transform.position;
                if (d.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(d, Vector3.up);
            }
        }

        void OnEnable() { if (!live.Contains(this)) live.Add(this); }
        void OnDisable() { live.Remove(this); }
        void LateUpdate() { UpdateCameraState(); }
    }

    public class CinemachineTargetGroup : MonoBehaviour
    {
        [System.Serializable]
        public struct Target
        {
            public Transform target;
            public float weight;
            public float radius;
        }

        public Target[] m_Targets = new Target[0];
        // Largest extent of the members' bounds (radius included), found by DoUpdate.
        [System.NonSerialized] internal float Size;

        public void AddMember(Transform t, float weight, float radius)
        {
            if (FindMember(t) >= 0) return;
            Target[] a = new Target[m_Targets.Length + 1];
            m_Targets.CopyTo(a, 0);
            a[a.Length - 1] = new Target { target = t, weight = weight, radius = radius };
            m_Targets = a;
        }

        public void RemoveMember(Transform t)
        {
            int i = FindMember(t);
            if (i < 0) return;
            List<Target> l = new List<Target>(m_Targets);
            l.RemoveAt(i);
            m_Targets = l.ToArray();
        }

        public int FindMember(Transform t)
        {
            for (int i = 0; i < m_Targets.Length; i++)
                if (m_Targets[i].target == t) return i;
            return -1;
        }

        public void DoUpdate()
        {
            bool any = false;
            Vector3 min = Vector3.zero, max = Vector3.zero;
            foreach (Target m in m_Targets)
            {
                if (m.target == null || m.weight <= 0f) continue;
                Vector3 p = m.target.position, r = new Vector3(m.radius, m.radius, m.radius);
                if (!any) { min = p - r; max = p + r; any = true; }
                else { min = Vector3.Min(min, p - r); max = Vector3.Max(max, p + r); }
            }
            if (!any) { Size = 0f; return; }
            transform.position = (min + max) * 0.5f;
            Vector3 e = max - min;
            Size = Mathf.Max(e.x, Mathf.Max(e.y, e.z));
        }

        void Update() { DoUpdate(); }
    }

    public class CinemachineBrain : MonoBehaviour
    {
        internal CinemachineVirtualCamera ActiveVirtualCamera
        {
            get
            {
                CinemachineVirtualCamera best = null;
                foreach (CinemachineVirtualCamera v in CinemachineVirtualCamera.live)
                    if (v != null && v.isActiveAndEnabled && (best == null || v.Priority >= best.Priority)) best = v;
                return best;
            }
        }

        void LateUpdate()
        {
            CinemachineVirtualCamera v = ActiveVirtualCamera;
            if (v == null) return;
            v.UpdateCameraState();
            transform.position = v.transform.position;
            transform.rotation = v.transform.rotation;
        }
    }
}
