/*
 * Places four guide markers on this panel over controls that belong to other UI windows. Index i
 * in mGuidPanel, mGuidPath, mAttachPath and mOffset describes the same slot: the window and child
 * to follow, the marker under this panel, and a world-space shift. InitGuid looks up the targets
 * once all four windows exist. Update retries that lookup and repositions the markers every 0.2 s.
 * The OK button hides the panel through GameUIManager.
 */
using Common;
using FenteDex;
using UnityEngine;

public class NewGuidePanel : GameUIPanelBase
{
	private enum TGuidNotice
	{
		enRocker,
		enSkill,
		enXP,
		enAttackIcon,
		enNb
	}

	private const float UpdateInternal = 0.2f;

	private float mLastUpdate;

	private bool mGuidInited;

	private ExUIButton mBtnOk;

	/// <summary>
	/// Slots 1 to 3 all look up their targets in the same PSB_SkillBar window.
	/// </summary>
	private string[] mGuidPanel = new string[4]
	{
		"PRo_Rocker",
		"PSB_SkillBar",
		"PSB_SkillBar",
		"PSB_SkillBar"
	};

	private string[] mGuidPath = new string[4]
	{
		"Anchor/Window/ss1",
		"Anchor/Window/dungeon/it1",
		"Anchor/Window/dungeon/it-1",
		"Anchor/Window/dungeon/it0"
	};

	private string[] mAttachPath = new string[4]
	{
		"Anchor/Window/l_node",
		"Anchor/Window/r2_node",
		"Anchor/Window/r1_node",
		"Anchor/Window/r3_node"
	};

	private GameObject[] mGuidObj = new GameObject[4];

	private GameObject[] mAttachObj = new GameObject[4];

	private Vector3[] mOffset = new Vector3[4]
	{
		new Vector3(0.01f, 0f, 0f),
		new Vector3(-0.12f, 0f, 0f),
		new Vector3(-0.14f, 0f, 0f),
		new Vector3(0f, 0.02f, 0f)
	};

	private void InitGuid()
	{
		// Once every target has been resolved, later calls do nothing, even if a target window is
		// rebuilt.
		if (mGuidInited)
		{
			return;
		}
		for (int i = 0; i < 4; i++)
		{
			GameUIPanelBase window = GameUIManager.instance.GetWindow(mGuidPanel[i]);
			if (window == null)
			{
				// A missing window ends the loop without setting mGuidInited, so the next call
				// retries. Targets found earlier in this pass stay stored.
				return;
			}
			mGuidObj[i] = ObjectCommon.GetChild(window.gameObject, mGuidPath[i]);
		}
		mGuidInited = true;
	}

	private void InitAttach()
	{
		for (int i = 0; i < 4; i++)
		{
			mAttachObj[i] = ObjectCommon.GetChild(base.gameObject, mAttachPath[i]);
		}
	}

	private void Awake()
	{
		InitAttach();
		InitGuid();
		mBtnOk = ObjectCommon.GetChildExUIButton(base.gameObject, "Anchor/Window/b1");
		if (mBtnOk != null)
		{
			mBtnOk.OnButtonClick = Close;
		}
	}

	private void Close()
	{
		GameUIManager.instance.ShowWindow("PNG_NewGuide", false);
	}

	public override void OnClose()
	{
	}

	public override void OnRemove()
	{
	}

	public override void OnShow(object showParam = null)
	{
		if (mBtnOk != null)
		{
			mBtnOk.EnableEmphasize();
		}
		InitGuid();
		SetGuidePosition();
	}

	private void Update()
	{
		float realtimeSinceStartup = Time.realtimeSinceStartup;
		// Real time since startup keeps the 0.2 s throttle running even when Time.timeScale is 0.
		if (realtimeSinceStartup - mLastUpdate >= 0.2f)
		{
			if (!mGuidInited)
			{
				InitGuid();
			}
			mLastUpdate = realtimeSinceStartup;
			SetGuidePosition();
		}
	}

	private void SetGuidePosition()
	{
		for (int i = 0; i < 4; i++)
		{
			GameObject gameObject = mGuidObj[i];
			GameObject gameObject2 = mAttachObj[i];
			Vector3 b = mOffset[i];
			if (!(gameObject2 == null))
			{
				// A slot whose target was not found has its marker hidden, so no marker is left at
				// a stale spot.
				if (gameObject == null)
				{
					gameObject2.SetActive(value: false);
				}
				else
				{
					// The marker takes the target's world position plus the slot offset; slot 1
					// sits 0.12 units to the left of its target.
					gameObject2.transform.position = gameObject.transform.position + b;
				}
			}
		}
	}
}
