// Part of the Android host stand-in: the phone. It launches the app's MainApplication and
// MainActivity, gives MAUI headless handlers, shows each Shell page as it is navigated to, answers
// alerts through the user, shows the screen as text and takes the user's taps and typing.
#pragma warning disable CS0612, CS0618 // MAUI's named font sizes still go through an obsolete service.
using System.Reflection;
using System.Text;
using Android.Runtime;
using DevExpress.Maui.Editors;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Handlers;

namespace AndroidHost;

public sealed class Phone
{
    private const string AlertKey = "Microsoft.Maui.Controls.DisplayAlert";
    private AlertArguments? alert;
    private TaskCompletionSource<bool>? alertAnswer;
    private IMauiContext windowContext = null!;

    private Phone()
    {
        DispatcherProvider.SetCurrent(Ui);
        CallInternal(typeof(MainThread), "SetCustomImplementation", () => !Ui.IsDispatchRequired, (Action<Action>)(action => Ui.Dispatch(action)));
        CallInternal(typeof(SecureStorage), "SetDefault", new FileStore("secure-storage.json"));
        CallInternal(typeof(Preferences), "SetDefault", new FileStore("preferences.json"));
        CallInternal(typeof(Connectivity), "SetCurrent", new DeviceConnectivity());
        CallInternal(typeof(Geolocation), "SetDefault", new DeviceGeolocation());
        DependencyService.Register<IFontNamedSizeService, FontSizes>();
    }

    public UiThread Ui { get; } = new();

    public Window Window { get; private set; } = null!;

    /// <summary>The page on the screen.</summary>
    public Page Page => ((Shell)Window.Page!).CurrentPage;

    /// <summary>Set once the app is closed, by the back button or by Close.</summary>
    public bool IsClosed { get; private set; }

    /// <summary>Starts the app as Android does: the application, then the launcher activity and its window.</summary>
    public static Phone Launch<TApplication, TActivity>()
        where TApplication : MauiApplication
        where TActivity : MauiAppCompatActivity, new()
    {
        var phone = new Phone();
        phone.Ui.Invoke(() =>
        {
            var application = (MauiApplication)Activator.CreateInstance(typeof(TApplication), IntPtr.Zero, JniHandleOwnership.DoNotTransfer)!;
            application.Start();
            Attach(new HeadlessApplicationHandler(), application.Application, new MauiContext(application.Services));
            PlatformExtensions.Activity = new TActivity();
            phone.windowContext = new MauiContext(new PlatformServices(application.Services, phone.ShowAlert));
            // MAUI's Android host passes an activation state built from the activity; here
            // CreateWindow gets null, which App.CreateWindow ignores anyway.
            phone.Window = (Window)application.Application.CreateWindow(null);
            Attach(new HeadlessWindowHandler(), phone.Window, phone.windowContext);
            var shell = (Shell)phone.Window.Page!;
            Attach(new HeadlessPageHandler(), shell, phone.windowContext);
            shell.Navigated += (_, _) => phone.ShowCurrentPage();
            phone.ShowCurrentPage();
            return 0;
        });
        phone.Settle();
        return phone;
    }

    /// <summary>Reads one command a line, carries it out, and shows the screen after each.</summary>
    public void Run(TextReader input, TextWriter output)
    {
        output.Write(Screen());
        while (!IsClosed && input.ReadLine() is { } line)
        {
            if (line.Trim() == "quit")
            {
                break;
            }
            if (line.Trim().Length > 0)
            {
                output.WriteLine($"> {line.Trim()}");
                output.Write(Do(line));
            }
        }
        Close();
    }

    /// <summary>Closes the app as Android does when its activity ends: the window is destroyed, then the UI thread stops.</summary>
    public void Close()
    {
        if (!IsClosed)
        {
            Ui.Invoke(DestroyWindow);
        }
        Ui.Stop();
    }

    /// <summary>Carries out one command and returns the screen after it.</summary>
    public string Do(string command)
    {
        var words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string? problem = null;
        if (words[0] == "wait")
        {
            Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)));
        }
        else
        {
            problem = Ui.Invoke(() => Touch(words));
        }
        Settle();
        return (problem == null ? "" : $"! {problem}\n") + Screen();
    }

    public string Screen() => Ui.Invoke(Render);

    private string? Touch(string[] words)
    {
        if (alert != null && words[0] != "answer")
        {
            return "an alert is open";
        }
        if (words is ["type" or "tap" or "check", var target, ..] && Page.FindByName(target) == null)
        {
            return $"no {target} on this page";
        }
        switch (words)
        {
            case ["type", var name, ..]:
                Page.FindByName<InputView>(name).Text = words.Length > 2 ? words[2] : "";
                return null;
            case ["tap", var name]:
                var element = Page.FindByName<VisualElement>(name);
                if (!element.IsEnabled)
                {
                    return $"{name} is disabled";
                }
                if (element is Button button)
                {
                    button.SendClicked();
                }
                else
                {
                    ((ImageButton)element).SendClicked();
                }
                return null;
            case ["check", var name, var value]:
                Page.FindByName<CheckBox>(name).IsChecked = value == "on";
                return null;
            case ["pick", var number, var itemName]:
                var combo = Combos(Page)[int.Parse(number) - 1];
                var item = combo.ItemsSource!.Cast<object>().FirstOrDefault(i => Member(i, combo.DisplayMember) as string == itemName);
                if (item == null)
                {
                    return $"no item {itemName}";
                }
                combo.SelectedValue = Member(item, combo.ValueMember);
                return null;
            case ["back"]:
                return Window.Page!.SendBackButtonPressed() ? null : DestroyWindow();
            case ["answer", var choice]:
                if (alert == null || (choice != alert.Accept && choice != alert.Cancel))
                {
                    return "no such button";
                }
                bool accepted = choice == alert.Accept;
                alert = null;
                alertAnswer!.SetResult(accepted);
                return null;
            default:
                return "unknown command";
        }
    }

    private string? DestroyWindow()
    {
        IsClosed = true;
        ((IWindow)Window).Destroying();
        return null;
    }

    /// <summary>Waits until the app has done what the last input started, or shows an alert.</summary>
    private void Settle()
    {
        var deadline = DateTime.UtcNow.AddSeconds(30);
        for (int quiet = 0; quiet < 5 && DateTime.UtcNow < deadline; Thread.Sleep(20))
        {
            quiet = Ui.IsIdle || (alert != null && Ui.IsQuiet) ? quiet + 1 : 0;
        }
    }

    private Task<bool> ShowAlert(Page page, AlertArguments arguments)
    {
        alert = arguments;
        alertAnswer = new TaskCompletionSource<bool>();
        return alertAnswer.Task;
    }

    /// <summary>Realizes the page the Shell shows, as the platform's Shell renderer does.</summary>
    private void ShowCurrentPage()
    {
        var shell = (Shell)Window.Page!;
        ((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();
        if (shell.CurrentPage.Handler == null)
        {
            Attach(new HeadlessPageHandler(), shell.CurrentPage, windowContext);
        }
    }

    private string Render()
    {
        if (IsClosed)
        {
            return "(the app is closed)\n";
        }
        var page = Page;
        var text = new StringBuilder($"== {page.GetType().Name} ==\n");
        var names = page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
            .Where(f => typeof(Element).IsAssignableFrom(f.FieldType) && f.GetValue(page) != null)
            .ToDictionary(f => f.GetValue(page)!, f => f.Name + " ");
        int combos = 0;
        void Show(IVisualTreeElement element)
        {
            if (element is VisualElement { IsVisible: false })
            {
                return;
            }
            string name = names.GetValueOrDefault(element, "");
            string? line = element switch
            {
                Label { Text.Length: > 0 } label => $"Label {name}\"{label.Text}\"{ColorName(label.TextColor)}",
                Entry entry => $"Entry {name}\"{(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}\"",
                Editor editor => $"Editor {name}\"{editor.Text}\"",
                Button button => $"Button {name}\"{button.Text}\"{(button.IsEnabled ? "" : " disabled")}{ColorName((button.Background as SolidColorBrush)?.Color)}",
                ImageButton => $"ImageButton {name}".TrimEnd(),
                CheckBox box => $"CheckBox {name}{(box.IsChecked ? "on" : "off")}",
                ComboBoxEdit combo => $"ComboBox {++combos}: {ItemName(combo, combo.SelectedValue) ?? "(none)"} of "
                    + string.Join(", ", combo.ItemsSource!.Cast<object>().Select(i => Member(i, combo.DisplayMember)))
                    + (combo.HasError ? $" ! {combo.ErrorText}" : ""),
                _ => null,
            };
            if (line != null)
            {
                text.AppendLine(line);
            }
            foreach (var child in element.GetVisualChildren())
            {
                Show(child);
            }
        }
        Show(page);
        if (alert != null)
        {
            text.AppendLine($"Alert: {alert.Title}{(alert.Title == null ? "" : ": ")}\"{alert.Message}\" {(alert.Accept == null ? "" : $"[{alert.Accept}] ")}[{alert.Cancel}]");
        }
        return text.ToString();
    }

    private static List<ComboBoxEdit> Combos(IVisualTreeElement element) =>
        element.GetVisualChildren().SelectMany(child => child is ComboBoxEdit combo ? [combo] : Combos(child)).ToList();

    private static object? Member(object item, string? member) => item.GetType().GetProperty(member!)!.GetValue(item);

    private static string? ItemName(ComboBoxEdit combo, object? value) =>
        combo.ItemsSource!.Cast<object>().Where(i => Equals(Member(i, combo.ValueMember), value)).Select(i => Member(i, combo.DisplayMember) as string).FirstOrDefault();

    private static string ColorName(Color? color) =>
        color == null ? "" : $" [{typeof(Colors).GetFields().FirstOrDefault(f => color.Equals(f.GetValue(null)))?.Name ?? color.ToHex()}]";

    private static void Attach(IElementHandler handler, IElement element, IMauiContext context)
    {
        handler.SetMauiContext(context);
        handler.SetVirtualView(element);
    }

    private static void CallInternal(Type type, string method, params object[] arguments) =>
        type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, arguments);

    /// <summary>
    /// Unlike MAUI's Android ApplicationHandler, whose platform element is the Android Application,
    /// this handler creates a bare object, so nothing native backs the app.
    /// </summary>
    private sealed class HeadlessApplicationHandler : ApplicationHandler
    {
        protected override object CreatePlatformElement() => new();
    }

    /// <summary>
    /// Unlike MAUI's Android WindowHandler, whose platform element is an Activity, this one creates
    /// a bare object, and no native window exists.
    /// </summary>
    private sealed class HeadlessWindowHandler : WindowHandler
    {
        protected override object CreatePlatformElement() => new();
    }

    /// <summary>
    /// Unlike MAUI's Android PageHandler, which creates a native view group to hold the page, this
    /// one creates a bare object, so pages appear only as the text that Render builds.
    /// </summary>
    private sealed class HeadlessPageHandler : PageHandler
    {
        protected override object CreatePlatformView() => new();
    }

    private sealed class FontSizes : IFontNamedSizeService
    {
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Title => 24,
            NamedSize.Large or NamedSize.Header => 20,
            NamedSize.Small or NamedSize.Micro or NamedSize.Caption => 12,
            _ => 14,
        };
    }

    /// <summary>The app's services, with the platform's alert dialog added under MAUI's key.</summary>
    private sealed class PlatformServices(IServiceProvider services, Func<Page, AlertArguments, Task<bool>> alert) : IServiceProvider, IKeyedServiceProvider
    {
        public object? GetService(Type serviceType) => services.GetService(serviceType);

        public object? GetKeyedService(Type serviceType, object? serviceKey) =>
            AlertKey.Equals(serviceKey) ? alert : ((IKeyedServiceProvider)services).GetKeyedService(serviceType, serviceKey);

        public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
            GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service {serviceType} under {serviceKey}.");
    }
}
