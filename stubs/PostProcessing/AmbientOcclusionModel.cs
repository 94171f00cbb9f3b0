// Stand-in for Post Processing Stack v1: AmbientOcclusionModel, the ambient occlusion effect's switch.
namespace UnityEngine.PostProcessing
{
    public class AmbientOcclusionModel : PostProcessingModel
    {
    }
}
