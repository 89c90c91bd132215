/*
 * Pages shown by a HorizontalScrollSnap are filled lazily. CreateItems builds every page object
 * but fills none, and m_SetList records which pages have been filled. LateUpdate watches the
 * snap's current page and calls OnPageChanged on a change. OnPageChanged fills that page at once
 * and its two neighbours over the next frames, each page at most once until DestroyItems.
 * ChangePage starts a jump made from code, and LateUpdate holds back page reports until the snap
 * has arrived at the target.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;
using System.Collections;
using SS.Scene;

public class BaseOptimizedPageController : Controller
{
    [SerializeField]
    protected GameObject m_ItemPrefab = null;
    [SerializeField]
    protected Transform m_ItemContainer = null;
    [SerializeField]
    protected HorizontalScrollSnap m_HorizontalScrollSnap = null;

    /// <summary>
    /// Set by CoChangePage two frames after a jump is requested; together with m_ChangePageIndex it
    /// gates LateUpdate.
    /// </summary>
    protected bool m_ChangedPage = false;

    [SerializeField]
    protected bool m_AutoResizeContent = true;

    protected List<GameObject> m_ItemList = new List<GameObject>();
    /// <summary>
    /// Parallel to m_ItemList; an entry turns true once SetItem has filled that page.
    /// </summary>
    protected List<bool> m_SetList = new List<bool>();

    /// <summary>
    /// The last page reported to OnPageChanged; -1 makes the first LateUpdate report whatever page
    /// is showing.
    /// </summary>
    protected int m_CurrentPage = -1;
    /// <summary>
    /// The target of a pending jump made from code, or -1 when none is pending.
    /// </summary>
    protected int m_ChangePageIndex = -1;

    public override string SceneName()
    {
        return string.Empty;
    }

    public override void OnActive(Data data)
    {
        if (m_ItemContainer == null)
        {
            ItemPrefab().SetActive(false);
        }
    }

    protected virtual GameObject ItemPrefab()
    {
        return m_ItemPrefab;
    }

    protected virtual void CreateItems(int quantity)
    {
        DestroyItems();

        for (int i = 0; i < quantity; i++)
        {
            // Unlike the other lists, no SetItem call is made here; filling waits for a page
            // change.
            GameObject go = CreateItem(i);
        }

        if (m_AutoResizeContent)
        {
            StartCoroutine(CoResizeContent());
        }
    }

    protected virtual IEnumerator CoResizeContent()
    {
        yield return 0;
        UiUtils.ResizeContentOfScrollView(m_ItemContainer, 1);
    }

    protected virtual GameObject CreateItem(int index)
    {
        GameObject go = InstantiateItem(index);
        if (m_ItemContainer == null)
        {
            go.transform.SetParent(ItemPrefab().transform.parent);
        }
        else
        {
            go.transform.SetParent(m_ItemContainer);
        }
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);

        m_ItemList.Add(go);
        m_SetList.Add(false);

        return go;
    }

    protected virtual GameObject InstantiateItem(int index)
    {
        return Instantiate(ItemPrefab());
    }

    protected virtual void SetItem(GameObject go, int index)
    {

    }

    protected virtual void DestroyItems()
    {
        for (int i = 0; i < m_ItemList.Count; i++)
        {
            Destroy(m_ItemList[i]);
        }
        m_ItemList.Clear();
        m_SetList.Clear();
        // The new pages are empty, so the next LateUpdate reports the current page again.
        m_CurrentPage = -1;
    }

    protected virtual void LateUpdate()
    {
        // While a jump is pending and the snap has not yet been told to move, nothing is reported,
        // so the page passed on the way is not filled.
        if (m_ChangePageIndex >= 0 && !m_ChangedPage)
        {
            return;
        }
           
        if (m_ChangePageIndex >= 0)
        {
            // A change to the page already shown clears too, reporting nothing.
            if (m_HorizontalScrollSnap.CurrentPage == m_ChangePageIndex)
            {
                m_ChangePageIndex = -1;
                m_ChangedPage = false;

                // Reports only when the page differs from the last one reported.
                if (m_HorizontalScrollSnap.CurrentPage != m_CurrentPage)
                {
                    m_CurrentPage = m_HorizontalScrollSnap.CurrentPage;
                    OnPageChanged(m_CurrentPage);
                }
            }
        }
        else if (m_HorizontalScrollSnap.CurrentPage != m_CurrentPage)
        {
            // This branch handles swipes by the user: any page that differs from the last report
            // is passed on.
            m_CurrentPage = m_HorizontalScrollSnap.CurrentPage;
            OnPageChanged(m_CurrentPage);
        }
    }

    protected virtual void OnPageChanged(int index)
    {
        StartCoroutine(CoPageChanged(index));
    }

    /// <summary>
    /// For example, index 3 fills page 3 now, page 2 at the end of the frame and page 4 at the end
    /// of the next; an index of -1 or past the last page is skipped.
    /// </summary>
    IEnumerator CoPageChanged(int index)
    {
        SetItem(index);

        // Hidden once the visible page is filled, before the neighbours.
        SS.Scene.SceneManager.LoadingAnimation(false);

        yield return new WaitForEndOfFrame();
        SetItem(index - 1);

        yield return new WaitForEndOfFrame();
        SetItem(index + 1);
    }

    protected void ChangePage(int index)
    {
        // Set before the coroutine starts, so LateUpdate stops reporting from this frame on.
        m_ChangePageIndex = index;
        StartCoroutine(CoChangePage(index));
    }

    private void SetItem(int index)
    {
        // The range check covers the neighbours of the first and last pages, and the flag stops a
        // page from being filled twice.
        if (index >= 0 && index < m_SetList.Count)
        {
            if (!m_SetList[index])
            {
                SetItem(m_ItemList[index], index);
                m_SetList[index] = true;
            }
        }
    }

    IEnumerator CoChangePage(int index)
    {
        // The snap is told to move one frame later, and m_ChangedPage is set a frame after that;
        // from then on LateUpdate waits for CurrentPage to equal the target.
        yield return 0;
        m_HorizontalScrollSnap.ChangePage(index);

        yield return 0;
        m_ChangedPage = true;
    }
}
