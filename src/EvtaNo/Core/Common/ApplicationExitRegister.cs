/*
 * Collects shutdown callbacks and runs them when the process is ending, whatever signals it:
 * process exit, Ctrl+C, unloading of the default load context, SIGINT, SIGQUIT or SIGTERM, or a
 * hosted application's stopping token. Several of these can fire during one shutdown, so OnExit
 * runs the Action callbacks only on the first trigger, while the EventHandler callbacks run on
 * every trigger.
 */
using System;
using System.Runtime;
using System.Runtime.Loader;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Extensions.Hosting;
using System.Runtime.InteropServices;

namespace EvtaNo.Core.Common
{
    public class ApplicationExit
    {
        static List<EventHandler> _eventHandlerList = new List<EventHandler>();
        static List<Action> _actionList = new List<Action>();
        static int _exited;
        /// <summary>
        /// Kept so that the signal registrations are not finalized and removed.
        /// </summary>
        static readonly List<PosixSignalRegistration> _signalRegistrations = new List<PosixSignalRegistration>();

        /// <summary>
        /// This runs the first time the class is touched. The hooks therefore exist only after a
        /// Register call, an Exited read or an OnExit call.
        /// </summary>
        static ApplicationExit()
        {
            AppDomain.CurrentDomain.ProcessExit += OnExit;
            Console.CancelKeyPress += OnExit;
            AssemblyLoadContext.Default.Unloading += (ctx) => OnExit(ctx, null);
            _signalRegistrations.Add(PosixSignalRegistration.Create(PosixSignal.SIGINT, (ctx) => OnExit(ctx, null)));
            _signalRegistrations.Add(PosixSignalRegistration.Create(PosixSignal.SIGQUIT, (ctx) => OnExit(ctx, null)));
            _signalRegistrations.Add(PosixSignalRegistration.Create(PosixSignal.SIGTERM, (ctx) => OnExit(ctx, null)));
        }

        public static bool Exited { get { return _exited > 0; } }

        public ApplicationExit()
        {
        }

        public static void Register(EventHandler onExit) => _eventHandlerList.Add(onExit);
        public static void Register(Action onExit) => _actionList.Add(onExit);

        internal static void OnExit(object sender, EventArgs e)
        {
            foreach (var handler in _eventHandlerList)
            {
                handler(sender, e);
            }
            // Interlocked.Increment returns 1 only for the first caller, so later triggers stop
            // here. For example, Ctrl+C followed by ProcessExit runs the actions once.
            if (Interlocked.Increment(ref _exited) > 1) return;
            foreach (var action in _actionList)
            {
                action?.Invoke();
            }
        }
    }
    public static class HostApplicationLifetimeExtension
    {
        public static void RegisterApplicationExit(this IHostApplicationLifetime @this)
        {
            @this.ApplicationStopping.Register(() => ApplicationExit.OnExit(null, null));
        }
    }
}
