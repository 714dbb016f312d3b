/*
 * Full-screen mask panel. On very-low hardware quality it makes its background opaque, moves it to
 * local z 1000 and turns off the main camera while shown, then turns that camera back on when
 * closed.
 */
using UnityEngine;

public class UIMainMask : GameUIPanelBase
{
    protected UITexture mBack;
    protected Camera mMainCamera;

    public UIMainMask()
    {
    }

    private void Awake()
    {
        mBack = ObjectCommon.GetChildComponent<UITexture>(base.gameObject, "Anchor/Window/back");
    }

    public override void OnShow(object showParam = null)
    {
        if (HardWareQuality.IsVeryLowQuality() && mBack != null)
        {
            // alpha is 1.0f
            mBack.alpha = 1.0f;
            Vector3 lp = mBack.transform.localPosition;
            lp.z = 1000;
            mBack.transform.localPosition = lp;

            if (Camera.main != null)
            {
                // The camera is stored because once disabled it is no longer returned by
                // Camera.main, and OnClose needs it to re-enable it.
                mMainCamera = Camera.main;
                mMainCamera.enabled = false;
            }
        }
    }

    public override void OnClose()
    {
        // Re-enables only a camera that OnShow actually turned off.
        if (HardWareQuality.IsVeryLowQuality() && mMainCamera != null)
        {
            mMainCamera.enabled = true;
        }
    }

    public override void OnRemove()
    {
    }
}
