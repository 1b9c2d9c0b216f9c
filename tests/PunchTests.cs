/*
 * Drives the punch page through Device against the server's rules for each employee: allowed punch
 * types, tracking levels and whether each is required, and whether a location must be sent. The
 * server checks a punch's type first, then its levels, then its location, and works out the status
 * by replaying every stored punch for that employee. The tests also cover the status label's text
 * and colour, how the page resets after a punch, and the ten-second refresh that stops when the
 * page is left.
 */
using Melvetec.RealTime.MobilePunch.Communications;
using Melvetec.RealTime.MobilePunch.Home;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

[Collection("app")]
public class PunchTests
{
    [Fact]
    public async Task SetUpFollowsEachEmployeesConfiguration()
    {
        await using var device = await Device.Start();

        var alice = device.LogIn("alice", "alice-pass");
        Assert.Contains("Button InButton", alice);
        Assert.Contains("Button OutButton", alice);
        Assert.Contains("Button LunchLeaveButton", alice);
        Assert.Contains("Button BreakReturnButton", alice);
        Assert.DoesNotContain("AutoButton", alice);
        Assert.DoesNotContain("SwitchButton", alice);
        // A ComboBox line reads level number, selected item, then that level's items; (none) means
        // nothing is preselected. Alice gets two levels and bob one.
        Assert.Contains("ComboBox 1: Assembly of Assembly, Packing, Shipping", alice);
        Assert.Contains("ComboBox 2: (none) of Job 100, Job 200", alice);
        Assert.DoesNotContain("ComboBox 3", alice);

        device.Do("tap LogoutButton", "answer Yes");
        var bob = device.LogIn("bob", "bob-pass");
        Assert.Contains("Button AutoButton", bob);
        Assert.Contains("Button SwitchButton", bob);
        Assert.DoesNotContain("InButton", bob);
        Assert.Contains("ComboBox 1: Packing of Assembly, Packing", bob);
        Assert.DoesNotContain("ComboBox 2", bob);
    }

    [Fact]
    public async Task RequiredLevelDisablesThePunchButtonsUntilAnItemIsPicked()
    {
        await using var device = await Device.Start();

        var screen = device.LogIn("alice", "alice-pass");
        // The "! Required" mark and the disabled grey punch buttons stay until an item of the
        // required level is picked.
        Assert.Contains("ComboBox 2: (none) of Job 100, Job 200 ! Required", screen);
        Assert.Contains("Button InButton \"In\" disabled [LightGray]", screen);
        Assert.Contains("Button BreakLeaveButton \"Break Leave\" disabled [LightGray]", screen);

        screen = device.Do("pick 2 Job 100");
        Assert.Contains("ComboBox 2: Job 100 of Job 100, Job 200\n", screen);
        Assert.Contains("Button InButton \"In\" [#005555]", screen);
        Assert.Contains("Button BreakLeaveButton \"Break Leave\" [#005555]", screen);
    }

    [Fact]
    public async Task PunchShowsTheNewStatusAndResetsThePage()
    {
        // A phone whose time zone is not UTC
        string? timeZone = Environment.GetEnvironmentVariable("TZ");
        // On Unix, TZ sets the process's local zone, and ClearCachedData makes TimeZoneInfo.Local
        // read it again. The server adds the offset sent by the app to the punch's UTC time, so
        // with Toronto at -05:00 a punch at 14:00 UTC is shown as 09:00. The expected time below
        // is read with the same local zone.
        Environment.SetEnvironmentVariable("TZ", "America/Toronto");
        TimeZoneInfo.ClearCachedData();
        await using var device = await Device.Start();
        device.LogIn("alice", "alice-pass");

        var punchedAt = DateTime.Now;
        var screen = device.Do("pick 1 Packing", "pick 2 Job 200", "type NoteEditor left early", "tap InButton");
        Environment.SetEnvironmentVariable("TZ", timeZone);
        TimeZoneInfo.ClearCachedData();

        // The server maps In to "On Clock".
        Assert.Contains("Label ClockStatusLabel \"On Clock\" [LightGreen]", screen);
        Assert.Contains($"Label LastPunchDateLabel \"{punchedAt.ToShortDateString()}\"", screen);
        // The clock can pass a minute boundary between reading the time and making the punch, so
        // either minute is accepted.
        Assert.Matches($"Label LastPunchTimeLabel \"({punchedAt.ToShortTimeString()}|{punchedAt.AddMinutes(1).ToShortTimeString()})\"", screen);
        // The last punch's item names appear as blue labels, while the inputs go back to their
        // starting state: level 1 to its default, level 2 to none and required, and the note
        // cleared.
        Assert.Contains("Label \"Packing\" [Blue]", screen);
        Assert.Contains("Label \"Job 200\" [Blue]", screen);
        Assert.Contains("ComboBox 1: Assembly of", screen);
        Assert.Contains("ComboBox 2: (none) of Job 100, Job 200 ! Required", screen);
        Assert.Contains("Editor NoteEditor \"\"", screen);
    }

    [Fact]
    public async Task StatusRefreshesEveryTenSecondsAndStopsWhenThePageIsLeft()
    {
        await using var device = await Device.Start();
        device.LogIn("bob", "bob-pass");
        // Each session maps to the same employee object, so punches from this second client go
        // into the same list the page's status is built from.
        var otherDevice = new ApiConnection();
        await otherDevice.Login(new LoginCredentials(1001, "bob", "bob-pass"));

        await otherDevice.Post("Punch", new PunchRequest { PunchType = PunchType.BreakLeave });
        // Waiting 11 seconds covers at least one ten-second refresh, and BreakLeave makes the
        // status "On Break".
        Assert.Contains("Label ClockStatusLabel \"On Break\" [Orange]", device.Do("wait 11"));

        // A refresh that fails keeps the status shown, and the next one goes on
        string apiUrl = Environment.GetEnvironmentVariable("TIMECLOCK_API_URL")!;
        // Nothing answers on port 1, so this refresh fails and the previous status stays on
        // screen.
        Environment.SetEnvironmentVariable("TIMECLOCK_API_URL", "http://127.0.0.1:1/");
        Assert.Contains("Label ClockStatusLabel \"On Break\" [Orange]", device.Do("wait 11"));
        Environment.SetEnvironmentVariable("TIMECLOCK_API_URL", apiUrl);
        // BreakReturn falls to the server's default case, which gives "On Clock".
        await otherDevice.Post("Punch", new PunchRequest { PunchType = PunchType.BreakReturn });
        Assert.Contains("Label ClockStatusLabel \"On Clock\" [LightGreen]", device.Do("wait 11"));

        // The page is kept so its label can still be read after navigating away. It must stay "On
        // Clock" despite the later BreakLeave, which shows the refresh stopped. The label is read
        // on the UI thread through Ui.Invoke.
        var punchPage = device.Phone.Page;
        device.Do("tap ConfigButton");
        await otherDevice.Post("Punch", new PunchRequest { PunchType = PunchType.BreakLeave });
        device.Do("wait 11");
        Assert.Equal("On Clock", device.Phone.Ui.Invoke(() => punchPage.FindByName<Label>("ClockStatusLabel").Text));
    }

    [Fact]
    public async Task RefusedPunchShowsTheServersMessageAndKeepsTheChoices()
    {
        await using var device = await Device.Start();
        device.LogIn("alice", "alice-pass");

        // BreakReturn is not among alice's allowed types, so the server refuses it at the type
        // check, and the alert shows the server's text.
        var screen = device.Do("pick 2 Job 100", "type NoteEditor lunch", "tap BreakReturnButton");
        Assert.Contains("Alert: \"Punch type BreakReturn is not allowed.\" [OK]", screen);
        screen = device.Do("answer OK");
        Assert.Contains("Label ClockStatusLabel \"Off Clock\" [Red]", screen);
        // The refused punch keeps the picked job and the note.
        Assert.Contains("ComboBox 2: Job 100 of", screen);
        Assert.Contains("Editor NoteEditor \"lunch\"", screen);

        Environment.SetEnvironmentVariable("PHONE_NETWORK", "none");
        // With no network, the app shows its own titled alert.
        Assert.Contains("Alert: No Internet: \"You must have an internet connection to punch.\" [OK]", device.Do("tap InButton"));
    }

    [Fact]
    public async Task RefusedLocationBlocksOnlyWhereLocationIsRequired()
    {
        // Alice's configuration needs a location, and permission is denied, so the app refuses
        // with its own alert and the status stays "Off Clock".
        await using var device = await Device.Start(locationPermission: "denied");
        device.LogIn("alice", "alice-pass");

        var screen = device.Do("pick 2 Job 100", "tap InButton");
        Assert.Contains("Alert: Location Required: \"Cannot punch without location.\" [OK]", screen);
        screen = device.Do("answer OK");
        Assert.Contains("Label ClockStatusLabel \"Off Clock\" [Red]", screen);

        // Location services switched off
        Environment.SetEnvironmentVariable("PHONE_LOCATION_PERMISSION", "granted");
        // With permission granted but location switched off, the same alert appears.
        Environment.SetEnvironmentVariable("PHONE_LOCATION", "off");
        Assert.Contains("Alert: Location Required: \"Cannot punch without location.\" [OK]", device.Do("tap InButton"));
        device.Do("answer OK");
        // A null last punch shows that neither attempt reached the server.
        Assert.Null((await MauiApplication.Current.Services.GetRequiredService<EmployeeStatusService>().GetStatus()).LastPunch);

        device.Do("tap LogoutButton", "answer Yes");
        device.LogIn("bob", "bob-pass");
        // Bob's configuration does not need a location, so his punches go through with location
        // off and then with permission denied. Switch falls to the server's default case, which
        // gives "On Clock".
        Assert.Contains("Label ClockStatusLabel \"On Break\" [Orange]", device.Do("tap BreakLeaveButton"));
        Environment.SetEnvironmentVariable("PHONE_LOCATION_PERMISSION", "denied");
        screen = device.Do("tap SwitchButton");
        Assert.Contains("Label ClockStatusLabel \"On Clock\" [LightGreen]", screen);
    }
}
