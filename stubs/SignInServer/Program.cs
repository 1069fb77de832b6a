// Stand-in for the game's account server (sign-in service), for local testing only.
// Written solely from the requests that src/LoginScript.cs sends; it is NOT the real service.
// POST /login and POST /logout on http://127.0.0.1:PORT/ (loopback only); anything else is 404.

using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

var port = 5080;
var users = new Dictionary<string, string>();
for (var i = 0; i < args.Length; i++)
{
    var value = i + 1 < args.Length ? args[i + 1] : null;
    if (args[i] == "--port" && int.TryParse(value, out var p))
    {
        port = p;
    }
    else if (args[i] == "--user" && value != null && value.Contains(':'))
    {
        AddUser(users, value);
    }
    else if (args[i] == "--accounts" && value != null)
    {
        foreach (var line in File.ReadAllLines(value))
        {
            var text = line.Trim();
            if (text.Length > 0 && !text.StartsWith('#') && text.Contains(':'))
            {
                AddUser(users, text);
            }
        }
    }
    else
    {
        Console.Error.WriteLine("usage: SignInServer [--port N] [--user NAME:PASSWORD]... [--accounts FILE]");
        return 2;
    }
    i++;
}

var tokens = new Dictionary<string, string>();  // issued token -> user name
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"listening on http://127.0.0.1:{port}/");
Console.Out.Flush();

while (true)
{
    var context = listener.GetContext();
    var request = context.Request;
    var path = request.Url.AbsolutePath;
    var code = 200;
    var note = "";
    object reply;

    if (path != "/login" && path != "/logout")
    {
        code = 404;
        reply = new { status = false, message = "not found" };
    }
    else if (request.HttpMethod != "POST")
    {
        code = 405;
        reply = new { status = false, message = "method not allowed" };
    }
    else
    {
        JsonElement json;
        try
        {
            json = JsonDocument.Parse(request.InputStream).RootElement;
        }
        catch (JsonException)
        {
            json = default;
        }
        var name = Field(json, "userName");
        if (json.ValueKind != JsonValueKind.Object)
        {
            code = 400;
            reply = new { status = false, message = "body is not a JSON object" };
        }
        else if (path == "/login")
        {
            if (users.TryGetValue(name, out var password) && password == Field(json, "password"))
            {
                var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
                tokens[token] = name;
                note = "ok";
                var data = new { userName = name, authenticationToken = token, masterFeature = false, isAdmin = false };
                reply = new { status = true, message = "Login successful", data };
            }
            else
            {
                note = "refused";
                reply = new { status = false, message = "Invalid user name or password" };
            }
        }
        else
        {
            var known = tokens.Remove(Field(json, "authenticationToken"));
            note = known ? "ok" : "unknown token";
            reply = new { status = known };
        }
        note = $"user={name} {note}";
    }

    var bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply));
    context.Response.StatusCode = code;
    context.Response.ContentType = "application/json";
    context.Response.ContentLength64 = bytes.Length;
    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
    context.Response.Close();
    Console.WriteLine($"{DateTime.Now:HH:mm:ss} {request.HttpMethod} {path} -> {code} {note}".TrimEnd());
    Console.Out.Flush();
}

static void AddUser(Dictionary<string, string> users, string entry)
{
    var colon = entry.IndexOf(':');
    users[entry.Substring(0, colon)] = entry.Substring(colon + 1);
}

static string Field(JsonElement json, string name)
{
    if (json.ValueKind == JsonValueKind.Object && json.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String)
    {
        return v.GetString();
    }
    return "";
}
