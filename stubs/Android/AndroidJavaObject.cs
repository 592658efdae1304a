// Stand-in for UnityEngine's AndroidJavaObject (Unity engine): a reference to a Java object; its calls and fields
// are answered by the stand-in Android side (AndroidSide).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal readonly string className;
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        /// <summary>
        /// Internal here and takes no constructor arguments, unlike Unity's public
        /// AndroidJavaObject(className, params object[] args), which creates a Java object.
        /// </summary>
        internal AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args) { AndroidSide.Call(this, methodName, args); }

        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Cast<ReturnType>(AndroidSide.Call(this, methodName, args)); }

        public FieldType Get<FieldType>(string fieldName)
        {
            object value;
            return fields.TryGetValue(fieldName, out value) ? Cast<FieldType>(value) : default(FieldType);
        }

        public void Set<FieldType>(string fieldName, FieldType val) { fields[fieldName] = val; }

        public FieldType GetStatic<FieldType>(string fieldName) { return Cast<FieldType>(AndroidSide.GetStatic(className, fieldName)); }

        private static T Cast<T>(object value) { return value == null ? default(T) : (T)value; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public delegate void AndroidJavaRunnable();
}
