// Stand-in for the engine's score tables and object pools (namespaces Barrage.GameUtils.Scores,
// .GameUtils.Logic). The score table is real: kept sorted best first, saved in the storage
// container through each entry's Encode and loaded through CreateEmptyHighScore and Decode. The
// console network that shared scores with peers and friends is not there: the world table holds
// what this machine has, no peer ever sends anything, and notifications are printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Barrage.Global;
using Barrage.GameUtils.Storage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;

namespace Barrage.GameUtils.Scores
{
    public abstract class Highscore
    {
        public string Gamer { get; protected set; }
        public long Score { get; protected set; }
        public DateTime When { get; protected set; }
        /// <summary>Made on this machine rather than received from a peer.</summary>
        public bool IsLocal { get; protected set; }

        public abstract void Encode(StringBuilder sb);
        protected internal abstract bool Decode(string[] data);
        public abstract bool Write(PacketWriter wr);
        public abstract bool Read(PacketReader rd);

        public virtual bool Equals(Highscore other)
        {
            return other != null && other.Gamer == Gamer && other.Score == Score && other.When == When;
        }
    }

    /// <summary>An entry of gamertag, score and time; its record is "gamer;score;ticks".</summary>
    public class SimpleHighscore : Highscore
    {
        public SimpleHighscore()
        {
        }

        public SimpleHighscore(string gamertag, long score, DateTime when, bool isLocal)
        {
            Gamer = gamertag;
            Score = score;
            When = when;
            IsLocal = isLocal;
        }

        public override void Encode(StringBuilder sb)
        {
            sb.Append(Gamer).Append(';').Append(Score).Append(';').Append(When.Ticks);
        }

        /// <summary>A record read back from this machine's storage is a local one.</summary>
        protected internal override bool Decode(string[] data)
        {
            long score, ticks;
            if (data.Length < 3 || !long.TryParse(data[1], out score) || !long.TryParse(data[2], out ticks)
                || ticks < DateTime.MinValue.Ticks || ticks > DateTime.MaxValue.Ticks)
                return false;
            Gamer = data[0];
            Score = score;
            When = new DateTime(ticks);
            IsLocal = true;
            return true;
        }

        public override bool Write(PacketWriter wr)
        {
            wr.Write(Gamer);
            wr.Write(Score);
            wr.Write(When.Ticks);
            return true;
        }

        /// <summary>A score read from a packet came from a peer.</summary>
        public override bool Read(PacketReader rd)
        {
            Gamer = rd.ReadString();
            Score = rd.ReadInt64();
            When = new DateTime(rd.ReadInt64());
            IsLocal = false;
            return true;
        }
    }

    public abstract class SimpleP2PScoreManager
    {
        const int TableSize = 100;
        const string FileName = "highscores.txt";

        readonly List<Highscore> table = new List<Highscore>();
        bool loaded;

        protected SimpleP2PScoreManager(NetworkSessionProperties identifier)
        {
        }

        /// <summary>Every entry known, best first.</summary>
        public List<Highscore> AggregateHighscores { get { return table; } }

        /// <summary>The entries made on this machine, best first.</summary>
        public List<Highscore> LocalAggregateHighscores { get { return table.FindAll(h => h.IsLocal); } }

        protected abstract Highscore CreateEmptyHighScore();

        /// <summary>Called for every entry that leaves the table, or that is read and dropped.</summary>
        protected virtual void HighscoreRemoved(Highscore hs)
        {
        }

        public virtual string NotifyMessage(SimpleHighscore highScore, uint worldPosition)
        {
            return "";
        }

        /// <summary>Loads the saved table the first time; there are no peers to exchange scores with.</summary>
        public void Update()
        {
            if (loaded)
                return;
            loaded = true;
            StorageManager.Instance.Exec(Load, null, StorageManager.IOType.Read);
        }

        /// <summary>Puts the entry after every entry at least as good, drops the worst past the table's size, and saves.</summary>
        public void SetNewScore(SimpleHighscore score)
        {
            Update();
            int position = table.FindIndex(h => h.Score < score.Score);
            table.Insert(position < 0 ? table.Count : position, score);
            while (table.Count > TableSize)
            {
                Highscore last = table[table.Count - 1];
                table.RemoveAt(table.Count - 1);
                HighscoreRemoved(last);
            }
            StorageManager.Instance.Post(Save, null, StorageManager.IOType.Write, StorageManager.IOPriority.Normal);
        }

        /// <summary>The zero-based place a score takes in the world table: after every better score.</summary>
        public int PositionForScore(long score)
        {
            return table.Count(h => h.Score > score);
        }

        /// <summary>The player's best entry, with its zero-based place in the world table; null if there is none.</summary>
        public Highscore BestEntry(PlayerIndex player, out uint ranking)
        {
            string gamer = Barrage.GameUtils.Player.Player.GetPlayerName(player);
            int index = table.FindIndex(h => h.Gamer == gamer);
            ranking = index < 0 ? 0 : (uint)index;
            return index < 0 ? null : table[index];
        }

        /// <summary>Fills the list with the world table, or with the local entries; returns how many.</summary>
        public int GetHighscores<T>(List<T> destination, bool world) where T : Highscore
        {
            return Fill(destination, world ? table : LocalAggregateHighscores);
        }

        /// <summary>There is no friends list here, so the player's friends' table holds the player's own entries.</summary>
        public int GetFriendHighScores<T>(List<T> destination, PlayerIndex player) where T : Highscore
        {
            string gamer = Barrage.GameUtils.Player.Player.GetPlayerName(player);
            return Fill(destination, table.FindAll(h => h.Gamer == gamer));
        }

        static int Fill<T>(List<T> destination, List<Highscore> entries) where T : Highscore
        {
            destination.Clear();
            foreach (Highscore h in entries)
                destination.Add((T)h);
            return destination.Count;
        }

        /// <summary>Sends the player's best score to the player's friends; the console's message service prints it.</summary>
        public void NotifyScores(PlayerIndex player)
        {
            uint ranking;
            SimpleHighscore best = BestEntry(player, out ranking) as SimpleHighscore;
            if (best != null)
                Engine.Output.WriteLine("Message to friends: " + NotifyMessage(best, ranking));
        }

        void Load(Microsoft.Xna.Framework.Storage.StorageContainer container, object parameters)
        {
            string path = Path.Combine(container.Path, FileName);
            if (!File.Exists(path))
                return;
            foreach (string line in File.ReadAllLines(path))
            {
                Highscore h = CreateEmptyHighScore();
                if (h.Decode(line.Split(';')))
                    table.Add(h);
                else
                    HighscoreRemoved(h);
            }
            table.Sort((a, b) => b.Score.CompareTo(a.Score));
        }

        void Save(Microsoft.Xna.Framework.Storage.StorageContainer container, object parameters)
        {
            File.WriteAllLines(Path.Combine(container.Path, FileName), table.Select(h =>
            {
                StringBuilder sb = new StringBuilder();
                h.Encode(sb);
                return sb.ToString();
            }));
        }
    }
}

namespace Barrage.GameUtils.Logic
{
    /// <summary>Keeps up to its capacity of released objects for reuse.</summary>
    public static class Pool<T> where T : new()
    {
        static readonly Stack<T> items = new Stack<T>();
        static int capacity = 16;

        public static void SetCapacity(int size)
        {
            capacity = size;
        }

        public static T Fetch()
        {
            return items.Count > 0 ? items.Pop() : new T();
        }

        public static void Insert(T item)
        {
            if (items.Count < capacity)
                items.Push(item);
        }
    }
}
