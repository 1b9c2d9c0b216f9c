/*
 * Sends the app's HTTP requests to a JSON API whose base address comes from the TIMECLOCK_API_URL
 * environment variable or a built-in default. Login posts the credentials to Session, and a 200
 * reply with a non-empty body becomes the access token. That reply also sets the Authorization
 * header that GetHttpClient puts on every later client. Get and Post throw
 * InvalidOperationException until a token is held, and Logout clears the token. Each call builds
 * and disposes its own HttpClient with a ten-second timeout.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Melvetec.RealTime.MobilePunch.Communications;

public sealed class ApiConnection
{
    private static string BaseAddress => Environment.GetEnvironmentVariable("TIMECLOCK_API_URL") ?? "https://mobileapi.timeclock.example/api/v2/mobile/";
    /// <summary>
    /// These options are used only by Get when reading replies; Login and Post serialize request
    /// bodies with the default JSON settings.
    /// </summary>
    private readonly JsonSerializerOptions options =
        new()
        {
            Converters = { new JsonStringEnumConverter() },
            PropertyNameCaseInsensitive = true,
        };

    private string accessToken = "";
    private AuthenticationHeaderValue? authenticationHeaderValue;

    public void Logout()
    {
        accessToken = "";
    }

    private HttpClient GetHttpClient()
    {
        HttpClient client = new();
        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        client.BaseAddress = new Uri(BaseAddress);
        client.Timeout = TimeSpan.FromSeconds(10);
        client.DefaultRequestHeaders.Authorization = authenticationHeaderValue;
        return client;
    }

    public async Task<LoginResponse> Login(LoginCredentials credentials)
    {
        using HttpClient client = GetHttpClient();
        try
        {
            var result = await client.PostAsJsonAsync("Session", credentials);

            // Only exactly 200 counts as success, so other success codes such as 201 fall through
            // and fail with the body text.
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var value = await result.Content.ReadAsStringAsync();
                // A 200 reply with an empty body still fails, with an empty message.
                if (string.IsNullOrEmpty(value))
                {
                    return LoginResponse.Fail(value);
                }
                accessToken = value;
                authenticationHeaderValue = new AuthenticationHeaderValue("Basic", accessToken);
                return LoginResponse.Success(value);
            }

            if (result.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                return LoginResponse.Fail("Invalid Credentials");
            }

            return LoginResponse.Fail(await result.Content.ReadAsStringAsync());
        }
        catch (Exception ex) when (ex.InnerException is TimeoutException)
        {
            return LoginResponse.Fail("Connection timed out.");
        }
        catch (Exception ex)
        {
            return LoginResponse.Fail(ex.Message);
        }
    }

    public async Task<RequestResponse<T>> Get<T>(string route)
    {
        if (string.IsNullOrEmpty(accessToken))
        {
            throw new InvalidOperationException("Must be logged in.");
        }

        using HttpClient client = GetHttpClient();
        try
        {
            // Non-success status codes throw HttpRequestException and become a failure. A null
            // JSON body still returns success with a null Result, while timeouts and parse errors
            // propagate to the caller.
            T? result = await client.GetFromJsonAsync<T>(route, options);
            return RequestResponse.Success(result!);
        }
        catch (HttpRequestException ex)
        {
            return RequestResponse.Fail<T>(ex.Message);
        }
    }

    public async Task<RequestResponse<string>> Post<T>(string route, T? value = null) where T : class
    {
        if (string.IsNullOrEmpty(accessToken))
        {
            throw new InvalidOperationException("Must be logged in.");
        }

        using HttpClient client = GetHttpClient();
        HttpResponseMessage response = await client.PostAsJsonAsync(route, value);
        if (response.IsSuccessStatusCode)
        {
            return RequestResponse.Success(await response.Content.ReadAsStringAsync());
        }
        var errorBody = await response.Content.ReadAsStringAsync();
        if (string.IsNullOrEmpty(errorBody))
        {
            return RequestResponse.Fail<string>(response.ReasonPhrase!);
        }
        // Surrounding quotes are stripped, so a quoted body "Bad punch" yields Bad punch.
        // Exceptions from the send are not caught and propagate to the caller.
        return RequestResponse.Fail<string>(errorBody.Trim('\"'));
    }
}
