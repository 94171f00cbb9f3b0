// Stand-in for Post Processing Stack v1: MotionBlurModel, the motion blur effect's switch.
namespace UnityEngine.PostProcessing
{
    public class MotionBlurModel : PostProcessingModel
    {
    }
}
