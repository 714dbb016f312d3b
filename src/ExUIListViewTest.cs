/*
 * Lays out pooled list items in a grid under this object, RowCount items to a row, with rows Size
 * apart going down and columns RowSize apart going right. Awake picks the template, finds the
 * enclosing drag contents, panel and draggable panel, and saves the panel's position and clipping
 * so Reset can restore them on disable or Clear. AddElmToList reuses a pooled item or clones the
 * template, forwarding its colliders' press and drag to the drag contents. Removal and Clear hide
 * items into the pool rather than destroying them. The position of an item in mChildren is its
 * display slot: SetPos(i) places slot i.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 说明：竖着向下滚列表【每行的size是100】
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("NGUIEx/UI/ExUIListViewTest")]
public class ExUIListViewTest : MonoBehaviour
{
    #region 模板
    /// <summary>
    /// Each new item is cloned from this object; when it is unassigned, Awake takes the first child
    /// instead.
    /// </summary>
    public GameObject mTemplateObj = null;
    #endregion
    /// <summary>
    /// Reused by SetPos for every placement, so no new vector is built per item.
    /// </summary>
    private Vector3 mTempVector3 = Vector3.zero;
    /// <summary>
    /// Vertical distance between rows: row r sits at y = -r * Size.
    /// </summary>
    public float Size = 100.0f;
    /// <summary>
    /// Horizontal distance between columns: column c sits at x = c * RowSize.
    /// </summary>
    public float RowSize = 100.0f;
    public bool repositionNow = false;
    /// <summary>
    /// Must be at least 1, because SetPos divides by it; MoveToIndex returns false when it is 0.
    /// </summary>
    public byte RowCount = 1;
    /// <summary>
    /// Number of items that UpdateItem builds from the template.
    /// </summary>
    public byte Tota = 1;
    /// <summary>
    /// Live items in display order; slot index here is the index used by every public method.
    /// </summary>
    private List<EXUIListItemTest> mChildren = new List<EXUIListItemTest>();
    /// <summary>
    /// Hidden, data-cleared items; AddElmToList takes them from the front before cloning anything
    /// new.
    /// </summary>
    private List<EXUIListItemTest> mFreeChildern = new List<EXUIListItemTest>();//可重复利用的物体池
    private ExUIDragPanelContents mDraggablePanelContents = null; // 可滚动面板容器
    private UIPanel mUIPanel = null;
    /// <summary>
    /// This and the next two fields hold the panel state captured in Awake, which Reset writes
    /// back.
    /// </summary>
    private Vector3 mSVPos = Vector3.zero;
    private Vector4 mClipRange = Vector4.zero;
    private Vector2 mClipOffSet = Vector2.zero;
    private ExUIDraggablePanel mDraggablePanel = null;
    private void Update()
    {
    }
    /// <summary>
    /// 在Destroy之前调用
    /// </summary>
    void OnDestroy()
    {
        // The lists are set to null after their items are released, so any later public call falls
        // through its null checks and does nothing.
        if (null != mChildren)
        {
            for (int i = 0; i < mChildren.Count; i++)
            {
                mChildren[i].Release();
            }
            mChildren.Clear();
            mChildren = null;
        }
        if (null != mFreeChildern)
        {
            for (int i = 0; i < mFreeChildern.Count; i++)
            {
                mFreeChildern[i].Release();
            }
            mFreeChildern.Clear();
            mFreeChildern = null;
        }
        mTemplateObj = null;
        mDraggablePanelContents = null;
        mUIPanel = null;
        mDraggablePanel = null;
    }

    void Awake()
    {
        // With no template assigned, this object needs at least one child.
        if (null == mTemplateObj)
        {
            mTemplateObj = gameObject.transform.GetChild(0).gameObject;
        }
        if (null != mTemplateObj)
        {
            // The template stays hidden so only its clones appear in the list.
            mTemplateObj.SetActive(false);
            mTemplateObj.name = "template";
        }
        if (null == mDraggablePanelContents)
        {
            mDraggablePanelContents = NGUITools.FindInParents<ExUIDragPanelContents>(gameObject);
        }
        mUIPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (null != mUIPanel)
        {
            mSVPos = mUIPanel.gameObject.transform.localPosition;
            mClipRange = mUIPanel.clipRange;
            mClipOffSet = mUIPanel.clipOffset;
        }
        mDraggablePanel = NGUITools.FindInParents<ExUIDraggablePanel>(gameObject);
    }

    void OnDisable()
    {
        // Scrolling state is put back whenever the component is disabled.
        Reset();
    }

    private void Reset()
    {
        if (null != mUIPanel)
        {
            mUIPanel.gameObject.transform.localPosition = mSVPos;
            mUIPanel.clipRange = mClipRange;
            mUIPanel.clipOffset = mClipOffSet;
        }
    }

    /// <summary>
    /// 滚动到某条 
    /// index 0 --- 开始
    /// </summary>
    public bool MoveToIndex(int index)
    {
        if (null == mDraggablePanel)
        {
            return false;
        }
        // Index counts items, not rows; it is converted to a row below.
        if (index < 0 || index >= GetCount())
        {
            return false;
        }
        if (RowCount <= 0)
        {
            return false;
        }
        // newIndex is the row of the item, index / RowCount. With RowCount 3, index 3 gives 1 and
        // index 4 gives 1.
        int newIndex = 0;
        int itseElmCnt = index / RowCount;
        if (index % RowCount == 0)
        {
            newIndex = itseElmCnt;
        }
        else
        {
            newIndex = itseElmCnt;
        }
        // The draggable panel is given a row number, not an item index.
        mDraggablePanel.MoveToIndex(newIndex);
        return true;
    }
    /// <summary>
    /// 添加一列到列表
    /// </summary>
    public T AddElmToList<T>() where T : EXUIListItemTest,new()
    {
        if (null == mFreeChildern || null == mChildren)
        {
            return null;
        }
        T newushuIt;
        // A reused item keeps the object, name and drag listeners it got when it was first cloned;
        // only its active state changes.
        if (mFreeChildern.Count != 0)
        {
            newushuIt = mFreeChildern[0] as T;
            newushuIt.SetActive(true);
            mFreeChildern.RemoveAt(0);
        }
        else
        {
            if (null == mTemplateObj)
            {
                mTemplateObj = new GameObject();
            }
            GameObject go = Instantiate(mTemplateObj) as GameObject;
			// Names follow the count at creation time, so the first clone is "it1"; reused items
			// keep their old names.
			go.name =  string.Format("it{0}",mChildren.Count + 1);
            newushuIt = new T();
            newushuIt.Init(go);
            newushuIt.Reset(gameObject);
            newushuIt.SetActive(true);
            // Listeners are attached only to fresh clones, so reused items are not wired twice.
            SetDragEvent(go);
        }
        mChildren.Add(newushuIt);
        // The item was appended, so it is placed in the last slot.
        OnAddItem();
        return newushuIt;
    }
    /// <summary>
    /// 设置drag的事件
    /// </summary>
    /// <param name="obj">Object.</param>
    private void SetDragEvent(GameObject obj)
    {
        if (null == obj)
            return;
        
        // Inactive children are included, so colliders that are hidden now still get the
        // forwarding listeners.
        BoxCollider[] boxCollider  = obj.GetComponentsInChildren<BoxCollider>(true);
        if(null == boxCollider)
            return;
        
        for(int i = 0; i < boxCollider.Length; ++i)
        {
            BoxCollider box = boxCollider[i];
            if(null == box)
                continue;
            
            UIEventListener listener = box.gameObject.GetComponent<UIEventListener>();
            if(null ==listener)
                listener = box.gameObject.AddComponent<UIEventListener>();
            // Handlers are added, not replaced, to an existing listener.
            listener.onPress += new UIEventListener.BoolDelegate(On_Press);  
            listener.onDrag += new UIEventListener.VectorDelegate(On_Drag);
        }            
    }    

	// 把一项移动到最上面
    public void Move2Top(int index)
    {
        // Slot 0 is already at the top, and out-of-range slots are ignored.
        if (null == mChildren || index <= 0 || index > mChildren.Count - 1)
        {
            return;
        }
        EXUIListItemTest newItem = mChildren[index];
        // Items above the chosen slot each move down one slot. Example: [A,B,C,D] with index 2
        // gives [C,A,B,D], so only slots 0 to 2 need new positions.
        for (int i = index; i >= 1; i--)
        {
            mChildren[i] = mChildren[i - 1];
        }
        mChildren[0] = newItem;
        for (int i = 0; i <= index; ++i)
        {
            SetPos(i);
        }
    }
	
    /// <summary>
    /// Scrolls the panel to its top, unlike the overload above, which reorders items.
    /// </summary>
    public void Move2Top()
    {
        if (null == mDraggablePanelContents)
        {
            return;
        }
        ExUIDraggablePanel c = mDraggablePanelContents.draggablePanel;
        if (null == c)
        {
            return;
        }
        c.MoveToTop();
    }

    public void Move2End()
    {
        if (null == mDraggablePanelContents)
        {
            return;
        }
        ExUIDraggablePanel c = mDraggablePanelContents.draggablePanel;
        if (null == c)
        {
            return;
        }
        c.MoveToBottom();
    }

    public void ResetPosition(Vector2 relativePositionOnReset)
    {
        if (null == mDraggablePanelContents)
        {
            return;
        }
        ExUIDraggablePanel c = mDraggablePanelContents.draggablePanel;
        if (null == c)
        {
            return;
        }
        // The relative position has to be set before ResetPosition, which uses it.
        c.relativePositionOnReset = relativePositionOnReset;
        c.ResetPosition();
    }
    /// <summary>
    /// 得到竖直方向上可移动的量
    /// </summary>
    protected Vector2 ConstrainHeight()
    {
        if (null == mDraggablePanelContents)
        {
            return Vector2.zero;
        }
        ExUIDraggablePanel c = mDraggablePanelContents.draggablePanel;
        if (null == c)
        {
            return Vector2.zero;
        }
        UIPanel panel = c.panel;
        if (null == panel)
        {
            return Vector2.zero;
        }
        Bounds b = c.bounds;
        // Clip range holds the centre in x,y and the width and height in z,w. Example:
        // (0,0,400,300) gives a view from (-200,-150) to (200,150).
        float hw = panel.clipRange.z * 0.5f;
        float hh = panel.clipRange.w * 0.5f;
        Vector2 min = new Vector2(b.min.x, b.min.y);
        Vector2 max = new Vector2(b.max.x, b.max.y);
        Vector2 Vmin = new Vector2(panel.clipRange.x - hw, panel.clipRange.y - hh);
        Vector2 Vmax = new Vector2(panel.clipRange.x + hw, panel.clipRange.y + hh);
        if (panel.clipping == UIDrawCall.Clipping.SoftClip)
        {
            // Softness is used to prevent the bounds from clipping a UIWidget
            Vmin.x += panel.clipSoftness.x;
            // With soft clipping, the softness shrinks the view on each side; softness (10,10)
            // turns the example above into (-190,-140) to (190,140).
            Vmin.y += panel.clipSoftness.y;
            Vmax.x -= panel.clipSoftness.x;
            Vmax.y -= panel.clipSoftness.y;
        }
        // Content bounds and the visible rectangle are passed together to get the vertical
        // movement.
        return ExNGUIMath.ConstrainHeight(min, max, Vmin, Vmax);
    }

    /// <summary>
    /// 将当前滚动面板投传递给可拖动的滚动控制器，控制滚动
    /// </summary>
    private void On_Drag(GameObject go, Vector2 delta)
    {
        if (null != mDraggablePanelContents)
        {
            // Drags on any item collider are passed on, so the whole list scrolls as one.
            mDraggablePanelContents.On_Drag(go, delta);
        }
    }
    /// <summary>
    /// 滚动控制响应 
    /// </summary>
    private void On_Press(GameObject go, bool pressed)
    {
        if (null != mDraggablePanelContents)
        {
            mDraggablePanelContents.On_Press(go, pressed);
        }
    }
    /// <summary>
    /// 从列表中取某值
    /// </summary>
    public EXUIListItemTest GetElmBySlot(int index)
    {
        if (null == mChildren || index >= mChildren.Count || index < 0)
        {
            return null;
        }
        return mChildren[index];
    }
    /// <summary>
    /// 列表大小
    /// </summary>
    public int GetCount()
    {
        if (null == mChildren)
        {
            return 0;
        }
        return mChildren.Count;
    }
    /// <summary>
    /// 删除列表中某值 
    /// index从0开始
    /// </summary>
    public void RemoveElmBySlot(int index)
    {
        if (null == mChildren || index >= mChildren.Count || index < 0)
        {
            return;
        }
        if (null == mChildren[index])
        {
            return;
        }
        // The removed item is hidden, its data cleared, and it goes to the pool; items after it
        // move up one slot and are repositioned from that slot on.
        mChildren[index].SetActive(false);
        mChildren[index].DataClear();
        mFreeChildern.Add(mChildren[index]);
        mChildren.RemoveAt(index);
        OnRemoveItem(index);
    }
    /// <summary>
    /// 清空列表
    /// </summary>
    public void Clear()
    {
        if (null != mChildren)
        {
            // Null entries are skipped; every other live item goes to the pool before the list is
            // emptied and the panel scroll is restored.
            for (int i = 0; i < mChildren.Count; ++i)
            {
                if (null == mChildren[i])
                {
                    continue;
                }
                mChildren[i].SetActive(false);
                mChildren[i].DataClear();
                mFreeChildern.Add(mChildren[i]);
            }
            mChildren.Clear();
            Reset();
        }
    }
    /// <summary>
    /// 添加项
    /// </summary>
    private void OnAddItem()
    {
        if (null == mChildren)
        {
            return;
        }
        SetPos(mChildren.Count - 1);
    }
    /// <summary>
    /// 删除项
    /// </summary>
    private void OnRemoveItem(int i)
    {
        if (null == mChildren)
        {
            return;
        }
        for (int n = i; n < mChildren.Count; ++n)
        {
            // Slots before i are unchanged, so only the shifted ones are placed again.
            SetPos(n);
        }
    }

    /// <summary>
    /// item 列表位置
    /// </summary>
    private void SetPos(int index)
    {
        if (null == mChildren || index >= mChildren.Count)
        {
            return;
        }
        // Example: with RowCount 3, Size 100 and RowSize 100, index 4 is row 1, column 1 and is
        // placed at (100, -100, -1); z is always -1.
        int itseHeadIndex = index / RowCount;  // 在第几行
        int itseHangonIndex = index % RowCount; // 在第几个位置
        mTempVector3.Set(itseHangonIndex * RowSize, itseHeadIndex * -Size, -1);
        mChildren[index].SetPosition(mTempVector3);
    }
    /// <summary>
	/// 选择某个项
	/// </summary>
	public void Select(int index)
	{
		if (index < 0 || null == mChildren || index >= mChildren.Count)
		{
			return;
		}
		EXUIListItemTest item = mChildren[index];
		if (null == item)
		{
			return;
		}
		item.Select();
	}
	/// <summary>
	/// 排序
	/// </summary>
	public void Sort()
	{
		if (null == mChildren)
		{
			return;
		}
		// The order comes from the items' own comparison; every slot is then placed again.
		mChildren.Sort();
		for (int i = 0, imax = mChildren.Count; i < imax; ++i)
		{
			SetPos(i);
		}
	}

	public void UpdateItem()
	{
        if (null == mChildren)
        {
            return;
        }
        for (int i = 0; i < mChildren.Count; i++)
        {
            // The live items' objects are destroyed immediately, which also works in edit mode;
            // pooled items are left alone.
            DestroyImmediate(mChildren[i].GetMObj());
        }
        mChildren.Clear();
        // If there is no template, nothing is built and the list stays empty.
        for (int i = 0; i < Tota; ++i)
        {
            if (null != mTemplateObj)
            {
                GameObject go = Instantiate(mTemplateObj) as GameObject;
                go.name =  string.Format("it{0}",mChildren.Count + 1);
                EXUIListItemTest newushuIt = new EXUIListItemTest();
                newushuIt.Init(go);
                newushuIt.Reset(gameObject);
                newushuIt.SetActive(true);
                SetDragEvent(go);
                mChildren.Add(newushuIt);
            }
        }
        UpdateItemPos();
	}
	public void UpdateItemPos()
	{
        if (null == mChildren)
        {
            return;
        }
        for (int i = 0; i < mChildren.Count; ++i)
        {
            if (null == mChildren[i])
            {
                continue;
            }
            // Inactive items keep their old position, and the slots of the other items are
            // unchanged.
            if(!mChildren[i].isActive())
            {
                continue;
            }
            SetPos(i);
        }
	}
}
