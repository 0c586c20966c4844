// Stand-in for the Awesome.Iiko.ViewSession library, the plugin's WPF view session: it is not served and WPF does not run here.
using System;

namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize() => Console.WriteLine("View session opened.");
        public static void Shutdown() => Console.WriteLine("View session shut.");
    }
}
