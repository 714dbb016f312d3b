/*
 * Holds the state shared between callers and the two confirmation panels: the prompt text, the OK
 * and cancel callbacks, and the VIP experience icon and description lines. Callers fill these
 * fields through ShowAffrimWindow or ShowVipAffrimWindow, which then open PAF_Affirm or
 * PVA_VIPAffirm. The panels read the fields back when shown and invoke the callbacks on a button
 * click. SetVIPExpInfo prepares the icon and the two lines the VIP panel displays, so it has to
 * run before ShowVipAffrimWindow for that panel to show current values.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using FenteDex;
using T3StringManager;

class AffrimManager : Singleton<AffrimManager>
{
	public string WarningWords;

    public Common.VoidDelegate OnAffirmed;
    public Common.VoidDelegate OnCanceled;
    public Common.BoolDelegate OnNeedConfirmed;

    public EVipAddExpType mType;
    public string mDesc1;
    public string mDesc2;
    public string mIcon;

    /// <summary>
    /// 通用的param, 要使用必须按次序AddParam, 退出方法需要ClearParam
    /// </summary>
    public List<object> paramList = new List<object>(); 

    public void AddParam(object param)
    {
        if (paramList != null)
        {
            paramList.Add(param);
        }
    }
    
    public void ClearParam()
    {
        if (paramList != null )
        {
            paramList.Clear();
        }
    }

    public void ShowAffrimWindow(string warningWords, Common.VoidDelegate onAffirmed = null, Common.VoidDelegate onCanceled = null)
	{
        OnAffirmed = onAffirmed;
        OnCanceled = onCanceled;
        WarningWords = warningWords;
        GameUIManager.instance.ShowWindow("PAF_Affirm", true);
    }

    public void ShowVipAffrimWindow(string warningWords, Common.VoidDelegate onAffirmed, Common.VoidDelegate onCanceled)
    {
        OnAffirmed = onAffirmed;
        OnCanceled = onCanceled;
        WarningWords = warningWords;
        GameUIManager.instance.ShowWindow("PVA_VIPAffirm", true);
    }

    public void HideAffrimWindow()
	{
        // With the callbacks cleared here, a later click finds them null and invokes nothing; only
        // PAF_Affirm is hidden, not the VIP window.
        OnAffirmed = null;
        OnCanceled = null;
        WarningWords = null;

        GameUIManager.instance.ShowWindow("PAF_Affirm", false);
    }

    public void SetVIPExpInfo(EVipAddExpType veType)
    {
        mIcon = "exp";

        UserEntity entity = EntityManager.GetInstance().GetUserEntity();
        // With no user entity, mIcon is already set but mDesc1 and mDesc2 keep whatever they held
        // before.
        if (entity == null)
        {
            return;
        }
        mDesc1 = string.Format(StringManagerParser.instance().GetStaticStringVal("current_vip_add"), entity.GetVipLevelValue(), VipManager.GetInstance().getBonusBaseOnVipLevel(veType).ToString());

        uint nextUpVipLevel = 0;
        bool isMaxVipLevel = false;
        uint nextBonus = VipManager.GetInstance().getNexBonusOnVipLevel(veType, ref nextUpVipLevel, ref isMaxVipLevel);

        // At the top VIP level mDesc2 is a fixed text; otherwise it reuses the current_vip_add
        // format with the level and bonus that getNexBonusOnVipLevel reports through its ref
        // arguments.
        if (isMaxVipLevel)
        {
            mDesc2 = StringManagerParser.instance().GetStaticStringVal("max_vip_exp_add");
        }
        else
        {
            mDesc2 = string.Format(StringManagerParser.instance().GetStaticStringVal("current_vip_add"), nextUpVipLevel, nextBonus);
        }
    }
}
