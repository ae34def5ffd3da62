using Common.Services;

namespace LayoutLib.Services;

public record Toast(string Message, ToastLevel Level);

// One per user (scoped): holds the toasts that AdminLayout shows until they time out or are closed.
public class ToastService : IToastService
{
    private static readonly TimeSpan Lifetime = TimeSpan.FromSeconds(5);

    public IReadOnlyList<Toast> Toasts { get; private set; } = [];
    public event Action? OnChange;

    public void ShowToast(string message, ToastLevel level)
    {
        var toast = new Toast(message, level);
        Toasts = [.. Toasts, toast];
        OnChange?.Invoke();
        _ = Task.Delay(Lifetime).ContinueWith(_ => Close(toast));
    }

    public void Close(Toast toast)
    {
        Toasts = [.. Toasts.Where(t => !ReferenceEquals(t, toast))];
        OnChange?.Invoke();
    }
}
