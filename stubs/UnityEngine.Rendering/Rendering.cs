// Stand-in for UnityEngine.Rendering (render pipeline module): GraphicsSettings, RenderPipelineAsset and the enums the game
// passes to renderers/materials. No rendering: the asset set is only kept.
namespace UnityEngine.Rendering
{
    public class RenderPipelineAsset : ScriptableObject { }

    public static class GraphicsSettings
    {
        public static RenderPipelineAsset renderPipelineAsset { get; set; }
    }

    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }

    public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
}
