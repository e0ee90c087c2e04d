// Stand-in for Unity's bridge to the Android activity (AndroidJavaClass, AndroidJavaObject), the
// host that serves the ad type and the ads, and for the device's Handheld.Vibrate. Each call is
// printed; "getGtp" is answered on the next frame with the ad type the host was set to. No ad
// ever sends a reward back.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // Host: the ad type that the activity answers.
        public static string adType = "0";

        public void Call(string methodName, params object[] args)
        {
            Console.WriteLine("Android: " + string.Join(" ", new object[] { methodName }.Concat(args)));
            if (methodName == "getGtp")
            {
                Host.Later(() => GameObject.Find("manager").SendMessage("setGGtype", adType));
            }
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)(object)new AndroidJavaObject();
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Console.WriteLine("Handheld: vibrate");
        }
    }
}
