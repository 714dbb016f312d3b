/*
 * Swaps a held weapon object. Each EquipInstance destroys any previous object, makes an empty
 * GameObject named after the item's sheet, places it under the given parent at its local origin
 * and sets its active state, then calls every registered load handler.
 */
using UnityEngine;
using T3Sheets;

namespace FenteDex
{
    /// <summary>
    /// A weapon model held by a character: made from the item's sheet under the hand it is given.
    /// </summary>
    public class ExStaticWeapon
    {
        public delegate void LoadComplete();

        public GameObject Object;
        public ItemSheet Sheet;
        private LoadComplete mOnLoadComplete;

        public void RegisterLoadCompleteHanle(LoadComplete handler)
        {
            // Handlers accumulate with +=, so registering the same one twice calls it twice.
            mOnLoadComplete += handler;
        }

        public void EquipInstance(ItemSheet sheet, Transform parent, bool active)
        {
            if (Object != null)
            {
                UnityEngine.Object.Destroy(Object);
            }
            Sheet = sheet;
            // A null sheet leaves no object and calls no handler.
            Object = sheet == null ? null : new GameObject(sheet.sheetID.Name);
            if (Object == null)
            {
                return;
            }
            Object.transform.parent = parent;
            Object.transform.localPosition = Vector3.zero;
            Object.SetActive(active);
            if (mOnLoadComplete != null)
            {
                mOnLoadComplete();
            }
        }
    }
}
