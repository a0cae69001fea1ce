// Stand-in for the GPU Instancer package (namespace GPUInstancer): prefab instances, their prototype, the prefab manager and
// the static GPUInstancerAPI calls. Nothing is drawn; registrations and per-instance variation values are kept.
using System.Collections.Generic;
using UnityEngine;

namespace GPUInstancer
{
    public class GPUInstancerPrefabPrototype : ScriptableObject { }

    public class GPUInstancerPrefab : MonoBehaviour
    {
        public GPUInstancerPrefabPrototype prefabPrototype;
        // Non-zero once a manager has registered this instance.
        public int gpuInstancerID;
        [System.NonSerialized] internal Dictionary<string, object> variations = new Dictionary<string, object>();

        public void AddVariation<T>(string bufferName, T value) { variations[bufferName] = value; }
    }

    public class GPUInstancerPrefabManager : MonoBehaviour
    {
        [System.NonSerialized] internal List<GPUInstancerPrefab> instances = new List<GPUInstancerPrefab>();
        [System.NonSerialized] internal bool initialized;
        static int nextId = 1;

        internal void Register(GPUInstancerPrefab p)
        {
            if (p == null || instances.Contains(p)) return;
            instances.Add(p);
            p.gpuInstancerID = nextId++;
        }

        public void UpdateTransformDataForInstance(GPUInstancerPrefab prefabInstance) { }
    }

    public static class GPUInstancerAPI
    {
        public static void RegisterPrefabInstanceList(GPUInstancerPrefabManager manager, IEnumerable<GPUInstancerPrefab> prefabInstanceList)
        {
            foreach (GPUInstancerPrefab p in prefabInstanceList) manager.Register(p);
        }

        public static void InitializeGPUInstancer(GPUInstancerPrefabManager manager) { manager.initialized = true; }

        public static void UpdateVariation<T>(GPUInstancerPrefabManager manager, GPUInstancerPrefab prefabInstance, string bufferName, T value)
        {
            prefabInstance.AddVariation(bufferName, value);
        }
    }
}
