using System.Collections.Generic;

/// <summary>
/// How a kind of text over a head (damage, gains...) looks and moves: its style, how long it
/// stays, its speed and acceleration once it starts moving, and its scaling steps.
/// </summary>
public class HeadBarInfoData
{
    public string mStyle = string.Empty;
    public float mDuration;
    public float m_fStartMoveTime;
    public float mXInitSpeed;
    public float mYInitSpeed;
    public float mXAcceleration;
    public float mYAcceleration;
    public bool mAutoScale;
    public bool mFollowUser;
    public List<HeadBarScaleInfoData> mHeadScaleInfoList = new List<HeadBarScaleInfoData>();
}
