/*
 * Login screen that, each time it appears, drops any current API session and fills the inputs from
 * the saved login settings. If automatic login is on and no login has yet succeeded, it starts a
 * login itself. A login checks connectivity and the inputs, then sends them through
 * ApiConnection.Login. On success it saves the entered values, marks the settings as previously
 * logged in and navigates to PunchPage. Every failure is shown as an alert.
 */
using Melvetec.RealTime.MobilePunch.Communications;
using Melvetec.RealTime.MobilePunch.Configuration;

namespace Melvetec.RealTime.MobilePunch.Authentication;

public partial class LoginPage : ContentPage
{
    private readonly ApiConnection apiConnection;
    private readonly LoginConfigurationManager loginConfigurationManager;

    public LoginPage(ApiConnection apiConnection, LoginConfigurationManager loginConfigurationManager)
    {
        InitializeComponent();
        this.apiConnection = apiConnection;
        this.loginConfigurationManager = loginConfigurationManager;
    }

    protected override async void OnAppearing()
    {
        IsBusy = false;
        base.OnAppearing();
        // Clearing the token here makes Get and Post on the shared connection throw until a new
        // login succeeds.
        apiConnection.Logout();
        await loginConfigurationManager.Load();
        CompanyNumberInput.Text = loginConfigurationManager.CompanyNumber;
        UsernameInput.Text = loginConfigurationManager.Username;
        PasswordInput.Text = loginConfigurationManager.Password;
        if (loginConfigurationManager.AutomaticallyLogIn && !loginConfigurationManager.HavePreviouslyLoggedIn)
        {
            // Dispatch runs the login after OnAppearing returns, and the null sender and arguments
            // are never read.
            Dispatcher.Dispatch(() => LoginButton_Clicked(null!, null!));
        }
    }




    private async void LoginButton_Clicked(object sender, EventArgs e)
    {
        if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
        {
            await Login();
        }
        else
        {
            await Fail("No Internet Connection");
        }
    }

    private async Task Login()
    {
        HideKeyboard();
        IsBusy = true;
        FailNotice.IsVisible = false;
        // A blank company number is allowed and sent as 0, while text like "12a" fails parsing and
        // stops the login.
        int companyNumber = 0;
        if (!string.IsNullOrEmpty(CompanyNumberInput.Text) && !int.TryParse(CompanyNumberInput.Text, out companyNumber))
        {
            await Fail("Invalid Company Number");
        }
        else if (string.IsNullOrEmpty(UsernameInput.Text) || string.IsNullOrEmpty(PasswordInput.Text))
        {
            await Fail("Username/Password required");
        }
        else
        {
            LoginCredentials credentials = new(companyNumber, UsernameInput.Text, PasswordInput.Text);
            LoginResponse response = await apiConnection.Login(credentials);
            if (response.IsSuccess)
            {
                // The raw text is saved, so a blank company number stays blank rather than
                // becoming 0.
                loginConfigurationManager.CompanyNumber = CompanyNumberInput.Text;
                loginConfigurationManager.Username = UsernameInput.Text;
                loginConfigurationManager.Password = PasswordInput.Text;
                await loginConfigurationManager.Commit();
                IsBusy = false;
                // This flag is set only after Commit, and OnAppearing checks it to skip a repeat
                // automatic login.
                loginConfigurationManager.HavePreviouslyLoggedIn = true;
                await Shell.Current.GoToAsync("PunchPage");
            }
            else
            {
                await Fail(response.Result);
            }
        }
        IsBusy = false;
    }

    private static void HideKeyboard()
    {
        // This uses Android-only APIs and does nothing if the service is unavailable; with no
        // focused view, the window token passed is null.
        var inputMethodManager = MauiApplication.Current.GetSystemService(Android.Content.Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
        if (inputMethodManager != null)
        {
            var token = Platform.CurrentActivity!.CurrentFocus?.WindowToken;
            inputMethodManager.HideSoftInputFromWindow(token, Android.Views.InputMethods.HideSoftInputFlags.None);
        }
    }


    private async Task Fail(string reason)
    {
        await DisplayAlert(null, reason, "OK");
    }

    protected override bool OnBackButtonPressed()
    {
        return false;
    }
}
