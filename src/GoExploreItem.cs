/*
 * Fills one row of a dungeon list with the level text and name from the dungeon sheet it is given.
 * When its button is clicked, it hides the material guide window and queues an enter-dungeon event
 * carrying that sheet name. Init has to run before DataInit so the labels exist, and Release drops
 * the widget references.
 */
using UnityEngine;
using Common;
using T3Sheets;
using FenteDex;

public class GoExploreItem : EXUIListItemTest
{
    //关卡等级
    private UILabel mDungeonLevel;
    
    //关卡名称
    private ExUIRichLabel mDungonName;
    
    //开始探险按钮
    private ExUIButton mExploreBtn;

    private string mDungeonSheetName;
    
    public override void Init(GameObject obj)
    {
        base.Init(obj);

        mDungeonLevel = ObjectCommon.GetChildUILabel(obj, "level");
        if (mDungeonLevel != null)
        {
            mDungeonLevel.text = string.Empty;
        }

        mDungonName = ObjectCommon.GetChildRichLabel(obj, "name");
        if (mDungonName != null)
        {
            mDungonName.text = string.Empty;
        }

        mExploreBtn = ObjectCommon.GetChildExUIButton(obj, "b1");
        if (mExploreBtn != null)
        {
            mExploreBtn.OnButtonClick = OnClickExploreBtn;
        }
    }

    
  
    /// <summary>
    /// 数据初始化
    /// </summary>
    public void DataInit(string dungeonSheetName)
    {
        if (dungeonSheetName == null)
        {
            return;
        }
        // The name is kept even when the sheet is missing or incomplete, so the button still sends
        // it.
        mDungeonSheetName = dungeonSheetName;

        DungeonSheet dungeonSheet = Singleton<SheetManager>.GetInstance().GetSheetByName(dungeonSheetName) as DungeonSheet;
        if (dungeonSheet != null)
        {
            // Both texts must be present; a sheet missing either one leaves the labels as they
            // were.
            if (string.IsNullOrEmpty(dungeonSheet.Name) || string.IsNullOrEmpty(dungeonSheet.LevelDesc))
            {
                return;
            }
            if (mDungonName != null)
            {
                mDungonName.text = dungeonSheet.Name;
            }
            
            if (mDungeonLevel != null)
            {
                mDungeonLevel.text = dungeonSheet.LevelDesc;
            }
        }
    }

    

    /// <summary>
    /// 探险按钮点击事件
    /// </summary>
    void OnClickExploreBtn()
    {
        GameUIManager.instance.ShowWindow("PMG_MaterialGuide2",false);
        
        // The event carries the dungeon sheet name as its only parameter.
        ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEENTERDUNGDON);
        if (eve != null)
        {
            eve.SetID(GameEventID.GEENTERDUNGDON);
            eve.AddParameter(mDungeonSheetName);//id
        }
    }
    
    public override void Release()
    {
        base.Release();

        mDungeonLevel = null;
        mDungonName = null;
        mExploreBtn = null;
    }
}
