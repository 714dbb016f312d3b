/*
 * Follows the same tab-strip pattern with two tabs. Awake copies a template tab twice as "0item"
 * and "1item", labels each copy, links it to a hidden content root ("tese" and "duobei"), and gets
 * or adds a WeekendPanel or DuobeiExpPanel there. OnShow reads the second show argument from
 * ActivityManager to pick tab 0 or 1, and falls back to the first tab in every other case.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Common;
using FenteDex;
using T3StringManager;

/// <summary>
/// 周末活动界面
/// </summary>
class WeekendActivity : TempPanelBase
{
    public WeekendPanel mSpecialPanel = null;
    public DuobeiExpPanel mDuobeiExpPanel = null;

    ExUITab mTabSpecial = null;
    ExUITab mTabDuobeiExp = null;

    ExUIGrid grid = null;

    private void Awake()
    {
        GameObject root = ObjectCommon.GetChild(gameObject, "type");
        // A missing node in the type/sv/ExUIGrid/item chain stops Awake early and leaves both tabs
        // null.
        if (null == root) return;

        GameObject objExUIGrid = ObjectCommon.GetChild(root, "sv/ExUIGrid");
        if (null == objExUIGrid) return;

        grid = objExUIGrid.GetComponent<ExUIGrid>();
        if (null == grid) return;

        GameObject item = ObjectCommon.GetChild(objExUIGrid, "item");
        if (null == item) return;

        UISprite prompt = ObjectCommon.GetChildUISprite(item, "prompt/s1");
        if(prompt != null){
            // Only the prompt sprite is hidden on the template before copying, so both copies
            // start with that sprite hidden.
            prompt.gameObject.SetActive(false);
        }

        item.SetActive(false);

        // Numbering starts at 0 here, giving "0item" and "1item", which match the lookups below
        // and the tab numbers OnShow handles.
        for (int i = 0; i < 2; i++)
        {
            GameObject ret = NGUITools.AddChild(objExUIGrid, item);
            ret.SetActive(true);
            ret.name = string.Format("{0}item", i.ToString());
            ret.transform.localPosition = item.transform.localPosition;
        }
        grid.Reposition();

        mTabSpecial = ObjectCommon.GetChildExUITab(objExUIGrid, "0item");
        if (mTabSpecial != null)
        {
            if(mTabSpecial.label != null){
                mTabSpecial.label.text = StringManagerParser.instance().GetStaticStringVal("Special");
            }
            GameObject special = ObjectCommon.GetChild(gameObject, "tese");
            if (special != null)
            {
                special.SetActive(false);
                // The root is hidden before it is linked, so neither view is visible until a tab
                // is pressed.
                mTabSpecial.relateObject = special;
                mSpecialPanel = special.GetComponent<WeekendPanel>();
                if (null == mSpecialPanel)
                {
                    mSpecialPanel = special.AddComponent<WeekendPanel>();
                }
            }
        }

        mTabDuobeiExp = ObjectCommon.GetChildExUITab(objExUIGrid, "1item");
        if (mTabDuobeiExp != null)
        {
            if(mTabDuobeiExp.label != null){
                mTabDuobeiExp.label.text = StringManagerParser.instance().GetStaticStringVal("Duobei");
            }
            GameObject duobei = ObjectCommon.GetChild(gameObject, "duobei");
            if (duobei != null)
            {
                duobei.SetActive(false);
                mTabDuobeiExp.relateObject = duobei;
                mDuobeiExpPanel = duobei.GetComponent<DuobeiExpPanel>();
                if (null == mDuobeiExpPanel)
                {
                    mDuobeiExpPanel = duobei.AddComponent<DuobeiExpPanel>();
                }
            }
        }
    }

    public override void OnShow(object showParam = null)
    {
        List<string> showParameters = Singleton<ActivityManager>.GetInstance().GetShowArgs();

        if (showParameters == null)
        {
            if (mTabSpecial != null)
            {
                mTabSpecial.pressed = true;
            }
        }
        else if (showParameters.Count > 1 && showParameters[1] != null)
        {
            // A failed parse leaves 0 and selects the special tab, as does any number other than
            // 1.
            int tabIndex = 0;
            try
            {
                // For example, the arguments ["x","1"] press the Duobei tab, while a one-element
                // list reaches the final else and presses the special tab.
                tabIndex = Convert.ToInt32(showParameters[1]);
            }
            catch (Exception e)
            {
                DebugLog.LogException(e.Message.ToString());
            }

            switch (tabIndex)
            {
                case 0:
                    if (mTabSpecial != null)
                    {
                        mTabSpecial.pressed = true;
                    }
                    break;
                case 1:
                    if (mTabDuobeiExp != null)
                    {
                        mTabDuobeiExp.pressed = true;
                    }
                    break;
                default:
                    if (mTabSpecial != null)
                    {
                        mTabSpecial.pressed = true;
                    }
                    break;
            }
        }
        else
        {
            if (mTabSpecial != null)
            {
                mTabSpecial.pressed = true;
            }
        }

        if (grid != null)
        {
            grid.Reposition();
        }
    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
        // Only the panel and tab references are cleared here.
        mSpecialPanel = null;
        mDuobeiExpPanel = null;
        mTabSpecial = null;
        mTabDuobeiExp = null;
    }
}
