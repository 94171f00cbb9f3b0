// Stand-in for Post Processing Stack v1: PostProcessingProfile, the effect models a camera uses; all exist on a new profile.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : ScriptableObject
    {
        public AntialiasingModel antialiasing = new AntialiasingModel();
        public AmbientOcclusionModel ambientOcclusion = new AmbientOcclusionModel();
        public BloomModel bloom = new BloomModel();
        public MotionBlurModel motionBlur = new MotionBlurModel();
    }
}
