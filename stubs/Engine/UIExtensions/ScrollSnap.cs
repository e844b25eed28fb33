// Stand-in for the Unity UI Extensions scroll snaps (namespace UnityEngine.UI.Extensions): a
// scroll view whose pages are the children of its content, the first child of the snap's object
// (the ScrollRect's content). Nothing is drawn or animated; a drag ends one page on in its direction.
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public abstract class ScrollSnapBase : MonoBehaviour, IEndDragHandler
    {
        protected int currentPage;
        private Transform content;

        // The first child (created blank on a placeholder); the object itself when it has no child.
        protected Transform Content
        {
            get
            {
                if (content == null)
                    content = transform.childCount > 0 || gameObject.isPlaceholder ? transform.GetChild(0) : transform;
                return content;
            }
        }

        // Adds a page at the end.
        public void AddChild(GameObject page)
        {
            page.transform.SetParent(Content, false);
        }

        // A drag up (vertical snap) or to the left (the others) shows the next page, the other way the
        // previous one, staying within the pages.
        public void OnEndDrag(PointerEventData eventData)
        {
            Vector2 moved = eventData.position - eventData.pressPosition;
            int step = System.Math.Sign(this is VerticalScrollSnap ? moved.y : -moved.x);
            currentPage = Mathf.Max(0, Mathf.Min(currentPage + step, Content.childCount - 1));
        }

        // The index of the page shown.
        public int CurrentScreen()
        {
            return currentPage;
        }
    }

    public class HorizontalScrollSnap : ScrollSnapBase
    {
        // Removes every page but the first, which the shop reuses as the template of the others.
        public void ClearChild()
        {
            Transform content = Content;
            for (int i = content.childCount - 1; i >= 1; i--)
            {
                Transform page = content.GetChild(i);
                page.SetParent(null, false);
                Destroy(page.gameObject);
            }
            currentPage = 0;
        }
    }

    public class VerticalScrollSnap : ScrollSnapBase
    {
    }

    public class HorizontalScrollSnap_new : ScrollSnapBase
    {
        // Whether the pages advance on their own; no time-driven scrolling is simulated.
        public bool autoScroll = true;
    }
}
