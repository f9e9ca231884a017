/*
 * Static error hub. Init stores a warning callback and a fatal callback, and hooks HandleLog into
 * Unity's log callback. Each log entry is prefixed with device details and, when Config.IsLogError
 * is on, sent through ErrorServerRequest.Log once per distinct text. Warning and Fatal forward to
 * the stored callbacks, and Fatal also raises a flag that IsFatal reports.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Config;
using UnityEngine;

namespace App.Errors
{
    using Server;

    /// <summary>
    /// Класс для обработки ошибок
    /// </summary>
    public static class Error
    {
        private static bool _isFatal = false;

        private static Action<string> _onWarning = null;
        private static Action<string> _onFatal = null;

        /// <summary>
        /// Holds every message already sent so an identical entry reaches the server only once;
        /// entries are never removed, so the list grows for the whole run.
        /// </summary>
        private static List<string> _sendErrors = new List<string>();

        public static void Init(Action<string> onWarning, Action<string> onFatal)
        {
            _onWarning = onWarning;
            _onFatal = onFatal;

            Application.RegisterLogCallback(HandleLog);
        }

        private static void HandleLog(string condition, string stacktrace, LogType type)
        {
            // The stack trace is part of the key, so the same condition logged from two call sites
            // counts as two distinct messages.
            var message = GetSystemInfo() + " " + condition + " " + stacktrace + " " + type;
            if (Config.IsLogError && !_sendErrors.Contains(message))
            {
                _sendErrors.Add(message);
                ErrorServerRequest.Log(message);
            }
        }

        private static string GetSystemInfo()
        {
            return string.Format("Device id: {0}" + "Platform: {1}" + "OS: {2}" + "Memory size: {3}",
                                 SystemInfo.deviceUniqueIdentifier,
                                 Application.platform,
                                 SystemInfo.operatingSystem,
                                 SystemInfo.systemMemorySize);
        }

        public static void Info(string message)
        {

        }

        public static void Warning(string message)
        {
            // Before Init, or when null was passed to it, warnings are dropped with no output.
            if (_onWarning != null)
                _onWarning(message);
        }

        public static void Fatal(string message)
        {
            Debug.Log("Fatal error: " + message);
            // The flag is set before the callback runs and nothing here ever clears it.
            _isFatal = true;
            if (_onFatal != null)
                _onFatal(message);
        }

        public static void Assert(bool condition, string message)
        {
            if (!condition)
                Fatal(message);
        }

        public static bool IsFatal()
        {
            return _isFatal;
        }
    }
}
