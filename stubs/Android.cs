// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy) and for
// the app's Java side behind it: the activity UnityPlayer.currentActivity with its reward server.
// Written from the callers in src/ only. No Java: the activity is a C# object that keeps the game's proxy,
// answers GetBalance and canShowInterisitial, records and logs every call, and answers the red envelope
// requests by calling the proxy back on a later frame (through Host.Later).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A Java object. This generic one answers every call with nothing.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        public string ClassName { get; }

        public AndroidJavaObject(string className, params object[] args)
        {
            ClassName = className;
        }

        public virtual void Call(string method, params object[] args)
        {
        }

        public virtual T Call<T>(string method, params object[] args)
        {
            return default(T);
        }

        public virtual T GetStatic<T>(string field)
        {
            return default(T);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A Java class. On "com.unity3d.player.UnityPlayer" the static "currentActivity" is the one shared
    /// stand-in activity.
    /// </summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public override T GetStatic<T>(string field)
        {
            if (ClassName == "com.unity3d.player.UnityPlayer" && field == "currentActivity")
            {
                object activity = UnityPlayerActivity.Current;
                if (activity is T found)
                {
                    return found;
                }
            }
            return default(T);
        }
    }

    /// <summary>
    /// A C# object that Java calls through an interface: Invoke calls the method of that name.
    /// </summary>
    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface)
        {
        }

        /// <summary>
        /// Calls this proxy's C# method named methodName (public or not) that takes args.Length
        /// arguments, converting the arguments to its parameter types; returns what it returns.
        /// </summary>
        public virtual object Invoke(string methodName, object[] args)
        {
            if (args == null)
            {
                args = new object[0];
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (MethodInfo m in GetType().GetMethods(flags))
            {
                if (m.Name != methodName)
                {
                    continue;
                }
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != args.Length)
                {
                    continue;
                }
                object[] converted = new object[args.Length];
                for (int i = 0; i < args.Length; i++)
                {
                    Type pt = ps[i].ParameterType;
                    object a = args[i];
                    converted[i] = a == null || pt.IsInstanceOfType(a) ? a : Convert.ChangeType(a, pt);
                }
                try
                {
                    return m.Invoke(this, converted);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
            }
            throw new MissingMethodException(GetType().Name, methodName);
        }
    }

    /// <summary>
    /// The app's Java activity and its reward server, as the game's scripts talk to it.
    /// </summary>
    public class UnityPlayerActivity : AndroidJavaObject
    {
        static UnityPlayerActivity current;

        static UnityPlayerActivity()
        {
            Host.Resetters.Add(Reset);
        }

        /// <summary>
        /// The one shared activity (UnityPlayer.currentActivity).
        /// </summary>
        public static UnityPlayerActivity Current
        {
            get
            {
                if (current == null)
                {
                    current = new UnityPlayerActivity();
                }
                return current;
            }
        }

        /// <summary>
        /// A fresh activity: no proxy, no calls, the balance kept by the server (Host.Reset calls it).
        /// </summary>
        public static void Reset()
        {
            current = new UnityPlayerActivity();
        }

        /// <summary>
        /// The proxy handed over by initInterface.
        /// </summary>
        public AndroidJavaProxy Interface;

        int balance;

        /// <summary>
        /// The player's red envelope balance on the reward server. The server keeps it between starts:
        /// in a file beside the host's prefs file (its name with the extension ".balance"), or in memory
        /// for this activity when the host names none.
        /// </summary>
        public int Balance
        {
            get
            {
                string file = BalanceFile;
                return file != null && File.Exists(file) ? int.Parse(File.ReadAllText(file), CultureInfo.InvariantCulture) : balance;
            }
            set
            {
                balance = value;
                string file = BalanceFile;
                if (file != null)
                {
                    File.WriteAllText(file, value.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        static string BalanceFile
        {
            get { return Host.PrefsFile == null ? null : Path.ChangeExtension(Host.PrefsFile, ".balance"); }
        }

        /// <summary>
        /// What canShowInterisitial answers.
        /// </summary>
        public bool CanShowInterstitial = true;

        /// <summary>
        /// Every call, e.g. "OnEventCommon guide_step_1", "OnEventCommonWithParams key 3", "GetBalance".
        /// </summary>
        public readonly List<string> Calls = new List<string>();

        /// <summary>
        /// The amounts OpenRedEnvelope has credited, in order.
        /// </summary>
        public readonly List<int> Credited = new List<int>();

        /// <summary>
        /// The reward server's own dice, so crediting draws nothing from the game's seeded Random.
        /// </summary>
        readonly System.Random server = new System.Random(1);

        public UnityPlayerActivity() : base("com.unity3d.player.UnityPlayerActivity")
        {
        }

        void Record(string method, object[] args)
        {
            string line = method;
            if (args != null)
            {
                foreach (object a in args)
                {
                    line += " " + (a is AndroidJavaProxy ? a.GetType().Name : Convert.ToString(a));
                }
            }
            Calls.Add(line);
            Debug.Log("[Android] " + line);
        }

        public override void Call(string method, params object[] args)
        {
            Record(method, args);
            switch (method)
            {
                case "initInterface":
                    Interface = args != null && args.Length > 0 ? args[0] as AndroidJavaProxy : null;
                    break;
                case "RequestRedEnvelope":
                    Host.Later(() => CallBack("ShowOpenView"));
                    break;
                case "OpenRedEnvelope":
                    Host.Later(() =>
                    {
                        int amount = server.Next(1, 51);
                        Balance += amount;
                        Credited.Add(amount);
                        CallBack("ShowGetRedenvelope", amount, Balance);
                    });
                    break;
            }
        }

        public override T Call<T>(string method, params object[] args)
        {
            Record(method, args);
            object answer = null;
            switch (method)
            {
                case "GetBalance":
                    answer = Balance;
                    break;
                case "canShowInterisitial":
                    answer = CanShowInterstitial;
                    break;
            }
            if (answer == null)
            {
                return default(T);
            }
            return answer is T t ? t : (T)Convert.ChangeType(answer, typeof(T));
        }

        void CallBack(string method, params object[] args)
        {
            if (Interface == null)
            {
                Debug.Log("[Android] no interface for " + method);
                return;
            }
            Interface.Invoke(method, args);
        }
    }
}
