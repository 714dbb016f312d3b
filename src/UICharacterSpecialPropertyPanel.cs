/*
 * Shows two groups of numeric labels, one group for the Force special-property list and one for
 * FendForce, each filled from SpecialPropertyManager. Awake finds the window and all labels by
 * child path, wires the close button, fills the labels once and subscribes to the special-property
 * change event. OnShow and the event handler refill the same labels, and OnRemove unsubscribes and
 * drops both label arrays. UpdateSpecialPropertiesLabel picks the label array from the list's own
 * type, so either list can be passed to it.
 */
using Common;
using UnityEngine;
using FenteDex;
 


public class UICharacterSpecialPropertyPanel : GameUIPanelBase
{
 


    /// <summary>
    /// Child names for Force labels under "lv1/at3/". The index is both the label slot and the
    /// SpecialPropertyStateType value shown there, so entries must follow the enum order. For
    /// example, state 8 is shown in "l2".
    /// </summary>
    public static string[] NameUIEquip_Lab_Force_SpecialProperty = new string[]
    {
        "NULL",
        "NULL",
        "NULL",
        "NULL",
        "NULL",
        "NULL",
        "NULL",
        "NULL",
        "l2",
        "l3",
        "l5",
        "l1",
        "l4",
        "l7",
        "l8",
        "l6",
    };
    /// <summary>
    /// Same layout as the Force table. Each name is its Force counterpart's number plus eight, so
    /// state 8 is shown in "l10".
    /// </summary>
    public static string[] NameUIEquip_Lab_FendForce_SpecialProperty = new string[]
    {
        "NULL",
        "NULL",
        "NULL",
        "NULL",
        "NULL",
        "NULL",
        "NULL",
        "NULL",
        "l10",
        "l11",
        "l13",
        "l9",
        "l12",
        "l15",
        "l16",
        "l14",
    };


   

    /// <summary>
    /// Sixteen slots indexed by state value. A null slot is skipped when values are written.
    /// </summary>
    private UILabel[] mForceSpecialPropertyLabel;
    private UILabel[] mFendForceSpecialPropertyLabel;



    /// <summary>
    /// Shared builder for child paths. Its Length is reset before each path is built.
    /// </summary>
    private StringBuilderEx mSB = new StringBuilderEx();
      private void Awake()
    {

        mWindow = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);

        #region 关闭按钮

        GameObject closeBtn = ObjectCommon.GetChild(mWindow, "lv0/bquit", false);
        if (closeBtn != null)
        {
            UIEventListener.Get(closeBtn).onClick = OnClickCloseButton;
          
        }
        #endregion
        #region 力修term
        mForceSpecialPropertyLabel = new UILabel[16];


        for (int i = 0; i < 16 && i < mForceSpecialPropertyLabel.Length; i++)
        {
            // Clearing the builder keeps paths from previous iterations out of the lookup.
            mSB.Length = 0;
            mSB.AppendFormat("lv1/at3/{0}", NameUIEquip_Lab_Force_SpecialProperty[i]);
            mForceSpecialPropertyLabel[i] = ObjectCommon.GetChildUILabel(mWindow, mSB.ToString());
            if (mForceSpecialPropertyLabel[i] != null)
            {
                // Only Force labels are preset to "0". FendForce labels keep their prefab text
                // until data arrives.
                mForceSpecialPropertyLabel[i].text = "0";
            }
        }
        #endregion

        #region 持久力Term

        mFendForceSpecialPropertyLabel = new UILabel[16];

        for (int i = 0; i < 16 && i < mFendForceSpecialPropertyLabel.Length; i++)
        {
            mSB.Length = 0;
            mSB.AppendFormat("lv1/at3/{0}", NameUIEquip_Lab_FendForce_SpecialProperty[i]);
            mFendForceSpecialPropertyLabel[i] = ObjectCommon.GetChildUILabel(mWindow, mSB.ToString());

        }
        #endregion



        // The entity itself is not used. It only gates the initial fill.
        UserEntity userEntity = Singleton<EntityManager>.GetInstance().GetEntity(0) as UserEntity;
        if (userEntity != null)
        {

            SpecialPropertyManager specialPropertyManager = Singleton<SpecialPropertyManager>.GetInstance();
            this.UpdateSpecialPropertiesLabel(specialPropertyManager.GetSpecialPropertyList(SpecialPropertyType.Force));
            this.UpdateSpecialPropertiesLabel(specialPropertyManager.GetSpecialPropertyList(SpecialPropertyType.FendForce));
        }
        // The same delegate is removed in OnRemove. Without that, events could still reach this
        // panel after its label arrays are cleared.
        RealSingleton<ClientEventManager>.Instance.AddProcessFunction(Common.GameEventID.GESpecialPropertistChanged, UpdateSpecialProperties);
    }




    /// <summary>
    /// Writes each state's Value into the label at the same index. A property that GetProperty
    /// returns as null leaves its label unchanged, and a list whose type is neither Force nor
    /// FendForce changes nothing.
    /// </summary>
    private void UpdateSpecialPropertiesLabel(SpecialPropertyList specialPropertyList)
    {

        if (specialPropertyList == null)
        {
            Debug.LogWarning("###################### specialPropertyList is null");
            return;
        }

        if (specialPropertyList.type == SpecialPropertyType.Force)
        {
            for (int i = 0; i < 16 && i < mForceSpecialPropertyLabel.Length; i++)
            {
                if (mForceSpecialPropertyLabel[i] != null && specialPropertyList.GetProperty((SpecialPropertyStateType)i) != null)
                {
                    mForceSpecialPropertyLabel[i].text = specialPropertyList.GetProperty((SpecialPropertyStateType)i).Value.ToString();
                }
            }
        }
        else if (specialPropertyList.type == SpecialPropertyType.FendForce)
        {
            for (int i = 0; i < 16 && i < mFendForceSpecialPropertyLabel.Length; i++)
            {
                if (mFendForceSpecialPropertyLabel[i] != null && specialPropertyList.GetProperty((SpecialPropertyStateType)i) != null)
                {
                    mFendForceSpecialPropertyLabel[i].text = specialPropertyList.GetProperty((SpecialPropertyStateType)i).Value.ToString();
                }
            }
        }
    }
    /// <summary>
    /// Nothing is released on close. The event subscription stays active until OnRemove.
    /// </summary>
    public override void OnClose()
    {

    }
    /// <summary>
    /// Refills both groups each time the panel is shown. Here GetUserEntity is the gate, not
    /// GetEntity(0).
    /// </summary>
    public override void OnShow(object showParam=null)
    {
     
        UserEntity userEntity = Singleton<EntityManager>.GetInstance().GetUserEntity();
        if (userEntity != null)
        {


            SpecialPropertyManager specialPropertyManager = Singleton<SpecialPropertyManager>.GetInstance();
            this.UpdateSpecialPropertiesLabel(specialPropertyManager.GetSpecialPropertyList(SpecialPropertyType.Force));
            this.UpdateSpecialPropertiesLabel(specialPropertyManager.GetSpecialPropertyList(SpecialPropertyType.FendForce));
        }



    }

   



    private void OnClickCloseButton(GameObject go)
    {
        // Hides the window registered as "PEm_Element" through the UI manager.
        GameUIManager.instance.ShowWindow("PEm_Element", false);
    }
   
      public override void OnRemove()
    {

            // Unsubscribes before clearing the arrays so no refresh runs against null arrays.
            RealSingleton<ClientEventManager>.Instance.RemoveProcessFunction(Common.GameEventID.GESpecialPropertistChanged, UpdateSpecialProperties);

        mForceSpecialPropertyLabel = null;
        mFendForceSpecialPropertyLabel = null;
    }


    /// <summary>
    /// The event's contents are ignored. Both lists are read again from the manager.
    /// </summary>
    private void UpdateSpecialProperties(ClientEvent eve)//监听服务器下发信息  响应
    {
       


        UserEntity userEntity = Singleton<EntityManager>.GetInstance().GetEntity(0) as UserEntity;
        if (userEntity != null)
        {
            SpecialPropertyManager specialPropertyManager = Singleton<SpecialPropertyManager>.GetInstance();
            if (specialPropertyManager != null)
            {

                this.UpdateSpecialPropertiesLabel(specialPropertyManager.GetSpecialPropertyList(SpecialPropertyType.Force));
                this.UpdateSpecialPropertiesLabel(specialPropertyManager.GetSpecialPropertyList(SpecialPropertyType.FendForce));
            }
        }
    }

     /// <summary>
     /// Resolved in Awake from "Anchor/Window". All button and label paths are looked up under it.
     /// </summary>
     GameObject mWindow;



}
