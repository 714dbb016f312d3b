/*
 * Keeps an item's additional properties loaded from the server list and turns them into rich text
 * lines for tooltips. LoadFromPB replaces the whole list each time, so calling it twice does not
 * add up entries. A null list leaves it empty, and null entries are skipped.
 */
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// An item's additional properties as the server rolled them.
    /// </summary>
    public class ItemAdditonalProperty
    {
        List<ItemStaticPropertyModifierValue> mPropList = new List<ItemStaticPropertyModifierValue>();

        public int Count
        {
            get { return mPropList.Count; }
        }

        public void LoadFromPB(List<ZentaRix.PBMsgProp> pbList)
        {
            mPropList.Clear();
            if (pbList == null)
            {
                return;
            }
            for (int i = 0; i < pbList.Count; i++)
            {
                if (pbList[i] == null)
                {
                    continue;
                }
                ItemStaticPropertyModifierValue prop = new ItemStaticPropertyModifierValue();
                prop.LoadFromPB(pbList[i]);
                mPropList.Add(prop);
            }
        }

        /// <summary>
        /// One rich text line a property, in the style of the item's quality.
        /// </summary>
        public List<string> GetPorpRTextList(TItemClass itemClass, int itemClassValue)
        {
            List<string> list = new List<string>();
            foreach (ItemStaticPropertyModifierValue prop in mPropList)
            {
                if (prop.mModifierValue.HasMultifierValue)
                {
                    // A property with a multiplier is shown as a percent, and any other as a flat
                    // value. For example, itemClassValue 3 gives the style TipNameLv3.
                    list.Add(string.Format("<A=0><S=TipNameLv{0}>{1} +{2}%</S></A>\n", itemClassValue, prop.TranslateIDToShowName(), prop.mModifierValue.PercentMultifier));
                }
                else
                {
                    list.Add(string.Format("<A=0><S=TipNameLv{0}>{1} +{2}</S></A>\n", itemClassValue, prop.TranslateIDToShowName(), prop.mModifierValue.Modifier));
                }
            }
            return list;
        }
    }
}
