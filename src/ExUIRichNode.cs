/*
 * Plain data classes describing parsed rich text: click events with their parameters, tag ranges
 * in the raw string, font and color settings, and the current page location.
 */
using System.Security;
using System.Collections.Generic;
using UnityEngine;

//处理点击响应区域
public class ExUIRichEvent
{
	//事件id，相应id的自定义响应区域
	public int mEventID;
	
	//响应区域标签起始点、长度，用于在网络协议更新的xml中定位标签
	public int mTagStart;
	
	//标签长度，有坐标信息的那部分不计入长度
	public int mTagLength;
	
	//热区，相应的矩形热区以该矩形为外接矩形，用于在节点发生点击响应事件时根据rect和响应区域构造矩形响应区域
	public Rect mNodeRect;
	
	//网络协议内容，在点击响应区域后所需的参数信息
	public List<string> mAcParam = new List<string>();
}

//原始富文本标签的信息
public class ExUIRichRawInfo
{
	//原始富文本标签起始点、长度
	public int mTagStart;
	public int mTagLength;
	
	//原始富文本样式起始点、长度
	public int mValueStart;
	public int mValueLength;
}

//原始格式节点与原始string对应
public class ExUIRichRawRange
{
	//原始节点
	public ExUIRichRawTextNode mRawNode;
	
	//原始富文本标签起始点、长度
	public int mTagStart;
	public int mTagLength;
	
	//原始富文本样式起始点、长度
	public int mValueStart;
	public int mValueLength;
}

//节点字体信息
public class ExUIRichFont
{
	//官方字体
	public  UIFont mFont;

	public  UIFont mHoverFont;

	//文本的对齐方式
	public ExUIAlign mLineAlign;

	//默认标记
	public bool mDefaultFlag;
	
	//切换颜色时原标签的位置
	public int mTagStart;
	public int mTagEnd;

	/// <summary>
	/// hoverColor has no initializer, so it starts as transparent black (all components zero),
	/// unlike color, which defaults to opaque white.
	/// </summary>
	public Color hoverColor;
	
	//富文本颜色信息
	public Color color = new Color(1f, 1f, 1f);

	public string fontName;

	public bool mUnderLine;

	//富文本颜色信息错误
	public bool mColorError;

	//富文本颜色信息错误
	public bool mHoverColorError;


	public bool Init(ExUIAlign lineAlign)
	{
		return true;
	}
	
	public void Free()
	{
	}
	
	public void Copy(ref ExUIRichFont richFont)
	{
	}
}

//页面路径信息
public class ExUIRichLocation
{
	private string mLocation;
	public bool Init()
	{
		mLocation = string.Empty;
		return true;
	}
	
	public void Free()
	{
		mLocation = string.Empty;
	}

	public string GetLocation()
	{
		return mLocation;
	}
	
	/// <summary>
	/// Resets to empty first, so a null or empty argument leaves the location as the empty string
	/// instead of keeping the old value.
	/// </summary>
	public void SetLocation(string location)
	{
		mLocation = string.Empty;
		if (location == null || location.Length < 1)
		{
			return;
		}
		mLocation = location;
	}

	//判断是否等于当前页面路径
	public bool EqualTo(string location)
	{
		// Null never matches, even before Init when the stored location is itself null; otherwise
		// strings compare by content.
		if (location == null)
		{
			return false;
		}
		if (mLocation == location)
		{
			return true;
		}
		return false;
	}
}
