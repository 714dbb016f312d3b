/*
 * Holds a hidden template window and turns clones of it into flying icons. ReadyFly copies the
 * template and fills the clone's two sprites from a source icon. It then attaches a UIFlyingWin
 * with the offset, velocity and target, places the clone at the start point and activates it,
 * after which UIFlyingWin moves it each frame. Awake must run first because it finds the template,
 * and ReadyFly returns null once OnRemove has cleared it.
 */
using UnityEngine;
using Common;

/// <summary>
/// 飞行窗口
/// </summary>
[ExecuteInEditMode]
public class UIFlyingPanel : GameUIPanelBase
{
    //---------------------------------------------------------------------

    private GameObject mWindow;
    private Transform mTrans;
    
    //---------------------------------------------------------------------

    private void Awake()
    {
        // The template stays inactive so that only its clones are seen; each clone is activated in
        // ReadyFly.
        mWindow = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        mTrans = mWindow.transform;
        mWindow.SetActive(false);
    }

    public GameObject GetObjTemplate()
    {
        // Adds a new child under the template, so it starts inactive along with the template.
        GameObject obj = NGUITools.AddChild(mWindow);
        return obj;
    }

    private void Update()
    {
    }

    //---------------------------------------------------------------------
    // Interface
    public override void OnShow(object showParam = null)
    {
        
    }

    //---------------------------------------------------------------------
    public override void OnClose()
    {
        
    }

    //---------------------------------------------------------------------
    public override void OnRemove()
    {
        mWindow = null;
        mTrans = null;
    }
    
    //---------------------------------------------------------------------
    /// <summary>
    /// 准备飞行
    /// </summary>
    /// <param name="from">飞行起点</param>
    /// <param name="to">飞行终点</param>
    public UIFlyingWin ReadyFly(Vector3 from, Vector3 to, float flyingTime, UIIconBase iconBase)
    {
        if (null == mWindow)
        {
            return null;
        }

        // 克隆出飞行对象
        GameObject obj = Instantiate(mWindow) as GameObject;
        // The clone is parented next to the template, not under it, so the inactive template does
        // not hide it.
        obj.transform.parent = mTrans.parent;
        obj.transform.localScale = Vector3.one;

        // 图标初始化
        UIIconBase uiBase = obj.AddComponent<UIIconBase>();
        if (null != uiBase)
        {
            Vector3 vec = Vector3.zero;

            GameObject temObj = ObjectCommon.GetChild(obj, "ss1", false);
            if (null != temObj)
            {
                uiBase.spirteIcon = temObj.GetComponent(typeof(UISlicedSprite)) as UISlicedSprite;
                temObj.transform.localScale = PkgSetting.UIIconScale;
                vec = temObj.transform.localPosition;
                // z is flattened to 0 so the sprite sits in the clone's own plane.
                vec.z = 0;
                temObj.transform.localPosition = vec;
                // Depth 8 here against 6 for the quality sprite draws the item over its quality
                // frame.
                uiBase.spirteIcon.depth = 8;
            }

            temObj = ObjectCommon.GetChild(obj, "ss2", false);
            if (null != temObj)
            {
                uiBase.qualityIcon = temObj.GetComponent(typeof(UISlicedSprite)) as UISlicedSprite;
                temObj.transform.localScale = PkgSetting.UIIconScale;
                vec = temObj.transform.localPosition;
                vec.z = 0;
                temObj.transform.localPosition = vec;
                uiBase.qualityIcon.depth = 6;

                // 刷新物品图标
                uiBase.FlushItemIcon(iconBase.spirteIcon.atlas.name, iconBase.spirteIcon.spriteName, false);

                // 刷新物品品质图标
                uiBase.FlushQualityIcon(iconBase.qualityIcon.atlas.name, iconBase.qualityIcon.spriteName, false);
            }
        }

        // 添加飞行组件
        UIFlyingWin flyingWin = obj.AddComponent<UIFlyingWin>();
        if (null != flyingWin)
        {
            flyingWin.mWindow = obj;
            flyingWin.mTrans = obj.transform;
            // Example: from (0,0,5) to (100,-50,9) gives offset (100,-50,0); z is dropped because
            // UIFlyingWin only tests x and y for arrival.
            flyingWin.mOffset = to - from;
            flyingWin.mOffset.z = 0;
            // Equal start and end in x and y give no direction to travel, so null is returned.
            if (Vector3.zero == flyingWin.mOffset)
            {
                return null;
            }
            if (flyingTime > 0.0001f)
            {
                // Velocity is offset divided by seconds: an offset of (100,-50,0) over 0.5 s gives
                // (200,-100,0) per second; at or below 0.0001 s, mPosPerSec keeps its default.
                flyingWin.mPosPerSec = flyingWin.mOffset / flyingTime;
            }
            flyingWin.mToPos = to;

            Vector3 vec = flyingWin.mTrans.localPosition;
            // Local z is set to -200 before the world position is set; UIFlyingWin writes this z
            // back after each move.
            vec.z = -200;
            flyingWin.mTrans.localPosition = vec;
            flyingWin.mTrans.position = from;
            flyingWin.mWindow.SetActive(true);
            // Set last, so UIFlyingWin.Update starts moving only after all fields are filled.
            flyingWin.mCanFly = true;
        }

        return flyingWin;
    }
    //---------------------------------------------------------------------
}
