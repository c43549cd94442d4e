/*
 * Abstracts static calls on an Android Java class, with or without a typed return.
 */
using Facebook.Unity;

namespace Facebook.Unity.Mobile.Android
{
    interface IAndroidJavaClass
    {
        void CallStatic(string methodName, params object[] args);
        T CallStatic<T>(string methodName);
    }
}
