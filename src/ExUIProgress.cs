/*
 * Draws a fill bar scaled to a fraction of this object's box collider width, with an optional
 * label. SetBackSize clamps the value to 0..1, sets the sprite's x scale to that share of the
 * width, and moves it left by half the width it lost. The label shows strLable only while hovered,
 * unless mLabelAlwaysShow is set, in which case SetLabelText writes it straight away.
 */
using UnityEngine;

/// <summary>
/// 说明：头像下面的经验条
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("NGUIEx/Interaction/Progress")]
public class ExUIProgress : MonoBehaviour 
{
    public UISlicedSprite mSprite = null; // 系数片
    public UILabel mLabel = null; // 经验描述文字
    public bool mLabelAlwaysShow = false; // 常数描述文字的显示
    public float rawValue = 1.0f;
    public string strLable = string.Empty;
    private float oldRawValue = 1.0f; // 上一次百分比值
    private string strOldLable = string.Empty;
    void OnHover(bool isOver)
    {
        if (null == mLabel || mLabelAlwaysShow)
            return;
        if (isOver)
            mLabel.text = strLable;
        else
            mLabel.text = string.Empty;
    }

    public void SetBackSize(float raw)
    {
        if (null == mSprite)
            return;
        oldRawValue = rawValue = raw;
        if (rawValue > 1.0f)
            rawValue = 1.0f;
        else if (rawValue < 0.0f)
            rawValue = 0.0f;
        BoxCollider box = base.gameObject.collider as BoxCollider;
        float size = box.size.x ;
        float newSize = size * rawValue;
        // Example: a width of 200 at 0.5 gives a size of 100 and an x position of -50.
        float bitmap = (newSize - size) / 2;
        // 底图
        Vector3 pos = new Vector3(bitmap,mSprite.transform.localPosition.y,mSprite.transform.localPosition.z);
        Vector3 scale = new Vector3(newSize,mSprite.transform.localScale.y,mSprite.transform.localScale.y);
        mSprite.transform.localPosition = pos;
        mSprite.transform.localScale = scale;
    }
    public void SetLabelText(string labelText)
    {
        if (null == mLabel)
            return;
        strOldLable = strLable = labelText;
        if (mLabelAlwaysShow)
            mLabel.text = strLable;
    } 
}
