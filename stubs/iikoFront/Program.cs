// Stand-in for the iikoFront host, which is not rebuilt here: it starts each plugin in Plugin.dll beside it and unloads it on Enter.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Resto.Front.Api;

PluginContext.Log = new ConsoleLog();
PluginContext.Operations = new Operations();
var plugins = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "Plugin.dll")).GetTypes()
    .Where(type => typeof(IFrontPlugin).IsAssignableFrom(type))
    .Select(type => (IFrontPlugin)Activator.CreateInstance(type)).ToList();
Console.ReadLine();
plugins.ForEach(plugin => plugin.Dispose());

internal sealed class ConsoleLog : ILog
{
    public void Info(string message) => Console.WriteLine("INFO " + message);
    public void Warn(string message) => Console.WriteLine("WARN " + message);
    public void Error(string message, Exception exception) => Console.WriteLine("ERROR " + message + " " + exception);
}

internal sealed class Operations : IOperationService
{
    public Terminal GetHostTerminal() => new Terminal(Guid.Empty, Environment.MachineName);
    public Restaurant GetHostRestaurant() => new Restaurant("Company", Guid.Empty);
}
