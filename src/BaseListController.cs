/*
 * A scene Controller version of the list base, working like the MonoBehaviour one. CreateItems
 * clears the list, creates quantity items, passes each to SetItem with its index, and can resize
 * the scroll content a frame later. Subclasses can change the prefab through ItemPrefab() and the
 * way an item is built through InstantiateItem(index). When no container is set, items are placed
 * beside the prefab and OnActive hides that prefab.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using SS.Scene;

public class BaseListController : Controller
{
    [SerializeField]
    protected GameObject m_ItemPrefab = null;
    [SerializeField]
    protected Transform m_ItemContainer = null;
    [SerializeField]
    protected bool m_AutoResizeContent = true;

    protected List<GameObject> m_ItemList = new List<GameObject>();

    /// <summary>
    /// Returns an empty name; subclasses supply the real scene name.
    /// </summary>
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

    /// <summary>
    /// This one prefab is used for hiding, instantiating and, without a container, choosing the
    /// parent, so an override changes all three.
    /// </summary>
    protected virtual GameObject ItemPrefab()
    {
        return m_ItemPrefab;
    }

    protected virtual void CreateItems(int quantity)
    {
        DestroyItems();

        // For example, quantity 3 creates items 0, 1 and 2 in order, each filled through SetItem
        // right after it is created.
        for (int i = 0; i < quantity; i++)
        {
            GameObject go = CreateItem(i);
            SetItem(go, i);
        }

        if (m_AutoResizeContent)
        {
            StartCoroutine(CoResizeContent());
        }
    }

    protected virtual IEnumerator CoResizeContent()
    {
        yield return 0;
        // The resize waits a frame, so it sees the items just created.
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
        // Clears any rotation, scale or offset left from parenting.
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);

        m_ItemList.Add(go);

        return go;
    }

    /// <summary>
    /// The index lets a subclass build a different object for each position.
    /// </summary>
    protected virtual GameObject InstantiateItem(int index)
    {
        return Instantiate(ItemPrefab());
    }

    protected virtual void SetItem(GameObject go, int index)
    {

    }

    /// <summary>
    /// Destroys every tracked item and empties the list, so CreateItems can be called again.
    /// </summary>
    protected virtual void DestroyItems()
    {
        for (int i = 0; i < m_ItemList.Count; i++)
        {
            Destroy(m_ItemList[i]);
        }
        m_ItemList.Clear();
    }
}
