/*
 * Draws the highlight for a guide step: a particle effect placed on GuideManager's action object
 * and a clipped panel whose window follows that object's bounds. OnShow places both once. Update
 * repeats the work only when the guider screen position or the bounds change, then applies the
 * clip every frame. The clip rectangle lives in the public static dong together with the half-size
 * offsets, and only forced steps update it. If the effect is missing or the action object is gone
 * or inactive, Update skips the step.
 */
using UnityEngine;
using FenteDex;

class FocusPanel : GameUIPanelBase
{
    private ParticleSystem mEffect;
    private UIPanel mPanel;

    private Vector3 mTempVector3;

    //位置变动时重新计算坐标
    private Vector3 mLastPos;
	//范围发生变动，重新计算内容
	private Bounds mLastBounds;

    //裁剪区域
    public static Vector4 dong = default(Vector4);
    /// <summary>
    /// Half the width and height of the action object's bounds, recomputed whenever the bounds are.
    /// </summary>
    public static float mXOffset = 0.0F;
    public static float mYOffset = 0.0F;

	void Awake () 
    {
        mEffect = ObjectCommon.GetChildComponent<ParticleSystem>(gameObject, "Anchor/Window/box/u_point");
        ExUIButton btnSkip = ObjectCommon.GetChildExUIButton(gameObject, "Anchor1/Window/b_skip");
        //新手引导界面点击跳过，在单手机下导致一个报错。
        if (btnSkip != null)
        {
            btnSkip.OnButtonClick = OnSkipClicked;
            MaskPressManager.mSkipObjs.Add(btnSkip.gameObject);
        }

        GameObject panelObj = ObjectCommon.GetChild(gameObject, "Anchor2/Window/Panel");
        if (panelObj != null)
        {
            mPanel = panelObj.GetComponent<UIPanel>();
        }
        if (mPanel != null)
        {
            // Alpha clipping is turned on here so that the clipRange written by UpdateClipRange
            // has an effect on the panel.
            mPanel.clipping = UIDrawCall.Clipping.AlphaClip;
        }
	}

    public override void OnClose()
    {
        
    }

    public override void OnRemove()
    {
        
    }

    public override void OnShow(object showParam = null)
    {
        if (mEffect == null)
        {
            return;
        }

        GuideManager mgr = Singleton<GuideManager>.GetInstance() as GuideManager;
        if (mgr == null)
        {
            return;
        }

        GameObject actionObj = mgr.mActionObj;
        if (actionObj == null)
        {
            Debug.LogWarning("if (actionObj == null) ========================= ");
            return;
        }

        if (mPanel != null)
        {
            mPanel.depth = 65;
        }

        // The guider position is shifted down by the screen height and scaled by UIRoot.mScale
        // before it becomes the effect's local position; for example, height 720 and y 500 give y
        // -220 before scaling.
        Vector3 pos = mgr.GetGuiderScreenPos();

        mLastPos = pos;
        mTempVector3 = pos;

        mEffect.Clear();
        mEffect.Play(true);

        Vector3 copyVector = pos;
        copyVector.y -= UnityEngine.Screen.height;

        copyVector *= UIRoot.mScale;
        copyVector.z = 0.0F;
        mEffect.gameObject.transform.localPosition = copyVector;

        // Box collider bounds are tried first, and a zero size falls back to widget bounds.
        Bounds bounds = ExNGUIMath.NewCalculateRelativeBoxColliderBounds(actionObj.transform);
        if (bounds.size == Vector3.zero)
        {
            bounds = NGUIMath.CalculateRelativeWidgetBounds(actionObj.transform);
        }
        mLastBounds = bounds;
        Vector3 vSize = bounds.size;
        mXOffset = vSize.x / 2.0F;
        mYOffset = vSize.y / 2.0F;

        // dong holds a corner plus full width and height: a center of (400, 300) with size 100 by
        // 60 gives (350, 270, 100, 60).
        if (mgr.mIsForce)
        {
            dong.Set(mTempVector3.x - mXOffset, mTempVector3.y - mYOffset, mXOffset * 2.0F, mYOffset * 2.0F);
        }
    }
    #region 在FocusPanel上加逻辑，在指引的区域选择时，播放选择特效，并且外部区域有遮罩。
    void Update()
    {
        GuideManager mgr = Singleton<GuideManager>.GetInstance() as GuideManager;
        if (mgr == null)
        {
            return;
        }

        GameObject actionObj = mgr.mActionObj;
        // While the effect is missing or the action object is gone or inactive, every frame calls
        // Skip and returns.
        if (actionObj == null || mEffect == null || !actionObj.activeInHierarchy)
        {
            Singleton<GuideManager>.GetInstance().Skip();
            return;
        }


        //去掉父节点的缩放
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(actionObj.transform);
        Vector3 pos = mgr.GetGuiderScreenPos();

        if (mLastPos != pos || mLastBounds != bounds)
        {
            mLastPos = pos;
            mTempVector3 = pos;

            pos.y -= UnityEngine.Screen.height;
            pos.z = -100.0F;//原是0 为了不遮挡在UI的前面，第一次下面的又把值设置成了-900 
            pos *= UIRoot.mScale;
            pos.z = -900.0F;
            mEffect.transform.localPosition = pos;

            Bounds bounds1 = ExNGUIMath.NewCalculateRelativeBoxColliderBounds(actionObj.transform);
            if (bounds1.size != Vector3.zero)
            {
                bounds = bounds1;
            }
            mLastBounds = bounds;
            Vector3 vSize = bounds.size;
            mXOffset = vSize.x / 2.0F;
            mYOffset = vSize.y / 2.0F;

            if (mgr.mIsForce)
            {
                dong.Set(mTempVector3.x - mXOffset, mTempVector3.y - mYOffset, mXOffset * 2.0F, mYOffset * 2.0F);
            }
        }

        UpdateClipRange();
    }

    /// <summary>
    /// Turns dong's corner and size into a center measured from the screen center and scaled by
    /// UIRoot.mScale, while width and height stay unscaled. Example: an 800 by 600 screen, dong
    /// (350, 270, 100, 60) and scale 1 give center (0, 0) with size 100 by 60. Screen.width / 2 is
    /// integer division, so odd sizes round down.
    /// </summary>
    private void UpdateClipRange()
    {
        float curClipX = (dong.x - UnityEngine.Screen.width / 2 + dong.z / 2.0F) * UIRoot.mScale;
        float curClipY = (dong.y - UnityEngine.Screen.height / 2 + dong.w / 2.0F) * UIRoot.mScale;
        float curClipWidth = dong.z;
        float curClipHeight = dong.w;
        Vector4 curClipRange = new Vector4(curClipX, curClipY, curClipWidth, curClipHeight);
        if (mPanel != null)
        {
            mPanel.clipRange = curClipRange;
        }
    } 
    #endregion
    private void OnSkipClicked()
    {
        Singleton<GuideManager>.GetInstance().Skip();
    }

}
