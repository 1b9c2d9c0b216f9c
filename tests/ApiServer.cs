using Microsoft.AspNetCore.Builder;
using TimeClockApi;

/// <summary>A fresh API stand-in on a free port, with the app pointed at it.</summary>
public sealed class ApiServer : IAsyncDisposable
{
    private readonly WebApplication app = TimeClockServer.Create(["--port", "0"]);

    public static async Task<ApiServer> Start()
    {
        var server = new ApiServer();
        await server.app.StartAsync();
        Environment.SetEnvironmentVariable("TIMECLOCK_API_URL", server.app.Urls.First() + "/");
        return server;
    }

    public ValueTask DisposeAsync() => app.DisposeAsync();
}
