// Stand-in for UnityEngine.UI (Unity UI): Selectable, a UI element that can hold the EventSystem's selection and navigate.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        /// <summary>Every enabled Selectable, in enable order.</summary>
        private static readonly List<Selectable> s_List = new List<Selectable>();

        static Selectable()
        {
            StandIn.Engine.Resetting += () => s_List.Clear();
        }

        public bool interactable { get; set; } = true;

        public Navigation navigation { get; set; } = Navigation.defaultNavigation;

        public bool IsInteractable()
        {
            return interactable;
        }

        /// <summary>Makes this the current EventSystem's selection; does nothing without an enabled EventSystem.</summary>
        public virtual void Select()
        {
            if (EventSystem.current == null)
            {
                return;
            }
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(BaseEventData p_eventData) {}

        public virtual void OnDeselect(BaseEventData p_eventData) {}

        /// <summary>Selects the neighbour in the move's direction if it exists and is active.</summary>
        public virtual void OnMove(AxisEventData p_eventData)
        {
            Selectable l_next = null;
            switch (p_eventData.moveDir)
            {
                case MoveDirection.Up: l_next = FindSelectableOnUp(); break;
                case MoveDirection.Down: l_next = FindSelectableOnDown(); break;
                case MoveDirection.Left: l_next = FindSelectableOnLeft(); break;
                case MoveDirection.Right: l_next = FindSelectableOnRight(); break;
            }
            if (l_next != null && l_next.IsActive())
            {
                p_eventData.selectedObject = l_next.gameObject;
            }
        }

        public Selectable FindSelectableOnUp()
        {
            return FindSelectable(Navigation.Mode.Vertical, navigation.selectOnUp, -1);
        }

        public Selectable FindSelectableOnDown()
        {
            return FindSelectable(Navigation.Mode.Vertical, navigation.selectOnDown, 1);
        }

        public Selectable FindSelectableOnLeft()
        {
            return FindSelectable(Navigation.Mode.Horizontal, navigation.selectOnLeft, -1);
        }

        public Selectable FindSelectableOnRight()
        {
            return FindSelectable(Navigation.Mode.Horizontal, navigation.selectOnRight, 1);
        }

        protected override void OnEnable()
        {
            s_List.Add(this);
        }

        protected override void OnDisable()
        {
            s_List.Remove(this);
        }

        /// <summary>
        /// Explicit: the given target, as set. Automatic, or the mode of this axis: the nearest
        /// interactable enabled Selectable in hierarchy order (the order a vertical layout shows),
        /// previous for up/left and next for down/right, no wrap; up and down look among all of them,
        /// whatever their parents, left and right among this one's siblings. Otherwise null.
        /// </summary>
        private Selectable FindSelectable(Navigation.Mode p_axis, Selectable p_explicit, int p_step)
        {
            Navigation.Mode l_mode = navigation.mode;
            if (l_mode == Navigation.Mode.Explicit)
            {
                return p_explicit;
            }
            if ((l_mode & p_axis) == 0)
            {
                return null;
            }
            List<int> l_index = HierarchyIndex(transform);
            Selectable l_best = null;
            List<int> l_bestIndex = null;
            foreach (Selectable l_other in s_List)
            {
                if (l_other == null || l_other == this || (p_axis == Navigation.Mode.Horizontal && l_other.transform.parent != transform.parent))
                {
                    continue;
                }
                if (!l_other.IsActive() || !l_other.IsInteractable() || l_other.navigation.mode == Navigation.Mode.None)
                {
                    continue;
                }
                List<int> l_otherIndex = HierarchyIndex(l_other.transform);
                if (Compare(l_otherIndex, l_index) * p_step <= 0)
                {
                    continue;
                }
                if (l_best == null || Compare(l_otherIndex, l_bestIndex) * p_step < 0)
                {
                    l_best = l_other;
                    l_bestIndex = l_otherIndex;
                }
            }
            return l_best;
        }

        /// <summary>The sibling indices from the scene root down to p_transform.</summary>
        private static List<int> HierarchyIndex(Transform p_transform)
        {
            List<int> l_index = new List<int>();
            for (Transform l_t = p_transform; l_t != null; l_t = l_t.parent)
            {
                l_index.Insert(0, l_t.GetSiblingIndex());
            }
            return l_index;
        }

        /// <summary>Hierarchy order: a parent comes before its children, which come before its next sibling.</summary>
        private static int Compare(List<int> p_a, List<int> p_b)
        {
            for (int i = 0; i < p_a.Count && i < p_b.Count; i++)
            {
                if (p_a[i] != p_b[i])
                {
                    return p_a[i] - p_b[i];
                }
            }
            return p_a.Count - p_b.Count;
        }
    }
}
