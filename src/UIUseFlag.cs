/*
 * Records which guides were used as bits in a 64-bit mask. setGuideUse sets a guide's bit, and
 * Clear zeroes the mask.
 */
using Common;
using FenteDex;
using ZenraLix;

class UIUseFlag : Singleton<UIUseFlag>
{
    long guideUse = 0;

    public void Init()
    {
        Clear();
        Load();
    }
	
    public void Clear()
	{
        guideUse = 0;
    }

	void Load()
	{
	}
	
	public bool IsGuideUsed(GuideType guideType)
	{
	    return false;
    }

    void UpdateUIFlag()
    {

    }

	public void setGuideUse(int guide)
	{
	    long flag = 1;
	    // Guide 5 sets bit 5 (value 32). Bits already set stay set.
	    flag <<= guide;
	    guideUse |= flag;
	}
}
