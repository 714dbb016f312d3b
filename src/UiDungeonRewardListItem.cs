/*
 * One row of the sweep log, built in two steps. FlushBeginState writes the run number and the
 * start text. FlushRewardList then adds a finish line and the loot names to whatever the label
 * already holds.
 */
using System.Text;
using FenteDex;
using T3Sheets;
using T3StringManager;
using UnityEngine;

/// <summary>
/// One run of a dungeon sweep in the sweep window's log: its number and start line, then the
/// items it gave.
/// </summary>
public class UiDungeonRewardListItem : EXUIListItemTest
{
    private ExUIRichLabel mLabel;
    private uint mTaskCount;

    public override void Init(GameObject obj)
    {
        base.Init(obj);
        mLabel = ObjectCommon.GetChildRichLabel(obj, "rl1");
    }

    public uint GetTaseCount()
    {
        return mTaskCount;
    }

    public void FlushBeginState(uint taskCount)
    {
        // Stored so the owner can find this row again through GetTaseCount.
        mTaskCount = taskCount;
        if (mLabel != null)
        {
            mLabel.text = string.Format("{0}. {1}", taskCount, StringManagerParser.instance().GetStaticStringVal("dun_begin"));
        }
    }

    public void FlushRewardList(DungeonRushManager.SLootItem[] lootList)
    {
        if (mLabel == null)
        {
            return;
        }
        // Because it adds to the current text, FlushRewardList must follow FlushBeginState, and
        // calling it twice adds a second finish line.
        StringBuilder text = new StringBuilder(mLabel.text);
        text.Append('\n').Append(StringManagerParser.instance().GetStaticStringVal("dun_finish"));
        if (lootList != null)
        {
            foreach (DungeonRushManager.SLootItem loot in lootList)
            {
                ItemSheet sheet = Singleton<SheetManager>.GetInstance().GetItemSheet(loot.sheetId);
                if (sheet != null)
                {
                    // Loot whose sheet is not found is left out, and the names are separated by
                    // spaces. For example, run 2 reads "2. " plus the start text, then a new line
                    // with the finish text and the names.
                    text.Append(' ').Append(sheet.GetNameWithColor());
                }
            }
        }
        mLabel.text = text.ToString();
    }
}
