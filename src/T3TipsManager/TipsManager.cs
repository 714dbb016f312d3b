/*
 * Loads the loading-screen tips from UTF-8 text, one tip per line, and hands out a random one.
 * Each parse replaces the whole list.
 */
using System.Collections.Generic;
using System.Text;

namespace T3TipsManager
{
    //加载界面的小提示：LoadingTips文件一行一条
    public class TipsManager
    {
        private static TipsManager mInstance = new TipsManager();
        private List<string> mLoadingTips = new List<string>();

        public static TipsManager getInstance()
        {
            return mInstance;
        }

        public void ParseLoadingTipsString(byte[] data)
        {
            // Cleared first, so null data leaves no tips instead of the old ones.
            mLoadingTips.Clear();
            if (data == null)
            {
                return;
            }
            string[] lines = Encoding.UTF8.GetString(data).Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                // Trim also removes the '\r' left by CRLF line ends, and blank lines are dropped.
                string tip = lines[i].Trim();
                if (tip.Length > 0)
                {
                    mLoadingTips.Add(tip);
                }
            }
        }

        //随机一条，没有时为空
        public string GetRandomLoadingTip()
        {
            if (mLoadingTips.Count == 0)
            {
                return string.Empty;
            }
            // The int overload of Random.Range excludes its maximum, so the index stays inside the
            // list.
            return mLoadingTips[UnityEngine.Random.Range(0, mLoadingTips.Count)];
        }
    }
}
