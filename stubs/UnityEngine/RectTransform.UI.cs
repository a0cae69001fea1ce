// Stand-in for the UI parts of UnityEngine's RectTransform (its Transform part is in stubs/UnityEngine), and for
// CanvasGroup, CanvasRenderer and RectTransformUtility. The rect is worked out from sizeDelta, anchors, pivot and
// the parent's rect; anchoredPosition is the local position measured from the anchor reference point.
namespace UnityEngine
{
    public partial class RectTransform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, ParentRect().size);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 anchoredPosition
        {
            get { Vector3 p = localPosition; return new Vector2(p.x, p.y) - AnchorReference(); }
            set { Vector2 r = AnchorReference(); localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
        }

        Rect ParentRect() { return parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0); }
        Vector2 AnchorReference()
        {
            Rect pr = ParentRect();
            Vector2 a = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
            return new Vector2(pr.x + a.x * pr.width, pr.y + a.y * pr.height);
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public sealed class CanvasRenderer : Component
    {
        float m_Alpha = 1f;
        public void SetAlpha(float alpha) { m_Alpha = alpha; }
        public float GetAlpha() { return m_Alpha; }
    }

    public static class RectTransformUtility
    {
        /// <summary>Screen point to the rect's local plane; with no camera the screen point is taken as the world point (overlay canvas).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world = new Vector3(screenPoint.x, screenPoint.y, 0);
            if (cam != null)
            {
                Ray ray = cam.ScreenPointToRay(world);
                Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
                if (!plane.Raycast(ray, out float dist)) return false;
                world = ray.GetPoint(dist);
            }
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }
}
