// Stand-in for Post Processing Stack v1: BloomModel, the bloom effect's switch.
namespace UnityEngine.PostProcessing
{
    public class BloomModel : PostProcessingModel
    {
    }
}
