namespace Common
{
    /// <summary>
    /// Delegate shapes named by their signature: the letters after "Common" give return type and
    /// parameter.
    /// </summary>
    public class CommonDelegateDefines
    {        
        public delegate void CommonVVDelegate();//(void)
        public delegate void CommonVIDelegate(int intgrate);//(void, int)
        public delegate void CommonVGDelegate(UnityEngine.GameObject go);//(void, GameObject)
        public delegate void CommonVSDelegate(object obj);//(void, object)
    }
}
