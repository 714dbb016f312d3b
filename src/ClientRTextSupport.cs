using System;
using Common;
using FenteDex;

/// <summary>
/// Rich-text pieces for labels: prices and amounts with their currency icon, rewards, times.
/// </summary>
public static class ClientRTextSupport
{
    public enum TDateTimeType
    {
        enDate,
        enTimeHHmm,
        enDateTimeHHmmss,
    }

    public static string GetMoneyRTextEx(TConsumeType type, long value)
    {
        return value + Singleton<MoneyManger>.GetInstance().GetImgRTxt(type);
    }

    /// <summary>As GetMoneyRTextEx, the number red when the player's money of that kind is short.</summary>
    public static string GetPriceRichTextEx(TConsumeType type, long price)
    {
        T3MoneyType moneyType;
        switch (type)
        {
            case TConsumeType.BoundMoney: moneyType = T3MoneyType.BOUND_MONEY; break;
            case TConsumeType.UnBoundMoney: moneyType = T3MoneyType.UNBOUND_MONEY; break;
            case TConsumeType.BoundYuanBao: moneyType = T3MoneyType.BOUND_YUANBAO; break;
            case TConsumeType.UnBoundYuanBao: moneyType = T3MoneyType.UNBOUND_YUANBAO; break;
            default: return GetMoneyRTextEx(type, price);
        }
        string num = price.ToString();
        ClientCommon.DrawStrWithEnable(ref num, price <= Singleton<MoneyManger>.GetInstance().GetMoneyValue(moneyType));
        return num + Singleton<MoneyManger>.GetInstance().GetImgRTxt(type);
    }

    public static string GetRewardRTextEx(T3Sheets.ItemSheet item, int count)
    {
        return string.Format(xyjClient.Setting.RewardTipsLabelStyle, item.m_Atlas, item.m_Icon, item.m_Name, "x", count);
    }

    /// <summary>Hours, minutes and seconds left, e.g. 01:02:03.</summary>
    public static string GetCountDownRTextEx(float seconds)
    {
        TimeSpan t = TimeSpan.FromSeconds(Math.Max(0f, seconds));
        return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)t.TotalHours, t.Minutes, t.Seconds);
    }

    /// <summary>Local time of seconds since 1970; false (and no text) for 0.</summary>
    public static bool GetLocalTimeRTextEx(uint time, TDateTimeType type, ref string str)
    {
        if (time == 0)
            return false;
        string format = type == TDateTimeType.enDate ? "yyyy-MM-dd" : type == TDateTimeType.enTimeHHmm ? "HH:mm" : "yyyy-MM-dd HH:mm:ss";
        str = ClientTime.GetDataTime(time).ToString(format);
        return true;
    }
}
