/*
 * Checks two parts of the DevExpress libraries: that after the assembly's package registration
 * runs, TypeManager maps Java class names to managed types, and that each theme loads its merged
 * dictionaries in a fixed order.
 */
using Android.Runtime;
using DevExpress.Maui.CollectionView.Internal;
using DevExpress.Maui.Core.Internal;
using Xunit;

public class LibraryTests
{
    [Fact]
    public void RegisteredPackageResolvesItsJavaNames()
    {
        typeof(DevExpress.Android.Core.BuildConfig).Assembly.GetType("Java.Interop.__TypeRegistrations")!
            .GetMethod("RegisterPackages")!.Invoke(null, null);

        Assert.Equal(typeof(DevExpress.Android.Core.BuildConfig), TypeManager.GetJavaToManagedType("com/devexpress/dxcore/BuildConfig"));
        Assert.Equal(typeof(DevExpress.Android.Core.DXNativeView), TypeManager.GetJavaToManagedType("com/devexpress/dxcore/DXNativeView"));
        // A name that was never registered gives null rather than throwing.
        Assert.Null(TypeManager.GetJavaToManagedType("com/devexpress/dxcore/Unknown"));
    }

    [Fact]
    public void ThemesLoadTheirThreeMergedDictionaries()
    {
        var dark = new DarkTheme().MergedDictionaries.ToList();
        var light = new LightTheme().MergedDictionaries.ToList();

        // The order is Generic first, then the theme's core dictionary, then its resources file,
        // which is recognised only by the start of its source path.
        Assert.IsType<Generic>(dark[0]);
        Assert.IsType<DarkThemeCore>(dark[1]);
        Assert.StartsWith("DarkResources.xaml", dark[2].Source.OriginalString);
        Assert.IsType<LightThemeCore>(light[1]);
        Assert.StartsWith("LightResources.xaml", light[2].Source.OriginalString);
    }
}
