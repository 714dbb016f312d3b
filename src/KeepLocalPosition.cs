/*
 * In TYPE_BOTTOM mode, keeps a child's offset from local y -0.5 and its height constant in world
 * terms when the parent's Y scale changes; TYPE_NULL does nothing. Start records the scaled values
 * once. Update rescales and repositions the child whenever the parent's Y scale differs from the
 * last value seen.
 */
using UnityEngine;

/// <summary>
/// <para>说明：保持当前物体的绝对位置不变（子物体发生位移才有效果）</para>
/// <para>使用方法：</para>
///         给子物体添加脚本，选择变换类型，控制子物体与父物体的相对位置保持不变；
/// </summary>
public class KeepLocalPosition : MonoBehaviour
{
    public LOCATION_TYPE mType;

    private float mScaleY;
    /// <summary>
    /// mAbsY is the child's distance above the -0.5 base line times the parent's Y scale. mSizeY is
    /// the child's Y scale times the parent's.
    /// </summary>
    private float mAbsY;
    private float mSizeY;

    private float mOldParentSizeY;

    void Start()
    {
        if(gameObject == null)
        {
            return;
        }

        GameObject parent = gameObject.transform.parent.gameObject;

        if(parent == null)
        {
            return;
        }

        switch(mType)
        {
            case LOCATION_TYPE.TYPE_BOTTOM:
            {
                mScaleY = -0.5f;

                mAbsY = (gameObject.transform.localPosition.y - mScaleY) * parent.transform.localScale.y;
                mSizeY = transform.localScale.y * parent.transform.localScale.y;
                mOldParentSizeY = parent.transform.localScale.y;
            }
            break;
        }
    }

    void Update()
    {
        if (gameObject == null)
        {
            return;
        }

        GameObject parent = gameObject.transform.parent.gameObject;

        if (parent == null)
        {
            return;
        }

        switch (mType)
        {
            case LOCATION_TYPE.TYPE_BOTTOM:
                {
                    if(mOldParentSizeY != parent.transform.localScale.y)
                    {
                        // Divides the recorded values by the new parent scale. Example: a child at
                        // y 0.2 under parent scale 1 gives mAbsY 0.7. At parent scale 2, newY =
                        // 0.35 - 0.5 = -0.15 and the child's Y scale halves.
                        float newY = mAbsY / parent.transform.localScale.y + mScaleY;
                        gameObject.transform.localPosition = new Vector3(transform.localPosition.x, newY, transform.localPosition.z);

                        float newSize = mSizeY / parent.transform.localScale.y;
                        gameObject.transform.localScale = new Vector3(transform.localScale.x, newSize, transform.localScale.z);

                        mOldParentSizeY = parent.transform.localScale.y;
                    }
                }
                break;
        }
    }

    public enum LOCATION_TYPE
    {
        TYPE_NULL = 0,
        TYPE_BOTTOM = 1,
    }
}
