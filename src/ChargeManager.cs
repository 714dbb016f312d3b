using System.Collections.Generic;
using Common;
using FenteDex;
using UnityEngine;
using Assets.Scripts.Logic.Utility;

/// <summary>
/// The top-up offers of the channel's charge config, the top-up window (PCZ_ChongZhi) and the
/// store behind it. The store here is a stand-in that never takes a payment.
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
    /// Asks the store to pay for an offer; the stand-in answers unpaid, so nothing is bought.
    /// </summary>
    public void BuyCharge(int douDou, string biCode, string code, string feename)
    {
        Debug.Log(string.Format("charge {0} ({1} {2} {3}): unpaid", feename, douDou, biCode, code));
        RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("CHARGE_UNPAID");
    }
}
