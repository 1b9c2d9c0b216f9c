/*
 * Outcome of a login attempt: success carries the token text, and failure carries a message to
 * show. The private constructor means instances come only from Success or Fail.
 */
namespace Melvetec.RealTime.MobilePunch.Communications;

public sealed class LoginResponse
{
    private LoginResponse(bool isSuccess, string result)
    {
        IsSuccess = isSuccess;
        Result = result;
    }

    public bool IsSuccess { get; }
    public string Result { get; }

    public static LoginResponse Success(string result)
    {
        return new LoginResponse(true, result);
    }

    public static LoginResponse Fail(string message)
    {
        return new LoginResponse(false, message);
    }
}
