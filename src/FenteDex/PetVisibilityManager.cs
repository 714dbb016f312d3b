/*
 * Keeps one flag for whether other players' pets are hidden. The constructor loads the flag from
 * the "T3.PET" system setting, and every real change is pushed to every player entity in
 * EntityManager's list from index 1 on. SetHidePet both applies the flag and stores it back.
 */
using FenteDex;
using UnityEngine;

namespace FenteDex
{
    class PetVisibilityManager : Singleton<PetVisibilityManager>
    {
        private bool mHidePet = false;
        /// <summary>
        /// The setter only acts when the value differs from the field's default of false, so a
        /// stored false updates no entity at startup.
        /// </summary>
        public PetVisibilityManager()
        {
            // 初始化隐藏宠物
            HidePet = GetHidePet();
        }
        public bool HidePet
        {
            set
            {
                // Assigning the current value again does nothing, so entities are not rewalked.
                if (mHidePet != value)
                {
                    mHidePet = value;
                    SetAllPetVisible();
                }
            }

            get { return mHidePet; }
        }
        public void SetAllPetVisible()
        {
            EntityCL[] list = Singleton<EntityManager>.GetInstance().entityList;
            // MainPlayer 不处理，保持显示
            for(int i = 1; i < list.Length; i++)
                if (list[i] != null && list[i].IsPlayer())
                {
                    list[i].HidePet = mHidePet;
                    if (mHidePet)                        
                    {
                        list[i].OnHidePet();
                    }
                    else
                    {
                        list[i].OnShowPet();
                    }
                }
        }
        public void SetHidePet(bool hide)
        {
            HidePet = hide;
            // The setting is stored as the bool's string form, "True" or "False".
            Singleton<SysSetPlayerPrefsManager>.GetInstance().SetSysConfigBool("T3.PET", hide.ToString());
        }
        public bool GetHidePet()
        {
            bool result =  Singleton<SysSetPlayerPrefsManager>.GetInstance().GetSysConfigBool("T3.PET");
			return result;
        }
    }
}
