using System.Collections.Generic;

namespace UIItemBase
{
    /// <summary>
    /// The blocks of the item tooltips, in the order they are written.
    /// </summary>
    public class ItemToolTipCSS : FenteDex.Singleton<ItemToolTipCSS>
    {
        List<GameItemEx.ItemToolTipBlock> mBagTPCSS = new List<GameItemEx.ItemToolTipBlock>();

        public ItemToolTipCSS()
        {
            for (GameItemEx.ItemToolTipBlock block = 0; block < GameItemEx.ItemToolTipBlock.NB_ItemToolTopBlock; block++)
            {
                mBagTPCSS.Add(block);
            }
        }

        /// <summary>
        /// The bag tooltip: every block.
        /// </summary>
        public List<GameItemEx.ItemToolTipBlock> GetBagTPCSS()
        {
            return mBagTPCSS;
        }
    }
}
