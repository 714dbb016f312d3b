/*
 * Records each laid-out line's width and height, plus the spacing between lines, so a rich label
 * can be measured after layout. Clear must run before lines are added, because it also sets the
 * interval.
 */
using System.Collections.Generic;

//富文本排版后的行：每行的宽、高，行间距
public class ExUIRichLineList
{
	private List<int> mWidths = new List<int>();
	private List<int> mHeights = new List<int>();
	private int mInterval;

	public void Clear(int interval)
	{
		mWidths.Clear();
		mHeights.Clear();
		mInterval = interval;
	}

	public void AddLine(int width, int height)
	{
		mWidths.Add(width);
		mHeights.Add(height);
	}

	public int GetLineCount()
	{
		return mWidths.Count;
	}

	public int GetWidth(int line)
	{
		return mWidths[line];
	}

	public int GetMaxWidth()
	{
		int max = 0;
		for (int i = 0; i < mWidths.Count; i++)
		{
			if (mWidths[i] > max) max = mWidths[i];
		}
		return max;
	}

	//从第start行到第end行的高度，含行间距
	public int GetHeight(int start, int end)
	{
		int height = 0;
		for (int i = start < 0 ? 0 : start; i <= end && i < mHeights.Count; i++)
		{
			height += mHeights[i];
			// Spacing goes between counted lines only. With start 0, heights 20 and 30 and
			// interval 5 give 55.
			if (i > start) height += mInterval;
		}
		return height;
	}
}
