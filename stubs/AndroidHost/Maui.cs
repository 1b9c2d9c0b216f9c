// Stand-in for MAUI's Android application and activity bases and for Platform.CurrentActivity,
// which exist only in MAUI's Android build.
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.App.Application
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership)
        {
        }

        public static MauiApplication Current { get; private set; } = null!;

        public IServiceProvider Services { get; private set; } = null!;

        public IApplication Application { get; private set; } = null!;

        protected abstract MauiApp CreateMauiApp();

        /// <summary>Builds the app, as Android's start of the process does.</summary>
        internal void Start()
        {
            Current = this;
            Services = CreateMauiApp().Services;
            Application = Services.GetRequiredService<IApplication>();
        }
    }

    public class MauiAppCompatActivity : Android.App.Activity
    {
    }
}

public static class PlatformExtensions
{
    internal static Android.App.Activity? Activity { get; set; }

    extension(Microsoft.Maui.ApplicationModel.Platform)
    {
        public static Android.App.Activity? CurrentActivity => Activity;
    }
}
