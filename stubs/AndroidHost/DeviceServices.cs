// Part of the Android host stand-in: the device services the app calls. Secure storage and
// preferences are kept in files in the folder PHONE_DATA_DIR; network state, location permission and
// location come from the settings PHONE_NETWORK, PHONE_LOCATION_PERMISSION and PHONE_LOCATION.
using System.Globalization;
using System.Text.Json;

namespace AndroidHost
{
    public static class Settings
    {
        public static string DataDirectory => Get("PHONE_DATA_DIR", Path.Combine(Path.GetTempPath(), "mobilepunch-phone"));

        /// <summary>"internet" (the default) or "none".</summary>
        public static NetworkAccess Network => Get("PHONE_NETWORK", "internet") == "none" ? NetworkAccess.None : NetworkAccess.Internet;

        /// <summary>"granted" (the default) or "denied": the user's answer when the app asks.</summary>
        public static PermissionStatus LocationPermission => Get("PHONE_LOCATION_PERMISSION", "granted") == "denied" ? PermissionStatus.Denied : PermissionStatus.Granted;

        /// <summary>"latitude,longitude", or "off" (null) when location services are switched off.</summary>
        public static Location? Location
        {
            get
            {
                var parts = Get("PHONE_LOCATION", "45.5017,-73.5673").Split(',');
                return parts[0] == "off" ? null : new Location(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
            }
        }

        private static string Get(string name, string fallback) => Environment.GetEnvironmentVariable(name) is { Length: > 0 } value ? value : fallback;
    }

    /// <summary>A string dictionary kept in one JSON file of the data folder.</summary>
    internal sealed class FileStore(string fileName) : ISecureStorage, IPreferences
    {
        private readonly object gate = new();

        private string FilePath => Path.Combine(Settings.DataDirectory, fileName);

        public Task<string?> GetAsync(string key) => Task.FromResult(Read().GetValueOrDefault(key));

        public Task SetAsync(string key, string value)
        {
            Change(values => values[key] = value);
            return Task.CompletedTask;
        }

        public bool Remove(string key)
        {
            bool removed = false;
            Change(values => removed = values.Remove(key));
            return removed;
        }

        public void RemoveAll() => Change(values => values.Clear());

        public bool ContainsKey(string key, string? sharedName = null) => Read().ContainsKey(key);

        public void Remove(string key, string? sharedName = null) => Remove(key);

        public void Clear(string? sharedName = null) => RemoveAll();

        public void Set<T>(string key, T value, string? sharedName = null) =>
            Change(values => values[key] = Convert.ToString(value, CultureInfo.InvariantCulture)!);

        public T Get<T>(string key, T defaultValue, string? sharedName = null) =>
            Read().TryGetValue(key, out var value) ? (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture) : defaultValue;

        private Dictionary<string, string> Read()
        {
            lock (gate)
            {
                return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))! : new();
            }
        }

        private void Change(Action<Dictionary<string, string>> change)
        {
            lock (gate)
            {
                var values = Read();
                change(values);
                Directory.CreateDirectory(Settings.DataDirectory);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }
        }
    }

    internal sealed class DeviceConnectivity : IConnectivity
    {
        public IEnumerable<ConnectionProfile> ConnectionProfiles => Settings.Network == NetworkAccess.Internet ? [ConnectionProfile.WiFi] : [];

        public NetworkAccess NetworkAccess => Settings.Network;

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
    }

    internal sealed class DeviceGeolocation : IGeolocation
    {
        public bool IsListeningForeground => false;

        public bool IsEnabled => Settings.Location != null;

        public event EventHandler<GeolocationLocationChangedEventArgs>? LocationChanged { add { } remove { } }

        public event EventHandler<GeolocationListeningFailedEventArgs>? ListeningFailed { add { } remove { } }

        public Task<Location?> GetLastKnownLocationAsync() => Task.FromResult(Settings.Location);

        public Task<Location?> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) =>
            Settings.Location is { } location ? Task.FromResult<Location?>(location) : Task.FromException<Location?>(new FeatureNotEnabledException("Location services are switched off."));

        public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request) => Task.FromResult(false);

        public void StopListeningForeground()
        {
        }
    }
}

/// <summary>
/// Stands in for MAUI's Permissions, which can't be replaced on this platform: the app's
/// Permissions.CheckStatusAsync and RequestAsync lines resolve to this type of the same name.
/// </summary>
public static class Permissions
{
    public sealed class LocationWhenInUse
    {
    }

    public static Task<PermissionStatus> CheckStatusAsync<TPermission>() => Task.FromResult(AndroidHost.Settings.LocationPermission);

    public static Task<PermissionStatus> RequestAsync<TPermission>() => Task.FromResult(AndroidHost.Settings.LocationPermission);
}
