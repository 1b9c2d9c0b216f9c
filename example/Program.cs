// The library parts at work: the Java type registrations as the Android runtime uses them,
// and the collection view's two themes, with the core theme dictionaries.
using Android.Runtime;
using DevExpress.Maui.CollectionView.Internal;

// The runtime finds Java.Interop.__TypeRegistrations in each assembly and calls RegisterPackages.
typeof(DevExpress.Android.Core.BuildConfig).Assembly.GetType("Java.Interop.__TypeRegistrations")!
    .GetMethod("RegisterPackages")!.Invoke(null, null);
foreach (var javaType in new[] { "com/devexpress/dxcore/BuildConfig", "com/devexpress/dxcore/DXNativeView", "com/devexpress/dxcore/Unknown" })
{
    Console.WriteLine($"{javaType} -> {TypeManager.GetJavaToManagedType(javaType)?.FullName ?? "null"}");
}

foreach (ResourceDictionary theme in new ResourceDictionary[] { new DarkTheme(), new LightTheme() })
{
    Console.WriteLine($"{theme.GetType().Name} merges {string.Join(", ", theme.MergedDictionaries.Select(d => d.Source?.OriginalString ?? d.GetType().Name))}");
}
