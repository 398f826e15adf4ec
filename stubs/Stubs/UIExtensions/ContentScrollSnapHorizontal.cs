// Stand-in for Unity UI Extensions' ContentScrollSnapHorizontal (the package cannot run here): a
// paged horizontal scroller over the children of its content. No layout is drawn: it keeps the
// page it moves to (LerpTargetIndex) and the page it is on (ClosestItemIndex), moving over the
// move's duration.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    public class ContentScrollSnapHorizontal : MonoBehaviour
    {
        [Serializable]
        public class MoveInfo
        {
            public enum IndexType
            {
                childIndex,
                positionIndex,
            }

            public IndexType indexType;
            public int index;
            public bool jump;
            public float duration;

            public MoveInfo()
            {
            }

            public MoveInfo(IndexType indexType, int index, bool jump, float duration)
            {
                this.indexType = indexType;
                this.index = index;
                this.jump = jump;
                this.duration = duration;
            }
        }

        public RectTransform content;       // the pages' parent (default: the first child of this object)

        private int m_iLerpTargetIndex;
        private int m_iClosestItemIndex;
        private float m_fMoveTimeLeft;

        // the page being moved to
        public int LerpTargetIndex
        {
            get { return m_iLerpTargetIndex; }
        }

        // the page shown (the target once a move has ended)
        public int ClosestItemIndex
        {
            get { return m_iClosestItemIndex; }
        }

        public void GoTo(MoveInfo info)
        {
            int iPage = _toPageIndex(info);
            m_iLerpTargetIndex = iPage;
            if (info.jump || info.duration <= 0)
            {
                m_iClosestItemIndex = iPage;
                m_fMoveTimeLeft = 0;
            }
            else
            {
                m_fMoveTimeLeft = info.duration;
            }
        }

        public void UpdateLayoutAndMoveTo(MoveInfo info)
        {
            GoTo(info);
        }

        private void Update()
        {
            if (m_fMoveTimeLeft <= 0)
            {
                return;
            }
            m_fMoveTimeLeft -= Time.deltaTime;
            if (m_fMoveTimeLeft <= 0)
            {
                m_iClosestItemIndex = m_iLerpTargetIndex;
            }
        }

        // pages are the active children of the content; a child index counts them all
        private int _toPageIndex(MoveInfo info)
        {
            List<Transform> kPages = _pages(out int iChildCount);
            if (kPages == null)
            {
                return Math.Max(0, info.index);
            }
            if (kPages.Count == 0)
            {
                return 0;
            }
            if (info.indexType == MoveInfo.IndexType.childIndex)
            {
                int iChild = Math.Max(0, Math.Min(iChildCount - 1, info.index));
                Transform kChild = _content().GetChild(iChild);
                int iPage = kPages.IndexOf(kChild);
                if (iPage >= 0)
                {
                    return iPage;
                }
                return Math.Min(kPages.Count - 1, m_iLerpTargetIndex);
            }
            return Math.Max(0, Math.Min(kPages.Count - 1, info.index));
        }

        private Transform _content()
        {
            if (!ReferenceEquals(content, null))
            {
                return content;
            }
            Transform kSelf = transform;
            if (ReferenceEquals(kSelf, null) || kSelf.childCount == 0)
            {
                return null;
            }
            return kSelf.GetChild(0);
        }

        private List<Transform> _pages(out int iChildCount)
        {
            iChildCount = 0;
            Transform kContent = _content();
            if (ReferenceEquals(kContent, null))
            {
                return null;
            }
            iChildCount = kContent.childCount;
            List<Transform> kPages = new List<Transform>();
            for (int i = 0; i < iChildCount; i++)
            {
                Transform kChild = kContent.GetChild(i);
                if (kChild.gameObject.activeSelf && !kChild.m_bDestroyPending)
                {
                    kPages.Add(kChild);
                }
            }
            return kPages;
        }
    }
}
