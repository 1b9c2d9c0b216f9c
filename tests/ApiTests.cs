/*
 * Runs the app's ApiConnection and the services built on it against a new server for each test,
 * covering login, reading the configuration, logout and a refused punch. ApiServer.Start points
 * TIMECLOCK_API_URL at that server, so each ApiConnection created afterwards reaches it. The
 * shared "app" collection keeps these tests from running at the same time as the other classes in
 * it, since they all change process-wide environment variables.
 */
using Melvetec.RealTime.MobilePunch.Communications;
using Melvetec.RealTime.MobilePunch.Configuration;
using Melvetec.RealTime.MobilePunch.Home;
using Xunit;

[Collection("app")]
public class ApiTests
{
    [Fact]
    public async Task LoginThenReadsTheEmployeesConfiguration()
    {
        await using var server = await ApiServer.Start();
        var api = new ApiConnection();

        // Company number 0 makes the server accept bob's username and password in whatever company
        // his configuration names, which is why 1001 is read back below.
        Assert.True((await api.Login(new LoginCredentials(0, "bob", "bob-pass"))).IsSuccess);
        var configuration = await new ConfigurationService(api).GetConfiguration();

        Assert.Equal("Bob Dunn", configuration.EmployeeName);
        Assert.Equal(1001, configuration.CompanyNumber);
        Assert.Equal([PunchType.Auto, PunchType.Switch, PunchType.BreakLeave, PunchType.BreakReturn], configuration.PunchTypes.Select(t => t.Value));
        Assert.Equal("D2", configuration.GetTrackingLevel(1).DefaultItemId);
        Assert.Empty(configuration.GetTrackingLevel(8).Items);
    }

    [Fact]
    public async Task WrongPasswordIsInvalidCredentials()
    {
        await using var server = await ApiServer.Start();

        var response = await new ApiConnection().Login(new LoginCredentials(1001, "alice", "wrong"));

        Assert.False(response.IsSuccess);
        // The server answers a non-matching login with a bare 401, so the text checked here is the
        // one the client reports for that refusal.
        Assert.Equal("Invalid Credentials", response.Result);
    }

    [Fact]
    public async Task CallsAfterLogoutRefuse()
    {
        await using var server = await ApiServer.Start();
        var api = new ApiConnection();
        await api.Login(new LoginCredentials(1001, "alice", "alice-pass"));

        api.Logout();

        // After Logout the next call throws rather than giving a failed response.
        var error = await Assert.ThrowsAsync<InvalidOperationException>(() => new EmployeeStatusService(api).GetStatus());
        Assert.Equal("Must be logged in.", error.Message);
    }

    [Fact]
    public async Task RefusedPunchGivesTheServersMessage()
    {
        await using var server = await ApiServer.Start();
        var api = new ApiConnection();
        await api.Login(new LoginCredentials(1001, "alice", "alice-pass"));

        // PunchType.In is among alice's allowed types, and no tracking item ids are sent, so the
        // server's level loop stops at her first required level, named Job, before it reaches the
        // location check.
        var response = await api.Post("Punch", new PunchRequest { PunchType = PunchType.In, LocationCoordinates = "1,2" });

        Assert.False(response.IsSuccess);
        Assert.Equal("Job is required.", response.Message);
    }
}
