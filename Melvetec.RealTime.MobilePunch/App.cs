/*
 * Gives every window MAUI asks for a new AppShell as its page.
 */
namespace Melvetec.RealTime.MobilePunch;

public class App : Application
{
    protected override Window CreateWindow(IActivationState? activationState)
    {
        return new Window(new AppShell());
    }
}
