// Stand-in for the game's own server, the one the B* clients in src/ talk to (see README.md).
// POST /<section>/<action> with the form fields publickey, data (JSON object) and hash (HMAC-SHA256 of
// data keyed with the game's private key) answers from an in-memory store seeded by seed.json.
// GET /assetbundles/<platform>/<name>, /testlevel<n> and /images/<name> serve the engine stand-in's downloads;
// GET /json answers the country lookup (host ip-api.com) with the country that GAME_SERVER_COUNTRY names.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "5080";
string seed = Environment.GetEnvironmentVariable("GAME_SERVER_SEED") ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
string storeFile = Environment.GetEnvironmentVariable("GAME_SERVER_STORE");
string country = Environment.GetEnvironmentVariable("GAME_SERVER_COUNTRY") ?? "Portugal";
string resources = Environment.GetEnvironmentVariable("GAME_RESOURCES") ?? FindResources(Directory.GetCurrentDirectory());
GameStore store = new GameStore(storeFile != null && File.Exists(storeFile) ? storeFile : seed, storeFile);
const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAgAAAAECAYAAACzzX7wAAAAEklEQVR4nGM4UaHxHx9moL0CAM4RTOHxHktdAAAAAElFTkSuQmCC";

WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
builder.Logging.ClearProviders();
builder.WebHost.UseUrls("http://127.0.0.1:" + port);
WebApplication app = builder.Build();

app.MapPost("/{section}/{action}", async (string section, string action, HttpRequest request) =>
{
    IFormCollection form = request.HasFormContentType ? await request.ReadFormAsync() : FormCollection.Empty;
    JsonNode reply = store.Handle(section + "/" + action, form["publickey"], form["data"], form["hash"]);
    return reply == null ? Results.NotFound() : Results.Text(reply.ToJsonString(), reply is JsonObject ? "application/json" : "text/plain");
});
app.MapGet("/assetbundles/{platform}/{**name}", (string name) =>
    resources != null && Directory.Exists(Path.Combine(resources, "AssetBundles", name)) ? Results.Text("assetbundle " + name) : Results.NotFound());
app.MapGet("/testlevel{n:int}", (int n) =>      // the debug test levels: bundles testlevel<n>
    resources != null && Directory.Exists(Path.Combine(resources, "AssetBundles", "testlevel" + n)) ? Results.Text("assetbundle testlevel" + n) : Results.NotFound());
app.MapGet("/json", () => Results.Text(new JsonObject { ["country"] = country }.ToJsonString(), "application/json"));
app.MapGet("/images/{**name}", (string name) =>
    store.HasImage(name) ? Results.Bytes(Convert.FromBase64String(Png), "image/png") : Results.NotFound());

app.Lifetime.ApplicationStarted.Register(() => Console.WriteLine("listening on " + app.Urls.First()));
app.Run();

static string FindResources(string dir)
{
    for (; dir != null; dir = Path.GetDirectoryName(dir))
        if (Directory.Exists(Path.Combine(dir, "Resources")))
            return Path.Combine(dir, "Resources");
    return null;
}

// The store is one JSON object: the seed's collections (keys, gamevars, events, codes, discounts,
// banners, ...) plus those the requests fill (players, scores, messages, heroes, level_friends,
// event_scores). Dates are UTC, "yyyy-MM-ddTHH:mm:ssZ".
class GameStore
{
    readonly JsonObject db;
    readonly string saveFile;

    public GameStore(string path, string saveFile)
    {
        db = JsonNode.Parse(File.ReadAllText(path)).AsObject();
        this.saveFile = saveFile;
        DateTime start = DateTime.UtcNow;
        foreach (JsonObject e in Docs("events"))        // a number is hours from now, a string a date
            foreach (string key in new[] { "timeStart", "timeEnd" })
                if (e[key] is JsonValue v && v.TryGetValue(out double hours))
                    e[key] = Date(start.AddHours(hours));
    }

    public bool HasImage(string name)
    {
        lock (db)
            return Docs("discounts").Select(d => Str(d, "image")).Concat(Docs("banners").Select(b => Str(b, "image")))
                .Concat(Docs("codes").Select(c => Str(c, "imgUrl"))).Any(url => url.EndsWith("/images/" + name));
    }

    // The reply to a request, or null for an unknown section/action.
    public JsonNode Handle(string route, string publickey, string data, string hash)
    {
        lock (db)
        {
            Func<JsonObject, JsonNode> action = Action(route, publickey);
            if (action == null)
                return null;
            string key = db["keys"]?[publickey ?? ""]?.ToString();
            if (key == null || data == null || hash != Convert.ToHexStringLower(HMACSHA256.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(data))))
                return Fail(401, "Unknown key or wrong signature");
            JsonObject request;
            try { request = JsonNode.Parse(data) as JsonObject; }
            catch (System.Text.Json.JsonException) { request = null; }
            if (request == null)
                return Fail(400, "Data is not a JSON object");

            JsonNode reply = action(request);
            if (saveFile != null)
                File.WriteAllText(saveFile, db.ToJsonString());
            return reply;
        }
    }

    Func<JsonObject, JsonNode> Action(string route, string publickey) => route switch
    {
        "gamevars/list" => d => Ok((publickey, db["gamevars"]?.DeepClone() ?? new JsonObject())),
        "gamevars/single" => d => db["gamevars"]?[Str(d, "name")] is JsonNode v ? Ok((Str(d, "name"), v.DeepClone())) : Fail(404, "Unknown game var"),
        "gameutils/time" => d => JsonValue.Create(DateTimeOffset.UtcNow.ToUnixTimeSeconds()),
        "players/save" => d => Ok(("player", SavePlayer(d, false).DeepClone())),
        "players/load" => d => Ok(("players", Copy(Docs("players").Where(p => Strs(d, "profileids").Contains(Str(p, "playerID")))))),
        "players/sync" => Sync,
        "leaderboards/save" => SaveScores,
        "leaderboards/list" => d => Ok(("scores", Board(Str(d, "table"), Str(d, "playerid"), Strs(d, "friendslist"), Int(d, "page"), Int(d, "perpage")))),
        "messages/create" => CreateMessage,
        "messages/load" => d => Ok(("messages", Messages(Str(d, "playerid")))),
        "messages/delete" => DeleteMessage,
        "heroes/save" => d => { SaveHero(d, false); return Ok(("heroes", Heroes([Str(d, "playerID")]))); },
        "heroes/load" => d => Ok(("heroes", Heroes(Strs(d, "profileids")))),
        "level_friends/save" => SaveLevelFriends,
        "level_friends/load" => d => Ok(("level_friends", LevelFriends(Str(d, "playerid")))),
        "events/list" => d => Ok(("events", Nodes(Docs("events").Where(Running).Select(e => EventReply(e, Str(d, "language")))))),
        "events/listended" => d => Ok(("events", Nodes(Docs("events").Where(e => Ended(e) && EventScore(Int(e, "eventID"), Str(d, "playerid")) is JsonObject s && !Bool(s, "collected"))
            .Select(e => EventReply(e, Str(d, "language")))))),
        "events/loadscores" => LoadEventScores,
        "events/singlesave" => SaveEventScore,
        "events/collect" => CollectPrize,
        "documents/delete" => DeleteDocuments,
        "codes/validate" => ValidateCode,
        "utils/discounts" => d => Ok(("discounts", Copy(Docs("discounts")))),
        "utils/banners" => d => Ok(("banners", Copy(Docs("banners")))),
        _ => null
    };

    // players: the sync merges upward (max level, likes, best scores, hero levels and skins).
    JsonObject Sync(JsonObject d)
    {
        JsonObject player = SavePlayer(d["player"] as JsonObject ?? new JsonObject(), true);
        string id = Str(player, "playerID");
        foreach (JsonObject score in Objects(d, "scores"))
            SaveScore(score);
        foreach (JsonObject hero in Objects(d, "heroes"))
            SaveHero(hero, true);
        return Ok(("player", player.DeepClone()), ("messages", Messages(id)),
            ("scores", Copy(Docs("scores").Where(s => Str(s, "playerid") == id))), ("heroes", Heroes([id])));
    }

    JsonObject SavePlayer(JsonObject p, bool login)
    {
        string id = Str(p, "playerID");
        JsonObject player = Docs("players").FirstOrDefault(x => Str(x, "playerID") == id);
        if (player == null)
            List("players").Add(player = new JsonObject { ["playerID"] = id, ["creationDate"] = Now(), ["lastLogin"] = Now() });
        foreach (var (key, value) in p.ToList())
            if (key is not ("creationDate" or "lastLogin" or "maxLevel" or "facebookLike" or "twitterFollow"))
                player[key] = value?.DeepClone();
        player["maxLevel"] = Math.Max(Int(player, "maxLevel"), Int(p, "maxLevel"));
        player["facebookLike"] = Bool(player, "facebookLike") || Bool(p, "facebookLike");
        player["twitterFollow"] = Bool(player, "twitterFollow") || Bool(p, "twitterFollow");
        if (login)
            player["lastLogin"] = Now();
        return player;
    }

    // leaderboards: one best score per table and player; lists hold the player and their friends.
    JsonObject SaveScores(JsonObject d)
    {
        List<JsonObject> scores = d["scores"] is JsonArray ? Objects(d, "scores").ToList() : [d];
        if (d["player"] is JsonObject player)
            SavePlayer(player, false);
        foreach (JsonObject score in scores)
            SaveScore(score);
        return Ok(("scores", scores.Count == 0 ? new JsonArray()
            : Board(Str(scores[0], "table"), Str(scores[0], "playerid"), Strs(d, "friendslist"), 1, 10)));
    }

    void SaveScore(JsonObject s)
    {
        string table = Str(s, "table"), id = Str(s, "playerid");
        JsonObject score = Docs("scores").FirstOrDefault(x => Str(x, "table") == table && Str(x, "playerid") == id);
        if (score == null)
            List("scores").Add(score = new JsonObject { ["table"] = table, ["playerid"] = id, ["points"] = -1, ["stars"] = 0, ["hero"] = 0 });
        if (Int(s, "points") > Int(score, "points"))
        {
            score["points"] = Int(s, "points");
            score["hero"] = Int(s, "hero");
        }
        score["stars"] = Math.Max(Int(score, "stars"), Int(s, "stars"));
    }

    JsonArray Board(string table, string playerid, IEnumerable<string> friends, int page, int perpage)
    {
        HashSet<string> ids = new HashSet<string>(friends) { playerid };
        int count = perpage > 0 ? perpage : 10;
        return Copy(Docs("scores").Where(s => Str(s, "table") == table && ids.Contains(Str(s, "playerid")))
            .OrderByDescending(s => Int(s, "points")).ThenByDescending(s => Int(s, "stars"))
            .Skip((Math.Max(page, 1) - 1) * count).Take(count));
    }

    // messages: a reply lists the messages that the asking player received.
    JsonArray Messages(string playerid) => Copy(Docs("messages").Where(m => Str(m, "receiverID") == playerid));

    JsonObject CreateMessage(JsonObject d)
    {
        JsonObject message = (JsonObject)d.DeepClone();
        message["messageID"] = Guid.NewGuid().ToString("N");
        message["modifiedDate"] = Now();
        List("messages").Add(message);
        return Ok(("messages", Messages(Bool(d, "self") ? Str(d, "receiverID") : Str(d, "senderID"))));
    }

    JsonObject DeleteMessage(JsonObject d)
    {
        JsonObject message = Docs("messages").FirstOrDefault(m => Str(m, "messageID") == Str(d, "messageid"));
        if (message == null)
            return Fail(404, "Unknown message");
        List("messages").Remove(message);
        return Ok(("messages", Messages(Str(message, "receiverID"))));
    }

    // heroes: one per player and type; a save sets the level, a sync keeps the higher one.
    JsonArray Heroes(IEnumerable<string> playerids)
    {
        HashSet<string> ids = playerids.ToHashSet();
        return Copy(Docs("heroes").Where(h => ids.Contains(Str(h, "playerID"))));
    }

    void SaveHero(JsonObject h, bool merge)
    {
        string id = Str(h, "playerID");
        int type = Int(h, "type");
        JsonObject hero = Docs("heroes").FirstOrDefault(x => Str(x, "playerID") == id && Int(x, "type") == type);
        if (hero == null)
            List("heroes").Add(hero = new JsonObject { ["heroID"] = id + ":" + type, ["playerID"] = id, ["type"] = type, ["level"] = 0, ["skins"] = new JsonArray() });
        hero["level"] = merge ? Math.Max(Int(hero, "level"), Int(h, "level")) : Int(h, "level");
        JsonArray skins = hero["skins"].AsArray();
        foreach (string skin in Strs(h, "skins").Except(Strs(hero, "skins")).ToList())
            skins.Add(int.Parse(skin, CultureInfo.InvariantCulture));
    }

    // level_friends: when the player last used each friend's help.
    JsonArray LevelFriends(string playerid) => Copy(Docs("level_friends").Where(f => Str(f, "playerid") == playerid));

    JsonObject SaveLevelFriends(JsonObject d)
    {
        string id = Str(d, "playerid");
        foreach (string friend in Strs(d, "friendids"))
        {
            JsonObject levelFriend = Docs("level_friends").FirstOrDefault(f => Str(f, "playerid") == id && Str(f, "friendID") == friend);
            if (levelFriend == null)
                List("level_friends").Add(levelFriend = new JsonObject { ["playerid"] = id, ["friendID"] = friend });
            levelFriend["timestamp"] = Now();
        }
        return Ok(("level_friends", LevelFriends(id)));
    }

    // events: a player's best score per event; the rank is the place in the event's ranking.
    JsonObject Event(int id) => Docs("events").FirstOrDefault(e => Int(e, "eventID") == id);
    static bool Running(JsonObject e) => ParseDate(e["timeStart"]) <= DateTime.UtcNow && !Ended(e);
    static bool Ended(JsonObject e) => ParseDate(e["timeEnd"]) <= DateTime.UtcNow;
    List<JsonObject> Ranking(int eventId) => Docs("event_scores").Where(s => Int(s, "eventID") == eventId).OrderByDescending(s => Int(s, "score")).ToList();
    JsonObject EventScore(int eventId, string playerid) => Docs("event_scores").FirstOrDefault(s => Int(s, "eventID") == eventId && Str(s, "playerID") == playerid);

    // Only a single score carries "rank": the client copies it into the reply, once.
    JsonArray RankOf(int eventId, string playerid)
    {
        List<JsonObject> ranking = Ranking(eventId);
        int index = ranking.FindIndex(s => Str(s, "playerID") == playerid);
        if (index < 0)
            return new JsonArray();
        JsonObject score = (JsonObject)ranking[index].DeepClone();
        score["rank"] = index + 1;
        return new JsonArray(score);
    }

    JsonObject EventReply(JsonObject e, string language)
    {
        JsonObject prizes = new JsonObject();
        int n = 0;
        foreach (JsonObject prize in Objects(e, "prizes"))
        {
            n++;
            prizes["prizetype" + n] = Int(prize, "type");
            prizes["prizequantity" + n] = Int(prize, "quantity");
            prizes["prizerangemin" + n] = Int(prize, "rangeMin");
            prizes["prizerangemax" + n] = Int(prize, "rangeMax");
        }
        return new JsonObject
        {
            ["eventID"] = Int(e, "eventID"), ["timeStart"] = Str(e, "timeStart"), ["timeEnd"] = Str(e, "timeEnd"), ["timeNow"] = Now(),
            ["cost"] = Int(e, "cost"), ["title"] = Text(e["title"], language), ["subtitle"] = Text(e["subtitle"], language),
            ["bannerName"] = Str(e, "bannerName"), ["prizes"] = prizes, ["priorityOrder"] = Int(e, "priorityOrder"),
            ["allowedHeroes"] = e["allowedHeroes"]?.DeepClone() ?? new JsonArray(), ["allowedBackgrounds"] = e["allowedBackgrounds"]?.DeepClone() ?? new JsonArray()
        };
    }

    static string Text(JsonNode text, string language) =>
        text is JsonObject texts ? (texts[language] ?? texts["ENGLISH"] ?? texts.FirstOrDefault().Value)?.ToString() ?? "" : text?.ToString() ?? "";

    JsonObject LoadEventScores(JsonObject d)
    {
        int id = Int(d, "eventid");
        if (Event(id) == null)
            return Fail(404, "Unknown event");
        return Ok(("events", Bool(d, "single") ? RankOf(id, Str(d, "playerid")) : Copy(Ranking(id))));
    }

    JsonObject SaveEventScore(JsonObject d)
    {
        int id = Int(d, "eventid");
        string playerid = Str(d, "playerid");
        JsonObject e = Event(id);
        if (e == null)
            return Fail(404, "Unknown event");
        if (!Running(e))
            return Fail(410, "Event is not running");
        JsonObject score = EventScore(id, playerid);
        if (score == null)
            List("event_scores").Add(score = new JsonObject { ["eventID"] = id, ["playerID"] = playerid, ["score"] = -1 });
        score["name"] = Str(d, "name");
        if (Int(d, "score") > Int(score, "score"))
        {
            score["score"] = Int(d, "score");
            score["hero"] = Int(d, "hero");
        }
        return Ok(("events", Copy(Ranking(id))));
    }

    JsonObject CollectPrize(JsonObject d)
    {
        int id = Int(d, "eventid");
        string playerid = Str(d, "playerid");
        JsonObject e = Event(id);
        if (e == null)
            return Fail(404, "Unknown event");
        if (!Ended(e))
            return Fail(412, "Event has not ended");
        JsonObject score = EventScore(id, playerid);
        if (score == null)
            return Fail(404, "No score in this event");
        if (Bool(score, "collected"))
        {
            JsonObject refused = Fail(409, "Prize already collected");
            refused["events"] = RankOf(id, playerid);     // the player's entry, as in every answer to a collect
            return refused;
        }
        score["collected"] = true;
        return Ok(("events", RankOf(id, playerid)));
    }

    // documents: deletes the documents of a collection that match every field of the filter.
    JsonObject DeleteDocuments(JsonObject d)
    {
        JsonObject filter = d["filter"] as JsonObject ?? new JsonObject();
        List<JsonObject> matches = Docs(Str(d, "collectionname")).Where(doc => filter.All(f => Str(doc, f.Key) == (f.Value?.ToString() ?? ""))).ToList();
        foreach (JsonObject doc in matches)
            List(Str(d, "collectionname")).Remove(doc);
        return Ok(("deleted", matches.Count));
    }

    // codes: 801 unknown, 803 expired, 802 used (by this player, or maxUses reached); else marked used.
    JsonObject ValidateCode(JsonObject d)
    {
        JsonObject code = Docs("codes").FirstOrDefault(c => string.Equals(Str(c, "code"), Str(d, "code").Trim(), StringComparison.OrdinalIgnoreCase));
        if (code == null)
            return Fail(801, "Unknown code");
        if (code["expires"] != null && ParseDate(code["expires"]) <= DateTime.UtcNow)
            return Fail(803, "Code expired");
        JsonArray usedBy = (code["usedBy"] ??= new JsonArray()).AsArray();
        string playerid = Str(d, "playerid");
        if (Strs(code, "usedBy").Contains(playerid) || (Int(code, "maxUses") > 0 && usedBy.Count >= Int(code, "maxUses")))
            return Fail(802, "Code already used");
        usedBy.Add(playerid);
        return Ok(("code", new JsonObject
        {
            ["errorCode"] = 0, ["rewardType"] = Int(code, "rewardType"), ["rewardQuantity"] = Int(code, "rewardQuantity"), ["imgUrl"] = Str(code, "imgUrl")
        }));
    }

    // helpers
    JsonArray List(string name) => (db[name] ??= new JsonArray()).AsArray();
    IEnumerable<JsonObject> Docs(string name) => (db[name] as JsonArray)?.OfType<JsonObject>() ?? [];
    static IEnumerable<JsonObject> Objects(JsonNode o, string key) => (o[key] as JsonArray)?.OfType<JsonObject>() ?? [];
    static JsonArray Nodes(IEnumerable<JsonNode> nodes) => new JsonArray(nodes.ToArray());
    static JsonArray Copy(IEnumerable<JsonNode> nodes) => Nodes(nodes.Select(n => n.DeepClone()));
    static string Str(JsonNode o, string key) => o[key]?.ToString() ?? "";
    static int Int(JsonNode o, string key) => double.TryParse(Str(o, key), NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? (int)v : 0;
    static bool Bool(JsonNode o, string key) => bool.TryParse(Str(o, key), out bool b) && b;
    static IEnumerable<string> Strs(JsonNode o, string key) => (o[key] as JsonArray)?.Select(n => n?.ToString() ?? "") ?? [];
    static string Now() => Date(DateTime.UtcNow);
    static string Date(DateTime t) => t.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
    static DateTime ParseDate(JsonNode n) => DateTime.Parse(n?.ToString() ?? "", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);

    static JsonObject Ok(params (string key, JsonNode value)[] fields)
    {
        JsonObject reply = new JsonObject { ["success"] = true, ["errorcode"] = 0, ["errormessage"] = "" };
        foreach (var (key, value) in fields)
            reply[key] = value;
        return reply;
    }

    static JsonObject Fail(int code, string message) => new JsonObject { ["success"] = false, ["errorcode"] = code, ["errormessage"] = message };
}
