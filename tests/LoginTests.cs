/*
 * Drives the login page through Device, which launches the app on a new data folder with its own
 * server, sends commands and returns the screen text after them. The tests cover which login
 * fields are stored under each preference, the alert for each kind of failure, automatic login and
 * the logout question. Restart relaunches the app on the same data, so whatever appears after it
 * is what was saved.
 */
using Melvetec.RealTime.MobilePunch.Communications;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

[Collection("app")]
public class LoginTests
{
    [Fact]
    public async Task LoginShowsPunchPageAndSavesOnlyWhatThePreferencesAllow()
    {
        await using var device = await Device.Start();
        Assert.StartsWith("== LoginPage ==", device.Phone.Screen());

        // An empty company number is sent as 0; the server's number is then saved.
        var screen = device.LogIn("bob", "bob-pass");
        Assert.Contains("== PunchPage ==", screen);
        Assert.Contains("EmployeeNameLabel \"Bob Dunn\"", screen);

        device.Restart();
        screen = device.Phone.Screen();
        Assert.Contains("Entry CompanyNumberInput \"1001\"", screen);
        // Username and password come back empty, so with the default preferences neither is
        // stored.
        Assert.Contains("Entry UsernameInput \"\"", screen);
        Assert.Contains("Entry PasswordInput \"\"", screen);
    }

    [Fact]
    public async Task LoginFailuresShowTheirAlerts()
    {
        await using var device = await Device.Start();

        // Each alert has to be dismissed with "answer OK" before the next input; a company number
        // that is not a number is refused by the app itself.
        Assert.Contains("Alert: \"Invalid Company Number\" [OK]", device.Do("type CompanyNumberInput abc", "type UsernameInput bob", "type PasswordInput bob-pass", "tap LoginButton"));
        // Typing PasswordInput with no text leaves the password empty.
        Assert.Contains("Alert: \"Username/Password required\" [OK]", device.Do("answer OK", "type CompanyNumberInput 1001", "type PasswordInput", "tap LoginButton"));
        // The server finds no employee with this password, so the app shows the
        // invalid-credentials alert and stays on the login page.
        Assert.Contains("Alert: \"Invalid Credentials\" [OK]", device.Do("answer OK", "type PasswordInput wrong", "tap LoginButton"));
        Assert.StartsWith("== LoginPage ==", device.Do("answer OK"));

        // With the network reported as none, the login fails with its own alert even though the
        // password is right.
        Environment.SetEnvironmentVariable("PHONE_NETWORK", "none");
        Assert.Contains("Alert: \"No Internet Connection\" [OK]", device.Do("type PasswordInput bob-pass", "tap LoginButton"));
    }

    [Fact]
    public async Task AutomaticLogInSavesEverythingAndLogsInOnceAfterARestart()
    {
        await using var device = await Device.Start();
        device.LogIn("bob", "bob-pass");

        // Turning on automatic login also ticks both save boxes.
        var screen = device.Do("tap ConfigButton", "check SaveAutomaticallyLogInCheckBox on");
        Assert.Contains("CheckBox SaveUsernameCheckBox on", screen);
        Assert.Contains("CheckBox SavePasswordCheckBox on", screen);
        Assert.Contains("== PunchPage ==", device.Do("tap BackButton"));

        device.Restart();
        // After the restart the punch page shows bob's name without any typing.
        Assert.Contains("EmployeeNameLabel \"Bob Dunn\"", device.Phone.Screen());

        // Back on the login page after logging out, it does not log in again by itself.
        screen = device.Do("tap LogoutButton", "answer Yes");
        Assert.StartsWith("== LoginPage ==", screen);
        // The username stays filled because it was saved along with automatic login.
        Assert.Contains("Entry UsernameInput \"bob\"", screen);
    }

    [Fact]
    public async Task UncheckingASaveTurnsAutomaticLogInOffAndIsStored()
    {
        await using var device = await Device.Start();
        device.LogIn("bob", "bob-pass");
        device.Do("tap ConfigButton", "check SaveAutomaticallyLogInCheckBox on");

        // Unticking the saved password also turns automatic login off.
        var screen = device.Do("check SavePasswordCheckBox off");
        Assert.Contains("CheckBox SavePasswordCheckBox off", screen);
        Assert.Contains("CheckBox SaveAutomaticallyLogInCheckBox off", screen);

        device.Restart();
        screen = device.Phone.Screen();
        // After the restart the app waits on the login page, keeping only the username.
        Assert.StartsWith("== LoginPage ==", screen);
        Assert.Contains("Entry UsernameInput \"bob\"", screen);
        Assert.Contains("Entry PasswordInput \"\"", screen);
    }

    [Fact]
    public async Task LogoutAsksFirstAndYesLogsOut()
    {
        await using var device = await Device.Start();
        device.LogIn("bob", "bob-pass");

        // The Logout button and the back command both ask the same question; No leaves the punch
        // page as it was.
        Assert.Contains("Alert: \"Are you sure you want to logout?\" [Yes] [No]", device.Do("tap LogoutButton"));
        Assert.StartsWith("== PunchPage ==", device.Do("answer No"));
        Assert.Contains("Alert: \"Are you sure you want to logout?\" [Yes] [No]", device.Do("back"));
        Assert.StartsWith("== LoginPage ==", device.Do("answer Yes"));

        // The app's own ApiConnection, taken from its service container, refuses calls after Yes,
        // so logging out also ends the client's session.
        var api = MauiApplication.Current.Services.GetRequiredService<ApiConnection>();
        await Assert.ThrowsAsync<InvalidOperationException>(() => api.Get<string>("Configuration"));
    }
}
