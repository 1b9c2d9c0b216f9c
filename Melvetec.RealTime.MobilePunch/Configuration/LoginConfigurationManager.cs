/*
 * Keeps the login screen's company number, username, password and their save flags, plus the
 * automatic log-in flag, in SecureStorage. Load reads every key into the properties. Each Update
 * method writes or removes one flag together with its value and then sets the property. Commit
 * replays the three save flags so that values typed since loading are stored. Commit does not
 * touch the automatic log-in flag, which only UpdateAutomaticallyLogin changes.
 */
namespace Melvetec.RealTime.MobilePunch.Configuration;

using System.Threading.Tasks;

using Microsoft.Maui.Storage;

public sealed class LoginConfigurationManager
{
    public string? CompanyNumber { get; set; }

    public string? Username { get; set; }

    public string? Password { get; set; }

    public bool AutomaticallyLogIn { get; private set; }

    public bool SaveCompanyNumber { get; set; }

    public bool SaveUsername { get; set; }

    public bool SavePassword { get; set; }

    public bool HavePreviouslyLoggedIn { get; set; }

    /// <summary>
    /// Missing or unparsable flags fall back to their defaults: saving the company number is on by
    /// default, while saving the username, saving the password and automatic log-in are off.
    /// Missing values stay null.
    /// </summary>
    public async Task Load()
    {
        this.SaveCompanyNumber = await SecureStorage.Default.GetBoolAsync(SaveCompanyNumberKey, true);
        this.SaveUsername = await SecureStorage.Default.GetBoolAsync(SaveUsernameKey, false);
        this.SavePassword = await SecureStorage.Default.GetBoolAsync(SavePasswordKey, false);
        this.CompanyNumber = await SecureStorage.Default.GetAsync(CompanyNumberKey);
        this.Username = await SecureStorage.Default.GetAsync(UsernameKey);
        this.Password = await SecureStorage.Default.GetAsync(PasswordKey);
        this.AutomaticallyLogIn = await SecureStorage.Default.GetBoolAsync(AutoLogInKey, false);
    }

    /// <summary>
    /// Call after CompanyNumber, Username and Password are set: each Update call writes the current
    /// value when its flag is on and deletes it when the flag is off.
    /// </summary>
    public async Task Commit()
    {
        await this.UpdateSaveCompanyNumber(this.SaveCompanyNumber);
        await this.UpdateSaveUsername(this.SaveUsername);
        await this.UpdateSavePassword(this.SavePassword);
    }

    public async Task UpdateSaveCompanyNumber(bool value)
    {
        if (value)
        {
            await SecureStorage.Default.SetAsync(SaveCompanyNumberKey, true);
            // A null company number is written as an empty string, so a later Load reads it back
            // as empty rather than null.
            await SecureStorage.Default.SetAsync(CompanyNumberKey, this.CompanyNumber ?? "");
        }
        else
        {
            // Stored explicitly as false rather than removed, because Load defaults this flag to
            // true and a missing key would turn saving back on.
            await SecureStorage.Default.SetAsync(SaveCompanyNumberKey, false);
            SecureStorage.Default.Remove(CompanyNumberKey);
        }
        this.SaveCompanyNumber = value;
    }

    public async Task UpdateSaveUsername(bool value)
    {
        if (value)
        {
            await SecureStorage.Default.SetAsync(SaveUsernameKey, true);
            await SecureStorage.Default.SetAsync(UsernameKey, this.Username ?? "");
        }
        else
        {
            // Removing both keys is enough here, since Load defaults this flag to false when the
            // key is missing.
            SecureStorage.Default.Remove(SaveUsernameKey);
            SecureStorage.Default.Remove(UsernameKey);
        }
        this.SaveUsername = value;
    }

    public async Task UpdateSavePassword(bool value)
    {
        if (value)
        {
            await SecureStorage.Default.SetAsync(SavePasswordKey, true);
            await SecureStorage.Default.SetAsync(PasswordKey, this.Password ?? "");
        }
        else
        {
            SecureStorage.Default.Remove(SavePasswordKey);
            SecureStorage.Default.Remove(PasswordKey);
        }
        this.SavePassword = value;
    }

    /// <summary>
    /// Turning this off removes the key, which Load reads back as false.
    /// </summary>
    public async Task UpdateAutomaticallyLogin(bool value)
    {
        if (value)
        {
            await SecureStorage.Default.SetAsync(AutoLogInKey, true);
        }
        else
        {
            SecureStorage.Default.Remove(AutoLogInKey);
        }
        this.AutomaticallyLogIn = value;
    }

    private const string SaveCompanyNumberKey = "_saveCompanyNumber";
    private const string SaveUsernameKey = "_saveUsername";
    private const string SavePasswordKey = "_savePassword";
    private const string CompanyNumberKey = "_companyNumber";
    private const string UsernameKey = "_username";
    private const string PasswordKey = "_password";
    private const string AutoLogInKey = "_autologin";
}
