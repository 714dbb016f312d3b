// Stand-in for UnityEngine.AndroidJavaObject: there is no Android here, so a call to the Java class
// is logged (class, method, arguments) and does nothing more.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string mClassName;

        public AndroidJavaObject(string className, params object[] args) { mClassName = className; }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("android: " + mClassName + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
    }
}
