// Stand-in for the Android platform classes that the app calls (context, activity, keyboard).
// There is no soft keyboard here, so there is nothing to hide.
using Android.OS;

using Android.Views.InputMethods;

namespace Android.OS
{
    public interface IBinder
    {
    }
}

namespace Android.Views
{
    public class View
    {
        public IBinder? WindowToken { get; }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0,
    }

    public class InputMethodManager
    {
        public bool HideSoftInputFromWindow(IBinder? windowToken, HideSoftInputFlags flags) => false;
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string InputMethodService = "input_method";

        public object? GetSystemService(string name) => name == InputMethodService ? new InputMethodManager() : null;
    }
}

namespace Android.App
{
    public class Application : Content.Context
    {
    }

    public class Activity : Content.Context
    {
        public Views.View? CurrentFocus { get; }
    }
}
