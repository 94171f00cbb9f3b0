// Stand-in for UnityEngine.UI (Unity UI): VerticalLayoutGroup, stacks the active children top-down each LateUpdate.
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        /// <summary>
        /// Child n (active ones counted) gets localPosition.y = -(heights of the earlier ones +
        /// spacing * n) - its height / 2; x and z are kept.
        /// </summary>
        private void LateUpdate()
        {
            float l_top = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform l_child = transform.GetChild(i);
                if (!l_child.gameObject.activeSelf)
                {
                    continue;
                }
                RectTransform l_rect = l_child as RectTransform;
                float l_height = l_rect != null ? l_rect.rect.height : 0;
                Vector3 l_position = l_child.localPosition;
                l_child.localPosition = new Vector3(l_position.x, -l_top - l_height / 2, l_position.z);
                l_top += l_height + spacing;
            }
        }
    }
}
