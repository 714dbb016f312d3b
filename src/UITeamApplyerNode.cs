/*
 * Shows one team applicant row through a wrapped UITeamCharBasicNode. Init binds the row to a
 * GameObject. Flush stores the CTMBasicData and fills in the name, level, honor, role text and
 * head, or clears and hides the row when the data is null. GetData and IsChecked let the panel
 * read back each row's record and check state. After Free drops the node, Flush and IsChecked do
 * nothing.
 */
using System.Text;
using Common;
using FenteDex;
using T3StringManager;
using UnityEngine;

public class UITeamApplyerNode
{
    UITeamCharBasicNode mUINode;
    /// <summary>
    /// Static, so one builder is shared by every row; Flush empties it before each use.
    /// </summary>
    protected static StringBuilder mStrBuilder = new StringBuilder(32);
    CTMBasicData mData;
    public UITeamApplyerNode()
    {
        mUINode = new UITeamCharBasicNode();
    }

    public void Init(GameObject root)
    {
        if(mUINode == null)
        {
            mUINode = new UITeamCharBasicNode();
        }
        mUINode.Init(root);
    }

    public void Flush(CTMBasicData data)
    {
        mData = data;
        if(mUINode == null)
        {
            return;
        }

        if(data == null)
        {
            mUINode.Clear();
            mUINode.SetActive(false);
            return;
        }

        mUINode.SetActive(true);
        mStrBuilder.Length = 0;
        // The visible name sits inside an E=29 tag that also carries FullId and the name.
        mStrBuilder.AppendFormat("<E=29,{0},{1}>{2}</E>", data.FullId, data.name, data.name);
        mUINode.Name = mStrBuilder.ToString();
        mUINode.Level = data.Level.ToString();
        mUINode.Hornor = data.Hornor.ToString();
        Common.ERole mRole = (Common.ERole)data.Role;
        mUINode.Role = StringManagerParser.instance().GetStaticStringVal(mRole.ToString());
        mUINode.SetHead((ERole)data.Role, (ESex)data.Sex);
    }

    public void Free()
    {
        Clear();
        if(mUINode != null)
        {
            mUINode.Free();
            mUINode = null;
        }
    }

    public void Clear()
    {
        mData = null;
        if(mUINode != null)
        {
            mUINode.Clear();
            mUINode.SetActive(false);
        }
    }

    public CTMBasicData GetData()
    {
        return mData;
    }

    public bool IsChecked()
    {
        if(mUINode == null)
        {
            return false;
        }

        return mUINode.IsChecked;
    }
}
