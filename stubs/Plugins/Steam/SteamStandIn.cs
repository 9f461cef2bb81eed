// Stand-in for the Steam client: remote storage, a leaderboard and store ownership, kept in a folder on disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Steamworks
{
    public struct LeaderboardEntry
    {
        public int rank;
        public string name;
        public long score;
    }

    /// <summary>
    /// Files live in GARDEN_STEAM_PATH (default: "steam" in the data path), under remote/&lt;user&gt;/,
    /// each user's own; the leaderboard, shared by all users, is leaderboard.txt there, one "name&lt;TAB&gt;score" a line.
    /// The user is GARDEN_STEAM_USER (default: the OS user). The app is not owned and a purchase
    /// fails, unless a test calls SetOwnedForTest.
    /// </summary>
    public static class SteamStandIn
    {
        static bool owned;

        public static string RootPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GARDEN_STEAM_PATH");
                return string.IsNullOrEmpty(p) ? Path.Combine(Application.persistentDataPath, "steam") : p;
            }
        }

        public static string UserName
        {
            get
            {
                string u = Environment.GetEnvironmentVariable("GARDEN_STEAM_USER");
                return string.IsNullOrEmpty(u) ? Environment.UserName : u;
            }
        }

        /// <summary>For tests only: marks the app as owned (or not).</summary>
        internal static void SetOwnedForTest(bool isOwned) { owned = isOwned; }

        public static bool IsAppOwned() { return owned; }
        public static string GetPriceString() { return "$9.99"; }

        /// <summary>The store answers: true only if already owned; otherwise false with a message.</summary>
        public static bool Purchase(out string error)
        {
            error = owned ? null : "The purchase did not go through: the store is not available.";
            return owned;
        }

        static string Remote(string name) { return Path.Combine(RootPath, "remote", UserName, Path.GetFileName(name)); }

        public static bool FileExists(string name) { return File.Exists(Remote(name)); }
        public static byte[] FileRead(string name) { return FileExists(name) ? File.ReadAllBytes(Remote(name)) : null; }
        public static bool FileDelete(string name) { if (!FileExists(name)) return false; File.Delete(Remote(name)); return true; }

        public static void FileWrite(string name, byte[] data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Remote(name)));
            File.WriteAllBytes(Remote(name), data);
        }

        static string BoardFile { get { return Path.Combine(RootPath, "leaderboard.txt"); } }

        /// <summary>All entries, best score first, ranked from 1.</summary>
        public static List<LeaderboardEntry> GetLeaderboard()
        {
            var list = new List<LeaderboardEntry>();
            // A leaderboard that cannot be read (e.g. a folder in its place) fails the download.
            if (File.Exists(BoardFile) || Directory.Exists(BoardFile))
                foreach (string line in File.ReadAllLines(BoardFile))
                {
                    string[] f = line.Split('\t');
                    long s;
                    if (f.Length == 2 && long.TryParse(f[1].Trim(), out s)) list.Add(new LeaderboardEntry { name = f[0], score = s });
                }
            list = list.OrderByDescending(e => e.score).ToList();
            for (int i = 0; i < list.Count; i++) { var e = list[i]; e.rank = i + 1; list[i] = e; }
            return list;
        }

        /// <summary>Adds a score, keeping each name's best.</summary>
        public static void AddLeaderboardEntry(string name, long score)
        {
            var all = GetLeaderboard();
            int i = all.FindIndex(e => e.name == name);
            if (i >= 0 && all[i].score >= score) return;
            if (i >= 0) all.RemoveAt(i);
            all.Add(new LeaderboardEntry { name = name, score = score });
            Directory.CreateDirectory(RootPath);
            File.WriteAllLines(BoardFile, all.Select(e => e.name + "\t" + e.score));
        }

        /// <summary>The entries ranked first..last (inclusive, from 1).</summary>
        public static List<LeaderboardEntry> DownloadGlobal(int first, int last)
        {
            return GetLeaderboard().Where(e => e.rank >= first && e.rank <= last).ToList();
        }

        /// <summary>The entries from before to after places around the current user (before = -2: two above); none if the user has no entry.</summary>
        public static List<LeaderboardEntry> DownloadAroundUser(int before, int after)
        {
            var all = GetLeaderboard();
            int i = all.FindIndex(e => e.name == UserName);
            return i < 0 ? new List<LeaderboardEntry>() : DownloadGlobal(all[i].rank + before, all[i].rank + after);
        }
    }
}
