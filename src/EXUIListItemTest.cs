/*
 * Base for list rows that hold one scene object. Init stores the object, Reset parents it under
 * the list with zero position, unit scale and the parent's layer, and Release forgets it. Every
 * helper does nothing while no object is held.
 */
using UnityEngine;

//ExUIListViewTest的一项，包着由模板生成的物体；子类在Init里取自己的控件
public class EXUIListItemTest
{
	protected GameObject mObj;
	protected StringBuilderEx mStrBuilder = new StringBuilderEx(32);

	public virtual void Init(GameObject obj)
	{
		mObj = obj;
	}

	//挂到列表下
	public virtual void Reset(GameObject parent)
	{
		if (mObj == null || parent == null)
		{
			return;
		}
		mObj.transform.parent = parent.transform;
		mObj.transform.localPosition = Vector3.zero;
		mObj.transform.localScale = Vector3.one;
		mObj.layer = parent.layer;
	}

	public virtual void Release()
	{
		mObj = null;
	}

	//回收到池里时清掉数据
	public virtual void DataClear()
	{
	}

	public virtual void Select()
	{
	}

	public GameObject GetMObj()
	{
		return mObj;
	}

	public void SetActive(bool active)
	{
		if (mObj != null)
		{
			mObj.SetActive(active);
		}
	}

	public bool isActive()
	{
		return mObj != null && mObj.activeSelf;
	}

	public void SetPosition(Vector3 pos)
	{
		if (mObj != null)
		{
			mObj.transform.localPosition = pos;
		}
	}
}
