/*
 * Base for a list on a plain MonoBehaviour. CreateItems destroys the earlier clones and
 * instantiates quantity clones of the prefab. It hands each clone and its index to the SetItem
 * hook, and when m_AutoResizeContent is set it resizes the scroll content one frame later. Clones
 * go under m_ItemContainer or, when that is unset, beside the prefab. In that case OnEnable hides
 * the prefab so it does not show as an extra row.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class BaseListBehaviour : MonoBehaviour 
{
    [SerializeField]
    protected GameObject m_ItemPrefab = null;
    [SerializeField]
    protected Transform m_ItemContainer = null;
    [SerializeField]
    protected bool m_AutoResizeContent = true;

    protected List<GameObject> m_ItemList = new List<GameObject>();

    protected virtual void OnEnable()
    {
        if (m_ItemContainer == null)
        {
            m_ItemPrefab.SetActive(false);
        }
    }

    /// <summary>
    /// A quantity of zero or less only clears the list.
    /// </summary>
    protected virtual void CreateItems(int quantity)
    {
        DestroyItems();

        for (int i = 0; i < quantity; i++)
        {
            GameObject go = CreateItem();
            SetItem(go, i);
        }

        if (m_AutoResizeContent)
        {
            StartCoroutine(CoResizeContent());
        }
    }

    protected virtual IEnumerator CoResizeContent()
    {
        // The resize runs on the next frame, after the new items are in the hierarchy.
        yield return 0;
        UiUtils.ResizeContentOfScrollView(m_ItemContainer, 1);
    }

    protected virtual GameObject CreateItem()
    {
        GameObject go = Instantiate(m_ItemPrefab);
        if (m_ItemContainer == null)
        {
            go.transform.SetParent(m_ItemPrefab.transform.parent);
        }
        else
        {
            go.transform.SetParent(m_ItemContainer);
        }
        // The local transform is reset after parenting, so every clone starts at the container's
        // origin with unit scale.
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);

        // Every clone is tracked here, which is how DestroyItems removes them.
        m_ItemList.Add(go);

        return go;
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
    }
}
