// Stand-in for Unity's JNI bridge (UnityEngine.AndroidJavaObject, AndroidJavaClass, AndroidJavaException): reaches the C# classes of stubs/Android named as the Java classes.
using System;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>What a Java exception thrown through JNI becomes: unknown class or member, or an exception of the callee.</summary>
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }

        public AndroidJavaException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    /// <summary>
    /// A reference to a "Java" object: an instance of the C# class whose full name is the Java class name
    /// (Java package = C# namespace) in the Stubs assembly.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        protected Type _Type;
        protected object _Target;
        private bool _Disposed;

        public AndroidJavaObject(string className, params object[] args)
        {
            _Type = FindClass(className);
            object[] values = Unwrap(args);
            ConstructorInfo best = null;
            // The first constructor, in reflection order, whose parameters accept the arguments is
            // used. Unity instead builds a JNI signature from the argument types.
            foreach (ConstructorInfo c in _Type.GetConstructors())
            {
                if (Matches(c.GetParameters(), values))
                {
                    best = c;
                    break;
                }
            }
            if (best == null)
            {
                throw new AndroidJavaException("java.lang.NoSuchMethodError: no constructor of " + className + " takes " + values.Length + " such arguments");
            }
            _Target = Invoke(best, null, values);
        }

        // For AndroidJavaClass (no instance) and for wrapping an object a call returned.
        internal AndroidJavaObject(Type type, object target)
        {
            _Type = type;
            _Target = target;
        }

        public void Call(string methodName, params object[] args)
        {
            CallMethod(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Convert<T>(CallMethod(methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            CheckAlive();
            FieldInfo field = _Type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (field != null)
            {
                return Convert<T>(field.GetValue(null));
            }
            // Static properties are accepted here as well, while Unity's GetStatic reads only Java
            // static fields.
            PropertyInfo property = _Type.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (property != null)
            {
                return Convert<T>(property.GetValue(null));
            }
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + _Type.FullName + "." + fieldName);
        }

        public void Dispose()
        {
            _Disposed = true;
            _Target = null;
        }

        public override string ToString()
        {
            return "AndroidJavaObject(" + _Type.FullName + ")";
        }

        private object CallMethod(string methodName, object[] args)
        {
            CheckAlive();
            // An AndroidJavaClass holds no instance, so Call on it always throws here. Unity
            // reaches static methods through CallStatic, which this stub does not provide.
            if (_Target == null)
            {
                throw new AndroidJavaException("java.lang.NullPointerException: " + _Type.FullName + "." + methodName + " called without an instance");
            }
            object[] values = Unwrap(args);
            foreach (MethodInfo m in _Type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                if (m.Name == methodName && Matches(m.GetParameters(), values))
                {
                    return Invoke(m, _Target, values);
                }
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + _Type.FullName + "." + methodName + " with " + values.Length + " such arguments");
        }

        private void CheckAlive()
        {
            if (_Disposed)
            {
                throw new AndroidJavaException("java.lang.NullPointerException: disposed AndroidJavaObject of " + _Type.FullName);
            }
        }

        internal static Type FindClass(string className)
        {
            Type type = className == null ? null : typeof(AndroidJavaObject).Assembly.GetType(className);
            if (type == null)
            {
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            }
            return type;
        }

        private static object[] Unwrap(object[] args)
        {
            if (args == null)
            {
                return new object[0];
            }
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                AndroidJavaObject o = args[i] as AndroidJavaObject;
                values[i] = o != null ? o._Target : args[i];
            }
            return values;
        }

        private static bool Matches(ParameterInfo[] parameters, object[] values)
        {
            if (parameters.Length != values.Length)
            {
                return false;
            }
            for (int i = 0; i < values.Length; i++)
            {
                Type p = parameters[i].ParameterType;
                object v = values[i];
                if (v == null)
                {
                    if (p.IsValueType && Nullable.GetUnderlyingType(p) == null)
                    {
                        return false;
                    }
                }
                else if (!p.IsInstanceOfType(v) && !IsWidening(v.GetType(), p))
                {
                    return false;
                }
            }
            return true;
        }

        // Java's widening primitive conversions.
        private static bool IsWidening(Type from, Type to)
        {
            if (from == typeof(int) || from == typeof(short) || from == typeof(byte))
            {
                return to == typeof(long) || to == typeof(float) || to == typeof(double);
            }
            if (from == typeof(long))
            {
                return to == typeof(float) || to == typeof(double);
            }
            if (from == typeof(float))
            {
                return to == typeof(double);
            }
            return false;
        }

        private static object Invoke(MethodBase method, object target, object[] values)
        {
            ParameterInfo[] parameters = method.GetParameters();
            object[] converted = new object[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                Type p = parameters[i].ParameterType;
                converted[i] = (values[i] == null || p.IsInstanceOfType(values[i])) ? values[i] : System.Convert.ChangeType(values[i], p, System.Globalization.CultureInfo.InvariantCulture);
            }
            try
            {
                ConstructorInfo ctor = method as ConstructorInfo;
                return ctor != null ? ctor.Invoke(converted) : method.Invoke(target, converted);
            }
            catch (TargetInvocationException e)
            {
                Exception inner = e.InnerException ?? e;
                throw new AndroidJavaException(inner.GetType().FullName + ": " + inner.Message, inner);
            }
        }

        private static T Convert<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return value == null ? default(T) : (T)(object)new AndroidJavaObject(value.GetType(), value);
            }
            if (value == null)
            {
                return default(T);
            }
            if (value is T)
            {
                return (T)value;
            }
            return (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A Java class reference: its statics.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null)
        {
        }
    }
}
