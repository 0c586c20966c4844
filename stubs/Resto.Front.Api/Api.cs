// Stand-in for the host's plugin API Resto.Front.Api, which no registry serves: only the members this plugin calls.
using System;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable { }

    public static class PluginContext
    {
        public static ILog Log { get; set; }
        public static IOperationService Operations { get; set; }
    }

    public interface ILog
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message, Exception exception);
    }

    public interface IOperationService
    {
        Terminal GetHostTerminal();
        Restaurant GetHostRestaurant();
    }

    public sealed record Terminal(Guid Id, string Name);

    public sealed record Restaurant(string CompanyName, Guid DepartmentId);
}

namespace Resto.Front.Api.Attributes
{
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId) { }
    }
}
