
/*
 * Four plain data classes, each with only public fields and an empty constructor, so every field
 * stays at its default (0, 0f or null) until other code assigns it; the integer, float and string
 * fields carry ids, open levels, delays, sort weights and table text.
 */
namespace FenteDex
{
	public class ActivitiesReward
    {
		public int mBit;
		public int mLiveness;
		public string mItemSheet;

		public ActivitiesReward()
		{

		}
    }

	public class DailyActivities
	{
		public int mId;
		public string mActivitiesName;
		public string mLiveness;
		public string mJumpPanel;
		public string mAtlas;
		public string mIcon;
		public string mEffectVisible;
		public int mOpenLevel;
		public string mPlayDetail;
		public string mOpenStr;
		public string mJoinTime;
		public string mActivityType;
		public uint mSortWeight;

		public DailyActivities()
		{

		}
    }

	public class Welfare
	{
		public int mId;
		public string mActivitiesName;
		public string mJumpPanel;
		public string mAtlas;
		public string mIcon;
		public int mOpenLevel;

		public Welfare()
		{

		}
    }

	public class OpenUi
    {
		public int mId;
		public string mJumpPanel;
		public int mOpenLevel;
		public float mTimeLapse;

		public OpenUi()
        {

        }
    }
}
