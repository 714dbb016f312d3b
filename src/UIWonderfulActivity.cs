/*
 * Builds a strip of activity tabs at runtime and opens one of them when the panel is shown. Awake
 * copies a template tab item in a grid four times, naming the copies "1item" to "4item". It then
 * ties each copy to a content root under the panel: it sets the copy's localized label, hides the
 * root, stores the root as the tab's relateObject and gets or adds the root's panel component.
 * OnShow reads show arguments from ActivityManager and presses the requested tab. OnRemove drops
 * every stored reference.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Common;
using FenteDex;
using T3StringManager;
/// <summary>
/// 精彩活动界面
/// </summary>
class UIWonderfulActivity : TempPanelBase
{
    /// <summary>
    /// These are the panel components found on, or added to, the content roots in Awake. They are
    /// public, so other code can reach the views through this panel.
    /// </summary>
    public WorldBossPanel mWorldBossPanel = null;
    public FieldAreaPanel mFieldAreaPanel = null;
    public TeamPlayPanel mTeamPlayPanel = null;
    public RresPanel mRresPanel = null;

    ExUITab mTabLiveness = null;
    ExUITab mTabWorldBoss = null;
    ExUITab mTabFieldArea = null;
    ExUITab mTabTeamPlay = null;
    ExUITab mTabRres = null;
    ExUITab mTabWeekend = null;

    /// <summary>
    /// Kept so that OnShow can lay the tabs out again each time the panel is shown.
    /// </summary>
    ExUIGrid grid = null;

    private void Awake()
    {
        GameObject root = ObjectCommon.GetChild(gameObject, "type");
        // A missing link anywhere in the type/sv/ExUIGrid/item chain ends Awake early and leaves
        // every tab field null. OnShow's null checks then press nothing.
        if (null == root) return;

        GameObject objExUIGrid = ObjectCommon.GetChild(root, "sv/ExUIGrid");
        if (null == objExUIGrid) return;

        grid = objExUIGrid.GetComponent<ExUIGrid>();
        if (null == grid) return;

        GameObject item = ObjectCommon.GetChild(objExUIGrid, "item");
        if (null == item) return;

        GameObject goPrompt = ObjectCommon.GetChild(item, "prompt");
        if(goPrompt != null){
            // The prompt is hidden on the template before copying, so each copy starts with its
            // prompt hidden too.
            goPrompt.SetActive(false);
        }

        // The template stays inactive and only serves as the source for the copies; each copy is
        // reactivated right after it is created.
        item.SetActive(false);

        // i runs from 1 to 4, producing "1item" to "4item", the names looked up below. Changing
        // this range means changing those lookups.
        for (int i = 1; i < 5; i++)
        {
            GameObject ret = NGUITools.AddChild(objExUIGrid, item);
            ret.SetActive(true);
            ret.name = string.Format("{0}item", i.ToString());
            // Every copy starts at the template's position, and grid.Reposition below spreads them
            // out.
            ret.transform.localPosition = item.transform.localPosition;
        }
        grid.Reposition();

        mTabWorldBoss = ObjectCommon.GetChildExUITab(objExUIGrid, "1item");
        if (mTabWorldBoss != null)
        {
            if(mTabWorldBoss.label != null){
                mTabWorldBoss.label.text = StringManagerParser.instance().GetStaticStringVal("WorldBoss");
            }
            GameObject worldboss = ObjectCommon.GetChild(gameObject, "worldboss");
            if (worldboss != null)
            {
                worldboss.SetActive(false);
                // The root is hidden before it is linked as the tab's relateObject, so no view is
                // visible before a tab is pressed.
                mTabWorldBoss.relateObject = worldboss;
                // A component already on the root is reused, so this code never adds a second one.
                mWorldBossPanel = worldboss.GetComponent<WorldBossPanel>();
                if (null == mWorldBossPanel)
                {
                    mWorldBossPanel = worldboss.AddComponent<WorldBossPanel>();
                }
            }
        }

        mTabFieldArea = ObjectCommon.GetChildExUITab( objExUIGrid, "2item");
        if (mTabFieldArea != null)
        {
            if (mTabFieldArea.label != null)
            {
                mTabFieldArea.label.text = StringManagerParser.instance().GetStaticStringVal("FieldArea");
            }
            GameObject unique = ObjectCommon.GetChild(gameObject, "tese");
            if (unique != null)
            {
                unique.SetActive(false);
                mTabFieldArea.relateObject = unique;
                mFieldAreaPanel = unique.GetComponent<FieldAreaPanel>();
                if (null == mFieldAreaPanel)
                {
                    mFieldAreaPanel = unique.AddComponent<FieldAreaPanel>();
                }
            }
        }

        mTabTeamPlay = ObjectCommon.GetChildExUITab(objExUIGrid, "3item");
        if (mTabTeamPlay != null)
        {
            if(mTabTeamPlay.label != null){
                mTabTeamPlay.label.text = StringManagerParser.instance().GetStaticStringVal("TeamPlay");
            }
            GameObject athletic = ObjectCommon.GetChild(gameObject, "athletic");
            if (athletic != null)
            {
                athletic.SetActive(false);
                mTabTeamPlay.relateObject = athletic;
                mTeamPlayPanel = athletic.GetComponent<TeamPlayPanel>();
                if (null == mTeamPlayPanel)
                {
                    mTeamPlayPanel = athletic.AddComponent<TeamPlayPanel>();
                }
            }
        }

        mTabRres = ObjectCommon.GetChildExUITab(objExUIGrid, "4item");
        if (mTabRres != null)
        {
            if(mTabRres.label != null){
                mTabRres.label.text = StringManagerParser.instance().GetStaticStringVal("Rres");
            }
            GameObject challenge = ObjectCommon.GetChild(gameObject, "tiaozhan");
            if (challenge != null)
            {
                challenge.SetActive(false);
                mTabRres.relateObject = challenge;
                mRresPanel = challenge.GetComponent<RresPanel>();
                if (null == mRresPanel)
                {
                    mRresPanel = challenge.AddComponent<RresPanel>();
                }
            }
        }
    }

    public override void OnShow(object showParam = null)
    {
        // Unlike the new-server panel, the arguments come from ActivityManager, and the tab number
        // is read from the second element.
        List<string> showParameters = Singleton<ActivityManager>.GetInstance().GetShowArgs();

        if (showParameters == null)
        {
            if (mTabWorldBoss != null)
            {
                mTabWorldBoss.pressed = true;
            }
        }
        else if (showParameters.Count > 1 && showParameters[1] != null)
        {
            // A failed parse leaves the default of 0 behind, so an unreadable string takes the
            // case 0 branch.
            int tabIndex = 0;
            try
            {
                // For example, a second argument of "3" presses the team play tab. A list with
                // only one element, or a null second element, skips this branch and the final else
                // opens world boss.
                tabIndex = Convert.ToInt32(showParameters[1]);
            }
            catch (Exception e)
            {
                DebugLog.LogException(e.Message.ToString());
            }

            switch (tabIndex)
            {
                case 0:
                    if (mTabLiveness != null)
                    {
                        mTabLiveness.pressed = true;
                    }
                    break;
                case 1:
                    if (mTabWorldBoss != null)
                    {
                        mTabWorldBoss.pressed = true;
                    }
                    break;
                case 2:
                    if (mTabFieldArea != null)
                    {
                        mTabFieldArea.pressed = true;
                    }
                    break;
                case 3:
                    if (mTabTeamPlay != null)
                    {
                        mTabTeamPlay.pressed = true;
                    }
                    break;
                case 4:
                    if (mTabRres != null)
                    {
                        mTabRres.pressed = true;
                    }
                    break;
                case 5:
                    if (mTabWeekend != null)
                    {
                        mTabWeekend.pressed = true;
                    }
                    break;
                default:
                    if (mTabLiveness != null)
                    {
                        mTabLiveness.pressed = true;
                    }
                    break;
            }
        }
        else
        {
            if (mTabWorldBoss != null)
            {
                mTabWorldBoss.pressed = true;
            }
        }

        if (grid != null)
        {
            // The tabs are laid out again after the tab change on every show.
            grid.Reposition();
        }
    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
        // Only the references are dropped; the tab objects and panel components stay on their
        // GameObjects.
        mWorldBossPanel = null;
        mFieldAreaPanel = null;
        mTeamPlayPanel = null;
        mRresPanel = null;

        mTabLiveness = null;
        mTabWorldBoss = null;
        mTabFieldArea = null;
        mTabTeamPlay = null;
        mTabRres = null;
        mTabWeekend = null;

        grid = null;
    }
}
