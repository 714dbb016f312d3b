/*
 * Finds objects and their components under a parent by transform path, adds components when they
 * are absent, and walks hierarchies to set activity and layer. The typed getters all go through
 * GetChildComponent and GetChild. A missing path therefore logs one warning and yields null
 * instead of throwing.
 */
using UnityEngine;

/// <summary>
/// Lookups of a window's objects and widgets by their path below a parent.
/// </summary>
public static class ObjectCommon
{
    /// <summary>The object at the path below parent, or null (with a warning unless told not to).</summary>
    public static GameObject GetChild(GameObject parent, string path, bool logMissing = true)
    {
        // A null parent returns null without a warning.
        if (parent == null)
            return null;
        // Find takes a slash-separated path relative to the parent, such as "lv1/sv/ExUIGrid".
        Transform t = parent.transform.Find(path);
        if (t == null)
        {
            // The typed getters always pass true here, so their misses are always logged.
            if (logMissing)
                Debug.LogWarning("ObjectCommon: no " + path + " below " + parent.name);
            return null;
        }
        return t.gameObject;
    }

    /// <summary>A child of parent itself with that name.</summary>
    public static GameObject GetDirectChild(GameObject parent, string name)
    {
        if (parent == null)
            return null;
        // Only the immediate children are checked, in order, so the first of several with that
        // name wins.
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            Transform t = parent.transform.GetChild(i);
            if (t.name == name)
                return t.gameObject;
        }
        return null;
    }

    /// <summary>The nearest ancestor of go with that name.</summary>
    public static GameObject GetParentGameObject(GameObject go, string name)
    {
        // The search starts at the parent, so go itself is never matched even when it has the
        // name.
        Transform t = go == null ? null : go.transform.parent;
        while (t != null && t.name != name)
            t = t.parent;
        return t == null ? null : t.gameObject;
    }

    public static T GetChildComponent<T>(GameObject parent, string path) where T : Component
    {
        GameObject go = GetChild(parent, path);
        // Returns null when the object is missing or has no T.
        return go == null ? null : go.GetComponent<T>();
    }

    /// <summary>The child's T, added to it when it has none.</summary>
    public static T AddChildComponent<T>(GameObject parent, string path) where T : Component
    {
        GameObject go = GetChild(parent, path);
        if (go == null)
            return null;
        T c = go.GetComponent<T>();
        // An existing component is reused, so calling twice adds only one.
        return c != null ? c : go.AddComponent<T>();
    }

    public static SimpleIcon AddChildSimpleIcon(GameObject parent, string path) { return AddChildComponent<SimpleIcon>(parent, path); }
    public static ExUIButton GetChildExUIButton(GameObject parent, string path) { return GetChildComponent<ExUIButton>(parent, path); }
    public static ExUIRichLabel GetChildRichLabel(GameObject parent, string path) { return GetChildComponent<ExUIRichLabel>(parent, path); }
    public static UILabel GetChildUILabel(GameObject parent, string path) { return GetChildComponent<UILabel>(parent, path); }
    public static ExUITab GetChildExUITab(GameObject parent, string path) { return GetChildComponent<ExUITab>(parent, path); }
    public static UISlicedSprite GetChildUISlicedSprite(GameObject parent, string path) { return GetChildComponent<UISlicedSprite>(parent, path); }
    public static UISprite GetChildUISprite(GameObject parent, string path) { return GetChildComponent<UISprite>(parent, path); }
    public static ExUIListViewTest GetChildExUIListViewTest(GameObject parent, string path) { return GetChildComponent<ExUIListViewTest>(parent, path); }
    public static ExUICheckbox GetChildCheckBox(GameObject parent, string path) { return GetChildComponent<ExUICheckbox>(parent, path); }

    public static void SetObjActive(GameObject go, bool active)
    {
        if (go != null)
            go.SetActive(active);
    }

    public static void SetObjAllChildLayer(GameObject go, int layer)
    {
        if (go == null)
            return;
        // Sets go first and then recurses into every child, inactive ones included, so the whole
        // subtree ends up on the layer.
        go.layer = layer;
        for (int i = 0; i < go.transform.childCount; i++)
            SetObjAllChildLayer(go.transform.GetChild(i).gameObject, layer);
    }
}
