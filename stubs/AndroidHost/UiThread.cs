// Part of the Android host stand-in: the app's one UI thread (Android's main looper), with MAUI's
// dispatcher, a SynchronizationContext that runs awaited continuations on it, and timers.
using System.Collections.Concurrent;

namespace AndroidHost;

public sealed class UiThread : IDispatcher, IDispatcherProvider
{
    private readonly BlockingCollection<Action> queue = new();
    private readonly Thread thread;
    private int busy;
    private int operations;

    public UiThread()
    {
        thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
        thread.Start();
    }

    public bool IsDispatchRequired => Thread.CurrentThread != thread;

    /// <summary>Nothing queued, nothing running, and no async void handler of the app still under way.</summary>
    public bool IsIdle => IsQuiet && Volatile.Read(ref operations) == 0;

    /// <summary>Nothing queued and nothing running.</summary>
    public bool IsQuiet => queue.Count == 0 && Volatile.Read(ref busy) == 0;

    /// <summary>Queues the action; once the app is closed nothing runs any more.</summary>
    public bool Dispatch(Action action)
    {
        try
        {
            queue.Add(action);
            return true;
        }
        catch (InvalidOperationException)
        {
            return false;
        }
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        // This always reports success, unlike MAUI's Android dispatcher, which returns the result
        // of posting to the looper. If the delay ends after Stop, Dispatch drops the action and
        // the caller is never told.
        Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new Timer(this);

    public IDispatcher? GetForCurrentThread() => IsDispatchRequired ? null : this;

    /// <summary>Runs func on the UI thread and waits for its result.</summary>
    public T Invoke<T>(Func<T> func)
    {
        var done = new TaskCompletionSource<T>();
        Dispatch(() =>
        {
            try
            {
                done.SetResult(func());
            }
            catch (Exception e)
            {
                done.SetException(e);
            }
        });
        return done.Task.GetAwaiter().GetResult();
    }

    public void Stop() => queue.CompleteAdding();

    private void Loop()
    {
        SynchronizationContext.SetSynchronizationContext(new Context(this));
        foreach (var action in queue.GetConsumingEnumerable())
        {
            Interlocked.Increment(ref busy);
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"Unhandled: {e}");
            }
            Interlocked.Decrement(ref busy);
        }
    }

    private sealed class Context(UiThread ui) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback callback, object? state) => ui.Dispatch(() => callback(state));

        public override void Send(SendOrPostCallback callback, object? state) => ui.Invoke(() => { callback(state); return 0; });

        public override void OperationStarted() => Interlocked.Increment(ref ui.operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref ui.operations);

        public override SynchronizationContext CreateCopy() => this;
    }

    private sealed class Timer(UiThread ui) : IDispatcherTimer
    {
        private System.Threading.Timer? timer;

        public TimeSpan Interval { get; set; }

        public bool IsRepeating { get; set; } = true;

        public bool IsRunning => timer != null;

        public event EventHandler? Tick;

        public void Start()
        {
            Stop();
            timer = new System.Threading.Timer(_ => ui.Dispatch(OnTick), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }

        private void OnTick()
        {
            if (!IsRepeating)
            {
                Stop();
            }
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
