// Stand-in for Microsoft.Xna.Framework.GamerServices of XNA 3.1: the console's sign-in service,
// Guide, rich presence and avatars. One profile is signed in on PlayerIndex.One; its gamertag is
// AVATARNINJA_GAMERTAG, else the OS user name, and an empty AVATARNINJA_GAMERTAG signs nobody in.
// The marketplace answers unpaid: the game is a trial unless a test's own call sets it off.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        public string Gamertag { get; protected set; }

        static SignedInGamerCollection signedIn = new SignedInGamerCollection(null);

        public static SignedInGamerCollection SignedInGamers
        {
            get
            {
                string name = Environment.GetEnvironmentVariable("AVATARNINJA_GAMERTAG") ?? Environment.UserName;
                if (signedIn.Gamertag != name)
                    signedIn = new SignedInGamerCollection(name);
                return signedIn;
            }
        }
    }

    public class SignedInGamerCollection : IEnumerable<SignedInGamer>
    {
        readonly List<SignedInGamer> gamers = new List<SignedInGamer>();

        internal string Gamertag { get; }

        internal SignedInGamerCollection(string gamertag)
        {
            Gamertag = gamertag;
            if (!string.IsNullOrEmpty(gamertag))
                gamers.Add(new SignedInGamer(gamertag, PlayerIndex.One));
        }

        public int Count { get { return gamers.Count; } }

        /// <summary>The gamer signed in on that pad, or null.</summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers.Find(g => g.PlayerIndex == index); }
        }

        public IEnumerator<SignedInGamer> GetEnumerator() { return gamers.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer(string gamertag, PlayerIndex index)
        {
            Gamertag = gamertag;
            PlayerIndex = index;
        }

        public PlayerIndex PlayerIndex { get; }
        public GamerPresence Presence { get; } = new GamerPresence();
        public AvatarDescription Avatar { get; } = AvatarDescription.CreateRandom(AvatarBodyType.Male);
    }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
        public int PresenceValue { get; set; }
    }

    public enum GamerPresenceMode
    {
        None, AtMenu, Menus, MenusExtrasAwards, MenusExtrasInstructions, WatchingCredits,
        AvatarNinja_LoadingStageState, AvatarNinja_InGame, AvatarNinja_InGame_Distance
    }

    public static class Guide
    {
        /// <summary>True: the marketplace stand-in answers unpaid. Only a test's own call sets it false.</summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        /// <summary>No Guide overlay is ever open here.</summary>
        public static bool IsVisible { get { return false; } }

        /// <summary>The marketplace answers unpaid: nothing is bought and the trial stays.</summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }

    public enum AvatarBodyType { Female, Male }

    public class AvatarDescription
    {
        public static AvatarDescription CreateRandom(AvatarBodyType bodyType)
        {
            return new AvatarDescription();
        }
    }

    public enum AvatarEye { Neutral, Angry, LookDown, LookLeft, LookUp, Shocked }
    public enum AvatarEyebrow { Neutral, Angry, Raised, Sad }
    public enum AvatarMouth { Neutral, Angry, Happy, Laughing, PhoneticAi, Sad }

    public struct AvatarExpression
    {
        public AvatarEye LeftEye, RightEye;
        public AvatarEyebrow LeftEyebrow, RightEyebrow;
        public AvatarMouth Mouth;
    }
}
