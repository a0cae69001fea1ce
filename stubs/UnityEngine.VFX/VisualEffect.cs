// Stand-in for UnityEngine.VFX.VisualEffect (Visual Effect Graph): no particles are simulated or drawn; the exposed
// properties set from code are kept by name, and HasBool answers whether such a bool is held.
using System.Collections.Generic;

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        [System.NonSerialized] Dictionary<string, object> values = new Dictionary<string, object>();

        public void Play() { }
        public void Stop() { }

        public void SetBool(string name, bool b) { values[name] = b; }
        public void SetFloat(string name, float f) { values[name] = f; }
        public void SetTexture(string name, Texture t) { values[name] = t; }
        public bool HasBool(string name) => values.TryGetValue(name, out object v) && v is bool;
    }
}
