/*
 * Picks a random speech line for a configured bubble entry, gated by the entry's rate read as a
 * percentage, and turns the chosen key into display text through the static string table.
 */
using System;
using System.Collections.Generic;
using T3StringManager;

namespace FenteDex
{
    public class BubbleSpeakManager : Singleton<BubbleSpeakManager>
    {
		#region 构造函数和析构函数
		
		/// <summary>
		/// Bubble speak manager.
		/// </summary>
		public BubbleSpeakManager()
		{			
		}
		
		#endregion
		
        #region 获得说话内容 方法名

        public string GetSpeakContent(BubbleSpeakInfo speakInfo)
        {
            //1.判断机制NPC是否可以说话
            List<string> contentLists = null;
            System.Random rand = new System.Random();
            int rateValue = 0;

			if(speakInfo == null)
			{
				return null;
			}

			contentLists = speakInfo.contentKeys;

            if (contentLists == null || contentLists.Count < 1)
            {
                return null;
            }

	       //2.判断具体说话情况
                     
            try
            {
                // A rate that is not an integer leaves rateValue at 0 through the caught
                // exception, and Convert.ToInt32 of a null string also gives 0.
                rateValue = Convert.ToInt32(speakInfo.rate);
            }
            catch (System.Exception)
            {
            }
            
	
			int count = contentLists.Count;
			// Rate 100 always speaks. Other rates speak when the rate exceeds a random draw from 1
			// to 99, so rate 30 speaks on draws 1 to 29, and zero or below returns null.
			if(rateValue == 100)
			{
				// Every key is equally likely, and since Next excludes its upper bound, the index
				// stays inside the list.
				int index = rand.Next(0, count);
				return StringManagerParser.instance().GetStaticStringVal(contentLists[index]);
			}
			else if (rateValue > rand.Next(1, 100))
            {
                int index = rand.Next(0, count);                
				return StringManagerParser.instance().GetStaticStringVal(contentLists[index]);
            }
	
            return null;
        }
        #endregion
    }
}
