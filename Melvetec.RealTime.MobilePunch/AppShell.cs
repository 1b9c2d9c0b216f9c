/*
 * Builds the app's Shell with LoginPage as its only starting item, and registers three pages as
 * routes so navigation by page name can reach them.
 */
using Melvetec.RealTime.MobilePunch.Authentication;
using Melvetec.RealTime.MobilePunch.Configuration;
using Melvetec.RealTime.MobilePunch.Home;

namespace Melvetec.RealTime.MobilePunch;

public class AppShell : Shell
{
    public AppShell()
    {
        Items.Add(new ShellContent { ContentTemplate = new DataTemplate(typeof(LoginPage)) });

        Routing.RegisterRoute(nameof(LoginPage), typeof(LoginPage));
        Routing.RegisterRoute(nameof(PunchPage), typeof(PunchPage));
        Routing.RegisterRoute(nameof(LoginConfigurationPage), typeof(LoginConfigurationPage));
    }
}
