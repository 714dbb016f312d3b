using UnityEngine;

/// <summary>
/// Fades the widgets of its object and of the objects below it from one alpha to another.
/// </summary>
public class ExUITweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor)
    {
        float alpha = Mathf.Lerp(from, to, factor);
        foreach (UIWidget widget in GetComponentsInChildren<UIWidget>())
        {
            widget.alpha = alpha;
        }
    }
}
