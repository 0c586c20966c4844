using System;
using System.IO;
using System.Reflection;
using Serilog;
using Xunit;

public class HostTests
{
    private static readonly string Config = Path.Combine(AppContext.BaseDirectory, "NewPay.config");
    /// <summary>
    /// Each test expects the output to end with this line, whether or not the plugin started.
    /// </summary>
    private static readonly string Stopped = "INFO Plugin stopped." + Environment.NewLine;

    // Runs the host stand-in's own start; Enter is pressed once the plugin has started.
    private static string Run(Action whileRunning)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        Console.SetIn(new Enter(whileRunning));
        // The entry point takes a string array, so an empty one is wrapped as its single argument.
        // Invoke returns once the host has disposed its plugins.
        Assembly.Load("iikoFront").EntryPoint.Invoke(null, new object[] { new string[0] });
        return output.ToString();
    }

    [Fact]
    public void StartsAndStopsWithTheConfigToken()
    {
        File.WriteAllText(Config, "<NewPayConfig><UserToken>token-7</UserToken></NewPayConfig>");
        var output = Run(() => { });
        // Serilog renders string property values in quotes, so token-7 from the file appears as
        // "token-7".
        var started = output.IndexOf("INFO NewPay started, UserToken:\"token-7\"");
        var warning = output.IndexOf("WARN Start project:");
        var stopped = output.IndexOf("INFO NewPay stopped");
        // Checks the order started, then warning, then stopped. The output is the failure message.
        Assert.True(started >= 0 && started < warning && warning < stopped, output);
        Assert.EndsWith(Stopped, output);
    }

    [Fact]
    public void WithoutConfigLogsTheErrorAndStillUnloads()
    {
        File.Delete(Config);
        var output = Run(() => { });
        Assert.Contains("ERROR Could not find file", output);
        Assert.DoesNotContain("Start project", output);
        Assert.EndsWith(Stopped, output);
    }

    [Fact]
    public void IikoSinkSendsEachLevelToTheHostLog()
    {
        var output = Run(() =>
        {
            Log.Information("info line");
            Log.Warning("warn line");
            Log.Error(new InvalidOperationException("boom"), "error line");
        });
        Assert.Contains("INFO info line", output);
        Assert.Contains("WARN warn line", output);
        // ConsoleLog appends the exception after a space, and the exception's ToString begins with
        // its type name and message.
        Assert.Contains("ERROR error line System.InvalidOperationException: boom", output);
    }

    private sealed class Enter(Action pressed) : TextReader
    {
        public override string ReadLine()
        {
            pressed();
            return "";
        }
    }
}
