/*
 * Adds bool and nullable int overloads to ISecureStorage, which stores only strings, by converting
 * values to text on write and parsing them on read.
 */
namespace Melvetec.RealTime.MobilePunch.Configuration;

using System;
using System.Threading.Tasks;

using Microsoft.Maui.Storage;

public static class SecureStorageExtensions
{
    /// <summary>
    /// bool.TryParse fails on a missing key or on any text other than true or false (in any case),
    /// so those inputs return defaultValue. "True" written by SetAsync reads back as true.
    /// </summary>
    public static async Task<bool> GetBoolAsync(this ISecureStorage storage, string key, bool defaultValue = false)
    {
        if (storage == null)
        {
            throw new ArgumentNullException(nameof(storage));
        }

        var rawValue = await storage.GetAsync(key);
        return bool.TryParse(rawValue, out bool result) ? result : defaultValue;
    }

    public static async Task SetAsync(this ISecureStorage storage, string key, bool value)
    {
        if (storage == null)
        {
            throw new ArgumentNullException(nameof(storage));
        }

        await storage.SetAsync(key, value.ToString());
    }

    /// <summary>
    /// A null value is stored as an empty string.
    /// </summary>
    public static async Task SetAsync(this ISecureStorage storage, string key, int? value)
    {
        if (storage == null)
        {
            throw new ArgumentNullException(nameof(storage));
        }

        await storage.SetAsync(key, value?.ToString() ?? "");
    }
}
