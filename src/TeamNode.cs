/*
 * Binds one row of team-member widgets under a root object and fills it from member data.
 * UITeamCharBasicNode finds the checkbox, head button, head icon, labels and clickable background
 * by child path. It turns their clicks into three optional callbacks and offers setters for the
 * label text and head image. UITeamMemberNode owns one such node and sends both head and
 * background clicks to a handler that raises a menu-panel event with the member's id and name. It
 * also shows a leader marker when the team manager's leader is this row's data. Init must bind a
 * root before Flush has anything to draw, and Free drops the references and callbacks.
 */
using System.Text;
using Common;
using UnityEngine;
using FenteDex;


/// <summary>
/// Õ¤ÌÂ¿═Í░ÇÍÏúùýÍ┼╣üû¿õ╗Â
/// </summary>
public class UITeamCharBasicNode
{
    /// <summary>
    /// Callbacks for the head button, the background object and the checkbox; each is checked for
    /// null before it is called, so leaving one unset just ignores that click.
    /// </summary>
    public VoidDelegate onHeadClickedHandle;
    public VoidDelegate onNodeClickedHandle;
    public VoidDelegate onCheckBoxClickedHandle;

    private ExUICheckbox mCheCheck;

    private ExUIButton mBtnHead;
    private SimpleIcon mIconHead;          
    private UISlicedSprite mSliHead;

    private ExUIRichLabel mLabName;
    private UILabel mLabLevel;
    private UILabel mLabHornor;
    private UILabel mLabRole;

    private GameObject mRoot;

    public UITeamCharBasicNode()
    {
    }

    /// <summary>
    /// Looks up each widget by its child path under root; a child that is not found leaves its
    /// field null, and every later setter skips null widgets. A null root returns before any field
    /// changes.
    /// </summary>
    public void Init(GameObject root)
    {
        if (root == null)
        {
            return;
        }

        mRoot = root;

        mCheCheck = ObjectCommon.GetChildComponent<ExUICheckbox>(root, "fuxuankuang");

        if (mCheCheck != null)
        {
            mCheCheck.onClickEvent = OnCheckBoxClicked;
        }

        mBtnHead = ObjectCommon.GetChildExUIButton(root, "it1/b1");

        if (mBtnHead != null)
        {
            mBtnHead.OnButtonClick = OnHeadClicked;
        }

        mSliHead = ObjectCommon.GetChildUISlicedSprite(root, "it1/ss3");

        if (mSliHead != null)
        {
            // The icon component is attached here to the sliced sprite's object rather than found,
            // so mIconHead exists only when that sprite was found.
            mIconHead = mSliHead.gameObject.AddComponent<SimpleIcon>();
        }

        mLabName = ObjectCommon.GetChildRichLabel(root, "l1");

        mLabLevel = ObjectCommon.GetChildUILabel(root, "l3");

        mLabHornor = ObjectCommon.GetChildUILabel(root, "l6");

        mLabRole = ObjectCommon.GetChildUILabel(root, "l4");

        // The background is a plain child object, so its clicks arrive through an NGUI
        // UIEventListener rather than a button callback.
        GameObject goNode = ObjectCommon.GetChild(root, "ss1n", false);

        if (goNode != null)
        {
            UIEventListener uiNode = UIEventListener.Get(goNode);

            uiNode.onClick = onNodeClicked;
        }
    }

    /// <summary>
    /// Empties the four labels and the head image but leaves the checkbox, the callbacks and the
    /// root's active state as they are.
    /// </summary>
    public void Clear()
    {
        if (mLabName != null)
        {
            mLabName.text = string.Empty;
        }

        if (mLabRole != null)
        {
            mLabRole.text = string.Empty;
        }

        if (mLabLevel != null)
        {
            mLabLevel.text = string.Empty;
        }

        if (mLabHornor != null)
        {
            mLabHornor.text = string.Empty;
        }

        if (mIconHead != null)
        {
            mIconHead.ClearIcon();
        }
    }

    /// <summary>
    /// Clears the display, then detaches the widget callbacks and drops the root and callback
    /// references so the node no longer calls back into its owner.
    /// </summary>
    public void Free()
    {
        Clear();

        if (mCheCheck != null)
        {
            mCheCheck.onClickEvent = null;

            mCheCheck = null;
        }

        if (mBtnHead != null)
        {
            mBtnHead.OnButtonClick = null;

            mBtnHead = null;
        }

        mSliHead = null;

        mRoot = null;

        onHeadClickedHandle = null;

        onNodeClickedHandle = null;

        onCheckBoxClickedHandle = null;
    }

    private void OnCheckBoxClicked()
    {
        if (onCheckBoxClickedHandle != null)
        {
            onCheckBoxClickedHandle();
        }
    }

    private void OnHeadClicked()
    {
        if (onHeadClickedHandle != null)
        {
            onHeadClickedHandle();
        }
    }

    /// <summary>
    /// Takes a GameObject to match the UIEventListener signature; the clicked object itself is
    /// ignored.
    /// </summary>
    private void onNodeClicked(GameObject go)
    {
        if (onNodeClickedHandle != null)
        {
            onNodeClickedHandle();
        }
    }

    /// <summary>
    /// False when no checkbox was found under the root.
    /// </summary>
    public bool IsChecked
    {
        get
        {
            if (mCheCheck == null)
            {
                return false;
            }

            return mCheCheck.isChecked;
        }
    }

    /// <summary>
    /// Write-only text setters; when the label is missing, the value is discarded.
    /// </summary>
    public string Name
    {
        set
        {
            if (mLabName != null)
            {
                mLabName.text = value;
            }
        }
    }

    public string Level
    {
        set
        {
            if (mLabLevel != null)
            {
                mLabLevel.text = value;
            }
        }
    }

    public string Hornor
    {
        set
        {
            if (mLabHornor != null)
            {
                mLabHornor.text = value;
            }
        }
    }

    public string Role
    {
        set
        {
            if (mLabRole != null)
            {
                mLabRole.text = value;
            }
        }
    }

    /// <summary>
    /// Asks PlayerHeadIconConf for the atlas and sprite names that match the role and sex and shows
    /// that image; without an icon component nothing is looked up.
    /// </summary>
    public void SetHead(ERole role, ESex sex)
    {
        if (mIconHead == null)
        {
            return;
        }

        string atlas = string.Empty;

        string sprite = string.Empty;

        PlayerHeadIconConf.GetInstance().GetIcon(role, sex, out atlas, out sprite);

        mIconHead.SetIcon(atlas, sprite);
    }

    /// <summary>
    /// Changes the root only when its own active flag differs; before Init or after Free the root
    /// is null and the call does nothing.
    /// </summary>
    public void SetActive(bool active)
    {
        if (mRoot != null)
        {
            if (mRoot.activeSelf != active)
            {
                mRoot.SetActive(active);
            }
        }
    }
}
#region ===============ı½ÙıñÌéûÒ╗╗

/// <summary>
/// Õ¤ÌÂ¿═Í░ÇÍÏúùýÌòùÍ┼╣üû¿õ╗ÂõñÕ✡ÓøÙÕÒñÒÂ▓÷ƒÃÒÇ
/// </summary>
public class UITeamMemberNode
{
    private UITeamCharBasicNode mUINode;

    private GameObject mRoot;

    /// <summary>
    /// The member shown by this row, or null when the row is empty; the leader marker and the click
    /// handler both read it.
    /// </summary>
    private CTeamMemberDataEx mData;

    /// <summary>
    /// Leader marker, found as child ss1 of the root; null when there is no root.
    /// </summary>
    private GameObject mObjLeader;

    public UITeamMemberNode()
    {
        mUINode = new UITeamCharBasicNode();
    }
    /** field */
    protected static StringBuilder mStrBuilder = new StringBuilder(32);

    /// <summary>
    /// Binds the node to the given root object.
    /// </summary>
    /// <param name="root">­╣╗ÕÌ</param>
    public void Init(GameObject root)
    {
        // Recreates the inner node if Free dropped it, so a freed member node can be bound again.
        if (mUINode == null)
        {
            mUINode = new UITeamCharBasicNode();
        }

        mRoot = root;

        mUINode.Init(root);

        if (mRoot == null)
        {
            mObjLeader = null;
        }
        else
        {
            mObjLeader = ObjectCommon.GetChild(mRoot, "ss1", false);
        }

        // Head and background clicks both lead to OnNodeClick; the checkbox callback is left unset
        // here.
        mUINode.onHeadClickedHandle = OnNodeClick;

        mUINode.onNodeClickedHandle = OnNodeClick;
    }

    /// <summary>
    /// Stores data before any check. The leader flag is refreshed before the null test, so an
    /// emptied row also hides its marker, because mData is already null by then.
    /// </summary>
    public void Flush(CTeamMemberDataEx data)
    {
        mData = data;

        if (mUINode == null)
        {
            return;
        }

        FlushLeaderFlag();

        if (data == null)
        {
            mUINode.Clear();

            mUINode.SetActive(false);

            return;
        }

        mUINode.SetActive(true);

        mStrBuilder.Length = 0;

        // Builds rich-label markup holding the member's full id and name, then the name again as
        // visible text; e.g. id 1001 and name X give <E=29,1001,X>X. The shared static builder is
        // reset first so earlier text is not carried over.
        mStrBuilder.AppendFormat("<E=29,{0},{1}>{2}</E>", data.FullId, data.Name, data.Name);

        mUINode.Name = mStrBuilder.ToString();

        mUINode.Level = data.Level.ToString();

        mUINode.Hornor = data.Hornor.ToString();

        // The role's enum name is used as a key into the static string table to get the displayed
        // role text.
        mUINode.Role = T3StringManager.StringManagerParser.instance().GetStaticStringVal(data.Role.ToString());

        mUINode.SetHead(data.Role, data.Sex);

    }

    /// <summary>
    /// Empties the row; mData is cleared first so the trailing FlushLeaderFlag hides the leader
    /// marker.
    /// </summary>
    public void Clear()
    {
        mData = null;

        if (mUINode != null)
        {
            mUINode.Clear();

            mUINode.SetActive(false);
        }

        FlushLeaderFlag();
    }

    /// <summary>
    /// Clear runs while the inner node still exists, so its labels are emptied before it is freed;
    /// Init must run again before this object is reused.
    /// </summary>
    public void Free()
    {
        Clear();

        if (mUINode != null)
        {
            mUINode.Free();

            mUINode = null;
        }

        mRoot = null;

        mObjLeader = null;

        mData = null;
    }

    public CTeamMemberDataEx GetData()
    {
        return mData;
    }

    public bool IsChecked()
    {
        if (mUINode == null)
        {
            return false;
        }

        return mUINode.IsChecked;
    }

    /// <summary>
    /// Shows the marker only while the player is in a team and the member at the leader index
    /// equals mData; an empty row or no team hides it.
    /// </summary>
    public void FlushLeaderFlag()
    {
        if (mObjLeader == null)
        {
            return;
        }

        if (!TeamManager.GetInstance().IsInTeam() || mData == null)
        {
            mObjLeader.SetActive(false);
            return;
        }

        if (TeamManager.GetInstance().GetTeamMember(TeamManager.GetInstance().GetLeaderIndex()) == mData)
        {
            mObjLeader.SetActive(true);
        }
        else
        {
            mObjLeader.SetActive(false);
        }
    }

    /// <summary>
    /// Raises GEUIShowMenuPanel with the member's full id, as a string, and the name as its two
    /// parameters; an empty row raises nothing.
    /// </summary>
    private void OnNodeClick()
    {
        if (mData == null)
        {
            return;
        }

        ClientEvent clientEvent = RealSingleton<ClientEventManager>.Instance.AddEvent(GameEventID.GEUIShowMenuPanel);

        if (clientEvent != null)
        {
            clientEvent.AddParameter(mData.FullId.ToString());

            clientEvent.AddParameter(mData.Name);
        }
    }

}
#endregion
