/*
 * The Android application object: it hands its JNI handle to MAUI and builds the app through
 * MauiProgram.CreateMauiApp.
 */
using Android.Runtime;

namespace Melvetec.RealTime.MobilePunch;

public class MainApplication : MauiApplication
{
    public MainApplication(IntPtr handle, JniHandleOwnership ownership)
        : base(handle, ownership)
    {
    }

    protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}
