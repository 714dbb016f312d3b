/*
 * Draws a chat bubble that follows an entity's head on screen. SetBubbleChat stores the entity,
 * text, depth and side offset. Flush puts the text in the rich label and resizes the background
 * sprite to fit it. UpdatePos is called with elapsed time; it projects the entity's head-bar
 * screen position through the UI camera and counts down the lifetime that callers read through
 * GetLiftTime. Clear destroys the bubble's GameObject.
 */
using System;
using Common;
using UnityEngine;
using FenteDex;

public enum BubbleType
{
    None = -1,
    MLBubble,           //主角左气泡
    PLBubble,           //队伍气泡
    MRBubble,           //主角右气泡
    PRBubble,           //队伍气泡

    AutoChatBubble,     //世界聊天气泡
    NormalChatBubble,   //普通聊天气泡
    InteractBubble,     //互动气泡

    BTypeEnd        
}
public class UIBubbleChat : MonoBehaviour 
{
    private const string mUIContentName = "rl1";
    private const string mUISprName = "s1";

    private int mUILayer;
    public Vector3 lOffset = new Vector3(-0.18f, -0.15f, 0);
    public Vector3 rOffset = new Vector3(0.18f, -0.15f, 0);
    public Vector3 offset = Vector3.zero;
    /// <summary>
    /// Stays 255 until SetBubbleChat is given a non-null entity.
    /// </summary>
    private int mSlot = 255;
    /// <summary>
    /// Seconds remaining. It only goes down inside UpdatePos while an entity is set, and it can
    /// drop below zero.
    /// </summary>
    private float liftTime = 4.0f;                  //气泡存活时间
    private string speakContent = string.Empty;

    private EntityCL currentEntity;

    //引用节点
    private UISlicedSprite mSprite;
    private ExUIRichLabel mContent;

    //静态变量
    private static Vector3 TmpPosition = Vector3.zero;
    private static Vector3 TmpVector = Vector3.zero;

    public void Awake()
    {
        mSprite = ObjectCommon.GetChildUISlicedSprite(gameObject, mUISprName);
        // Without the sprite, Awake returns before looking up the label, so InitLayer and Flush
        // are skipped as well.
        if (mSprite == null)
        {
            return;
        }

        mContent = ObjectCommon.GetChildRichLabel(gameObject, mUIContentName);
        if (mContent != null)
        {
            mContent.text = string.Empty;       
        }
        // At this point mUILayer is 0 and the text is empty. SetBubbleChat only stores new values,
        // so InitLayer and Flush must run again after it for them to show.
        InitLayer();
        
        Flush();
    }

    public void InitLayer()
    {
        mSprite.depth = mUILayer;
        // The label sits one depth above the sprite so the text draws over the background.
        mContent.depth = mUILayer + 1;
    }

    /// <summary>
    /// 刷新气泡对话框
    /// </summary>
    public void Flush()
    {
        Vector3 bSize = Vector3.zero;

        if (mSprite != null
            && mContent != null)
        {
            mContent.text = speakContent;
            ExUIRichLineList lineList = mContent.GetRichLineList();
            bSize = mSprite.localSize;
            // Height is the sum of all line heights plus border.y and border.w. Width is the shown
            // text width plus border.x and border.z. For example, text 100 wide with 8-unit side
            // borders gives a width of 116.
            bSize.y = lineList.GetHeight(0, lineList.GetLineCount() - 1) + mSprite.border.y + mSprite.border.w;
            bSize.x = mContent.GetShowWidth() + mSprite.border.x + mSprite.border.z;

            // Fractional sizes are cut down to whole units here.
            mSprite.SetDimensions((int)bSize.x, (int)bSize.y);
        }
    }
    
    public void UpdatePos(float time)
    {
        if (UICamera.mainCamera == null)
        {
            return;
        }
        if (currentEntity != null)
        {
            TmpPosition = currentEntity.GetHeadBarPosNow();
            // The head-bar position is in screen space. It is converted to world space before the
            // side offset is added, and z is zeroed to keep the bubble on the UI plane.
            TmpPosition = UICamera.mainCamera.ScreenToWorldPoint(TmpPosition) + offset;
            TmpPosition.z = 0;
            transform.position = TmpPosition;
            liftTime -= time;
            
        }
        
    }

    public void SetBubbleChat(EntityCL entity, string content, int layer, BubbleType type)
    {
        currentEntity = entity;
        speakContent = content;
        mUILayer = layer;
        // Types other than the four hero and party bubbles keep their current offset, which starts
        // at zero.
        switch(type)
        {
            case BubbleType.PLBubble:
            case BubbleType.MLBubble:
                this.offset = lOffset;
                break;
            case BubbleType.PRBubble:
            case BubbleType.MRBubble:
                this.offset = rOffset;
                break;
            default:
                break;
        }

        if (entity != null)
        {
            mSlot = entity.GetSlot();
        }
    }

    public int GetEntitySlot()
    {
        return mSlot;
    }

    public bool SetActive(bool active)
    {
        gameObject.SetActive(active);
        // Always returns true.
        return true;
    }    

    public float GetLiftTime()
    {
        return liftTime;
    }

    public bool Clear()
    {
        UnityEngine.Object.Destroy(gameObject);
        return true;
    }
}
