/*
 * Tracks paging state for a list. The item count and items per page give a page count, and the
 * current page index is kept within 0 to pageCount-1. Init must run before the paging calls; it
 * recomputes the page count and clamps the index. PageTo, PageUp and PageDown clamp their moves,
 * while SetPageIndex ignores out-of-range ones. GetPageText formats the one-based current page
 * over the total for display.
 */
namespace FenteDex
{
    internal class PageInfo
    {
        private int mItemCount;
        private int mItemCountPerPage;
        private int mPageCount;
        private int mPageIndex;

        public void Clear()
        {
            mItemCount = 0;
            mItemCountPerPage = 0;
            mPageCount = 0;
            mPageIndex = 0;
        }

        /// <summary>
        /// The current index is kept and only clamped, so calling Init again after the item count
        /// changes stays on the same page when it still exists. Always returns true.
        /// </summary>
        public bool Init(int nItemCount, int nItemCountPerPage)
        {
            mItemCount = nItemCount;
            mItemCountPerPage = nItemCountPerPage;
            Refresh();
            return true;
        }

        private void Refresh()
        {
            // A page size of zero skips the update, leaving the previous page count and index in
            // place.
            if (mItemCountPerPage == 0)
            {
                return;
            }

            // Ceiling division: 10 items at 4 per page give 2 full pages plus 1, so 3 pages, while
            // 8 items give exactly 2.
            if (mItemCount % mItemCountPerPage == 0)
            {
                mPageCount = mItemCount / mItemCountPerPage;
            }
            else
            {
                mPageCount = mItemCount / mItemCountPerPage + 1;
            }

            // With zero items the page count is 0, so the index is first clamped to -1 and then
            // raised back to 0 by the next check.
            if (mPageIndex > mPageCount - 1)
            {
                mPageIndex = mPageCount - 1;
            }
            if (mPageIndex < 0)
            {
                mPageIndex = 0;
            }
        }

        /// <summary>
        /// Walks the page ranges in order. For example, item 9 at 4 per page falls in 8 to 11,
        /// which is page 2. An index outside every page returns 0.
        /// </summary>
        private int GetPageIndexByItem(int nItemIndex)
        {
            int firstItemOfPage = 0;
            for (int page = 0; page < mPageCount; page++)
            {
                if (nItemIndex >= firstItemOfPage && nItemIndex < firstItemOfPage + mItemCountPerPage)
                {
                    return page;
                }
                firstItemOfPage += mItemCountPerPage;
            }
            return 0;
        }

        private int GetItemIndex(int nOffsetIndex)
        {
            // Converts an offset within the current page to an absolute index; page 2, offset 1 at
            // 4 per page gives 9.
            return mPageIndex * mItemCountPerPage + nOffsetIndex;
        }

        public void ResetPageIndex()
        {
            mPageIndex = 0;
        }

        public void SetPageIndex(int index)
        {
            // Out-of-range indexes are ignored here, unlike PageTo, which clamps them.
            if (index > mPageCount - 1 || index < 0)
            {
                return;
            }
            mPageIndex = index;
        }

        public int GetPageIndex()
        {
            if (mPageIndex > mPageCount - 1)
            {
                mPageIndex = mPageCount - 1;
            }
            if (mPageIndex < 0)
            {
                mPageIndex = 0;
            }
            return mPageIndex;
        }

        public int GetMaxPage()
        {
            return mPageCount;
        }

        /// <summary>
        /// Clamps the low end first, then the high end. With zero pages any input therefore ends at
        /// -1, which is stored and returned.
        /// </summary>
        public int PageTo(int nNewPageIndex)
        {
            if (nNewPageIndex < 0)
            {
                nNewPageIndex = 0;
            }
            if (nNewPageIndex > mPageCount - 1)
            {
                nNewPageIndex = mPageCount - 1;
            }
            mPageIndex = nNewPageIndex;
            return mPageIndex;
        }

        public int PageDown()
        {
            return PageTo(mPageIndex + 1);
        }

        public int PageUp()
        {
            return PageTo(mPageIndex - 1);
        }

        /// <summary>
        /// True when already on the first page, meaning PageUp would not move.
        /// </summary>
        public bool PageUpCheck()
        {
            return mPageIndex - 1 < 0;
        }

        /// <summary>
        /// True on the last page, or when there are no pages, meaning PageDown would not move.
        /// </summary>
        public bool PageDownCheck()
        {
            return mPageIndex + 1 > mPageCount - 1;
        }

        public string GetPageText(string pcFormat = "")
        {
            // An empty format falls back to "/". For example, index 1 of 3 pages gives "2/3", and
            // zero pages give "0/0".
            if (pcFormat == string.Empty)
            {
                pcFormat = "/";
            }

            if (mPageCount == 0)
            {
                return string.Format("{0}{1}{2}", 0, pcFormat, 0);
            }
            return string.Format("{0}{1}{2}", mPageIndex + 1, pcFormat, mPageCount);
        }
    }
}
