// Stand-in for the game's server: users and their best scores in memory, and a 200 on any host's "/" for the connection check.
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

public static class GameServer
{
    class User
    {
        public string id, name;
        public long score;
    }

    static void Main(string[] args)
    {
        Build(args).Run();
    }

    public static WebApplication Build(string[] args)
    {
        WebApplication app = WebApplication.CreateBuilder(args).Build();
        var users = new List<User>();
        app.MapGet("/", () => "OK");
        app.MapGet("/new", (string id, string name) =>
        {
            lock (users)
            {
                User user = users.Find(known => known.id == id);
                long score = user == null ? -1 : user.score;
                if (user == null)
                    users.Add(user = new User { id = id });
                user.name = name;
                return Results.Json(new Dictionary<string, object> { ["SCORE"] = score });
            }
        });
        app.MapGet("/update", (string id, long score) =>
        {
            lock (users)
            {
                User user = users.Find(known => known.id == id);
                if (user == null)
                    return Results.NotFound();
                bool flag = score > user.score;
                if (flag)
                    user.score = score;
                return Results.Json(Ranking(users, user, "flag", flag));
            }
        });
        app.MapGet("/leaderboard", (string id) =>
        {
            lock (users)
            {
                User user = users.Find(known => known.id == id);
                return user == null ? Results.NotFound() : Results.Json(Ranking(users, user, "score", user.score));
            }
        });
        return app;
    }

    static Dictionary<string, object> Ranking(List<User> users, User user, string key, object value) => new Dictionary<string, object>
    {
        ["rank"] = 1 + users.Count(other => other.score > user.score),
        [key] = value,
        ["users"] = users.OrderByDescending(other => other.score).Take(10)
            .Select(other => new Dictionary<string, object> { ["NAME"] = other.name, ["SCORE"] = other.score }).ToList()
    };
}
