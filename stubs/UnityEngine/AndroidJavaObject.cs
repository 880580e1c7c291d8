// Stand-in for the game engine's Java bridge (UnityEngine.AndroidJavaObject), which can't be had off
// the device: it wraps a .NET object of a stand-in and reaches its methods and fields by name.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly object _wrapped;

        /// <summary>Stand-in only: wraps the object that plays the Java object's part.</summary>
        public AndroidJavaObject(object wrapped)
        {
            _wrapped = wrapped;
        }

        /// <summary>Stand-in only: no Java reference is held, so there is nothing to release.</summary>
        public void Dispose()
        {
        }

        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public;

        public T Call<T>(string methodName, params object[] args)
        {
            return Convert<T>(_wrapped.GetType().GetMethod(methodName, Members).Invoke(_wrapped, args));
        }

        public T Get<T>(string fieldName)
        {
            FieldInfo field = _wrapped.GetType().GetField(fieldName, Members);
            object value = field != null ? field.GetValue(_wrapped) : _wrapped.GetType().GetProperty(fieldName, Members).GetValue(_wrapped);
            return Convert<T>(value);
        }

        static T Convert<T>(object value)
        {
            if (value == null || value is T)
            {
                return (T)value;
            }
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(value);
            }
            return (T)System.Convert.ChangeType(value, typeof(T));
        }
    }
}
