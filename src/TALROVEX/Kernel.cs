/*
 * Logging helpers that write to the Unity console and also forward each line to the plugin
 * facade's log when one already exists. The error overloads prefix their text with "Error:" or
 * "Error with messages:", and forwarded lines are marked "u:" for errors and "u=" for info.
 */
using System;
using System.Text;

using UnityEngine;
using TALROVEX.Facade;

namespace TALROVEX
{
    public static class Kernel
    {
        public static void LogError(Exception ex)
        {
            debug_log_error("Error:" + ex.ToString());
        }

        public static void LogError(string message, Exception ex)
        {
            debug_log_error("Error:" + message + ":" + ex.ToString());
        }

        public static void LogError(Exception ex, params string[] messages)
        {
            StringBuilder sb = new StringBuilder();
            // Each message is followed by "; " and the list comes after the exception text, so
            // messages "a" and "b" end the line with "a; b; ".
            foreach (string m in messages)
                sb.Append(m + "; ");
            debug_log_error("Error with messages:" + ex.ToString() + sb.ToString() );
        }

        public static void LogError(string message)
        {
            debug_log_error("Error:" + message);
        }

        public static void LogInfo(String message)
        {
            debug_log_info(message);
        }

        public static void LogInfo(String message, params object[] listParams)
        {
            StringBuilder sb = new StringBuilder(message);
            foreach (object p in listParams)
            {
                sb.Append(" ");
                // A null entry in listParams throws here, since ToString is called on it.
                sb.Append(p.ToString());
            }
            debug_log_info(sb.ToString());
        }

        public static String _(String message)
        {
            return TextManager.GetText(message);
        }

        
        private static void debug_log_error(String message)
        {
            UnityEngine.Debug.LogError(message);
            // Forwarding failures are swallowed so logging never throws; the facade's
            // sendMessageToLog also swallows its own errors, so the two cannot call each other in
            // a loop.
            try
            {
                IPluginFacade pf = UnitySingletons.getExistPluginFacade();
                if (pf != null)
                    pf.sendMessageToLog("u:" + message);
            }
            catch (Exception)
            {
            }
            }

        private static void debug_log_info(String message)
        {
            UnityEngine.Debug.Log(message);
            try
            {
                IPluginFacade pf = UnitySingletons.getExistPluginFacade();
                if (pf != null)
                    pf.sendMessageToLog("u=" + message);
            }
            catch (Exception)
            {
            }

        }
    }
}
