/*
 * The plugin entry point sets up a Serilog logger that writes to Sentry and to the host log sink,
 * then initializes the NewPay context and the view session, and finally starts Main with a shared
 * stack of subscriptions. Any startup exception is written to the host log instead of leaving the
 * constructor. Dispose undoes this in reverse: it stops Main, disposes each subscription, shuts
 * down the view session and then flushes the logger. Each teardown step has its own try/catch, so
 * one failure does not skip the steps after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Extension;
using Plugin.NewPay;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Serilog;
using Serilog.Events;
using Sentry.Serilog;
using PluginContext = Resto.Front.Api.PluginContext;

namespace Plugin
{
    [PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Main.Run fills this stack, and Dispose pops it, so subscriptions are released in the
        /// reverse of the order they were pushed.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();
            // The logger is configured first so that Serilog calls made by the later steps reach
            // the configured sinks. If a step throws, the steps after it are skipped.
            try
            {
                InitializeComponents();
                ViewSession.Initialize();
                Main.Run(subscriptions);
                // Warning meets the MinimumEventLevel set below, so this start message is sent to
                // Sentry as an event and not only as a breadcrumb.
                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    "iiko-fps", "0.8.13.2", "dev");
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();

            NewPay.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", "iiko-fps")
                .Enrich.WithProperty("SourceName", "plugin")
                .Enrich.WithProperty("ReleaseVersion", "0.8.13.2")
                .Enrich.WithProperty("ReleaseType", "dev")
                .WriteTo.Sentry(item=>
                {
                    item.Dsn = "https://SENTRY_PUBLIC_KEY@sentry.example/38";
                    item.SendDefaultPii = true;
                    item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 200;
                    item.Environment = "dev";
                    item.Release = "0.8.13.2";
                    // Information and above are kept as breadcrumbs, and only Warning and above
                    // become Sentry events.
                    item.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    item.MinimumEventLevel = LogEventLevel.Warning;
                    AddUserId(item);
                    AddIikoTags(item);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        private static void AddUserId(SentrySerilogOptions item)
        {
            try
            {
                // If loading the config fails, the error goes to the host log and the UserToken
                // tag is left out, while the logger setup continues.
                var config = NewPay.App.Helpers.ConfigManager.NewPayConfigLoad();
                var userId = config.UserToken;
                item.DefaultTags.Add("UserToken", userId);
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message,e);
            }
        }

        private static void AddIikoTags(SentrySerilogOptions item)
        {
            var terminal = PluginContext.Operations.GetHostTerminal();
            // Ids are converted with ToString because the default tags hold string values.
            item.DefaultTags.Add("TerminalId",terminal.Id.ToString());
            item.DefaultTags.Add("TerminalName" ,terminal.Name);
            var restaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("CompanyName" ,restaurant.CompanyName);
            item.DefaultTags.Add("DepartmentId" ,restaurant.DepartmentId.ToString());
        }

        public void Dispose()
        {
            try
            {
                // COM objects may already be invalid while the plugin unloads, so that exception
                // is ignored here and in the loop below.
                Main.Stop();
            }
            catch (InvalidComObjectException)
            {
                //Это исклюсение мы не можем обработать, оно не должно влиять на
                //выгрузку плагина
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message,e);
            }

            // Each Pop is wrapped in its own try, so one failing Dispose still lets the remaining
            // subscriptions be disposed.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
                    //Это исклюсение мы не можем обработать, оно не должно влиять на
                    //выгрузку плагина
                }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message,e);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message,e);
            }

            // The flush runs after teardown so that events logged while stopping are still
            // delivered. The final message then goes through the host log.
            Log.CloseAndFlush();

            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
