// Stand-in for the game's web server (cloud store, load and restore, promotion, minimum version).
// The engine stand-in's WWW hands it each request in process, with no network, and it answers by
// the page's name, the last part of the URL's path; a page it doesn't serve answers null, and the
// request ends with an error as an unreachable host does. What it stores is kept under the email in
// a file under Application.persistentDataPath, so a cloud save outlives the game's process and a
// wipe of the local save.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    internal static class GameServer
    {
        const string ImageURL = "http://localhost/promotion/image.png";

        static string FilePath => Path.Combine(Application.persistentDataPath, "GameServer.json");

        internal static string Answer(string url, Dictionary<string, string> form, out Texture2D image)
        {
            image = null;
            form ??= new Dictionary<string, string>();
            string email = form.GetValueOrDefault("email", string.Empty);
            var accounts = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(FilePath))
                : new Dictionary<string, Dictionary<string, string>>();
            switch (new Uri(url).Segments.Last())
            {
                case "store.php":
                    accounts[email] = form.Where(f => f.Key != "hash" && f.Key != "email").ToDictionary(f => f.Key, f => f.Value);
                    Directory.CreateDirectory(Application.persistentDataPath);
                    File.WriteAllText(FilePath, JsonSerializer.Serialize(accounts));
                    return string.Empty;
                case "load.php":
                    return accounts.TryGetValue(email, out var saved) ? saved["save"] : "resultMismatch";
                case "restore.php":
                    return accounts.TryGetValue(email, out var bought) ? bought["doubleantimatter"] : "resultMismatch";
                case "promotion.php":
                    return (Environment.GetEnvironmentVariable("GAME_SERVER_PROMOTION_LINK") ?? "market://details?id=com.example.other") + "\n" + ImageURL;
                case "image.png":
                    image = new Texture2D(400, 200) { name = "image.png" };
                    return string.Empty;
                case "minVersionGoogle.php":
                    return Environment.GetEnvironmentVariable("GAME_SERVER_MIN_VERSION") ?? Application.version;
                default:
                    return null;
            }
        }
    }
}
