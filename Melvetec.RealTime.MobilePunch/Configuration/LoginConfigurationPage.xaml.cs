/*
 * Settings page that ties four check boxes to the LoginConfigurationManager, and each handler
 * updates storage at once. The boxes are linked: unchecking any save box unchecks automatic
 * log-in, and checking automatic log-in checks all three save boxes. Setting IsChecked from code
 * raises CheckedChanged when the state changes, so these linked changes also pass through the
 * handlers and are stored.
 */
namespace Melvetec.RealTime.MobilePunch.Configuration;

using Melvetec.RealTime.MobilePunch.Home;

public partial class LoginConfigurationPage : ContentPage
{
    private readonly LoginConfigurationManager configuration;

    public LoginConfigurationPage(LoginConfigurationManager configuration)
    {
        InitializeComponent();
        this.configuration = configuration;
    }

    /// <summary>
    /// Copies the stored state into the boxes each time the page shows. Any box whose state changes
    /// here fires its handler, which writes the same value back.
    /// </summary>
    protected override void OnAppearing()
    {
        base.OnAppearing();

        this.SaveCompanyNumberCheckBox.IsChecked = this.configuration.SaveCompanyNumber;
        this.SaveUsernameCheckBox.IsChecked = this.configuration.SaveUsername;
        this.SavePasswordCheckBox.IsChecked = this.configuration.SavePassword;
        this.SaveAutomaticallyLogInCheckBox.IsChecked = this.configuration.AutomaticallyLogIn;
    }

    private async void SaveCompanyNumberCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        await this.configuration.UpdateSaveCompanyNumber(e.Value);
        this.UpdateSaveAutomaticallyLogInCheckBox(e.Value);
    }

    private async void SaveUsernameCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        await this.configuration.UpdateSaveUsername(e.Value);
        this.UpdateSaveAutomaticallyLogInCheckBox(e.Value);
    }

    private async void SavePasswordCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        await this.configuration.UpdateSavePassword(e.Value);
        this.UpdateSaveAutomaticallyLogInCheckBox(e.Value);
    }

    /// <summary>
    /// Unchecking automatic log-in here fires its own handler, which removes the automatic log-in
    /// key from storage.
    /// </summary>
    private void UpdateSaveAutomaticallyLogInCheckBox(bool value)
    {
        // intended fall-through if saving any of the inputs is disabled
        if (!value)
        {
            this.SaveAutomaticallyLogInCheckBox.IsChecked = false;
        }
    }

    /// <summary>
    /// Checking this box checks the three save boxes, and their handlers store each value.
    /// Unchecking it leaves them unchanged.
    /// </summary>
    private async void SaveAutomaticallyLogInCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        await this.configuration.UpdateAutomaticallyLogin(e.Value);

        if (e.Value)
        {
            this.SaveCompanyNumberCheckBox.IsChecked = e.Value;
            this.SaveUsernameCheckBox.IsChecked = e.Value;
            this.SavePasswordCheckBox.IsChecked = e.Value;
        }
    }

    /// <summary>
    /// Navigates through Shell to the route named PunchPage.
    /// </summary>
    private async void BackButton_Clicked(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync(nameof(PunchPage));
    }
}
