/*
 * Reads and writes system-setting values in Unity PlayerPrefs, storing each as a string under the
 * T3.* keys declared below. Floats are parsed back with Convert.ToSingle, booleans are compared
 * with the bool.ToString text "True", and display counts must be all digits on both write and
 * read. The setters ignore empty keys or values and do not call PlayerPrefs.Save, so persisting is
 * left to the caller.
 */
using UnityEngine;
using FenteDex;

public class SysSetPlayerPrefsManager : Singleton<SysSetPlayerPrefsManager>
{
    public const string T3AudioKey = "T3.AUDIO";

    public const string T3MusicKey = "T3.MUSIC";

    public const string T3FxKey = "T3.FX";

    public const string T3PetKey = "T3.PET";

    public const string T3HidePushKey = "T3.HIDEPUSH";

    public const string T3HidePlyMsgKey = "T3.HIDEPLYMSG";

    public const string T3VisiblePlayerKey = "T3.VISIBLEPLAYER";

    public const string T3PlayerNameKey = "T3.PLAYERNAME";

    public const string T3PlayerTouchMoveKey = "T3.PLAYERTOUCHMOVE";

    public const string T3QualityLevelKey = "T3.QualityLevel";

    /// <summary>
    /// A missing or unparsable value returns false and leaves rOutVolume unchanged; for example, a
    /// stored "0.5" yields 0.5f and true. Parsing follows the current culture.
    /// </summary>
    public bool GetSysSettingConfigFloat(string mkey, ref float rOutVolume)
    {
        if (string.IsNullOrEmpty(mkey))
            return false;

        string volume = PlayerPrefs.GetString(mkey);
        try
        {
            rOutVolume = System.Convert.ToSingle(volume);
        }
        catch (System.Exception)
        {
            return false;
        }

        return true;
    }

    public void SetSysSettingConfig(string mkey, string volume)
    {
        if (string.IsNullOrEmpty(mkey) || string.IsNullOrEmpty(volume))
            return;

        PlayerPrefs.SetString(mkey, volume);
    }

    public void SetSysConfigBool(string mkey, string hide)
    {
        if (string.IsNullOrEmpty(mkey) || string.IsNullOrEmpty(hide))
            return;

        PlayerPrefs.SetString(mkey, hide);
    }

    /// <summary>
    /// For a non-empty key, returns true only when the stored text is exactly "True", so a missing
    /// key gives false. For an empty key, the answer comes from the effects-hide flag of the
    /// display setting at the current quality level, or false if that level has no entry.
    /// </summary>
    public bool GetSysConfigBool(string mkey)
    {
        string volume = PlayerPrefs.GetString(mkey);
		if(!string.IsNullOrEmpty(mkey)){
			return volume == true.ToString();
		}
        int nLevel = HardWareQuality.GetQualityLevel();
        if (xyjClient.Setting.DisplaySet.Count <= nLevel)
        {
            return false;
        }
        else 
        {
            return xyjClient.Setting.DisplaySet[nLevel].IsFxHide;			
        }

    }

    /// <summary>
    /// 设置伙伴昵称是否显示
    /// </summary>
    /// <param name="mkey"></param>
    /// <param name="hide"></param>
    public void SetSysDispName(string mkey, string hide)
    {
        if (string.IsNullOrEmpty(mkey) || string.IsNullOrEmpty(hide))
            return;

        PlayerPrefs.SetString(mkey, hide);
    }
    /// <summary>
    /// 获得伙伴昵称是否显示的配置
    /// </summary>
    /// <param name="mkey"></param>
    /// <returns></returns>
    public bool GetSysDispName(string mkey)
    {
        bool hide = true;
        if (string.IsNullOrEmpty(mkey))
            return true;
        string result = PlayerPrefs.GetString(mkey);
        if (string.IsNullOrEmpty(result))
        {
            return true;
        }
        if(!string.IsNullOrEmpty(mkey))
        {
            return result == true.ToString();
        }
        return hide;
    }
	
    /// <summary>
    /// Stores only non-empty all-digit strings; for example, "12" is saved, while "-3" or "1.5" is
    /// ignored.
    /// </summary>
    public void SetSysDisplayNumConfig(string mkey, string playerNum)
    {
        if (string.IsNullOrEmpty(mkey) || string.IsNullOrEmpty(playerNum))
            return;

		for(int i_loop=0; i_loop<playerNum.Length;++i_loop)
		{
			if ( !(char.IsDigit(playerNum, i_loop)))
		  	{
		  	    return;
		  	}
		}
		
        PlayerPrefs.SetString(mkey, playerNum);
    }
	
	/// <summary>
	/// Returns null for an empty key or for stored text containing a non-digit; a missing key comes
	/// back as an empty string.
	/// </summary>
	public string GetSysDisplayNumConfig(string mkey)
    {
        if (string.IsNullOrEmpty(mkey))
            return null;

        string playerNum = PlayerPrefs.GetString(mkey);
	
		for(int i_loop=0; i_loop<playerNum.Length;++i_loop)
		{
		  if ( !(char.IsDigit(playerNum, i_loop)))
		  {
		      return null;
		  }
		}
		
        return playerNum;
    }
	
}
