using AndroidHost;
using Melvetec.RealTime.MobilePunch;

/// <summary>The app launched on the phone stand-in with an empty data folder, and the API stand-in.</summary>
public sealed class Device : IAsyncDisposable
{
    private ApiServer api = null!;

    public Phone Phone { get; private set; } = null!;

    public static async Task<Device> Start(string network = "internet", string locationPermission = "granted")
    {
        Environment.SetEnvironmentVariable("PHONE_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
        Environment.SetEnvironmentVariable("PHONE_NETWORK", network);
        Environment.SetEnvironmentVariable("PHONE_LOCATION_PERMISSION", locationPermission);
        Environment.SetEnvironmentVariable("PHONE_LOCATION", null);
        var device = new Device { api = await ApiServer.Start() };
        device.Phone = Phone.Launch<MainApplication, MainActivity>();
        return device;
    }

    /// <summary>Closes the app and launches it again on the same data.</summary>
    public void Restart()
    {
        Phone.Close();
        Phone = Phone.Launch<MainApplication, MainActivity>();
    }

    /// <summary>Carries out the commands and returns the screen after the last.</summary>
    public string Do(params string[] commands)
    {
        string screen = "";
        foreach (var command in commands)
        {
            screen = Phone.Do(command);
        }
        return screen;
    }

    public string LogIn(string username, string password) =>
        Do($"type UsernameInput {username}", $"type PasswordInput {password}", "tap LoginButton");

    public async ValueTask DisposeAsync()
    {
        Phone.Close();
        await api.DisposeAsync();
    }
}
