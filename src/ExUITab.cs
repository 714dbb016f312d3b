/*
 * Tab button that keeps a selection among the ExUITab objects that are direct children of the same
 * parent. Selecting a tab, by click or through the pressed property, first un-tabs every sibling
 * including itself and then tabs itself. Tabbing swaps sprites, plays the linked tweens, shows or
 * hides the related object and tab effect, and fires the click callbacks. OnEnable presses the
 * first sibling when none is pressed, so an enabled group with no selection gets one.
 */
using UnityEngine;
using System.Collections.Generic;
/*
 * 组件切换控件，可以与主页里对应的内容关联，点击切换时把内容界面与该组件一起打开。
 */

[AddComponentMenu("NGUIEx/UI/Tab")]
[ExecuteInEditMode]
public class ExUITab : ExUIWidget {
	//置可响应点击事件的NGUI组件
	public UISprite target;
	//置精灵不同状态下的图片
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disableSprite;
	private bool isDisable = false;
	private bool isPressed = false;

	public ExUIRichLabel label;
	public ExUIRichLabel[] richLabelArray;

	public delegate void VoidDelegate();

	public VoidDelegate OnClickHandler;//点击这个TAB触发的方法(ui赋值)

	public DelegateWithParam OnTabClick;//点击这个TAB触发的方法2

	public delegate void DelegateWithParam (GameObject go);

	public bool IsChangeLabelColor = true;

	//切换表现关联的动画
	public List<UITweener> mOnTabTween;

	public List<UITweener> mOnUnTabTween;

	//关联的操作目标
	public GameObject mRelateObj;

	// tab特效
	public GameObject mTabEffect;

	private GameObject tabRoot = null;

	//组件内ExUIRichLabel的默认颜色
	private Color mThisLableColor;

	[SerializeField]
	[HideInInspector]
	private int mDepth;

	/// <summary>
	/// Reused and refilled on every GetTabGroup call, so a list it returned is only valid until the
	/// next call.
	/// </summary>
	private List<ExUITab> mGroup = new List<ExUITab>();//所属的组

	public Vector2 backSize = Vector2.zero;

	public int depth {
		get { return mDepth; }
		set {
			if (mDepth != value) {
				mDepth = value;
				ChangeNodeDepth();
			}
		}
	}

	protected override void OnExWidgetDestroy() {
		target = null;
		label = null;
		richLabelArray = null;
		OnClickHandler = null;
		OnTabClick = null;
		mGroup.Clear();
		mGroup = null;
		mRelateObj = null;
		mTabEffect = null;
		tabRoot = null;
	}

	void Awake() {
		//得到组件内的所有文本
		richLabelArray = GetComponentsInChildren<ExUIRichLabel>();
		if (richLabelArray != null && richLabelArray.Length > 0) {
			// The first child label found becomes label, whose Disable flag then follows this
			// tab's disable state.
			mThisLableColor = richLabelArray[0].color;
			label = richLabelArray[0];
		}
	}

	void Start() {
		//取不到时取组件下第一个精灵
		if (target == null) {
			target = this.GetComponentInChildren<UISprite>();
		}

		if (tabRoot == null) {
			tabRoot = this.gameObject.transform.parent == null ? null : this.gameObject.transform.parent.gameObject;
		}

		if (backSize == Vector2.zero) {
			// The Vector3 to Vector2 conversion drops z. Set later writes this value back as the
			// target's scale, so x and y captured here become the tab's fixed size and z becomes
			// 0.
			backSize = target.transform.localScale;
		}

		// No callbacks fire here for a tab that is already pressed, because OnTab only calls them
		// while pressed is still false.
		if (this.pressed) {
			OnTab();
		} else {
			UnTab();
		}
	}

	public bool disable {
		get {
			return isDisable;
		}

		set {
			if (value != isDisable) {
				isDisable = value;
				if (target != null) {
					target.spriteName = isDisable ? disableSprite : normalSprite;
					target.MakePixelPerfect();
				}

				if (label != null) {
					label.Disable = isDisable;
				}

				if (isDisable) {
					CancelEmphasize();
				}
			}
		}
	}

	//是否在按下状态
	public bool pressed {
		get {
			return isPressed;
		}
		set {
			Set (value);
		}
	}

	public GameObject relateObject {
		get { return mRelateObj; }
		set {
			if (mRelateObj != value) {
				mRelateObj = value;
			}
		}
	}

	//得到cell所在的容器
	private List<ExUITab> GetTabGroup(){
		if (tabRoot == null) {
			return null;
		}
		// Passing true includes inactive tabs; the parent check then drops tabs nested deeper than
		// one level, so only direct children count as the group.
		ExUITab[] mCTabs = tabRoot.GetComponentsInChildren<ExUITab> (true);
		if (mGroup == null) {
			mGroup = new List<ExUITab> ();
		}
		mGroup.Clear ();
		int count = mCTabs == null ? 0 : mCTabs.Length;
		for(int i = 0;i < count;i++){

			ExUITab mTab = mCTabs[i];
			if(mTab == null || mTab.gameObject.transform.parent != tabRoot.transform){
				continue;
			}
			mGroup.Add(mTab);
		}
		return mGroup;
	}

	//当鼠标停在图片上时
	void OnHover (bool isOver) {
		if (disable || this.pressed) {
			return; //已经选中的标签不用变化
		}

		if (target != null) {
			target.spriteName = isOver ? hoverSprite : normalSprite;
			target.MakePixelPerfect();
		}
	}
	//当鼠标点击时
	void OnClick () {
		// A click on the selected tab does nothing, so its callbacks fire only when the selection
		// changes.
		if (disable || this.pressed) {
			return; //已经选中的标签不用变化
		}

		Set(true);

		CancelEmphasize ();
	}

	//游戏逻辑使用
	public void OnTab() {
		if (disable) {
			return;
		}

		PlayTweenEffect(mOnTabTween);

		// With no target sprite none of the state changes below happen, and pressed keeps its old
		// value.
		if (target != null) {
			// Only when not already pressed: in Set this tab was just un-tabbed, so a real
			// selection change reaches here with pressed false and both callbacks run.
			if (!this.pressed && OnClickHandler != null) {
				OnClickHandler ();
			}

			if (!this.pressed && OnTabClick != null) {
				OnTabClick (this.gameObject);
			}

			target.spriteName = pressedSprite;
			target.MakePixelPerfect();
			isPressed = true;

			if (mRelateObj != null) {
				activeObj(mRelateObj, true);
			}


			if (mTabEffect != null) {
				activeObj(mTabEffect, true);
			}
		}
	}
	//游戏逻辑使用
	public void UnTab() {
		if (disable) {
			return;
		}

		PlayTweenEffect(mOnUnTabTween);
		if (target != null) {
			target.spriteName = disable ? disableSprite : normalSprite;
			target.MakePixelPerfect();
			isPressed = false;

			if (mRelateObj != null) {
				activeObj(mRelateObj, false);
			}

			if (mTabEffect != null) {
				activeObj(mTabEffect, false);
			}
		}
	}

	private void Set (bool state)
	{
		ResolveTarget();
		if (target != null) {
			target.transform.localScale = backSize;
		}

		List<ExUITab> mTabs = GetTabGroup ();
		for(int i=0,imax = (mTabs == null ? 0 : mTabs.Count);i<imax;i++){
			ExUITab mTab = mTabs [i];
			if (mTab == null) {
				continue;
			}
			// Every sibling, this tab included, is un-tabbed first so they drop their pressed
			// state before this tab takes it; disabled tabs return early from UnTab and keep
			// theirs.
			mTab.UnTab ();
		}

		if (state) OnTab();
		else UnTab();
	}

	private void ResolveTarget() {
		if (target == null) {
			target = this.GetComponentInChildren<UISprite>();
		}
		if (target != null && backSize == Vector2.zero) {
			backSize = target.transform.localScale;
		}
	}

	void Update() {

	}

	void ChangeNodeDepth() {
		if (target != null) {
			target.depth = mDepth;
		}
	}

	void OnEnable() {
		//先初始化选中关系
		if (tabRoot == null) {
			tabRoot = this.gameObject.transform.parent == null ? null : this.gameObject.transform.parent.gameObject;
			if (tabRoot == null) {
				return;
			}
		}

		List<ExUITab> mTabs = GetTabGroup ();
		if (mTabs == null) {
			return;
		}
		bool mHasTabOn = false;
		int count = mTabs.Count;
		if (count < 1) {
			return;
		}
		for (int i = 0; i < count; i++) {
			ExUITab mTab = mTabs [i];
			if (mTab == null) {
				continue;
			}
			if (mTab.pressed) {
				mHasTabOn = true;
				break;
			}
		}
		
		if (mHasTabOn) {
			return;
		}
		
		// Assigning pressed runs Set, so this also un-tabs the siblings and fires the first tab's
		// callbacks.
		if (mTabs [0] != null) {
			mTabs [0].pressed = true;
		}
	}
}
