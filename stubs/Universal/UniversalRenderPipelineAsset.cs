// Stand-in for the Universal Render Pipeline package's pipeline asset. Not that package: only what
// RendererManagerSDK reaches by name (the class, and LoadBuiltinRendererData by reflection).
using UnityEngine;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering.Universal
{
    public enum RendererType { UniversalRenderer }

    public class UniversalRenderPipelineAsset : RenderPipelineAsset
    {
        public ScriptableObject rendererData;

        /// <summary>Loads the package's built-in renderer data into this asset and returns it.</summary>
        public ScriptableObject LoadBuiltinRendererData(RendererType type = RendererType.UniversalRenderer)
        {
            rendererData = ScriptableObject.CreateInstance<UniversalRendererData>();
            rendererData.name = type + "Data";
            return rendererData;
        }
    }

    public class UniversalRendererData : ScriptableObject { }
}
