// Stand-in for the Trello client of the bug reporter: a tracker kept in folders (board/list/card) on disk.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Trello
{
    public class TrelloCard
    {
        public string name = "", desc = "", id = "";
    }

    /// <summary>
    /// Boards and lists are folders under GARDEN_TRACKER_PATH (default: "tracker" in the data path);
    /// a card is a folder &lt;board&gt;/&lt;list&gt;/&lt;id&gt; with card.txt and its attachments.
    /// The key and token are accepted as they are.
    /// </summary>
    public class Trello
    {
        readonly string root;
        string board, list;

        public Trello(string key, string token)
        {
            root = Environment.GetEnvironmentVariable("GARDEN_TRACKER_PATH");
            if (string.IsNullOrEmpty(root)) root = Path.Combine(Application.persistentDataPath, "tracker");
        }

        static string Pick(string parent, string name)
        {
            if (string.IsNullOrWhiteSpace(name)) name = "Unsorted";
            foreach (char c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
            string dir = Path.Combine(parent, name);
            Directory.CreateDirectory(dir);
            return dir;
        }

        public IEnumerator populateBoards() { Directory.CreateDirectory(root); yield break; }
        public void setCurrentBoard(string name) { board = Pick(root, name); }
        public IEnumerator populateLists() { Directory.CreateDirectory(board ?? root); yield break; }
        public void setCurrentList(string name) { list = Pick(board ?? root, name); }
        public TrelloCard newCard() { return new TrelloCard(); }

        /// <summary>Writes the card's name and description and gives it a fresh id.</summary>
        public IEnumerator uploadCard(TrelloCard card)
        {
            string dir = list ?? Pick(board ?? root, null);
            do card.id = Guid.NewGuid().ToString("N").Substring(0, 8);
            while (Directory.Exists(Path.Combine(dir, card.id)));
            dir = Path.Combine(dir, card.id);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "card.txt"), card.name + "\n\n" + card.desc);
            yield break;
        }

        /// <summary>Writes the attachment beside the card's card.txt.</summary>
        public IEnumerator postAttachment(TrelloCard card, byte[] data, string fileName, string mimeType)
        {
            string dir = Path.Combine(list ?? Pick(board ?? root, null), card.id);
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, Path.GetFileName(fileName)), data ?? new byte[0]);
            yield break;
        }

        public IEnumerator postAttachment(TrelloCard card, string text, string fileName, string mimeType)
        {
            return postAttachment(card, System.Text.Encoding.UTF8.GetBytes(text ?? ""), fileName, mimeType);
        }
    }
}
