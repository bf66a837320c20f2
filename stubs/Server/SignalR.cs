// Stand-in for the ASP.NET SignalR 2.x server: the /signalr requests (negotiate, connect, reconnect,
// start, send, poll, abort) as Microsoft.AspNet.SignalR.Client 2.x makes them, over the
// serverSentEvents and longPolling transports, carrying the SerenityHub calls and pushes.
namespace Norvevex.Server
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text.Json.Nodes;
    using System.Threading;
    using System.Threading.Channels;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.WebUtilities;

    /// <summary>One client connection: who it is, and the messages waiting for its transport.</summary>
    public sealed class Connection
    {
        public string Id { get; init; }

        /// <summary>The decoded bearer value, "participantId:deviceId" as the apps send it; null without one.</summary>
        public string Auth { get; init; }

        /// <summary>Whom follow relations are kept for: the device, or the connection when it names none.</summary>
        public string Key => string.IsNullOrEmpty(Auth) ? Id : Auth.Substring(Auth.IndexOf(':') + 1);

        /// <summary>The walker this connection registered as (RegisterParticipant), 0 if none.</summary>
        public int Walker { get; set; }

        public long Cursor { get; set; }

        public Channel<string> Out { get; } = Channel.CreateUnbounded<string>();
    }

    public static class SignalR
    {
        private static readonly TimeSpan KeepAlive = TimeSpan.FromSeconds(10), PollHold = TimeSpan.FromSeconds(20);

        public static void Map(WebApplication app, State s)
        {
            app.MapGet("/signalr/negotiate", (HttpRequest r) =>
            {
                var c = new Connection { Id = Guid.NewGuid().ToString(), Auth = Program.Token(r, "bearer", true) };
                lock (s)
                {
                    s.Connections[c.Id] = c;
                }

                return Program.Json(new
                {
                    Url = "/signalr", ConnectionToken = c.Id, ConnectionId = c.Id,
                    KeepAliveTimeout = 2 * KeepAlive.TotalSeconds, DisconnectTimeout = 30.0, ConnectionTimeout = 110.0,
                    TryWebSockets = false, ProtocolVersion = (string)r.Query["clientProtocol"] ?? "1.4",
                    TransportConnectTimeout = 5.0, LongPollDelay = 0.0,
                });
            });
            app.MapMethods("/signalr/connect", new[] { "GET", "POST" }, (HttpContext x) => Transport(x, s, true));
            app.MapMethods("/signalr/reconnect", new[] { "GET", "POST" }, (HttpContext x) => Transport(x, s, false));
            app.MapPost("/signalr/poll", (HttpContext x) => Transport(x, s, false));
            app.MapGet("/signalr/start", (HttpRequest r) => Find(r, s) == null ? Results.BadRequest() : Program.Json(new { Response = "started" }));
            app.MapPost("/signalr/send", async (HttpRequest r) =>
            {
                var c = Find(r, s);
                var form = QueryHelpers.ParseQuery(await new StreamReader(r.Body).ReadToEndAsync()); // the client names no Content-Type
                if (c == null || JsonNode.Parse((string)form["data"] ?? "null") is not JsonObject call)
                {
                    return Results.BadRequest();
                }

                var reply = new JsonObject { ["I"] = call["I"]?.DeepClone() };
                try
                {
                    if (!"SerenityHub".Equals((string)call["H"], StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidOperationException("'" + call["H"] + "' Hub could not be resolved.");
                    }

                    var result = SerenityHub.Invoke(s, c, (string)call["M"] ?? string.Empty, call["A"] as JsonArray ?? new JsonArray());
                    if (result != null)
                    {
                        reply["R"] = result;
                    }
                }
                catch (HubError e)
                {
                    reply["E"] = e.Message;
                    reply["H"] = true;
                }
                catch (Exception e)
                {
                    reply["E"] = e.Message;
                }

                return Results.Text(reply.ToJsonString(State.JsonOptions), "application/json");
            });
            app.MapPost("/signalr/abort", (HttpRequest r) =>
            {
                var c = Find(r, s);
                lock (s)
                {
                    if (c != null && s.Connections.Remove(c.Id))
                    {
                        c.Out.Writer.TryComplete();
                    }
                }

                return Results.Ok();
            });
        }

        private static Connection Find(HttpRequest r, State s)
        {
            lock (s)
            {
                return s.Connections.GetValueOrDefault((string)r.Query["connectionToken"] ?? string.Empty);
            }
        }

        /// <summary>
        /// connect, reconnect and poll: serverSentEvents keeps a stream open (initialized, the init
        /// message on connect, then messages and keep-alives); longPolling answers connect at once and
        /// holds a poll until messages come or PollHold passes.
        /// </summary>
        private static async Task Transport(HttpContext x, State s, bool connect)
        {
            var c = Find(x.Request, s);
            var transport = (string)x.Request.Query["transport"];
            if (c == null || (transport != "serverSentEvents" && transport != "longPolling"))
            {
                x.Response.StatusCode = StatusCodes.Status400BadRequest;
                return;
            }

            var ct = x.RequestAborted;
            try
            {
                if (transport == "longPolling")
                {
                    x.Response.ContentType = "application/json";
                    await x.Response.WriteAsync(connect ? Frame(c, new List<string>(), true) : Frame(c, await Next(c, PollHold, ct) ?? new List<string>()), ct);
                    return;
                }

                x.Response.ContentType = "text/event-stream";
                await Event(x, "initialized");
                if (connect)
                {
                    await Event(x, Frame(c, new List<string>(), true));
                }

                List<string> messages;
                while ((messages = await Next(c, KeepAlive, ct)) != null)
                {
                    await Event(x, messages.Count > 0 ? Frame(c, messages) : "{}");
                }
            }
            catch (OperationCanceledException)
            {
                // The client went away.
            }
        }

        /// <summary>The messages waiting, after waiting up to hold for the first; null when the connection was aborted.</summary>
        private static async Task<List<string>> Next(Connection c, TimeSpan hold, CancellationToken ct)
        {
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(ct))
            {
                cts.CancelAfter(hold);
                try
                {
                    if (!await c.Out.Reader.WaitToReadAsync(cts.Token))
                    {
                        return null;
                    }
                }
                catch (OperationCanceledException) when (!ct.IsCancellationRequested)
                {
                }
            }

            var messages = new List<string>();
            while (c.Out.Reader.TryRead(out var m))
            {
                messages.Add(m);
            }

            return messages;
        }

        /// <summary>A persistent-response frame: cursor, the init flag on connect, the messages.</summary>
        private static string Frame(Connection c, List<string> messages, bool init = false)
        {
            c.Cursor += messages.Count;
            return "{\"C\":\"" + c.Cursor + "\"" + (init ? ",\"S\":1" : string.Empty) + ",\"M\":[" + string.Join(",", messages) + "]}";
        }

        private static async Task Event(HttpContext x, string data)
        {
            await x.Response.WriteAsync("data: " + data + "\n\n");
            await x.Response.Body.FlushAsync();
        }
    }
}
