// Stand-in for the Android runtime's type manager and resource id manager (Android.Runtime), which
// exist only on a device: it keeps the registered Java packages and resolves Java names through them.
namespace Android.Runtime;

public static class TypeManager
{
    private static readonly Dictionary<string, Converter<string, Type?>> packageLookups = new();

    /// <summary>Keeps each package prefix with the converter at the same index.</summary>
    public static void RegisterPackages(string[] packages, Converter<string, Type?>[] lookups)
    {
        lock (packageLookups)
        {
            for (int i = 0; i < packages.Length; i++)
            {
                packageLookups[packages[i]] = lookups[i];
            }
        }
    }

    /// <summary>The managed type name of the "java/name:Managed.Name" entry for javaType, or null.</summary>
    public static string? LookupTypeMapping(string[] mappings, string javaType)
    {
        string prefix = javaType + ":";
        return mappings.FirstOrDefault(m => m.StartsWith(prefix, StringComparison.Ordinal))?.Substring(prefix.Length);
    }

    /// <summary>Resolves a Java name such as com/example/Widget through the converter of its package.</summary>
    public static Type? GetJavaToManagedType(string javaType)
    {
        int slash = javaType.LastIndexOf('/');
        Converter<string, Type?>? lookup;
        lock (packageLookups)
        {
            packageLookups.TryGetValue(slash < 0 ? "" : javaType[..slash], out lookup);
        }
        return lookup?.Invoke(javaType);
    }
}

public static class ResourceIdManager
{
    /// <summary>No library resources are renumbered here, so every id keeps its value.</summary>
    public static void UpdateIdValues()
    {
    }
}

public enum JniHandleOwnership
{
    DoNotTransfer,
}
