// Stand-in for the UI Extensions plug-in (UnityEngine.UI.Extensions): HorizontalScrollSnap lays the
// children of its container out one screen apart and slides to the current page; PaginationManager
// is the toggle group of one toggle per page.
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Pages change here only through ChangePage, with no drag or swipe handling, unlike the
    /// plug-in, which snaps to a page after a drag.
    /// </summary>
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public RectTransform _screensContainer;
        public UnityEvent<int> OnSelectionPageChangedEvent { get; } = new UnityEvent<int>();

        public int CurrentPage { get; private set; }

        void Start()
        {
            for (int i = 0; i < _screensContainer.childCount; i++)
            {
                _screensContainer.GetChild(i).localPosition = new Vector3(i * Screen.width, 0, 0);
            }
        }

        public void ChangePage(int page)
        {
            if (page < 0 || page >= _screensContainer.childCount || page == CurrentPage) return;
            CurrentPage = page;
            OnSelectionPageChangedEvent.Invoke(page);
        }

        void Update()
        {
            Vector3 p = _screensContainer.localPosition;
            Vector3 target = new Vector3(-CurrentPage * Screen.width, p.y, p.z);
            _screensContainer.localPosition = Vector3.Lerp(p, target, 7.5f * Time.unscaledDeltaTime);
        }
    }

    public class PaginationManager : ToggleGroup
    {
        public HorizontalScrollSnap scrollSnap;

        protected override void Start()
        {
            Toggle[] pages = GetComponentsInChildren<Toggle>();
            for (int i = 0; i < pages.Length; i++)
            {
                int page = i;
                pages[i].group = this;
                pages[i].onValueChanged.AddListener(on => { if (on) scrollSnap.ChangePage(page); });
            }
            scrollSnap.OnSelectionPageChangedEvent.AddListener(page => pages[page].isOn = true);
            pages[scrollSnap.CurrentPage].isOn = true;
            base.Start();
        }
    }
}
