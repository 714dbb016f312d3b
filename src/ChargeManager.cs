using System.Collections.Generic;
using Common;
using FenteDex;
using UnityEngine;
using Assets.Scripts.Logic.Utility;

/// <summary>
/// The top-up offers of the channel's charge config, the top-up window (PCZ_ChongZhi) and the
/// store behind it.
/// </summary>
public class ChargeManager : Singleton<ChargeManager>
{
    public class ChargeConfig
    {
        public List<ChargeInfo> mChargeList = new List<ChargeInfo>();
    }

    public ChargeConfig mChargeCfg = new ChargeConfig();

    public void Init()
    {
        mChargeCfg = new ChargeConfig();
    }

    public void Load(byte[] bytes)
    {
        if (bytes == null)
        {
            return;
        }
        mChargeCfg = GenericXmlSerializer.ReadFromXmlString<ChargeConfig>(System.Text.Encoding.UTF8.GetString(bytes));
    }

    public void Go2Charge()
    {
        GameUIManager.instance.ShowWindow("PCZ_ChongZhi", true);
    }

    public void CloseChargeUI()
    {
        GameUIManager.instance.ShowWindow("PCZ_ChongZhi", false);
    }

    /// <summary>
    /// Asks the store to pay for an offer; unpaid, the user is told that nothing was bought.
    /// </summary>
    public void BuyCharge(int douDou, string biCode, string code, string feename)
    {
        StoreSdk.Pay(code, douDou, paid =>
        {
            if (!paid)
                RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("CHARGE_UNPAID");
        });
    }
}
