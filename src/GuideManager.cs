using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Logic.Utility;
using FenteDex;
using UnityEngine;

/// <summary>
/// Step guides from the guide config. A guide string names a guide; each step points at a control
/// of a window, which the focus window (PBo_Box) marks until it is clicked. Guide strings that
/// come while a guide runs wait their turn.
/// </summary>
public class GuideManager : Singleton<GuideManager>
{
    public class GuideStep
    {
        public string mWindow;
        public string mPath;
        public bool mIsForce;
    }

    public class Guide
    {
        public string mKey;
        public List<GuideStep> mSteps = new List<GuideStep>();
    }

    /// <summary>
    /// The control of the current step, set once its window shows it.
    /// </summary>
    public GameObject mActionObj;
    public bool mIsForce;

    private List<Guide> mGuides = new List<Guide>();
    private List<string> mWaiting = new List<string>();
    private Guide mGuide;
    private int mStep;

    public void Init()
    {
        Skip();
        mWaiting.Clear();
    }

    public void Clear()
    {
        Init();
        mGuides.Clear();
    }

    public void Load(byte[] guideText)
    {
        if (guideText == null)
        {
            return;
        }
        mGuides = GenericXmlSerializer.ReadFromXmlString<List<Guide>>(Encoding.UTF8.GetString(guideText));
    }

    public void AddGuideStr(string key)
    {
        mWaiting.Add(key);
    }

    public void OnReceivedGuidStr(string key)
    {
        AddGuideStr(key);
        Update();
    }

    /// <summary>
    /// Starts the next waiting guide, or marks the current step's control once it is shown.
    /// </summary>
    public void Update()
    {
        if (mGuide == null)
        {
            if (mWaiting.Count == 0)
            {
                return;
            }
            string key = mWaiting[0];
            mWaiting.RemoveAt(0);
            mGuide = mGuides.Find(g => g.mKey == key);
            mStep = 0;
            if (mGuide == null)
            {
                return;
            }
        }
        if (mStep >= mGuide.mSteps.Count)
        {
            Skip();
            return;
        }
        if (mActionObj != null || GameUIManager.instance == null)
        {
            return;
        }
        GuideStep step = mGuide.mSteps[mStep];
        GameUIPanelBase window = GameUIManager.instance.GetWindow(step.mWindow);
        GameObject target = window == null ? null : ObjectCommon.GetChild(window.gameObject, step.mPath, false);
        if (target == null || !target.activeInHierarchy)
        {
            return;
        }
        mActionObj = target;
        mIsForce = step.mIsForce;
        UIEventListener.Get(target).onClick += OnActionClicked;
        GameUIManager.instance.ShowWindow("PBo_Box", true);
    }

    /// <summary>
    /// Screen position of the current step's control, from the UI camera.
    /// </summary>
    public Vector3 GetGuiderScreenPos()
    {
        Camera camera = UICamera.mainCamera;
        if (mActionObj == null || camera == null)
        {
            return Vector3.zero;
        }
        return camera.WorldToScreenPoint(mActionObj.transform.position);
    }

    /// <summary>
    /// Ends the current guide.
    /// </summary>
    public void Skip()
    {
        ReleaseAction();
        mGuide = null;
        mStep = 0;
    }

    void OnActionClicked(GameObject go)
    {
        ReleaseAction();
        mStep++;
    }

    void ReleaseAction()
    {
        if (mActionObj != null)
        {
            UIEventListener.Get(mActionObj).onClick -= OnActionClicked;
        }
        mActionObj = null;
        mIsForce = false;
        if (GameUIManager.instance != null && GameUIManager.instance.IsPanelVisible("PBo_Box"))
        {
            GameUIManager.instance.ShowWindow("PBo_Box", false);
        }
    }
}
