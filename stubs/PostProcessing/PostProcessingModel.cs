// Stand-in for Post Processing Stack v1: PostProcessingModel, the on/off switch of one effect.
namespace UnityEngine.PostProcessing
{
    public abstract class PostProcessingModel
    {
        public bool enabled;
    }
}
