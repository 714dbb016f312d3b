// Stand-in for the EasyTouch plug-in: its static gesture events; a driver raises them by invoking the fields.
public static class EasyTouch
{
    public delegate void GestureHandler(Gesture gesture);

    public static GestureHandler On_TouchUp;
    public static GestureHandler On_SlippageStart;
    public static GestureHandler On_Slippage;
    public static GestureHandler On_SlippageEnd;
    public static GestureHandler On_SlippageSpring_Up;
    public static GestureHandler On_SlippageSpring_Down;
}
