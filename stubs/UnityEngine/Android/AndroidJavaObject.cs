// Stand-in for UnityEngine's Android JNI bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI): only the Java classes the game calls exist.
using System;

namespace UnityEngine
{
    // A reference to a Java object; the Java side is played by subclasses in this folder.
    public class AndroidJavaObject : IDisposable
    {
        internal AndroidJavaObject()
        {
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return (ReturnType)Invoke(methodName, args);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return (FieldType)GetStaticField(fieldName);
        }

        // The Java side keeps no per-reference resources here.
        public void Dispose()
        {
        }

        internal virtual object Invoke(string methodName, object[] args)
        {
            throw new InvalidOperationException("java.lang.NoSuchMethodError: " + methodName);
        }

        internal virtual object GetStaticField(string fieldName)
        {
            throw new InvalidOperationException("java.lang.NoSuchFieldError: " + fieldName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            if (className != "com.unity3d.player.UnityPlayer")
            {
                throw new InvalidOperationException("java.lang.ClassNotFoundException: " + className);
            }
        }

        internal override object GetStaticField(string fieldName)
        {
            return fieldName == "currentActivity" ? new StandInStore() : base.GetStaticField(fieldName);
        }
    }

    public static class AndroidJNI
    {
        // JNI_OK: the frame loop's thread needs no attaching here.
        public static int AttachCurrentThread()
        {
            return 0;
        }
    }
}
