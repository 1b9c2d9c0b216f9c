/*
 * Builds the MAUI app with App as its root. The four services are singletons, so one instance is
 * shared by every page that asks for it. The pages are transient, so each resolution builds a new
 * page.
 */
using Melvetec.RealTime.MobilePunch.Authentication;
using Melvetec.RealTime.MobilePunch.Communications;
using Melvetec.RealTime.MobilePunch.Configuration;
using Melvetec.RealTime.MobilePunch.Home;

namespace Melvetec.RealTime.MobilePunch;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>();

        builder.Services.AddSingleton<ApiConnection>();
        builder.Services.AddSingleton<LoginConfigurationManager>();
        builder.Services.AddSingleton<ConfigurationService>();
        builder.Services.AddSingleton<EmployeeStatusService>();

        builder.Services.AddTransient<LoginPage>();
        builder.Services.AddTransient<PunchPage>();
        builder.Services.AddTransient<LoginConfigurationPage>();

        return builder.Build();
    }
}
