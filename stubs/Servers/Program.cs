// Stand-in for the game's ad server (AdsServletMain) and leaderboard server (smleaderboardv2). The game reaches it
// through the WWW_PROXY setting, so it answers the game's own URLs (absolute-form proxy requests) by their paths.
// Run: dotnet run --project stubs/Servers -- --urls http://127.0.0.1:5080
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

public static class ServerProgram
{
    private class ScoreEntry
    {
        public string name, userId;
        public int score, level;
    }

    public static void Main(string[] args)
    {
        Build(args).Run();
    }

    public static WebApplication Build(string[] args)
    {
        WebApplication app = WebApplication.CreateBuilder(args).Build();
        string adsFolder = Path.Combine(AppContext.BaseDirectory, "ads");
        string[] images = Directory.GetFiles(adsFolder).Select(Path.GetFileName).OrderBy(name => name).ToArray();
        // A user's best score on each level
        var scores = new Dictionary<(string, int), ScoreEntry>();
        var adsServed = new Dictionary<string, int>();

        // Each ad request takes the next image for its kind of ad (banner or full screen), so a PNG and a GIF are served in turn
        app.MapGet("/AdsServletMain", (HttpRequest request) =>
        {
            string image, kind = request.Query["AdsType"].ToString();
            lock (adsServed)
            {
                adsServed.TryGetValue(kind, out int served);
                adsServed[kind] = served + 1;
                image = images[served % images.Length];
            }
            string host = "http://" + request.Host;
            return Results.Json(new Dictionary<string, object>
            {
                ["ResconseStatus"] = "OK",
                ["AdsImage"] = host + "/ads/" + image,
                ["ClickURL"] = host + "/click?ad=" + image,
                ["beacons"] = new[] { host + "/beacon?ad=" + image }
            });
        });
        app.MapGet("/ads/{file}", (string file) => images.Contains(file)
            ? Results.File(File.ReadAllBytes(Path.Combine(adsFolder, file)), file.EndsWith(".gif") ? "image/gif" : "image/png")
            : Results.NotFound());
        app.MapGet("/beacon", () => Results.Ok());

        app.MapGet("/smleaderboardv2/SaveScore", (string name, int score, int level, string userId) =>
        {
            lock (scores)
            {
                ScoreEntry entry;
                if (!scores.TryGetValue((userId, level), out entry) || entry.score < score)
                    scores[(userId, level)] = new ScoreEntry { name = name, score = score, level = level, userId = userId };
            }
            return Results.Text("OK");
        });
        app.MapGet("/smleaderboardv2/GetScore", (string userId, int level, int limit) =>
        {
            lock (scores)
            {
                var best = scores.Values.Where(entry => entry.level == level).OrderByDescending(entry => entry.score).ToList();
                int position = best.FindIndex(entry => entry.userId == userId);
                return Results.Json(new Dictionary<string, object>
                {
                    ["score"] = best.Take(limit).Select(entry => new Dictionary<string, object>
                        { ["name"] = entry.name, ["score"] = entry.score, ["level"] = entry.level, ["countryName"] = "N/A" }),
                    ["user-position"] = position < 0 ? "" : (position + 1).ToString(),
                    ["totalUsers"] = best.Count.ToString(),
                    ["user-score"] = position < 0 ? "" : best[position].score.ToString()
                });
            }
        });
        return app;
    }
}
