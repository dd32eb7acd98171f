// Stand-in for the MAUI platform host, which cannot run here. It does the platform's part for the
// app on plain net10.0 and no more: a UI thread with its dispatcher, named font sizes, the window
// with a handler whose MauiContext serves the app's services, handlers and OnAppearing for the
// pages it shows, alerts (printed as "Title: message", first button pressed), and the page as text.
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using Microsoft.Maui.Controls.Internals;
using MyStock;

namespace MauiHost;

public class Host
{
    static readonly UiThread ui = new();

    static Host()
    {
        DispatcherProvider.SetCurrent(ui);
        DependencyService.RegisterSingleton<IFontNamedSizeService>(new FontSizes());
    }

    readonly TextWriter output;
    readonly IMauiContext context;
    public Window Window { get; }
    public Page? Page { get; private set; }
    public List<string> Alerts { get; } = new();
    public List<View> Controls { get; } = new();

    public Host(TextWriter output)
    {
        this.output = output;
        SynchronizationContext.SetSynchronizationContext(ui);
        var services = MauiProgram.CreateMauiApp().Services;
        context = new MauiContext(new HostServices(services, this));
        Window = (Window)services.GetRequiredService<IApplication>().CreateWindow(null);
        Window.Handler = new HostHandler(context);
        Show();
    }

    /// <summary>"N" taps button N; "N text" types into entry N, picks in picker N, sets check box
    /// N (true/false) or date picker N (yyyy-MM-dd); "tab Title" opens that tab.</summary>
    public void Command(string line)
    {
        SynchronizationContext.SetSynchronizationContext(ui);
        string[] words = line.Split(' ', 2);
        if (words[0] == "tab")
        {
            ShellItem tabs = ((Shell)Window.Page!).CurrentItem;
            tabs.CurrentItem = tabs.Items.First(tab => tab.Title == words[1]);
        }
        else
        {
            switch (Controls[int.Parse(words[0]) - 1])
            {
                case Button button: button.SendClicked(); break;
                case Entry entry: entry.Text = words[1]; break;
                case Picker picker: picker.SelectedIndex = picker.Items.IndexOf(words[1]); break;
                case CheckBox checkBox: checkBox.IsChecked = bool.Parse(words[1]); break;
                case DatePicker datePicker: datePicker.Date = DateTime.ParseExact(words[1], "yyyy-MM-dd", CultureInfo.InvariantCulture); break;
            }
        }
        ui.RunUntilIdle();
        Show();
    }

    // Follows the window's page and its current tab, making the tab's page as Shell does.
    void Show()
    {
        var shell = (Shell)Window.Page!;
        shell.Handler ??= new HostHandler(context);
        Page shown = ((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();
        if (shown != Page)
        {
            Page?.SendDisappearing();
            Page = shown;
            Page.Handler ??= new HostHandler(context);
            Page.SendAppearing();
            ui.RunUntilIdle();
        }
        Controls.Clear();
        output.WriteLine("tabs: " + string.Join(" ", shell.CurrentItem.Items.Select(tab => tab == shell.CurrentItem.CurrentItem ? $"[{tab.Title}]" : tab.Title)));
        Print(Page);
    }

    void Print(IVisualTreeElement element)
    {
        if (element is VisualElement { IsVisible: false })
        {
            return;
        }
        string? text = element switch
        {
            Label label => label.Text,
            Entry entry => entry.Text,
            Picker picker => $"{picker.SelectedItem} ({string.Join(", ", picker.Items)})",
            CheckBox checkBox => checkBox.IsChecked.ToString(),
            DatePicker datePicker => datePicker.Date?.ToString("yyyy-MM-dd"),
            Button button => button.Text,
            _ => null,
        };
        if (element is Label or Entry or Picker or CheckBox or DatePicker or Button)
        {
            Controls.Add((View)element);
            output.WriteLine($"{Controls.Count} {element.GetType().Name}: {text}");
        }
        foreach (IVisualTreeElement child in element.GetVisualChildren())
        {
            Print(child);
        }
    }

    internal void Alert(AlertArguments alert)
    {
        Alerts.Add($"{alert.Title}: {alert.Message}");
        output.WriteLine(Alerts[^1]);
        alert.SetResult(alert.Accept != null);
    }
}

// The app's services, and the window's alert subscription, which MAUI looks up there.
class HostServices(IServiceProvider services, Host host) : IServiceProvider
{
    public object? GetService(Type serviceType)
    {
        if (serviceType.FullName != "Microsoft.Maui.Controls.Platform.IAlertManagerSubscription")
        {
            return services.GetService(serviceType);
        }
        object subscription = DispatchProxy.Create(serviceType, typeof(AlertSubscription));
        ((AlertSubscription)subscription).Host = host;
        return subscription;
    }
}

public class AlertSubscription : DispatchProxy
{
    internal Host? Host;

    protected override object? Invoke(MethodInfo? method, object?[]? args)
    {
        if (method!.Name == "OnAlertRequested")
        {
            Host!.Alert((AlertArguments)args![1]!);
        }
        return null;
    }
}

class HostHandler(IMauiContext context) : IViewHandler
{
    public IMauiContext? MauiContext => context;
    public IElement? VirtualView { get; private set; }
    IView? IViewHandler.VirtualView => VirtualView as IView;
    public object? PlatformView => null;
    public object? ContainerView => null;
    public bool HasContainer { get; set; }
    public void SetMauiContext(IMauiContext mauiContext) { }
    public void SetVirtualView(IElement view) => VirtualView = view;
    public void UpdateValue(string property) { }
    public void Invoke(string command, object? args = null) { }
    public void DisconnectHandler() => VirtualView = null;
    public Size GetDesiredSize(double widthConstraint, double heightConstraint) => Size.Zero;
    public void PlatformArrange(Rect frame) { }
}

// The UI thread: async handlers continue here, and a command ends once all of them have ended.
class UiThread : SynchronizationContext, IDispatcherProvider, IDispatcher
{
    readonly BlockingCollection<Action> queue = new();
    int operations;

    public override void Post(SendOrPostCallback callback, object? state) => queue.Add(() => callback(state));
    public override void OperationStarted() => Interlocked.Increment(ref operations);
    public override void OperationCompleted()
    {
        Interlocked.Decrement(ref operations);
        queue.Add(() => { });
    }

    public void RunUntilIdle()
    {
        while (Volatile.Read(ref operations) > 0 || queue.Count > 0)
        {
            queue.Take()();
        }
    }

    public IDispatcher? GetForCurrentThread() => this;
    public bool IsDispatchRequired => Current != this;
    public bool Dispatch(Action action)
    {
        Post(_ => action(), null);
        return true;
    }
    public bool DispatchDelayed(TimeSpan delay, Action action) => throw new NotSupportedException();
    public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
}

class FontSizes : IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10,
        NamedSize.Medium => 17,
        NamedSize.Large => 22,
        NamedSize.Header or NamedSize.Title => 24,
        _ => 14,
    };
}
