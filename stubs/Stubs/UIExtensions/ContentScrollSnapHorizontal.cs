// Stand-in for Unity UI Extensions' ContentScrollSnapHorizontal (the package cannot run here): a
// paged horizontal scroller. No layout is drawn: it keeps the page it moves to (LerpTargetIndex) and logs it.
namespace UnityEngine.UI.Extensions
{
    public class ContentScrollSnapHorizontal : MonoBehaviour
    {
        public class MoveInfo
        {
            public enum IndexType
            {
                positionIndex,
            }

            public IndexType indexType;
            public int index;
            public bool jump;
            public float duration;
        }

        // the page being moved to
        public int LerpTargetIndex { get; private set; }

        public void GoTo(MoveInfo info)
        {
            // Records the page; the package also scrolls content there.
            LerpTargetIndex = info.index;
            Debug.Log("ContentScrollSnapHorizontal: would " + (info.jump ? "jump" : "scroll") + " to page " + (info.index + 1));
        }

        public void UpdateLayoutAndMoveTo(MoveInfo info)
        {
            GoTo(info);
        }
    }
}
