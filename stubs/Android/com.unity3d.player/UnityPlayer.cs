// Stand-in for Unity's Android player classes (com.unity3d.player.UnityPlayer and the game's activity).
namespace com.unity3d.player
{
    /// <summary>The game's Android activity, handed to the plug-in's Java classes.</summary>
    public class UnityPlayerActivity
    {
        public override string ToString()
        {
            return "com.unity3d.player.UnityPlayerActivity";
        }
    }

    public class UnityPlayer
    {
        public static object currentActivity = new UnityPlayerActivity();

        /// <summary>What Java code calls to reach a script: the named object's method with one string argument.</summary>
        public static void UnitySendMessage(string obj, string method, string arg)
        {
            UnityEngine.GameObject target = UnityEngine.GameObject.Find(obj);
            if (target != null)
            {
                target.SendMessage(method, arg);
            }
        }
    }
}
