/*
 * Shows the rewards for resetting the level of one formation, chosen by index, and sends the reset
 * request when the player confirms. Awake wires the confirm and close buttons, finds the two
 * reward labels and subscribes to GEFormLvResetChange, and OnRemove unsubscribes. The index comes
 * either from the show arguments stored under PZD_ZhenfaDemotion, which OnShow reads once and then
 * removes, or from that event, which overwrites mIndex. Both paths end in FlushPanel, which looks
 * the formation up by index and writes its RewardMoney and RewardZhenqi into the labels.
 */
using System;
using System.Collections.Generic;
using Common;
using FenteDex;
using T3MsgHandle;
using UnityEngine;

class UIFormLevelRestTip : GameUIPanelBase
{
    private ExUIRichLabel mLabelZhenqi = null;

    private ExUIRichLabel mLabelUnbindMoney = null;

    /// <summary>
    /// 当前选择的法宝阵的 index， < 0 时表示非法的
    /// </summary>
    private int mIndex = -1;

    private void Awake()
    {
        GameObject winObj = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);

        // If the Anchor/Window child is missing, Awake returns before any button, label or event
        // is bound, and the panel does nothing afterwards.
        if ( null == winObj ) {
            UnityEngine.Debug.LogError( "can't find win obj in UIFormLevelRestTip" );
            return ;
        }

        ExUIButton btn = ObjectCommon.GetChildExUIButton( winObj, "expend/b1" );
        if ( btn != null ) {
            btn.OnButtonClick = OnLevelResetClicked;
        }
        // 关闭
        btn = ObjectCommon.GetChildExUIButton( winObj, "b_close" );
        if (btn != null) {
            btn.OnButtonClick = this.OnCloseBtnClick;
        }

        // 事件
        RealSingleton<ClientEventManager>.GetInstance().
            AddProcessFunction( GameEventID.GEFormLvResetChange,  OnFormLvResetChange );
        mLabelZhenqi = ObjectCommon.GetChildRichLabel( winObj, "expend/rl1" );
        mLabelUnbindMoney = ObjectCommon.GetChildRichLabel( winObj, "expend/rl2" );
    }

    public override void OnShow( object showParam = null )
    {
        // Reset first, so missing or unparsable arguments leave mIndex below zero and FlushPanel
        // draws nothing, instead of showing the previous formation.
        this.mIndex = -1;
        List<string> argList = GameUIManager.instance.GetShowArgs( PanelIdDefine.PZD_ZhenfaDemotion ) as List<string>;
        if ( argList != null && argList.Count > 0 ) {
            // 第一个参数为阵法的 index
            try {
                this.mIndex = Convert.ToInt32( argList[0] );
            }
            catch ( Exception err  ) {
                // A first argument that is not an integer is only logged; mIndex stays -1 and the
                // arguments are still removed below.
                DebugLog.LogException( err.Message );
            }          

            // Removing the arguments means a later show with no new arguments does not reuse this
            // index.
            GameUIManager.instance.RemoveShowArgs( PanelIdDefine.PZD_ZhenfaDemotion );
        }

        FlushPanel();   
    }

    private void OnCloseBtnClick()
    {
        GameUIManager.instance.ShowWindow( PanelIdDefine.PZD_ZhenfaDemotion,
            false, null, null );
    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
        // 事件
        RealSingleton<ClientEventManager>.GetInstance().
            RemoveProcessFunction( GameEventID.GEFormLvResetChange, OnFormLvResetChange );
    }

    /// <summary>
    /// 刷刷面板
    /// </summary>
    private void FlushPanel()
    {
        // With no valid index, or no formation at that index, the labels keep whatever text they
        // had before.
        if ( mIndex < 0 ) {
            return ;
        }

        PetFormation pf = Singleton<FormationManager>.GetInstance().GetFormationByIndex( this.mIndex );
        if ( pf == null ) {
            return ;
        }

        if ( mLabelUnbindMoney != null ) {
            int value = pf.RewardMoney;
            StringBuilderEx strMoney = new StringBuilderEx();
            // Writes the amount followed by an inline icon tag; for example, RewardMoney 500 gives
            // "500" with the tag appended.
            strMoney.AppendFormat("{0}{1}", value.ToString(), "<I=1,30,30>#item_1:tongqian</I>");
            mLabelUnbindMoney.text = strMoney.ToString();
        }

        if ( mLabelZhenqi != null ) {
            int value = pf.RewardZhenqi;
            UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
            StringBuilderEx str = new StringBuilderEx();
            str.AppendFormat("{0}{1}", value.ToString(), "<I=1,30,30>#item_1:zhenqi_s</I>");
            mLabelZhenqi.text = str.ToString();
        }
    }

    private void OnLevelResetClicked()
    {
        if ( mIndex < 0 ) {
            return ;
        }

        PetFormation pf = Singleton<FormationManager>.GetInstance().GetFormationByIndex( this.mIndex );
        if (pf == null) {
            return;
        }

        // The request goes by formation id, not by list index, and the panel closes right away
        // without waiting for a reply.
        MsgMagicWeapon.SendFormDowngrade( pf.getFormationId() );

        GameUIManager.instance.ShowWindow( PanelIdDefine.PZD_ZhenfaDemotion,
            false, null, null );
    }

    private void OnFormLvResetChange( ClientEvent eve )
    {
        // GetParameterInt32 writes into mIndex by ref, so the event decides which formation the
        // following refresh shows.
        eve.GetParameterInt32( ref this.mIndex );
        FlushPanel();  
    }
}
