// Small working replacement of the document-sharing API server and of the S3 upload endpoint,
// for running the clients on this machine (start: dotnet DocShare.dll --urls http://127.0.0.1:PORT).
// State lives in memory; accounts start from accounts.json beside the program (Free tier, no
// trial). The trial endpoint is a billing stand-in that always answers unpaid. Calls under /test
// are for the tests alone: add an account in another state, read the mail the server "sent", set
// the minimum app version.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
builder.Services.ConfigureHttpJsonOptions(o => { o.SerializerOptions.PropertyNamingPolicy = null; o.SerializerOptions.PropertyNameCaseInsensitive = true; });
var app = builder.Build();
var json = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
var sync = new object();
var accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
var tokens = new Dictionary<string, Account>();
var shares = new List<Share>();
var outbox = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
var objects = new Dictionary<string, byte[]>();
var minVersion = app.Configuration["MinVersion"] ?? "1.0.0.0";

foreach (var account in JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "accounts.json")), json))
    accounts[account.Email] = account;

object Status(int code, string message) => new { StatusCode = code, StatusMessage = message };
object UserOf(Account a) => new
{
    a.Email, a.UserGuid, a.FirstName, a.LastName, a.HadTrial, a.StatusInvite, a.AccountTierCode,
    AccountTier = a.AccountTierCode == 0 ? "Free" : "Team", Status = "Active", StatusCode = 1,
    a.UsageStorageQuota, a.UsageStorageConsumed
};
Account Caller(HttpRequest request)
{
    var header = request.Headers.Authorization.ToString();
    lock (sync)
        return header.StartsWith("Bearer ") && tokens.TryGetValue(header.Substring(7), out var a) ? a : null;
}
async Task<T> Body<T>(HttpRequest request) => JsonSerializer.Deserialize<T>(await new StreamReader(request.Body).ReadToEndAsync(), json);
// Every call with a token runs through here: an unknown token gets HTTP 401 with no body.
Delegate Authorized(Func<Account, HttpRequest, Task<object>> handler) => async (HttpRequest request) =>
{
    var account = Caller(request);
    if (account == null) return Results.Unauthorized();
    return Results.Json(await handler(account, request));
};
// Dates come as UTC text such as "2030-01-31 17:05:00"; none or unreadable is DateTime.MinValue.
DateTime ParseDate(string text) => DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture,
    System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal, out var date) ? date : DateTime.MinValue;
Share FindShare(Account a, string guid) { lock (sync) return shares.FirstOrDefault(s => s.ShareGuid == guid && s.Owner == a); }

app.MapPost("/v2/account/token", async (HttpRequest request) =>
{
    var body = await Body<JsonObject>(request);
    // Credentials: Base64 of "password:email", the Base64 text reversed.
    var credentials = (string)body?["Credentials"] ?? "";
    string text;
    try { text = Encoding.ASCII.GetString(Convert.FromBase64String(new string(credentials.Reverse().ToArray()))); }
    catch (FormatException) { return Results.Json(new { Status = Status(10003, "Invalid credentials.") }); }
    var split = text.LastIndexOf(':');
    if (split <= 0 || split == text.Length - 1) return Results.Json(new { Status = Status(10002, "Please enter your email and password.") });
    lock (sync)
    {
        if (!accounts.TryGetValue(text.Substring(split + 1), out var account) || account.Password != text.Substring(0, split))
            return Results.Json(new { Status = Status(10001, "Incorrect email or password.") });
        var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
        tokens[token] = account;
        return Results.Json(new { Status = Status(10000, "Success"), AccessToken = token, User = UserOf(account) });
    }
});

app.MapGet("/v3/users/info", Authorized((a, r) => Task.FromResult<object>(new
{
    Status = Status(10120, "Success"), AccessToken = r.Headers.Authorization.ToString().Substring(7), User = UserOf(a)
})));

app.MapGet("/v1/team/preset", Authorized((a, r) => Task.FromResult<object>(a.AccountTierCode == 1
    ? new { Status = Status(40800, "Success"), Presets = a.Presets }
    : new { Status = Status(40801, "You are not a member of a team."), Presets = new List<Preset>() })));

app.MapGet("/v2/app/outlook", () => Results.Json(new
{
    Status = Status(0, ""), AppVersion = new { AppPlatform = "Outlook", MinVersion = minVersion, DownloadUrl = "http://127.0.0.1/download/outlook" }
}));

app.MapPost("/v2/users/password/forget", async (HttpRequest request) =>
{
    var email = (string)(await Body<JsonObject>(request))?["Email"];
    if (string.IsNullOrEmpty(email)) return Results.Json(new { Status = Status(10161, "Please enter your email.") });
    lock (sync)
    {
        if (!accounts.TryGetValue(email, out var account)) return Results.Json(new { Status = Status(10163, "This email is not registered.") });
        // The new temporary password is "mailed": kept in the outbox for the owner of the address.
        account.Password = Convert.ToHexString(RandomNumberGenerator.GetBytes(6));
        outbox[email] = account.Password;
        return Results.Json(new { Status = Status(10160, "A new password was sent to your email.") });
    }
});

app.MapPost("/v2/users/password", Authorized(async (a, r) =>
{
    var body = await Body<JsonObject>(r);
    lock (sync)
    {
        if ((string)body["Password"] != a.Password) return new { Status = Status(10183, "The current password is incorrect.") };
        if (string.IsNullOrEmpty((string)body["Status"])) return new { Status = Status(10182, "Please enter a new password.") };
        a.Password = (string)body["Status"];
        a.StatusInvite = "Active";
        return new { Status = Status(10180, "Password updated.") };
    }
}));

app.MapPost("/v2/users/name", Authorized(async (a, r) =>
{
    var body = await Body<JsonObject>(r);
    if (string.IsNullOrEmpty((string)body["FirstName"])) return new { Status = Status(10112, "Please enter your first name."), User = UserOf(a) };
    if (string.IsNullOrEmpty((string)body["LastName"])) return new { Status = Status(10113, "Please enter your last name."), User = UserOf(a) };
    lock (sync) { a.FirstName = (string)body["FirstName"]; a.LastName = (string)body["LastName"]; }
    return new { Status = Status(10110, "Account updated."), User = UserOf(a) };
}));

// Billing stand-in: no trial is ever granted.
app.MapGet("/v1/payment/subscribe/trial", Authorized((a, r) => Task.FromResult<object>(a.HadTrial
    ? new { Status = Status(30401, "You have already had a trial."), User = UserOf(a) }
    : new { Status = Status(30403, "Unable to subscribe to the trial plan."), User = UserOf(a) })));

app.MapPost("/v5/sharefile", Authorized(async (a, r) =>
{
    var body = await Body<ShareFileRequest>(r);
    if (string.IsNullOrEmpty(body.DocumentPath) || string.IsNullOrEmpty(body.DocumentUrl))
        return new { Status = Status(10202, "The document path or URL is empty."), Share = new Share() };
    var guid = Guid.NewGuid().ToString();
    var link = $"{r.Scheme}://{r.Host}/s/{guid}";
    var share = new Share
    {
        Owner = a, ShareGuid = guid, UserGuid = a.UserGuid, DocumentPath = body.DocumentPath, DocumentUrl = body.DocumentUrl,
        ShareUrl = link, LinkMessage = link, ShareStatus = "Active", ShareTime = DateTime.UtcNow,
        DestructSeconds = body.DestructSeconds, ExpiryDate = ParseDate(body.ExpiryDate), ShareOptions = (body.ShareOptions ?? new string[0]).ToList(),
        Recipients = string.IsNullOrEmpty(body.RecipientEmails) ? new List<Recipient>()
            : JsonNode.Parse(body.RecipientEmails).AsArray().Select(x => new Recipient { RecipientUserEmail = (string)x["email"], RecipientUserGuid = Guid.NewGuid().ToString() }).ToList()
    };
    lock (sync) shares.Add(share);
    return new { Status = Status(10200, "Success"), Share = share };
}));

app.MapPost("/v3/shares", Authorized(async (a, r) =>
{
    var body = await Body<JsonObject>(r);
    var after = (string)body["ShareGuid"];
    var size = Math.Max(1, (long?)body["SharePageSize"] ?? 10);
    lock (sync)
    {
        var own = shares.Where(s => s.Owner == a).OrderByDescending(s => s.ShareTime).ToList();
        var start = string.IsNullOrEmpty(after) ? 0 : own.FindIndex(s => s.ShareGuid == after) + 1;
        var page = own.Skip(start).Take((int)size).ToList();
        var more = start + page.Count < own.Count;
        return new
        {
            Status = Status(10220, "Success"), Shares = page, SharesCount = own.Count,
            LastShareGuid = more ? page.Last().ShareGuid : "", LastShareTime = more ? page.Last().ShareTime.ToString("o") : ""
        };
    }
}));

app.MapGet("/v4/tracks/details/{share}", Authorized((a, r) =>
{
    var share = FindShare(a, (string)r.RouteValues["share"]);
    if (share == null) return Task.FromResult<object>(new { Status = Status(10483, "No share records.") });
    lock (sync)
        return Task.FromResult<object>(new
        {
            Status = Status(10480, "Success"), Share = share, Recipients = share.Recipients,
            TrackDetails = new
            {
                share.ShareGuid, UserEmail = a.Email, share.DocumentPath,
                TotalViewCount = share.Recipients.Sum(x => x.RecipientTotalViewCount),
                TotalViewSeconds = share.Recipients.Sum(x => x.RecipientTotalViewSeconds),
                TotalPrintCount = 0, TotalDownloadCount = 0,
                TotalRecipientsCount = share.Recipients.Count,
                TotalRecipientsViewed = share.Recipients.Count(x => x.RecipientTotalViewCount > 0)
            }
        });
}));

app.MapGet("/v2/tracks/{share}/{recipient}", Authorized((a, r) =>
{
    var share = FindShare(a, (string)r.RouteValues["share"]);
    lock (sync)
    {
        var recipient = share?.Recipients.FirstOrDefault(x => x.RecipientUserGuid == (string)r.RouteValues["recipient"]);
        return Task.FromResult<object>(recipient == null
            ? new { Status = Status(10452, "Recipient not found."), Tracks = new List<Track>() }
            : new { Status = Status(10450, "Success"), Tracks = recipient.Tracks });
    }
}));

// Opening a share link records a view for the visitor's email and hands out the document.
app.MapGet("/s/{share}", (string share, string email, HttpRequest request) =>
{
    lock (sync)
    {
        var found = shares.FirstOrDefault(s => s.ShareGuid == share);
        if (found == null || found.ShareStatus != "Active") return Results.StatusCode(410);
        var recipient = found.Recipients.FirstOrDefault(x => string.Equals(x.RecipientUserEmail, email, StringComparison.OrdinalIgnoreCase));
        if (recipient == null)
            found.Recipients.Add(recipient = new Recipient { RecipientUserEmail = email, RecipientUserGuid = Guid.NewGuid().ToString() });
        var now = DateTime.UtcNow;
        recipient.Tracks.Add(new Track
        {
            Status = "View", IpAddress = request.HttpContext.Connection.RemoteIpAddress?.ToString(), ViewStartTime = now, ViewStopTime = now,
            VisitorInfo = JsonSerializer.Serialize(new { email })
        });
        recipient.RecipientTotalViewCount++;
        found.TotalViewedCount++;
        return objects.TryGetValue(found.DocumentUrl, out var data) ? Results.Bytes(data, "application/octet-stream") : Results.Ok();
    }
});

Func<string, int, string, Delegate> setStatus = (status, code, failure) => Authorized(async (a, r) =>
{
    var share = FindShare(a, (string)(await Body<JsonObject>(r))["ShareGuid"]);
    if (share == null) return new { Status = Status(code + 3, failure), Share = new Share() };
    lock (sync) share.ShareStatus = status;
    return new { Status = Status(code, "Success"), Share = share };
});
app.MapPost("/v3/shares/enable", setStatus("Active", 10270, "Unable to enable access."));
app.MapPost("/v3/shares/disable", setStatus("Disabled", 10260, "Unable to disable access."));

app.MapPost("/v1/share/update", Authorized(async (a, r) =>
{
    var body = await Body<ShareFileRequest>(r);
    var share = FindShare(a, body.ShareGuid);
    if (share == null) return new { Status = Status(12602, "Share record not found."), Share = new Share() };
    if (share.ShareStatus != "Active") return new { Status = Status(12603, "Share record is not active."), Share = share };
    lock (sync)
    {
        share.ShareOptions = (body.ShareOptions ?? new string[0]).ToList();
        share.DestructSeconds = body.DestructSeconds;
        share.ExpiryDate = ParseDate(body.ExpiryDate);
    }
    return new { Status = Status(12600, "Success"), Share = share };
}));

// S3, path style: PUT stores the object, GET returns it. The SDK may send aws-chunked bodies.
app.MapPut("/{bucket}/{**key}", async (string bucket, string key, HttpRequest request) =>
{
    var buffer = new MemoryStream();
    await request.Body.CopyToAsync(buffer);
    var data = buffer.ToArray();
    // The stub strips chunk headers without checking the chunk signatures or any trailing
    // checksum, whereas S3 verifies each chunk signature of a streaming upload and rejects the
    // request on a mismatch.
    if (request.Headers["Content-Encoding"].ToString().Contains("aws-chunked") || request.Headers["x-amz-content-sha256"].ToString().StartsWith("STREAMING"))
        data = DecodeChunked(data);
    // Any bucket name is accepted on first write here, unlike S3, which answers NoSuchBucket for a
    // bucket that does not exist; the Content-Type sent with the PUT is not kept.
    lock (sync) objects[bucket + "/" + key] = data;
    // The ETag is the quoted lower-case hex MD5 of the decoded bytes, as S3 gives for a plain
    // single-part upload, but the reply carries only that header and an empty 200 body.
    return Results.Ok().WithETag(data);
});
app.MapGet("/{bucket}/{**key}", (string bucket, string key) =>
{
    lock (sync)
        return objects.TryGetValue(bucket + "/" + key, out var data) ? Results.Bytes(data, "application/octet-stream") : Results.NotFound();
});

app.MapPost("/test/accounts", async (HttpRequest request) =>
{
    var account = await Body<Account>(request);
    lock (sync) accounts[account.Email] = account;
    return Results.Ok();
});
app.MapGet("/test/mail/{email}", (string email) => { lock (sync) return outbox.TryGetValue(email, out var text) ? Results.Text(text) : Results.NotFound(); });
app.MapPost("/test/minversion/{version}", (string version) => { minVersion = version; return Results.Ok(); });

app.Run();

// aws-chunked: "<hex size>[;chunk-signature=...]\r\n<data>\r\n" repeated, ended by a chunk of size 0 and trailers.
static byte[] DecodeChunked(byte[] body)
{
    var result = new MemoryStream();
    var position = 0;
    while (position < body.Length)
    {
        var lineEnd = Array.IndexOf(body, (byte)'\n', position);
        var header = Encoding.ASCII.GetString(body, position, lineEnd - position).Trim();
        var size = Convert.ToInt32(header.Split(';')[0], 16);
        if (size == 0) break;
        result.Write(body, lineEnd + 1, size);
        position = lineEnd + 1 + size + 2;
    }
    return result.ToArray();
}

class Preset
{
    public string PresetName { get; set; }
    public string PresetOptions { get; set; }
    public int Order { get; set; }
}

class Account
{
    public string Email { get; set; }
    public string Password { get; set; }
    public string UserGuid { get; set; } = Guid.NewGuid().ToString();
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public int AccountTierCode { get; set; }
    public bool HadTrial { get; set; }
    public string StatusInvite { get; set; } = "Active";
    public long UsageStorageQuota { get; set; } = 1L << 30;
    public long UsageStorageConsumed { get; set; }
    public List<Preset> Presets { get; set; } = new();
}

class ShareFileRequest
{
    public string ShareGuid { get; set; }
    public string DocumentPath { get; set; }
    public string DocumentUrl { get; set; }
    public long DestructSeconds { get; set; }
    public string ExpiryDate { get; set; }
    public string RecipientEmails { get; set; }
    public string[] ShareOptions { get; set; }
}

class Track
{
    public List<string> GeoLocation { get; set; } = new();
    public string Status { get; set; }
    public string IpAddress { get; set; }
    public DateTime ViewStartTime { get; set; }
    public DateTime ViewStopTime { get; set; }
    public string VisitorInfo { get; set; }
}

class Recipient
{
    public string RecipientUserEmail { get; set; }
    public string RecipientUserGuid { get; set; }
    public long RecipientTotalViewCount { get; set; }
    public long RecipientTotalViewSeconds { get; set; }
    [System.Text.Json.Serialization.JsonIgnore] public List<Track> Tracks { get; set; } = new();
}

class Share
{
    [System.Text.Json.Serialization.JsonIgnore] public Account Owner { get; set; }
    [System.Text.Json.Serialization.JsonIgnore] public List<Recipient> Recipients { get; set; } = new();
    public string ShareGuid { get; set; }
    public string UserGuid { get; set; }
    public string DocumentPath { get; set; }
    public string DocumentUrl { get; set; }
    public string ShareUrl { get; set; }
    public string LinkMessage { get; set; }
    public string ShareStatus { get; set; } = "";
    public DateTime ShareTime { get; set; }
    public long TotalViewedCount { get; set; }
    public long DestructSeconds { get; set; }
    public DateTime ExpiryDate { get; set; }
    public List<string> ShareOptions { get; set; } = new();
}

static class ResultExtensions
{
    public static IResult WithETag(this IResult result, byte[] data) => new ETagResult(Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant());

    class ETagResult(string etag) : IResult
    {
        public Task ExecuteAsync(HttpContext context)
        {
            context.Response.Headers.ETag = "\"" + etag + "\"";
            return Task.CompletedTask;
        }
    }
}
