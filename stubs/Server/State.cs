// Stand-in for the servers' storage: what the stand-in server keeps in memory, read at start from a
// data folder of JSON files and changed by what the apps send, and the records it serves, named as
// the apps' Json.NET deserializers expect (006 Domain, 004/002 Lbm, 009 CmsFile; enums as numbers).
namespace Norvevex.Server
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.Encodings.Web;
    using System.Text.Json;
    using System.Text.Json.Nodes;

    public sealed class Settings
    {
        public string CmsInstance { get; set; }
        public string VersionNumber { get; set; }
        public string MinimumVersion { get; set; }
        public List<string> CmsTokens { get; set; }
        public string DefaultLanguage { get; set; }
        public string TwitterKey { get; set; }
        public string TwitterSecret { get; set; }
        public int NearFinishMetres { get; set; }
        public int EventDayToday { get; set; } = 1;
    }

    /// <summary>A walker: 006 Participant plus the device the registration is bound to.</summary>
    public sealed class Walker
    {
        public int Id { get; set; }
        public DateTime DateOfBirth { get; set; }
        public string WalkNumber { get; set; }
        public string RegistrationNumber { get; set; }
        public string MobilePhoneNumber { get; set; }
        public string Nickname { get; set; }
        public DateTime? FinishEta { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? FinishTime { get; set; }
        public DateTime? LastUpdated { get; set; }
        public int DistanceWalked { get; set; }
        public int DistanceToFinished { get; set; }
        public int DistanceToNextMedical { get; set; }
        public int DistanceToNextToilet { get; set; }
        public int DistanceToNextWaterPoint { get; set; }
        public decimal AverageSpeed { get; set; }
        public int FollowedBy { get; set; }
        public bool AllowBeingFollowed { get; set; }
        public int RouteType { get; set; }
        public int Status { get; set; }
        public int BlisterStatus { get; set; }
        public int Language { get; set; }
        public int Avatar { get; set; }
        public int ImproveType { get; set; }
        public JsonArray Histories { get; set; }
        public Location LastParticipantLocation { get; set; }
        public string DeviceId { get; set; }
    }

    public sealed class Location
    {
        public int Id { get; set; }
        public double Lat { get; set; }
        public double Lng { get; set; }
        public DateTime Timestamp { get; set; }
        public Segment Segment { get; set; }
    }

    public sealed class Segment
    {
        public int Id { get; set; }
        public int SegmentNumber { get; set; }
    }

    public sealed class Route
    {
        public int Id { get; set; }
        public int RouteType { get; set; }
        public int NumberOfSegments { get; set; }
        public double RouteLength { get; set; }
        public List<Coordinate> Coordinates { get; set; }
    }

    public sealed class Coordinate
    {
        public double Lat { get; set; }
        public double Lng { get; set; }
        public int SegmentNumber { get; set; }
        public double DistanceFromStart { get; set; }
    }

    public sealed class Poi
    {
        public int Id { get; set; }
        public int PoiType { get; set; }
        public Coordinate Coordinates { get; set; }
    }

    /// <summary>A message for a walker: 002 LbmRequest as posted, 004 Lbm as served.</summary>
    public sealed class Lbm
    {
        public int Id { get; set; }
        public int ParticipantId { get; set; }
        public string Message { get; set; }
        public string From { get; set; }
        public DateTime Date { get; set; }
        public int KmFromStart { get; set; }
        public int NorvevexDay { get; set; }
    }

    /// <summary>A CMS file record (009 Cms.CmsFile) with the names of its bytes under data/files.</summary>
    public sealed class CmsFileData
    {
        public int Id { get; set; }
        public string ValueName { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string File { get; set; }
        public string Thumbnail { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public bool Syncable { get; set; }
    }

    public sealed class ValidateRequest
    {
        public string RegistrationNumber { get; set; }
    }

    public sealed class RegisterRequest
    {
        public string RegistrationNumber { get; set; }
        public DateTimeOffset DateOfBirth { get; set; }
        public string MobilePhoneNumber { get; set; }
        public string Nickname { get; set; }
        public bool AllowBeingFollowed { get; set; }
        public bool OverrideRegistration { get; set; }
    }

    public sealed class LocationRequest
    {
        public double Lat { get; set; }
        public double Lng { get; set; }
        public int ParticipantId { get; set; }
        public DateTimeOffset TimeStamp { get; set; }
    }

    public sealed class State
    {
        public const int NotStarted = 0, AppStarted = 1, Started = 2, NearFinish = 9, Resigned = 20;

        public static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        public readonly string Folder;
        public readonly Settings Settings;
        public readonly List<Walker> Walkers;
        public readonly List<Route> Routes;
        public readonly List<Poi> Pois;
        public readonly JsonArray Days;
        public readonly Dictionary<string, JsonObject> Cms;
        public readonly List<CmsFileData> Files;
        public readonly List<JsonObject> Tweets;
        public readonly List<Lbm> Lbms;

        /// <summary>Follower key (device id, or connection id without one) to the walkers it follows.</summary>
        public readonly Dictionary<string, HashSet<int>> Follows = new Dictionary<string, HashSet<int>>();
        public readonly Dictionary<string, Connection> Connections = new Dictionary<string, Connection>();
        public readonly HashSet<string> TwitterTokens = new HashSet<string>();

        public State(string folder)
        {
            Folder = folder;
            T Read<T>(string name) => JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(folder, name)), JsonOptions); // the files start with a comment
            Settings = Read<Settings>("settings.json");
            Walkers = Read<List<Walker>>("participants.json");
            Routes = Read<List<Route>>("routes.json");
            Pois = Read<List<Poi>>("pois.json");
            Days = Read<JsonArray>("days.json");
            var started = DateTime.UtcNow;
            foreach (var day in Days.Select(d => d.AsObject()))
            {
                var moved = started.AddDays((int)day["NorvevexDayType"] - Settings.EventDayToday);
                foreach (var time in new[] { "StartTime", "EndTime", "WalkingStartTime", "WalkingEndTime" }.Where(t => day[t] != null))
                {
                    day[time] = moved + TimeSpan.Parse((string)day[time], System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            Files = Read<List<CmsFileData>>("files.json");
            Tweets = Read<List<JsonObject>>("tweets.json");
            Lbms = Read<List<Lbm>>("lbms.json");
            Cms = Directory.GetFiles(Path.Combine(folder, "cms"), "*.json").ToDictionary(
                Path.GetFileNameWithoutExtension, f => Read<JsonObject>(Path.Combine("cms", Path.GetFileName(f))), StringComparer.OrdinalIgnoreCase);
            foreach (var route in Routes)
            {
                for (var i = 1; i < route.Coordinates.Count; i++)
                {
                    var (a, b) = (route.Coordinates[i - 1], route.Coordinates[i]);
                    b.DistanceFromStart = Math.Round(a.DistanceFromStart + Metres(a.Lat, a.Lng, b.Lat, b.Lng));
                }

                route.RouteLength = route.Coordinates.Last().DistanceFromStart;
                route.NumberOfSegments = route.Coordinates.Max(c => c.SegmentNumber);
            }
        }

        /// <summary>The content of the first language of Accept-Language that the data holds (exact, then by its primary tag), else of the default one.</summary>
        public JsonObject Content(string acceptLanguage)
        {
            var tags = (acceptLanguage ?? string.Empty).Split(',').Select(t => t.Split(';')[0].Trim()).Where(t => t.Length > 0);
            var key = tags.Select(t => Cms.Keys.FirstOrDefault(k => string.Equals(k, t, StringComparison.OrdinalIgnoreCase))
                    ?? Cms.Keys.FirstOrDefault(k => k.Split('-')[0].Equals(t.Split('-')[0], StringComparison.OrdinalIgnoreCase)))
                .FirstOrDefault(k => k != null);
            return Cms[key ?? Settings.DefaultLanguage];
        }

        /// <summary>The CMS file record as 009 CmsFile, its locators naming this server; null for an unknown id.</summary>
        public JsonNode FileNode(int id, string origin)
        {
            var f = Files.FirstOrDefault(x => x.Id == id);
            return f == null ? null : JsonSerializer.SerializeToNode(new
            {
                f.Id, f.ValueName, f.Name, f.Description,
                Locator = origin + "/cms/files/" + id,
                ThumbnailLocator = origin + "/cms/files/" + id + "/true",
                HlsLocator = (string)null, SmLocator = (string)null,
                f.CreatedDate, f.ModifiedDate,
                Size = (int)new FileInfo(Path.Combine(Folder, "files", f.File)).Length,
                f.Syncable,
            }, JsonOptions);
        }

        public Walker Find(int id) => Walkers.FirstOrDefault(w => w.Id == id);

        /// <summary>006 Participant: the walker without its device, FollowedBy counted from the follow relations.</summary>
        public JsonObject ParticipantNode(Walker w)
        {
            w.FollowedBy = Follows.Values.Count(f => f.Contains(w.Id));
            var node = JsonSerializer.SerializeToNode(w, JsonOptions).AsObject();
            node.Remove("DeviceId");
            return node;
        }

        /// <summary>006 Friend: the participant less its registration data, language and history.</summary>
        public JsonObject FriendNode(Walker w)
        {
            var node = ParticipantNode(w);
            foreach (var name in new[] { "RegistrationNumber", "DateOfBirth", "MobilePhoneNumber", "Language", "Histories" })
            {
                node.Remove(name);
            }

            return node;
        }

        /// <summary>
        /// Stores the walker's location on its route and the distances from there; when walking, also
        /// starts the walk and updates status, average speed and finish estimate. Then pushes the change.
        /// </summary>
        public void Locate(Walker w, double lat, double lng, DateTime at, bool walking)
        {
            var route = Routes.FirstOrDefault(r => r.RouteType == w.RouteType);
            var near = route?.Coordinates.MinBy(c => Metres(lat, lng, c.Lat, c.Lng));
            var segment = near?.SegmentNumber ?? 0;
            w.LastParticipantLocation = new Location
            {
                Id = (w.LastParticipantLocation?.Id ?? 0) + 1, Lat = lat, Lng = lng, Timestamp = at,
                Segment = new Segment { Id = segment, SegmentNumber = segment },
            };
            w.LastUpdated = at;
            w.ImproveType = 1;
            if (near != null)
            {
                w.DistanceWalked = (int)near.DistanceFromStart;
                w.DistanceToFinished = (int)(route.RouteLength - near.DistanceFromStart);
                w.DistanceToNextToilet = Ahead(route, w.DistanceWalked, 0);
                w.DistanceToNextMedical = Ahead(route, w.DistanceWalked, 1);
                w.DistanceToNextWaterPoint = Ahead(route, w.DistanceWalked, 2);
            }

            if (walking && w.Status <= NearFinish)
            {
                w.StartTime ??= at;
                w.Status = w.DistanceToFinished <= Settings.NearFinishMetres ? NearFinish : Started;
                var hours = (at - w.StartTime.Value).TotalHours;
                w.AverageSpeed = hours > 0 ? Math.Round((decimal)(w.DistanceWalked / 1000.0 / hours), 1) : 0;
                w.FinishEta = w.AverageSpeed > 0 ? at.AddHours(w.DistanceToFinished / 1000.0 / (double)w.AverageSpeed) : null;
            }

            Changed(w);
        }

        /// <summary>Pushes ParticipantUpdated: the participant to its own connections, the friend to its followers'.</summary>
        public void Changed(Walker w)
        {
            static string Message(JsonNode n) => new JsonObject { ["H"] = "SerenityHub", ["M"] = "ParticipantUpdated", ["A"] = new JsonArray(n) }.ToJsonString(JsonOptions);
            var own = Message(ParticipantNode(w));
            var friend = Message(FriendNode(w));
            foreach (var c in Connections.Values)
            {
                if (c.Walker == w.Id)
                {
                    c.Out.Writer.TryWrite(own);
                }
                else if (Follows.TryGetValue(c.Key, out var ids) && ids.Contains(w.Id))
                {
                    c.Out.Writer.TryWrite(friend);
                }
            }
        }

        /// <summary>Metres along the route to the next point of interest of the type within 500 m of it; 0 if none is ahead.</summary>
        private int Ahead(Route route, int walked, int type) => (int)Pois.Where(p => p.PoiType == type)
            .Select(p => (p.Coordinates, At: route.Coordinates.MinBy(c => Metres(p.Coordinates.Lat, p.Coordinates.Lng, c.Lat, c.Lng))))
            .Where(p => Metres(p.Coordinates.Lat, p.Coordinates.Lng, p.At.Lat, p.At.Lng) < 500 && p.At.DistanceFromStart >= walked)
            .Select(p => p.At.DistanceFromStart - walked).DefaultIfEmpty().Min();

        /// <summary>Great-circle distance in metres.</summary>
        public static double Metres(double lat1, double lng1, double lat2, double lng2)
        {
            double Rad(double d) => d * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lng2 - lng1) / 2), 2);
            return 2 * 6371000 * Math.Asin(Math.Sqrt(a));
        }
    }
}
