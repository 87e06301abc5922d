/*
 * Placeholder alarm access: logs a call and returns a fixed time string.
 */
using UnityEngine;
using TALROVEX;

public class AlarmManager : MonoBehaviour
{
    public static void SetAlarm()
    {
        Kernel.LogInfo("Calling Alarm App");
    }

    public static string GetAlarmTimeString()
    {
        return "7:30 am";
        
    }
}
