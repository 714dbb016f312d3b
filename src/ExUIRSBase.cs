/*
 * Base behaviour for one laid-out piece of a rich label, either text or image, bound to a parsed
 * node through richNode. Assigning a new node does three things in order: it caches the node's
 * event, style and font info, adds a hit box when the label allows colliders, and lets the
 * subclass fill itself through OnRichNodeChange. Press input is forwarded to every piece grouped
 * under the same event, and a release reports the event through the global click handler. Clear
 * resets a piece for reuse, while Free only drops references.
 */
using System.Security;
using System.Collections.Generic;
using UnityEngine;

public abstract class ExUIRSBase:MonoBehaviour
{
	public enum RSType { RSType_Text, RSType_Image }

	//图文系统的控制脚本
	public ExUIRichLabel mRichLabel;
	
	//节点信息
	protected ExUIRichTextNode mRichNode;
	
	//存储第一次点击的超链接组数据
	protected ExUIRichEvent mEvent;
	
	//节点样式信息
	protected ExUIRichStyle mStyle;

	//字体颜色
	protected ExUIRichFont mFontColorInfo;

	public abstract RSType GetRSType();

	/// <summary>
	/// One scratch vector shared by every instance; Clear sets it before each transform write, so
	/// its value between calls means nothing.
	/// </summary>
	protected static Vector3 tmpVec3 = Vector3.zero;
	
	public ExUIRichTextNode richNode
	{
		get { return mRichNode; }
		// The event, style and font fields are cached before SetBoxCollider because it reads them
		// to decide whether a hit box is needed; assigning the same node again skips all of this.
		set {
			//同一节点直接返回
			if(mRichNode != value)
			{
				mRichNode = value;
				
				//保存额外信息
				mEvent =  mRichNode.mEventInfo;
				mStyle = mRichNode.mStyleInfo;
				mFontColorInfo = mRichNode.mFontInfo;
				
				//设置节点热区
				SetBoxCollider();
				
				//得到代表该图文的组件，调用子类数据填充函数
				OnRichNodeChange();
			}
		}
	}
	
	//释放信息
	void OnDestroy() {
		OnExUIRSDestroy();
	}
	
	protected virtual void OnExUIRSDestroy()
	{
		Free();
	}
	
	//受休眠机制影响，不能在析构函数里释放
	public void Free()
	{
		mRichLabel = null;
		mRichNode = null;
		mEvent = null;
		mStyle = null;
		mFontColorInfo = null;
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public virtual void Clear()
	{
		mRichNode = null;
		mEvent = null;
		mStyle = null;
		mFontColorInfo = null;
		// Position and scale both go to zero, so a cleared piece takes no visible space until it
		// is laid out again, and any hit box from the previous node is removed at once.
		tmpVec3.Set(0,0,0);
		transform.localPosition = tmpVec3;
		tmpVec3.Set(0,0,0);
		transform.localScale = tmpVec3;
		BoxCollider mBox =  gameObject.GetComponent<BoxCollider>();
		if (mBox != null)
		{
			DestroyImmediate(mBox);
		}
	}
	
	//作为该矩形热区的响应事件
	void OnPress(bool isPressed)
	{
		if (isPressed == true)
		{
			OnMouseDown();
		}
		else
		{
			OnMouseUp();
			
			//节点的点击响应事件
			if (mEvent != null)
			{
				if (ExUIRichCommon.RichEventClickHandler != null) {
					ExUIRichCommon.RichEventClickHandler(mEvent.mEventID, mEvent.mAcParam);
				}
			}
		}
		
		//整行相应
		if (mRichLabel != null && mRichNode != null)
		{
			// Fetches every piece the label groups under this node's event, so all parts of the
			// same link change press state together.
			List<ExUIRSBase> allRsInLine = mRichLabel.GetRSListAtEvent(mRichNode.mEventInfo);
			for(int j = 0;j < allRsInLine.Count;j++)
			{
				ExUIRSBase rs = allRsInLine[j];
				if (rs == null)
				{
					continue;
				}
				
				if (isPressed == true)
				{
					rs.OnMouseDown();
				}
				else
				{
					rs.OnMouseUp();
				}
			}
		}
	}
	
	public virtual void SetAlpha(float alpha)
	{
	}
	
	public virtual void OnMouseDown()
	{
	}
	
	public virtual void OnMouseUp()
	{
	}
	
	protected virtual void OnRichNodeChange(){
	}

	public virtual void SetHover(bool isHover)
	{
	}

	protected virtual void UpdateDepth(){
	}

	//设置响应区域
	protected void SetBoxCollider()
	{
		if (mRichLabel == null || !mRichLabel.hasCollider || mRichNode == null)
		{
			return;
		}
		
		// && binds tighter than ||, so a hit box is added when the style is multi-state or when
		// the node has an event.
		if (mStyle != null && mStyle.IsMulitiState() || mEvent != null)
		{
			UpdateDepth();
			
			BoxCollider hitbox = NGUITools.AddWidgetCollider(gameObject);
			Vector3 center = new Vector3(0f,0f,0f);
			Vector3 sizeset = new Vector3(0f,0f,1f);
			// The collider lives in this object's scaled space, so node sizes are divided by the
			// local scale. Example: width 100 at scale 2 gives center.x 25 and size.x 50, which
			// the scale maps back to a box 100 wide starting at the piece's origin; y is negated
			// because the node extends downward.
			center.x = mRichNode.mNodeWidth / (2 * transform.localScale.x);
			center.y = -mRichNode.mNodeHeight / (2 * transform.localScale.y);
			sizeset.x = mRichNode.mNodeWidth / transform.localScale.x;
			sizeset.y = mRichNode.mNodeHeight / transform.localScale.y;
			hitbox.center = center;
			hitbox.size = sizeset;
		}
	}
}
