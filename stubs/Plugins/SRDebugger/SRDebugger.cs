// Stand-in for SRDebugger/SRF: the console lines logged in this run and a system information report.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SRDebugger.Services;
using UnityEngine;

namespace SRDebugger
{
    public interface IReadOnlyList<T>
    {
        int Count { get; }
        T this[int index] { get; }
    }

    /// <summary>Starts the console capture; runs when this assembly loads, and may be called again.</summary>
    public static class ConsoleCapture
    {
#pragma warning disable CA2255 // the plugin starts itself with the app
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Start() { Init(); }

        public static void Init() { Internal.Service.Console.Attach(); }
    }
}

namespace SRDebugger.Services
{
    public class ConsoleEntry
    {
        public string Message, StackTrace;
        public LogType LogType;
    }

    public interface ISystemInformationService
    {
        Dictionary<string, Dictionary<string, object>> CreateReport(bool includePrivate = false);
    }
}

namespace SRDebugger.Internal
{
    public static class Service
    {
        public static ConsoleService Console { get; } = new ConsoleService();
    }

    /// <summary>Keeps the last 2000 lines raised by Application.logMessageReceived.</summary>
    public class ConsoleService : IReadOnlyList<ConsoleEntry>
    {
        readonly List<ConsoleEntry> entries = new List<ConsoleEntry>();
        bool attached;

        public IReadOnlyList<ConsoleEntry> Entries { get { return this; } }
        public int Count { get { lock (entries) return entries.Count; } }
        public ConsoleEntry this[int index] { get { lock (entries) return entries[index]; } }

        internal void Attach()
        {
            lock (entries)
            {
                if (attached) return;
                attached = true;
            }
            Application.logMessageReceived += (message, stackTrace, type) =>
            {
                lock (entries)
                {
                    if (entries.Count >= 2000) entries.RemoveAt(0);
                    entries.Add(new ConsoleEntry { Message = message, StackTrace = stackTrace, LogType = type });
                }
            };
        }
    }
}

namespace SRF.Service
{
    public static class SRServiceManager
    {
        static readonly Dictionary<Type, object> services = new Dictionary<Type, object>
        {
            [typeof(ISystemInformationService)] = new SystemInformationService(),
        };

        public static T GetService<T>() where T : class
        {
            object s;
            // Only the system information service is registered, so any other type gives null
            // here; SRF creates a service it knows on first request.
            return services.TryGetValue(typeof(T), out s) ? (T)s : null;
        }
    }
}

namespace SRF
{
    /// <summary>This machine and run: OS, processors, memory, app version, run time.</summary>
    internal class SystemInformationService : ISystemInformationService
    {
        /// <summary>
        /// Gives only System and Application sections with these keys; SRDebugger's report has more
        /// sections and different entries.
        /// </summary>
        public Dictionary<string, Dictionary<string, object>> CreateReport(bool includePrivate = false)
        {
            var system = new Dictionary<string, object>
            {
                ["Operating System"] = RuntimeInformation.OSDescription,
                ["Processor Count"] = Environment.ProcessorCount,
                ["Architecture"] = RuntimeInformation.OSArchitecture,
                ["Memory (MB)"] = GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024),
                [".NET"] = RuntimeInformation.FrameworkDescription,
            };
            if (includePrivate)
            {
                system["Machine Name"] = Environment.MachineName;
                system["User Name"] = Environment.UserName;
            }
            var app = new Dictionary<string, object>
            {
                ["Version"] = Application.version,
                ["Run Time (s)"] = Math.Round((DateTime.Now - Process.GetCurrentProcess().StartTime).TotalSeconds, 1),
                ["Managed Memory (MB)"] = GC.GetTotalMemory(false) / (1024 * 1024),
            };
            return new Dictionary<string, Dictionary<string, object>> { ["System"] = system, ["Application"] = app };
        }
    }
}
