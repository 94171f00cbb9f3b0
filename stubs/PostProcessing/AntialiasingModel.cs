// Stand-in for Post Processing Stack v1: AntialiasingModel, the antialiasing effect's switch.
namespace UnityEngine.PostProcessing
{
    public class AntialiasingModel : PostProcessingModel
    {
    }
}
