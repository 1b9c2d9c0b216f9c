/*
 * Outcome of Get or Post: a success holds Result with a null Message, and a failure holds Message
 * with a default Result.
 */
namespace Melvetec.RealTime.MobilePunch.Communications;

public sealed class RequestResponse<T>
{
    private readonly T result;

    public RequestResponse(T result)
    {
        IsSuccess = true;
        Message = null;
        this.result = result;
    }

    public RequestResponse(string message)
    {
        IsSuccess = false;
        Message = message;
        result = default!;
    }

    public bool IsSuccess { get; }

    public T Result => result;

    public string? Message { get; }
}

public static class RequestResponse
{
    /// <summary>
    /// Inside this generic method the call binds to the T constructor even when T is string.
    /// </summary>
    public static RequestResponse<T> Success<T>(T result)
    {
        return new RequestResponse<T>(result);
    }
    public static RequestResponse<T> Fail<T>(string message)
    {
        return new RequestResponse<T>(message);
    }
}
