/*
 * Keeps one shared list of text entries: GetNextContent hands them out from the front, one per
 * call, and ClearContent empties the list.
 */
using System.Collections.Generic;
using FenteDex;

namespace FenteDex
{
    public class UIDragBagSellSuccessPanelManager : Singleton<UIDragBagSellSuccessPanelManager>
    {

        List<string> contentList = new List<string>();

        public void ClearContent()
        {
            contentList.Clear();
        }

        /// <summary>
        /// Removes and returns the first entry, or returns an empty string when the list is empty,
        /// which the panel reads as the end of the queue.
        /// </summary>
        public string GetNextContent()
        {
            string content = string.Empty;

            if (contentList.Count > 0)
            {
                content = contentList[0];
                contentList.RemoveAt(0);
            }

            return content;
        }

        public void ShowDragBagSellPrompt(string sellInfo , bool isMsgCode)
        {
        }
    }
}
