// Stand-in for the apps' servers, on this machine's loopback: the CMS (version check, content lists
// per language, files), the event REST API (norvevex/...), the SignalR 2 hub SerenityHub (see
// SignalR.cs and SerenityHub.cs) and the Twitter search. Replies are computed from State.
namespace Norvevex.Server
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Text.Json;
    using System.Text.Json.Nodes;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Hosting;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.StaticFiles;
    using Microsoft.Extensions.Hosting;
    using Microsoft.Extensions.Logging;

    public static class Program
    {
        public static void Main(string[] args)
        {
            var app = Build(args);
            app.Start();
            Console.WriteLine("Listening on " + string.Join(", ", app.Urls));
            app.WaitForShutdown();
        }

        /// <summary>Builds the server for the given arguments (--urls, --data); the caller starts it.</summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var urls = builder.Configuration["urls"] ?? "http://127.0.0.1:5080";
            if (urls.Split(';').Any(u => !Uri.TryCreate(u, UriKind.Absolute, out var uri) || !uri.IsLoopback))
            {
                throw new ArgumentException("The server listens on loopback only: " + urls);
            }

            builder.WebHost.UseUrls(urls);
            var app = builder.Build();
            var s = new State(builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data"));
            MapCms(app, s);
            MapApi(app, s);
            MapTwitter(app, s);
            SignalR.Map(app, s);
            return app;
        }

        private static void MapCms(WebApplication app, State s)
        {
            app.MapGet("/cms/version/CheckVersion/{cms}/{version}/{platform}", (HttpRequest r, string cms, string version) =>
            {
                if (CmsRefusal(r, s) is IResult refusal)
                {
                    return refusal;
                }

                if (!string.Equals(cms, s.Settings.CmsInstance, StringComparison.OrdinalIgnoreCase) || !Version.TryParse(version, out var asked))
                {
                    return Error(HttpStatusCode.NotFound, 2001, "No such CMS or version: " + cms + "/" + version);
                }

                var origin = Origin(r);
                return Json(new
                {
                    s.Settings.VersionNumber,
                    UpdateRequired = asked < Version.Parse(s.Settings.MinimumVersion),
                    ServerTime = DateTime.UtcNow,
                    Endpoints = new { ApiEndpoint = origin + "/cms/api", FileEndpoint = origin + "/cms/files" },
                });
            });

            app.MapGet("/cms/api/{name}", (HttpRequest r, string name) =>
            {
                if (CmsRefusal(r, s) is IResult refusal)
                {
                    return refusal;
                }

                DateTime.TryParse(r.Headers["LastCmsSyncDate"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var since);
                var content = s.Content(r.Headers.AcceptLanguage);
                var key = content.Select(p => p.Key).FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
                if (key == null)
                {
                    return Error(HttpStatusCode.NotFound, 2001, "No such content: " + name);
                }

                bool Newer(JsonNode item) => item?["ModifiedDate"] == null || item["ModifiedDate"].GetValue<DateTime>() > since;
                if (content[key] is not JsonArray items)
                {
                    return Json(Newer(content[key]) ? content[key] : null);
                }

                var list = new JsonArray();
                foreach (var item in items.Where(Newer).Select(i => i.DeepClone().AsObject()))
                {
                    if (item["ImageId"] != null)
                    {
                        item["Image"] = s.FileNode(item["ImageId"].GetValue<int>(), Origin(r));
                    }

                    list.Add(item);
                }

                return Json(list);
            });

            app.MapGet("/cms/files/{id:int}/{thumbnail?}", (HttpRequest r, int id, string thumbnail) =>
            {
                if (CmsRefusal(r, s) is IResult refusal)
                {
                    return refusal;
                }

                var file = s.Files.FirstOrDefault(f => f.Id == id);
                if (file == null)
                {
                    return Error(HttpStatusCode.NotFound, 2001, "No such file: " + id);
                }

                var name = thumbnail == "true" && file.Thumbnail != null ? file.Thumbnail : file.File;
                new FileExtensionContentTypeProvider().TryGetContentType(name, out var type);
                return Results.File(Path.Combine(s.Folder, "files", name), type ?? "application/octet-stream");
            });
        }

        private static void MapApi(WebApplication app, State s)
        {
            app.MapPost("/api/norvevex/Validate", async (HttpRequest r) =>
            {
                var body = await Body<ValidateRequest>(r);
                if (body == null)
                {
                    return Error(HttpStatusCode.BadRequest, 2001, "No registration number.");
                }

                lock (s)
                {
                    var w = s.Walkers.FirstOrDefault(x => x.RegistrationNumber == body.RegistrationNumber?.Trim());
                    var device = Token(r, "bearer", true);
                    return w == null || device == null || w.DeviceId != device
                        ? Error(HttpStatusCode.Unauthorized, 1110, "NoLongerValid")
                        : Json(s.ParticipantNode(w));
                }
            });

            app.MapPost("/api/norvevex/Register", async (HttpRequest r) =>
            {
                var body = await Body<RegisterRequest>(r);
                if (body == null || !double.TryParse(body.RegistrationNumber, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
                {
                    return Error(HttpStatusCode.BadRequest, 2001, "InformationIncorrect");
                }

                var device = Token(r, "bearer", true);
                lock (s)
                {
                    var w = s.Walkers.FirstOrDefault(x => x.RegistrationNumber == body.RegistrationNumber.Trim());
                    if (w == null || w.DateOfBirth.Date != body.DateOfBirth.DateTime.Date)
                    {
                        return Error(HttpStatusCode.NotFound, 2001, "InformationIncorrect");
                    }

                    if (string.IsNullOrEmpty(device) || (w.DeviceId != null && w.DeviceId != device && !body.OverrideRegistration))
                    {
                        return Error(HttpStatusCode.Unauthorized, 1110, "NoLongerValidOverride");
                    }

                    w.DeviceId = device;
                    w.Nickname = body.Nickname ?? w.Nickname;
                    w.MobilePhoneNumber = body.MobilePhoneNumber ?? w.MobilePhoneNumber;
                    w.AllowBeingFollowed = body.AllowBeingFollowed;
                    s.Changed(w);
                    return Json(s.ParticipantNode(w));
                }
            });

            app.MapGet("/api/norvevex/CurrentNorvevexDay", () =>
            {
                lock (s)
                {
                    return Json(new { AppRoutes = s.Routes, AppPois = s.Pois, NorvevexDays = s.Days, ServerTime = DateTime.UtcNow });
                }
            });

            app.MapGet("/api/norvevex/lbms/{participantId:int}", (HttpRequest r, int participantId) =>
            {
                lock (s)
                {
                    var w = s.Find(participantId);
                    if (w == null)
                    {
                        return Error(HttpStatusCode.NotFound, 2001, "No such participant: " + participantId);
                    }

                    if (Token(r, "bearer", true) != participantId + ":" + w.DeviceId)
                    {
                        return Error(HttpStatusCode.Unauthorized, 1110, "NoLongerValid");
                    }

                    return Json(s.Lbms.Where(l => l.ParticipantId == participantId)
                        .Select(l => new { l.Id, l.Message, l.From, l.Date, l.KmFromStart, l.NorvevexDay }).ToList());
                }
            });

            app.MapPost("/api/norvevex/SendLbm", async (HttpRequest r) =>
            {
                var lbm = await Body<Lbm>(r);
                if (lbm == null)
                {
                    return Error(HttpStatusCode.BadRequest, 2001, "No message.");
                }

                lock (s)
                {
                    if (s.Find(lbm.ParticipantId) == null || string.IsNullOrWhiteSpace(lbm.Message) || lbm.Message.Length > 250)
                    {
                        return Json(false);
                    }

                    lbm.Id = s.Lbms.Select(l => l.Id).DefaultIfEmpty().Max() + 1;
                    lbm.Date = lbm.Date.ToUniversalTime();
                    s.Lbms.Add(lbm);
                    return Json(true);
                }
            });
        }

        private static void MapTwitter(WebApplication app, State s)
        {
            // Twitter's app-only token endpoint returns the same bearer token for an app until
            // that token is invalidated. This stub instead creates a new random token on every
            // accepted request, and every token it has issued stays valid for the search below.
            app.MapPost("/twitter/oauth2/token", async (HttpRequest r) =>
            {
                var form = await new StreamReader(r.Body).ReadToEndAsync();
                if (Token(r, "basic", true) != s.Settings.TwitterKey + ":" + s.Settings.TwitterSecret || form != "grant_type=client_credentials")
                {
                    return Json(new { errors = new[] { new { code = 99, message = "Unable to verify your credentials" } } }, 403);
                }

                var token = Guid.NewGuid().ToString("N");
                lock (s)
                {
                    s.TwitterTokens.Add(token);
                }

                return Json(new { token_type = "bearer", access_token = token });
            });

            // Twitter's search reads operators such as OR and from:, caps and pages its results,
            // adds search_metadata to the reply and rejects a request without q. Here q is only
            // split on spaces, and a tweet matches when its text contains every word, ignoring
            // case. All matches come back at once, and an empty or missing q matches every tweet.
            app.MapGet("/twitter/1.1/search/tweets.json", (HttpRequest r) =>
            {
                lock (s)
                {
                    if (!s.TwitterTokens.Contains(Token(r, "bearer") ?? string.Empty))
                    {
                        return Json(new { errors = new[] { new { code = 89, message = "Invalid or expired token." } } }, 401);
                    }

                    var words = ((string)r.Query["q"] ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    var found = s.Tweets.Where(t => words.All(w => ((string)t["text"]).Contains(w, StringComparison.OrdinalIgnoreCase)));
                    return Json(new { statuses = found.ToList() });
                }
            });
        }

        /// <summary>The value after "scheme " in the Authorization header, base64-decoded if asked; null if absent.</summary>
        public static string Token(HttpRequest r, string scheme, bool decode = false)
        {
            var header = (string)r.Headers.Authorization ?? string.Empty;
            if (!header.StartsWith(scheme + " ", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            var value = header.Substring(scheme.Length + 1).Trim();
            try
            {
                return decode ? Encoding.UTF8.GetString(Convert.FromBase64String(value)) : value;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static IResult CmsRefusal(HttpRequest r, State s) =>
            s.Settings.CmsTokens.Contains(Token(r, "bearer")) ? null : Error(HttpStatusCode.Unauthorized, 1105, "The CMS token is missing or wrong.");

        private static string Origin(HttpRequest r) => r.Scheme + "://" + r.Host;

        private static async Task<T> Body<T>(HttpRequest r) where T : class
        {
            try
            {
                return await JsonSerializer.DeserializeAsync<T>(r.Body, State.JsonOptions);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>The value as JSON with the property names as written (PascalCase), "null" for null.</summary>
        internal static IResult Json(object value, int status = 200) =>
            Results.Text(JsonSerializer.Serialize(value, State.JsonOptions), "application/json", Encoding.UTF8, status);

        /// <summary>An error reply shaped as the framework's ExceptionResult.</summary>
        private static IResult Error(HttpStatusCode status, int type, string message) =>
            Json(new { ExceptionResultTypeValue = type, Message = message, StackTrace = (string)null, HttpStatusCode = (int)status }, (int)status);
    }
}
