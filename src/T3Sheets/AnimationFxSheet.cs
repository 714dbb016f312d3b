namespace T3Sheets
{
    /// <summary>
    /// One particle effect of an effect set: its particle system and how it sticks.
    /// </summary>
    public class AnimationFxSheet
    {
        public string PSName = string.Empty;
        public FxStickMode StickMode;
        public float mPlayDelay;
        public bool mHideOnLQDevice;
    }
}
