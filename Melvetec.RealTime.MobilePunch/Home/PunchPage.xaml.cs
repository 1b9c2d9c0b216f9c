using Android.Content;
using Android.Views.InputMethods;
using DevExpress.Maui.Editors;
using Melvetec.RealTime.MobilePunch.Communications;
using Melvetec.RealTime.MobilePunch.Configuration;

namespace Melvetec.RealTime.MobilePunch.Home;

public partial class PunchPage : ContentPage
{
	// The services that we will be interacting with
	private readonly ConfigurationService configurationService;
	private readonly EmployeeStatusService employeeStatusService;
	private readonly ApiConnection apiConnection;
	private readonly LoginConfigurationManager loginConfigurationManager;

	// Our timer for updating the status
	private readonly System.Timers.Timer statusRefreshTimer = new System.Timers.Timer(10000);

	// Indicates whether the refresh process should stop
	private bool stopRefresh;

	// Properties
	private EmployeeConfiguration? employeeConfiguration;
	/// <summary>
	/// Maps each combo Id to whether that level requires a selection.
	/// </summary>
	private readonly Dictionary<Guid, bool> isRequiredTrackingLevel = new Dictionary<Guid, bool>();
	/// <summary>
	/// Combo Ids of required levels that currently have no selection. Punching is allowed only when
	/// this is empty.
	/// </summary>
	private readonly HashSet<Guid> invalidTrackingLevels = new HashSet<Guid>();
	private readonly Dictionary<int, Label> lastTrackingLevelItemNames = new Dictionary<int, Label>();
	
	public PunchPage(ConfigurationService configurationService, EmployeeStatusService employeeStatusService, ApiConnection apiConnection, LoginConfigurationManager loginConfigurationManager)
	{
		InitializeComponent();

		// Initialize and inject the services
		this.configurationService = configurationService;
		this.employeeStatusService = employeeStatusService;
		this.apiConnection = apiConnection;
		this.loginConfigurationManager = loginConfigurationManager;
	}

	public string? EmployeeName { get; set; }

	protected async override void OnAppearing()
	{
		// Get the configuration for this employee
		employeeConfiguration = await configurationService.GetConfiguration();

		// Set the company number to the login configuration
		if (loginConfigurationManager.CompanyNumber != employeeConfiguration.CompanyNumber.ToString())
		{
			loginConfigurationManager.CompanyNumber = employeeConfiguration.CompanyNumber.ToString();
			await loginConfigurationManager.Commit();
		}

		// Configure the punch type visibility
		AutoButton.IsVisible = employeeConfiguration.PunchTypes.Any(t => t.Name == "Auto");
		// In and Out share one row, and its visibility depends only on an "In" type.
		InOutButtons.IsVisible = employeeConfiguration.PunchTypes.Any(t => t.Name == "In");
		SwitchButton.IsVisible = employeeConfiguration.PunchTypes.Any(t => t.Name == "Switch");
		// A prefix match shows both Leave and Return buttons if either type exists.
		LunchButtons.IsVisible = employeeConfiguration.PunchTypes.Any(t => t.Name.StartsWith("Lunch"));
		BreakButtons.IsVisible = employeeConfiguration.PunchTypes.Any(t => t.Name.StartsWith("Break"));

		// Configure the employee name
		EmployeeNameLabel.Text = employeeConfiguration.EmployeeName;

		// Configure the tracking levels
		RefreshTrackingLevels();

		// Start the status refresh process by setting up the timer and refreshing
		statusRefreshTimer.Elapsed += StatusRefreshTimer_Elapsed;
		// This must be reset before the first refresh, or a value left by OnDisappearing would
		// make RefreshStatus exit at once.
		stopRefresh = false;
		await RefreshStatus();
	}

	private void RefreshTrackingLevels()
	{
		// Empty the items container and clear all references
		Levels.Children.Clear();
		invalidTrackingLevels.Clear();
		lastTrackingLevelItemNames.Clear();
		isRequiredTrackingLevel.Clear();

		// Create a list of tracking levels with multiple options
		var trackingLevels = new List<ConfigTrackingLevel>();
		// Tracking levels are numbered 1 to 8. Only levels with more than one item get a picker. A
		// level with zero or one item sends whatever its ComboBox yields, which is null when none
		// was made.
		for (int i = 1; i <= 8; i++)
		{
			var level = employeeConfiguration!.GetTrackingLevel(i);
			if (level.Items.Count > 1)
			{
				// This is null when DefaultItemId matches no item, and the combo then starts with
				// no selection.
				level.DefaultItem = level.Items.Find(item => item.Id == level.DefaultItemId);
				level.Discriminator = i;
				trackingLevels.Add(level);
			}
		}

		// Add each tracking level to the stack
		foreach (var tlevel in trackingLevels)
		{
			// Add a combo for tracking level Inputs
			var stackLayout = new StackLayout { IsVisible = true };
			var inputGrid = new Grid { IsVisible = true };
			inputGrid.AddColumnDefinition(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
			inputGrid.AddColumnDefinition(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
			var nameLabel = new Label { FontSize = 15, Text = tlevel.Name, IsVisible = true, TextColor = Colors.Gray };
			Grid.SetColumn(nameLabel, 0);
			inputGrid.Children.Add(nameLabel);
			var itemLabel = new Label { FontSize = 15, IsVisible = true, TextColor = Colors.Blue };
			Grid.SetColumn(itemLabel, 1);
			inputGrid.Children.Add(itemLabel);
			// Keyed by level number (1-8) so RefreshStatus can show the last punch's item name for
			// each level.
			lastTrackingLevelItemNames.Add(tlevel.Discriminator, itemLabel);
			stackLayout.Children.Add(inputGrid);
			var levelCombo = new ComboBoxEdit
			{
				AnchorX = 0,
				AnchorY = 0,
				ItemsSource = tlevel.Items,
				DisplayMember = "Name",
				ValueMember = "Id",
				SelectedValue = tlevel.DefaultItem?.Id,
				IsVisible = true,
				IsFilterEnabled = true
			};
			levelCombo.SelectionChanged += LevelItem_SelectionChanged;
			// Validation also runs when the combo loses focus, as well as on selection.
			levelCombo.Unfocused += LevelItem_SelectionChanged;

			// Store reference to the combo box in the tracking level (for retrieving the selected value when punching)
			tlevel.ComboBox = levelCombo;
			stackLayout.Children.Add(levelCombo);
			Levels.Children.Add(stackLayout);

			// Set up non-default combo boxes to require a selection
			isRequiredTrackingLevel.Add(levelCombo.Id, tlevel.IsRequired);
			// A required level with no default starts out invalid. The validation call below then
			// settles it from the combo's actual value.
			if (tlevel.IsRequired && string.IsNullOrEmpty(tlevel.DefaultItemId))
			{
				invalidTrackingLevels.Add(levelCombo.Id);
			}
			// This can disable every punch button while the page is being built.
			ValidateTrackingLevelCombo(levelCombo);
		}
	}

	private void LevelItem_SelectionChanged(object? sender, EventArgs e)
    {
        // Validate the input
        var combo = (ComboBoxEdit)sender!;
        ValidateTrackingLevelCombo(combo);

        // Hide the keyboard
        var inputService = (InputMethodManager)MauiApplication.Current.GetSystemService(Context.InputMethodService)!;    
        if (inputService != null)
        {
            var currentFocus = Platform.CurrentActivity!.CurrentFocus;    
            inputService.HideSoftInputFromWindow(currentFocus?.WindowToken, HideSoftInputFlags.None);    
        }
    }

	private void ClearTrackingLevels()
	{
        invalidTrackingLevels.Clear();
        for (int i = 1; i <= 8; i++)
        {
            var level = employeeConfiguration!.GetTrackingLevel(i);
            // Resets each level's selection after a successful punch. This also re-raises
            // validation through SelectionChanged where the combo fires it.
            level.SetSelectedValueToDefaultItem();
        }
	}

	protected override void OnDisappearing()
	{
		// Stop the status refresh process by stopping the timer and setting the stopRefresh value to true
		stopRefresh = true;
		statusRefreshTimer.Stop();
		statusRefreshTimer.Elapsed -= StatusRefreshTimer_Elapsed;
	}

	/// <summary>
	/// Runs on a timer thread, so the refresh is marshalled to the main thread because it touches
	/// labels. The timer is restarted only after that refresh finishes.
	/// </summary>
	private async void StatusRefreshTimer_Elapsed(object? sender, System.Timers.ElapsedEventArgs e)
	{
		await MainThread.InvokeOnMainThreadAsync(RefreshStatus);

		statusRefreshTimer.Start();
	}

	/// <summary>
	/// The timer is stopped first so a slow status call cannot overlap the next 10-second tick.
	/// Once stopRefresh is set, this returns without restarting the timer.
	/// </summary>
	private async Task RefreshStatus()
	{
		// Stop the timer
		statusRefreshTimer.Stop();

		// Exit if the process has been stopped (by navigating back to the login page, for example)
		if (stopRefresh)
		{
			return;
		}

		// Refresh the status report. A failed request (no status) keeps what is shown, and the
		// timer tries again on its next tick.
		var status = await employeeStatusService.GetStatus();
		if (status == null)
		{
			statusRefreshTimer.Start();
			return;
		}

		// Update the clock status
		ClockStatusLabel.Text = status.ClockStatus;
		// Any status text other than these two shows in orange.
		ClockStatusLabel.TextColor = status.ClockStatus switch
		{
			"On Clock" => Colors.LightGreen,
			"Off Clock" => Colors.Red,
			_ => Colors.Orange
		};

		// Update the tracking levels
		foreach (var item in lastTrackingLevelItemNames)
		{
			// With no last punch, every level's item label is cleared to null.
			item.Value.Text = status.LastPunch?.GetTrackingLevelItemName(item.Key);
		}

		// Update the timestamp info
		if (status.LastPunch != null)
		{
			LastPunchDateLabel.Text = status.LastPunch.Timestamp.ToShortDateString();
			LastPunchTimeLabel.Text = status.LastPunch.Timestamp.ToShortTimeString();
			TimestampLabel.IsVisible = true;
		}
		else
		{
			LastPunchDateLabel.Text = "";
			LastPunchTimeLabel.Text = "";
			TimestampLabel.IsVisible = false;
		}

		// Restart the process and the timer
		stopRefresh = false;
		statusRefreshTimer.Start();
	}

	public bool HasTimestamp { get; set; }

	private async void AutoButton_Clicked(object sender, EventArgs e)
	{
		await SubmitPunch(PunchType.Auto);
	}

	private async void InButton_Clicked(object sender, EventArgs e)
	{
		await SubmitPunch(PunchType.In);
	}

	private async void OutButton_Clicked(object sender, EventArgs e)
	{
		await SubmitPunch(PunchType.Out);
	}

	private async void SwitchButton_Clicked(object sender, EventArgs e)
	{
		await SubmitPunch(PunchType.Switch);
	}

	private async void LunchLeaveButton_Clicked(object sender, EventArgs e)
	{
		await SubmitPunch(PunchType.LunchLeave);
	}

	private async void LunchReturnButton_Clicked(object sender, EventArgs e)
	{
		await SubmitPunch(PunchType.LunchReturn);
	}

	private async void BreakLeaveButton_Clicked(object sender, EventArgs e)
	{
		await SubmitPunch(PunchType.BreakLeave);
	}

	private async void BreakReturnButton_Clicked(object sender, EventArgs e)
	{
		await SubmitPunch(PunchType.BreakReturn);
	}

	private async Task SubmitPunch(PunchType punchType)
	{
		// Double check and effect network connection before punching
		if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
		{
			await DisplayAlert("No Internet", "You must have an internet connection to punch.", "OK");
			return;
		}

		// Require location to punch
		var locationStatus = await CheckAndRequestLocationPermission();
		Location? location = null;

		// Indicate the app is busy while compiling the punch/submitting
		IsBusy = true;

		// Without permission, a punch still goes through with empty coordinates unless the
		// configuration requires location.
		if (locationStatus == PermissionStatus.Granted)
		{
			// Get the current location. With location services switched off or missing there is
			// none, and the punch is handled as one without permission.
			try
			{
				location = await Geolocation.GetLocationAsync();
			}
			catch (Exception ex) when (ex is FeatureNotEnabledException or FeatureNotSupportedException)
			{
				if (employeeConfiguration!.RequireLocationService)
				{
					await DisplayAlert("Location Required", "Cannot punch without location.", "OK");
					IsBusy = false;
					return;
				}
			}
		}
		else if (employeeConfiguration!.RequireLocationService)
		{
			// Busy must be cleared on this early return, or the indicator keeps spinning.
			IsBusy = false;
			return;
		}

		// Compile the punch information
		var punchRequest = new PunchRequest
		{
			PunchType = punchType,
			UtcTimestamp = DateTime.UtcNow,
			TimeZoneOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now),
			LocationCoordinates = location == null ? "" : $"{location.Latitude},{location.Longitude}",
			Notes = NoteEditor.Text
		};

		// Add tracking levels to the punch
		for (int i = 1; i <= 8; i++)
		{
			var level = employeeConfiguration!.GetTrackingLevel(i);
			// A selected value that is not a string is sent as null for that level.
			var id = level?.ComboBox?.SelectedValue as string;
			punchRequest.SetTrackingLevelItemId(i, id);
		}

		// Make a request to the API
		var response = await apiConnection.Post("Punch", punchRequest);

		// Refresh the status
		if (response.IsSuccess)
		{
			// The status is refreshed before the selections and note are cleared, so this runs
			// only for a punch the server accepted. On failure, the user's choices are kept for a
			// retry.
			await RefreshStatus();
			ClearTrackingLevels();
			NoteEditor.Text = "";
		}
		else
		{
			// Show the error message
			await DisplayAlert(null, response.Message, "OK");
		}

		// Set busy to false
		IsBusy = false;
	}

public async Task<PermissionStatus> CheckAndRequestLocationPermission()
{
	var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

	if (status == PermissionStatus.Granted)
		return status;

	// Only request once if we haven't yet requested
	if (!HasAskedForLocationPermission)
	{
		status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
		HasAskedForLocationPermission = true;
	}
	// When location is required and was denied, the user is told why and asked once more. The
	// status this returns is final for this punch.
	if (status == PermissionStatus.Denied && employeeConfiguration!.RequireLocationService)
	{
		// Prompt the user to turn on the location, or quit punching
		await DisplayAlert("Location Required", "Cannot punch without location.", "OK");
		status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
	}

	return status;
}
	
	private bool HasAskedForLocationPermission
	{
		get => Preferences.Get("HasAskedForLocationPermission", false);
		set => Preferences.Set("HasAskedForLocationPermission", value);
	}

	private async void ConfigButton_Clicked(object sender, EventArgs e)
	{
		await Shell.Current.GoToAsync("LoginConfigurationPage");
	}

	private async void LogoutButton_Clicked(object sender, EventArgs e)
	{
		await HandleLogout();
	}

    protected override bool OnBackButtonPressed()
    {
        // Returning true cancels the default back navigation. The confirm dialog is async, so it
        // is dispatched rather than awaited in this synchronous override.
        Dispatcher.Dispatch( async () => await HandleLogout());
        return true;
    }

	private async Task HandleLogout()
    {
        bool hasConfirmed = await DisplayAlert(null, "Are you sure you want to logout?", "Yes", "No");
        if (hasConfirmed)
        {
            await Shell.Current.GoToAsync("LoginPage");
        }
    }

	private void ValidateTrackingLevelCombo(ComboBoxEdit combo)
	{
		bool IsEmpty()
		{
			var value = combo.SelectedValue as string;
			return string.IsNullOrEmpty(value);
		}

		// Levels not registered, or not required, never change validity or button state.
		if (isRequiredTrackingLevel.TryGetValue(combo.Id, out var isRequired) && isRequired)
		{
			if (IsEmpty())
			{
				combo.HasError = true;
				combo.ErrorText = "Required";
				invalidTrackingLevels.Add(combo.Id);
			}
			else
			{
				combo.HasError = false;
				invalidTrackingLevels.Remove(combo.Id);
			}
			
			SetButtonEnabledState();
		}
	}

	private void SetButtonEnabledState()
	{
		// One invalid required level disables and greys out all punch buttons together.
		bool isValid = invalidTrackingLevels.Count == 0;

		AutoButton.IsEnabled = isValid;
		InButton.IsEnabled = isValid;
		OutButton.IsEnabled = isValid;
		SwitchButton.IsEnabled = isValid;
		LunchLeaveButton.IsEnabled = isValid;
		LunchReturnButton.IsEnabled = isValid;
		BreakLeaveButton.IsEnabled = isValid;
		BreakReturnButton.IsEnabled = isValid;

		var background = isValid ? new SolidColorBrush(Color.FromRgb(0, 85, 85)) : new SolidColorBrush(Colors.LightGray);

		AutoButton.Background = background;
		InButton.Background = background;
		OutButton.Background = background;
		SwitchButton.Background = background;
		LunchLeaveButton.Background = background;
		LunchReturnButton.Background = background;
		BreakLeaveButton.Background = background;
		BreakReturnButton.Background = background;
	}
}
