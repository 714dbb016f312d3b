/*
 * Drives the charge panel: Awake wires its buttons and registers OnChargeSelect for
 * GEChargeSelect, which OnRemove unregisters. Each OnShow rebuilds the list from ChargeManager's
 * charge list in the BetterShow coroutine and selects the first row. The selected ChargeInfo,
 * delivered by the event, fills the tooltip and is what the buy button purchases.
 */
using System.Collections.Generic;
using UnityEngine;
using FenteDex;
using T3Sheets;

class UIChargePanel : GameUIPanelBase
{
    ExUIRichLabel mRLabelTooltip;
    ExUIListViewTest mListView;
    ExUIButton mChargeAwardBtn;
    /// <summary>
    /// Set only by OnChargeSelect and reset on each show, so buying does nothing until a row has
    /// been selected.
    /// </summary>
    ChargeInfo mChargeInfo = null;
    /// <summary>
    /// Reused for every tooltip; its Length is zeroed before each build.
    /// </summary>
    System.Text.StringBuilderEx mStrBuilder = new System.Text.StringBuilderEx(32);
	void Awake()
	{
		GameObject win = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
		if(null == win)
		{
			Debug.LogError("win obj null");
			return;
		}

		ExUIButton btnBuy = ObjectCommon.GetChildExUIButton(win, "b5");
		if(null != btnBuy)
		{
            // Uses += so it adds to any handler already on the button, while the other buttons
            // replace theirs with =.
            btnBuy.OnButtonClick += this.OnButtonBuyClicked;        
        }

		ExUIButton btnQuit = ObjectCommon.GetChildExUIButton(win, "b6");
		if(null != btnQuit)
		{
			btnQuit.OnButtonClick = this.OnButtonQuitClicked;
		}

		mRLabelTooltip = ObjectCommon.GetChildRichLabel(win, "rl30");

		mListView = ObjectCommon.GetChildExUIListViewTest(win, "sv/ExUIGrid/ExUIDragPanelContents/list_acc");

        mChargeAwardBtn = ObjectCommon.GetChildExUIButton(win, "b7");
        if (mChargeAwardBtn != null)
        {
            mChargeAwardBtn.OnButtonClick = OnShowChargeAward;
        }

        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEChargeSelect, OnChargeSelect);
	}

    void OnShowChargeAward()
    {
        List<string> args = new List<string>();
        // The award panel receives the single argument "5".
        args.Add(5.ToString());
        if (args != null && string.IsNullOrEmpty(args[0]))
        {
            return;
        }
        GameUIManager.instance.ShowWindow(Common.PanelID.PAw_Award, true, args);
    }

	public override void OnShow (object showParam = null)
	{
		mChargeInfo = null;

        if (mRLabelTooltip != null)
        {
            mRLabelTooltip.text = string.Empty;
        }

        // Stopping first keeps only one BetterShow running when OnShow is called again.
        StopCoroutine("BetterShow");
        StartCoroutine("BetterShow");
	}

	public override void OnClose ()
	{
		// Stops a rebuild still in progress so it cannot add rows to the cleared list.
		StopCoroutine("BetterShow");

		if(null != mListView)
		{
            mListView.Clear();
		}
	}

    void OnChargeSelect(ClientEvent eve)
	{
        mChargeInfo = eve.GetParameter<ChargeInfo>(0);
        if (mChargeInfo == null)
        {
            ClientCommon.Log("empty charge info");
            return;
        }

        // This game ID gets a short tooltip: name, inline icon tag, a blank line, then the info
        // text.
        if (xyjClient.mADIDConfg.GameID == "1316")
        {
            if (mRLabelTooltip != null)
            {
                mStrBuilder.Length = 0;
                mStrBuilder.Append(mChargeInfo.Name);
                mStrBuilder.Append("<I=1,84,84>#item_1:blue_1</I>");
                mStrBuilder.Append("\n\n");
                mStrBuilder.Append(mChargeInfo.Info);
                mRLabelTooltip.text = mStrBuilder.ToString();
            }
        }
        else if(mRLabelTooltip != null)
		{
            mStrBuilder.Length = 0;
            // Other IDs get a first line of two static strings and BlueDiamond, then the icon tag,
            // a line with RMB and the "Yuan" string, then the info text.
            mStrBuilder.AppendFormat("{0}{1}{2}\n", T3StringManager.StringManagerParser.instance().GetStaticStringVal("money_text_yuanbao"),
                                                    T3StringManager.StringManagerParser.instance().GetStaticStringVal("ChengHao"),
                                                    mChargeInfo.BlueDiamond.ToString());
            mStrBuilder.Append("<I=1,84,84>#item_1:blue_1</I>");
            mStrBuilder.Append("\n");
            mStrBuilder.AppendFormat("{0}{1}", mChargeInfo.RMB.ToString(), T3StringManager.StringManagerParser.instance().GetStaticStringVal("Yuan"));
            mStrBuilder.Append("\n\n");
            mStrBuilder.Append(mChargeInfo.Info);
			mRLabelTooltip.text = mStrBuilder.ToString();
		}
	}

	public override void OnRemove()
	{
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEChargeSelect, OnChargeSelect);
        mChargeAwardBtn = null;
	}

	void OnButtonBuyClicked()
	{
        if (mChargeInfo == null)
        {
            return;
        }
        Singleton<ChargeManager>.GetInstance().BuyCharge(mChargeInfo.DouDou, mChargeInfo.BICode, mChargeInfo.Code, mChargeInfo.Feename);
	}

	void OnButtonQuitClicked()
	{
        Singleton<ChargeManager>.GetInstance().CloseChargeUI();
	}

    System.Collections.IEnumerator BetterShow()
    {
        if (null == mListView) yield break;
        mListView.Clear();
        if (Singleton<ChargeManager>.GetInstance().mChargeCfg.mChargeList == null)
        {
            Debug.LogError("charge list null!!!");
            yield break;
        }

        for (int i = 0; i < Singleton<ChargeManager>.GetInstance().mChargeCfg.mChargeList.Count; i++)
        {
            ChargeInfo chargeInfo = Singleton<ChargeManager>.GetInstance().mChargeCfg.mChargeList[i];
            // A null entry ends the build early: later entries are not added and no row gets
            // selected.
            if (chargeInfo == null) yield break;

            ChargeItem item = mListView.AddElmToList<ChargeItem>();
            if (item == null)
            {
                Debug.LogError("null charge item....");
                yield break;
            }
            item.LoginInit(chargeInfo, false);
        }

        // Waits one frame after adding the rows before selecting row 0.
        yield return 0;
        mListView.Select(0);

    }
}
