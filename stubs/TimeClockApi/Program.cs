// Stand-in for the time-clock web API that the app's ApiConnection talks to, which can't be reached
// here: sessions, each employee's configuration, the clock status and punches, worked out from
// employees.json beside it. Punches are kept in memory. Listens on 127.0.0.1, port from --port.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

TimeClockApi.TimeClockServer.Create(args).Run();

namespace TimeClockApi
{
    public static class TimeClockServer
    {
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.WebHost.UseUrls($"http://127.0.0.1:{builder.Configuration["port"] ?? "5080"}");
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.Converters.Add(new JsonStringEnumConverter()));
            var app = builder.Build();

            var employees = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "employees.json")))!
                .AsArray().Select(e => e!.AsObject()).ToList();
            var sessions = new ConcurrentDictionary<string, JsonObject>();
            var punches = new ConcurrentDictionary<JsonObject, List<JsonObject>>();

            JsonObject? SignedIn(HttpRequest request)
            {
                string header = request.Headers.Authorization.ToString();
                return header.StartsWith("Basic ") && sessions.TryGetValue(header[6..], out var employee) ? employee : null;
            }

            app.MapPost("/Session", (LoginCredentials credentials) =>
            {
                // Company number 0 stands for the username's own company.
                var employee = employees.FirstOrDefault(e => (string?)e["username"] == credentials.Username
                    && (string?)e["password"] == credentials.Password
                    && (credentials.CompanyNumber == 0 || (int)e["configuration"]!["companyNumber"]! == credentials.CompanyNumber));
                if (employee == null)
                {
                    return Results.Unauthorized();
                }
                string token = Guid.NewGuid().ToString("N");
                sessions[token] = employee;
                return Results.Text(token);
            });

            app.MapGet("/Configuration", (HttpRequest request) =>
                SignedIn(request) is { } employee ? Results.Json(employee["configuration"]) : Results.Unauthorized());

            app.MapGet("/Status", (HttpRequest request, string? timeZoneOffset) =>
            {
                if (SignedIn(request) is not { } employee)
                {
                    return Results.Unauthorized();
                }
                var list = punches.GetOrAdd(employee, _ => new());
                JsonObject? last;
                string status = "Off Clock";
                lock (list)
                {
                    foreach (var punch in list)
                    {
                        status = (PunchType)(int)punch["punchType"]! switch
                        {
                            PunchType.Out => "Off Clock",
                            PunchType.LunchLeave => "On Lunch",
                            PunchType.BreakLeave => "On Break",
                            PunchType.Auto => status == "Off Clock" ? "On Clock" : "Off Clock",
                            _ => "On Clock",
                        };
                    }
                    last = list.LastOrDefault();
                }
                JsonObject? lastPunch = null;
                if (last != null)
                {
                    // The punch's time is recorded as the UTC date and time it was sent with, and shown
                    // in the device's time zone.
                    var utcTimestamp = DateTimeOffset.Parse((string)last["utcTimestamp"]!, CultureInfo.InvariantCulture).DateTime;
                    lastPunch = new JsonObject { ["timestamp"] = utcTimestamp + TimeSpan.Parse(timeZoneOffset ?? "0") };
                    for (int i = 1; i <= 8; i++)
                    {
                        lastPunch[$"trackingLevel{i}ItemName"] = (string?)Item(employee, i, (string?)last[$"trackingLevel{i}ItemId"])?["name"];
                    }
                }
                return Results.Json(new { clockStatus = status, lastPunch });
            });

            app.MapPost("/Punch", (HttpRequest request, JsonObject punch) =>
            {
                if (SignedIn(request) is not { } employee)
                {
                    return Results.Unauthorized();
                }
                var configuration = employee["configuration"]!;
                var punchType = (PunchType)(int)punch["punchType"]!;
                if (!configuration["punchTypes"]!.AsArray().Any(t => Enum.Parse<PunchType>((string)t!["value"]!) == punchType))
                {
                    return Results.BadRequest($"Punch type {punchType} is not allowed.");
                }
                for (int i = 1; i <= 8; i++)
                {
                    var level = configuration[$"trackingLevel{i}"]!;
                    string? id = (string?)punch[$"trackingLevel{i}ItemId"];
                    if (string.IsNullOrEmpty(id))
                    {
                        if ((bool)level["isRequired"]!)
                        {
                            return Results.BadRequest($"{level["name"]} is required.");
                        }
                    }
                    else if (Item(employee, i, id) == null)
                    {
                        return Results.BadRequest($"{id} is not an item of {level["name"]}.");
                    }
                }
                if ((bool)configuration["requireLocationService"]! && string.IsNullOrEmpty((string?)punch["locationCoordinates"]))
                {
                    return Results.BadRequest("Location is required.");
                }
                var list = punches.GetOrAdd(employee, _ => new());
                lock (list)
                {
                    list.Add(punch);
                }
                return Results.Ok();
            });

            return app;
        }

        private static JsonNode? Item(JsonObject employee, int level, string? id) =>
            employee["configuration"]![$"trackingLevel{level}"]!["items"]!.AsArray().FirstOrDefault(item => (string?)item!["id"] == id);
    }

    public record LoginCredentials(int CompanyNumber, string Username, string Password);

    // The same values as the app's PunchType, which it sends as numbers.
    public enum PunchType
    {
        Auto,
        Switch,
        In,
        Out,
        BreakLeave,
        BreakReturn,
        LunchLeave,
        LunchReturn,
        NewShift,
    }
}
