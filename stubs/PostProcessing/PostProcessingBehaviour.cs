// Stand-in for Post Processing Stack v1: PostProcessingBehaviour, the camera component holding a profile (nothing is rendered).
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}
