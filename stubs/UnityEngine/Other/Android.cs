// Stand-in for Unity's Android Java bridge (UnityEngine.AndroidJavaObject/AndroidJavaClass; not available here): only the members this project calls.
// There is no Java VM here: a class or object keeps its name, calls do nothing and return default values.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        internal readonly string className;

        public void Call(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
