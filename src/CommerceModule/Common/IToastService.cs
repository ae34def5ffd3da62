/*
 * Contract that pages use to raise a success or error message, implemented by ToastService.
 */
namespace Common.Services;

public enum ToastLevel
{
    Success,
    Error
}

public interface IToastService
{
    void ShowToast(string message, ToastLevel level);
}
