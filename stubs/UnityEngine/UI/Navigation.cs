// Stand-in for UnityEngine.UI (Unity UI): Navigation, how a Selectable finds its neighbour for a move.
namespace UnityEngine.UI
{
    public struct Navigation
    {
        /// <summary>Horizontal and Vertical are bits; Automatic is both.</summary>
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        public Mode mode;
        public Selectable selectOnUp;
        public Selectable selectOnDown;
        public Selectable selectOnLeft;
        public Selectable selectOnRight;

        public static Navigation defaultNavigation
        {
            get
            {
                Navigation l_navigation = new Navigation();
                l_navigation.mode = Mode.Automatic;
                return l_navigation;
            }
        }
    }
}
