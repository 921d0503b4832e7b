/*
 * Keeps peer-to-peer highscores whose entries carry the highest level reached and a distance, on
 * top of the base score data. The manager is a lazily built singleton. It takes empty entries from
 * a shared GameHighscore pool and puts removed entries back, so records are reused. GameHighscore
 * adds level, distance and a checksum to the base text encoding, and it rejects decoded text whose
 * checksum does not match. On the network packet it adds only level and distance. Notify messages
 * fill a localized template with score, level and a one-based rank.
 */
using System;
using System.Text;
using Barrage.GameUtils.Scores;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Barrage.GameUtils.Player;
using Barrage.Global;
using AvatarNinja.Scenes;
using Barrage.Language;

namespace AvatarNinja.Scores
{
    class GameP2PScoreManager : SimpleP2PScoreManager
    {
        private static GameP2PScoreManager instance;
        /// <summary>
        /// Built on first access with a null session identifier, and the same object is returned on
        /// every later access.
        /// </summary>
        public static GameP2PScoreManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new GameP2PScoreManager(null);
                return instance;
            }
        }

        /// <summary>
        /// Builds a record named after the player, stamped with the current local time and marked
        /// local, then passes it to the base SetNewScore.
        /// </summary>
        public void SetNewScore(PlayerIndex player, long score, uint maxLevel, float distance)
        {
            SetNewScore(new GameHighscore(
                Player.GetPlayerName(player),
                score,
                DateTime.Now,
                maxLevel,
                distance,
                true));
        }

        /// <summary>
        /// Records of any other type give an empty string. worldPosition counts from zero, so
        /// adding 1 turns position 0 into rank 1.
        /// </summary>
        public override string NotifyMessage(SimpleHighscore highScore, uint worldPosition)
        {
            GameHighscore gh = highScore as GameHighscore;
            if (gh == null)
                return "";

            return string.Format(LanguageManager.Texts["SCORE_NOTIFY_{0}_{1}_{2}"],
                GameMath.LongToString(gh.Score, "#,0"),
                GameMath.UIntToString(gh.MaxLevel),
                GameMath.UIntToString(worldPosition + 1, "#,0"));
        }

        protected GameP2PScoreManager(NetworkSessionProperties identifier)
            : base(identifier)
        {
            // Sizes the shared record pool. When construction goes through Instance, this runs
            // once.
            Barrage.GameUtils.Logic.Pool<GameHighscore>.SetCapacity(10000);
        }

        /// <summary>
        /// Blank records come from the pool. HighscoreRemoved returns them to the pool, so the two
        /// methods are used as a pair.
        /// </summary>
        protected override Highscore CreateEmptyHighScore()
        {
            return Barrage.GameUtils.Logic.Pool<GameHighscore>.Fetch();
        }

        /// <summary>
        /// Only GameHighscore records go back to the pool; records of any other type are dropped.
        /// </summary>
        protected override void HighscoreRemoved(Highscore hs)
        {
            GameHighscore gh = hs as GameHighscore;
            if (gh != null)
            {
                Barrage.GameUtils.Logic.Pool<GameHighscore>.Insert(gh);
            }
        }
    }

    class GameHighscore : SimpleHighscore
    {
        uint maxLevel;
        public uint MaxLevel
        {
            get
            {
                return maxLevel;
            }
        }

        float distance;
        
        /// <summary>
        /// Leaves level and distance at zero until Decode or Read fills them, which is how pooled
        /// records are filled.
        /// </summary>
        public GameHighscore()
        {
        }

        public GameHighscore(string gamertag, long score, DateTime when, uint maxLevel, float distance, bool IsLocal)
            : base(gamertag, score, when, IsLocal)
        {
            this.maxLevel = maxLevel;
            this.distance = distance;
        }

        /// <summary>
        /// Appends ";level;distance;checksum" after the base fields. Decode reads these back at
        /// indices 3, 4 and 5, so the base encoding must fill indices 0 to 2.
        /// </summary>
        public override void Encode(StringBuilder sb)
        {
            base.Encode(sb);
            sb.Append(";");
            sb.Append(maxLevel);
            sb.Append(";");
            GameMath.FloatToString(distance, sb);
            sb.Append(";");
            sb.Append(CheckSum);
        }

        protected long CheckSum
        {
            get
            {
                // Integer arithmetic: for example, score 7000 at level 3 gives 3000 from the first
                // term. The checksum depends on a hash of Gamer worked out the same way in every run
                // (string.GetHashCode is not), so a record saved by one run checks in the next.
                return Score * maxLevel / 7 + When.Ticks / 13687124537 + System.Linq.Enumerable.Aggregate(Gamer, 0, (h, c) => h * 31 + c) / 4;
            }
        }

        /// <summary>
        /// Fails when the base decode fails, when there are fewer than six fields, or when the
        /// stored checksum differs from one recomputed from the decoded score, time, name and
        /// level.
        /// </summary>
        protected override bool Decode(string[] data)
        {
            bool retValue = base.Decode(data);
            if (!retValue)
                return false;

            if (data.Length < 6)
                return false;

            maxLevel = GameMath.ParseUInt(data[3]);
            distance = GameMath.ParseFloat(data[4]);
            // The checksum is compared only after maxLevel has been assigned, because CheckSum
            // reads that field.
            long cs = GameMath.ParseLong(data[5]);
            if (cs != CheckSum)
                return false;
            
            return true;
        }

        /// <summary>
        /// Writes level and then distance after the base fields. Read must take them back in
        /// exactly that order.
        /// </summary>
        public override bool Write(PacketWriter wr)
        {
            bool retValue = base.Write(wr);
            if (!retValue)
                return false;
            wr.Write(maxLevel);
            wr.Write(distance);
            return true;
        }

        /// <summary>
        /// The packet carries no checksum, so records read from the network are not checked the way
        /// Decode checks text.
        /// </summary>
        public override bool Read(PacketReader rd)
        {
            bool retValue = base.Read(rd);
            if (!retValue)
                return false;

            maxLevel = rd.ReadUInt32();
            distance = rd.ReadSingle();

            return true;
        }

        /// <summary>
        /// Two records are equal only if they have the same level and also pass the base
        /// comparison; distance is not compared.
        /// </summary>
        public override bool Equals(Highscore other)
        {
            GameHighscore gh = other as GameHighscore;
            if (gh == null)
                return false;
            return gh.maxLevel == maxLevel && base.Equals(other);
        }
    }
}
