/*
 * Reads a configuration packet from a BitMemStream into the static fields of ConfigInfo. The
 * packet holds three mystery-shop values, then a count-prefixed list of sheet ID and RenewInfo
 * pairs, then one PetSkillInfo block. A config-changed game event is raised at the end. Each
 * Serial call consumes the next field, so the read order in OnBasicInfoReceived, RenewInfo.Serial
 * and PetSkillInfo.Serial must match the sender's write order exactly. GetRenewInfo serves lookups
 * from the stored records once a packet has been read.
 */
using System.Collections.Generic;
using ZenraLix;

using FenteDex;


public class RenewInfo
{
    private uint mHonor;
    private int mMoney;

    public RenewInfo()
    {

    }

    /// <summary>
    /// Honor is read before money; swapping these two calls would misread both values and every
    /// field after them.
    /// </summary>
    public void Serial(ref BitMemStream bms)
    {
        bms.Serial(ref mHonor);
        bms.Serial(ref mMoney);
    }

    public uint GetHonor()
    {
        return mHonor;
    }

    public int GetMoney()
    {
        return mMoney;
    }
}

public class PetSkillInfo
{
    public int mWhilteSkillNB;
    public int mGreenSkillNB;
    public int mBlueSkillNB;
    public int mPurpleSkillNB;
    public int mOrangeSKillNB;

    public int mWhiteGiftNB;
    public int mGreenGiftNB;
    public int mBlueGiftNB;
    public int mPurpleGiftNB;
    public int mOrangeGiftNB;

    /// <summary>
    /// The five skill counts come before the five gift counts, in the same colour order in both
    /// groups.
    /// </summary>
    public void Serial(ref BitMemStream bms)
    {
        bms.Serial(ref mWhilteSkillNB);
        bms.Serial(ref mGreenSkillNB);
        bms.Serial(ref mBlueSkillNB);
        bms.Serial(ref mPurpleSkillNB);
        bms.Serial(ref mOrangeSKillNB);

        bms.Serial(ref mWhiteGiftNB);
        bms.Serial(ref mGreenGiftNB);
        bms.Serial(ref mBlueGiftNB);
        bms.Serial(ref mPurpleGiftNB);
        bms.Serial(ref mOrangeGiftNB);
    }
}


public class ConfigInfo 
{
    public static string MysteryLuckGoods;
    public static uint MysteryMaxBuy;
    public static int MysteryFlushPay;
    public static Dictionary<uint, RenewInfo> mRenewInfo = new Dictionary<uint, RenewInfo>();
    public static PetSkillInfo mPetSkillInfo = new PetSkillInfo();


    public static void OnBasicInfoReceived(ref BitMemStream bms)
    {
        // Clearing first keeps records from an earlier packet from surviving. mPetSkillInfo is not
        // recreated, so its fields are overwritten in place.
        mRenewInfo.Clear();

        bms.Serial(ref MysteryLuckGoods);
        bms.Serial(ref MysteryMaxBuy);
        bms.Serial(ref MysteryFlushPay);

        int size = 0;
        // When size is zero or negative, the loop is skipped and no records are read.
        bms.Serial(ref size);

        for (int i = 0; i < size; ++i)
        {
            uint sheetID = 0;
            bms.Serial(ref sheetID);

            RenewInfo info = new RenewInfo();
            info.Serial(ref bms);

            // For a duplicate sheetID, the first record is kept. The later record is still read so
            // the stream stays aligned for the fields that follow.
            if(!mRenewInfo.ContainsKey(sheetID))
            {
                mRenewInfo.Add(sheetID, info);
            }
        }

        mPetSkillInfo.Serial(ref bms);

        ClientEventManager.GetInstance().AddEvent(Common.GameEventID.GEConfInfoChanged);
    }


    /// <summary>
    /// Returns null for an unknown sheet ID, which includes any lookup made before a packet has
    /// arrived.
    /// </summary>
    public static RenewInfo GetRenewInfo(uint sheetID)
    {
        if(mRenewInfo != null && mRenewInfo.ContainsKey(sheetID))
        {
            return mRenewInfo[sheetID];
        }

        return null;
    }
}
