/*
 * Immutable login payload that ApiConnection.Login serializes. The local UTC offset is captured
 * when it is constructed, and Role is always "Employee".
 */
namespace Melvetec.RealTime.MobilePunch.Communications;

public sealed class LoginCredentials
{
    public LoginCredentials(int companyNumber, string username, string password)
    {
        CompanyNumber = companyNumber;
        Username = username;
        Password = password;
        TimeZoneOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
    }
    public int CompanyNumber { get; }
    public string Username { get; }
    public string Password { get; }
    public string Role => "Employee";
    public TimeSpan TimeZoneOffset { get; }
}
