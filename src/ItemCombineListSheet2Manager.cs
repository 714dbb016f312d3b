/*
 * Finds combine recipes by designer or by target in the sheet named by the client settings. The
 * recipe list is cached on first use until ClearData drops it.
 */
using System.Collections.Generic;
using FenteDex;
using T3Sheets;

/// <summary>
/// Finds combine recipes of the sheet named by Setting.CombineList2Name, by designer or target.
/// A prop designer's recipe inherits no legacy item.
/// </summary>
public class ItemCombineListSheet2Manager : Singleton<ItemCombineListSheet2Manager>
{
    List<CombineInfo> mCombines;

    public void ClearData()
    {
        mCombines = null;
    }

    List<CombineInfo> Combines
    {
        get
        {
            if (mCombines == null)
            {
                ItemCombineListSheet2 sheet = SheetManager.GetInstance().GetSheetByName(xyjClient.Setting.CombineList2Name) as ItemCombineListSheet2;
                if (sheet == null || sheet.Combines == null)
                {
                    // Nothing is cached on this path, so a missing sheet is looked up again on
                    // every access.
                    return new List<CombineInfo>();
                }
                mCombines = sheet.Combines;
            }
            return mCombines;
        }
    }

    public CombineInfo GetCombineInfo(string designer)
    {
        // Find returns the first match, or null when no recipe has that designer.
        return Combines.Find(c => c.Designer == designer);
    }

    public CombineInfo GetCombineIngoByTarget(string target)
    {
        return Combines.Find(c => c.Target == target);
    }

    public bool IsPropDesigner(string designer)
    {
        CombineInfo info = GetCombineInfo(designer);
        // An unknown designer has no recipe, so it is never a prop designer.
        return info != null && string.IsNullOrEmpty(info.Legacyitem);
    }
}
