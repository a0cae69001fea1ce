// Stand-in for UnityEngine.UI.LayoutElement, LayoutGroup, GridLayoutGroup, ScrollRect and CanvasScaler (Unity UI
// package): they keep the values set; no layout pass is run.
namespace UnityEngine.UI
{
    public class LayoutElement : EventSystems.UIBehaviour
    {
        public float minWidth { get; set; } = -1;
        public float minHeight { get; set; } = -1;
        public float preferredWidth { get; set; } = -1;
        public float preferredHeight { get; set; } = -1;
        public float flexibleWidth { get; set; } = -1;
        public float flexibleHeight { get; set; } = -1;
    }

    /// <summary>
    /// These are empty here, while Unity's LayoutGroup has padding and childAlignment, and
    /// GridLayoutGroup also has cellSize, spacing and constraint and arranges its children.
    /// </summary>
    public abstract class LayoutGroup : EventSystems.UIBehaviour { }
    public class GridLayoutGroup : LayoutGroup { }

    public class ScrollRect : EventSystems.UIBehaviour
    {
        Vector2 m_Normalized = new Vector2(0, 1);
        public Vector2 normalizedPosition { get => m_Normalized; set => m_Normalized = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y)); }
        public float horizontalNormalizedPosition { get => m_Normalized.x; set => normalizedPosition = new Vector2(value, m_Normalized.y); }
        public float verticalNormalizedPosition { get => m_Normalized.y; set => normalizedPosition = new Vector2(m_Normalized.x, value); }
    }

    public class CanvasScaler : EventSystems.UIBehaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }
}
