// Stand-in for UnityEngine.AndroidJavaObject (the Unity engine and Android are not on these machines): a handle on
// a Java class, whose calls go, as JNI would take them, to the Java class's stand-in in these stubs: the C# class of
// the same full name in a lowercase Java package (com.kdivs.KdTool, com.unity3d.player.UnityPlayerActivity). A
// method is found by its name and the signature that the arguments and the asked return type make; when there is
// none, the call throws the NoSuchMethodError that Unity reports as an AndroidJavaException.
using System;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly string className;
        private readonly Type javaClass;

        internal AndroidJavaObject(string className)
        {
            this.className = className.Replace('/', '.');
            javaClass = typeof(AndroidJavaObject).Assembly.GetType(this.className.Replace('$', '+'), false);
            if (javaClass == null || javaClass.Namespace == null || !char.IsLower(javaClass.Namespace[0]))
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + this.className);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            InvokeStatic(methodName, typeof(void), args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return (ReturnType)InvokeStatic(methodName, typeof(ReturnType), args);
        }

        private object InvokeStatic(string methodName, Type returnType, object[] args)
        {
            if (args == null)
                args = new object[0];
            MethodInfo method = javaClass.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(candidate => candidate.Name == methodName && candidate.ReturnType == returnType && Accepts(candidate, args));
            if (method == null)
                throw new AndroidJavaException("java.lang.NoSuchMethodError: no static method with name='" + methodName + "' signature='"
                    + Signature(args, returnType) + "' in class L" + className.Replace('.', '/') + ";");
            try
            {
                return method.Invoke(null, args);
            }
            catch (TargetInvocationException exception)
            {
                throw new AndroidJavaException(exception.InnerException.GetType().FullName + ": " + exception.InnerException.Message);
            }
        }

        private static bool Accepts(MethodInfo method, object[] args)
        {
            ParameterInfo[] parameters = method.GetParameters();
            if (parameters.Length != args.Length)
                return false;
            for (int i = 0; i < args.Length; i++)
            {
                Type parameterType = parameters[i].ParameterType;
                if (args[i] == null ? parameterType.IsValueType : args[i].GetType() != parameterType)
                    return false;
            }
            return true;
        }

        private static string Signature(object[] args, Type returnType)
        {
            StringBuilder signature = new StringBuilder("(");
            foreach (object arg in args)
                signature.Append(arg == null ? "Ljava/lang/Object;" : JavaType(arg.GetType()));
            return signature.Append(')').Append(JavaType(returnType)).ToString();
        }

        private static string JavaType(Type type)
        {
            if (type == typeof(void))
                return "V";
            if (type == typeof(bool))
                return "Z";
            if (type == typeof(sbyte) || type == typeof(byte))
                return "B";
            if (type == typeof(char))
                return "C";
            if (type == typeof(short))
                return "S";
            if (type == typeof(int))
                return "I";
            if (type == typeof(long))
                return "J";
            if (type == typeof(float))
                return "F";
            if (type == typeof(double))
                return "D";
            if (type == typeof(string))
                return "Ljava/lang/String;";
            if (type.IsArray)
                return "[" + JavaType(type.GetElementType());
            return "Ljava/lang/Object;";
        }
    }
}
