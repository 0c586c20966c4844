/*
 * Logs start and stop through Serilog's static logger. Run reads PluginContext.Config, so
 * Initialize must have run first, or the access throws.
 */
using System;
using System.Collections.Generic;
using Serilog;

namespace Plugin.NewPay
{
    public static class Main
    {
        public static void Run(Stack<IDisposable> subscriptions)
        {
            Log.Information("NewPay started, UserToken:{UserToken}", PluginContext.Config.UserToken);
        }

        public static void Stop()
        {
            Log.Information("NewPay stopped");
        }
    }
}
