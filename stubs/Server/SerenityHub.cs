// Stand-in for the event's SignalR 2 hub SerenityHub: the methods the apps invoke (004
// Net/SocketHub.cs and the follower's copy), worked on State; a HubError goes to the client as a hub
// error whose message is the app's text key.
namespace Norvevex.Server
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.Json;
    using System.Text.Json.Nodes;

    public sealed class HubError : Exception
    {
        public HubError(string textKey)
            : base(textKey)
        {
        }
    }

    public static class SerenityHub
    {
        /// <summary>Runs the hub method on the arguments; returns its result, null for a void method.</summary>
        public static JsonNode Invoke(State s, Connection c, string method, JsonArray a)
        {
            int Int(int i) => a[i].GetValue<int>();
            lock (s)
            {
                // SignalR 2 chooses a hub method by its name, ignoring case, and by its number of
                // parameters, and answers with a could-not-be-resolved error when the count
                // differs. This stub matches on the name only: extra arguments are ignored, and a
                // missing argument fails when it is read.
                switch (method.ToLowerInvariant())
                {
                    case "sendlocation":
                        var location = a[0].Deserialize<LocationRequest>(State.JsonOptions);
                        s.Locate(Own(s, c, location.ParticipantId), location.Lat, location.Lng, location.TimeStamp.UtcDateTime, true);
                        return null;
                    case "appstartupdated":
                        var starter = Own(s, c, Int(0));
                        starter.Status = Math.Max(starter.Status, State.AppStarted);
                        s.Locate(starter, a[1].GetValue<double>(), a[2].GetValue<double>(), DateTime.UtcNow, false);
                        return true;
                    case "resign":
                        var resigner = Own(s, c, Int(0));
                        if (resigner.Status == State.Resigned)
                        {
                            throw new HubError("AlreadyResigned");
                        }

                        resigner.Status = State.Resigned;
                        s.Changed(resigner);
                        return true;
                    case "saveblisterstatus":
                        var blistered = Own(s, c, Int(0));
                        blistered.BlisterStatus = Int(1);
                        s.Changed(blistered);
                        return true;
                    case "saveparticipantinfo":
                        var walker = Own(s, c, Int(0));
                        (walker.Nickname, walker.Avatar, walker.AllowBeingFollowed) = ((string)a[1], Int(2), a[3].GetValue<bool>());
                        s.Changed(walker);
                        return true;
                    case "registerparticipant":
                        c.Walker = Own(s, c, Int(0)).Id;
                        return null;
                    case "getparticipant":
                        return s.ParticipantNode(Own(s, c, Int(0)));
                    case "registerfollowingfriends":
                        Followed(s, c).UnionWith(Ids(a).Where(id => s.Find(id) != null));
                        return null;
                    case "getfollowingfriends":
                        return new JsonArray(Ids(a).Select(s.Find).Where(w => w != null).Select(w => (JsonNode)s.FriendNode(w)).ToArray());
                    case "getfriendbywalknumber":
                        return Follow(s, c, s.Walkers.FirstOrDefault(w => w.WalkNumber == ((string)a[0])?.Trim()));
                    case "getfriendbymobilenumber":
                        return Follow(s, c, s.Walkers.FirstOrDefault(w => Digits((string)a[0]).Length > 0 && Digits(w.MobilePhoneNumber) == Digits((string)a[0])));
                    case "removefriend":
                        if (!Followed(s, c).Remove(Int(0)))
                        {
                            throw new HubError("FriendNotFound");
                        }

                        return true;
                    default:
                        throw new InvalidOperationException("'" + method + "' method could not be resolved.");
                }
            }
        }

        /// <summary>The walker with this id if the connection is that walker on its bound device; else NoLongerValid.</summary>
        private static Walker Own(State s, Connection c, int id)
        {
            var w = s.Find(id);
            return w != null && w.DeviceId != null && c.Auth == id + ":" + w.DeviceId ? w : throw new HubError("NoLongerValid");
        }

        /// <summary>Starts following a walker who allows it and returns it as a friend; else FriendNotFound.</summary>
        private static JsonNode Follow(State s, Connection c, Walker w)
        {
            if (w == null || !w.AllowBeingFollowed)
            {
                throw new HubError("FriendNotFound");
            }

            Followed(s, c).Add(w.Id);
            return s.FriendNode(w);
        }

        private static HashSet<int> Followed(State s, Connection c)
        {
            if (!s.Follows.TryGetValue(c.Key, out var ids))
            {
                s.Follows[c.Key] = ids = new HashSet<int>();
            }

            return ids;
        }

        private static IEnumerable<int> Ids(JsonArray a) => a[0].AsArray().Select(n => n.GetValue<int>()).ToList();

        private static string Digits(string phone) => new string((phone ?? string.Empty).Where(char.IsDigit).ToArray());
    }
}
