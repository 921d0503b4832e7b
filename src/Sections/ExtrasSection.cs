/*
 * Menu section for extras, built from the "Extras" layout. Each button click sets the engine's
 * next section, by id or, for awards, by a new section object. Cancelling either the main group or
 * the layout returns to the main menu. On every main-loop pass, each signed-in gamer's presence is
 * set to at-menu before the base loop runs.
 */
using Barrage.GameUtils.Game;
using Barrage.GameUtils.Player;
using Barrage.GameUtils.Template;
using Barrage.GUI;
using Barrage.GUI.Controls;
using Barrage.GUI.Controls.GroupControls;
using Barrage.Language;
using Barrage.Scenes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AvatarNinja.Sections
{
    class ExtrasSection : BGSection
    {
        /// <summary>
        /// These are control paths inside the Extras layout; a button's click is hooked up only if
        /// its path matches a control there.
        /// </summary>
        public const string HowToPlayButton = "MainMenuGroup/HowToPlay";
        public const string HighScoresButton = "MainMenuGroup/HighScores";
        public const string CreditsButton = "MainMenuGroup/Credits";
        public const string OtherGamesButton = "MainMenuGroup/OtherGames";
        public const string AwardsButton = "MainMenuGroup/Awards";

        public override int Id
        {
            get
            {
                // This id matches the Extras case in the game's GetSection, which builds this
                // section.
                return ExtendedGameState.Extras;
            }
        }

        public ExtrasSection() : base("Extras")
        {
            RegisterButtonEvent(HowToPlayButton, HowToPlayButtonClick);
            RegisterButtonEvent(HighScoresButton, HighScoresButtonClick);
            RegisterButtonEvent(CreditsButton, CreditsButtonClick);
            RegisterButtonEvent(OtherGamesButton, OtherGamesButtonClick);
            RegisterButtonEvent(AwardsButton, AwardsButtonClick);

            // Group cancel and layout cancel both lead to Back and report true.
            RegisterGroupCancelEvent("MainMenuGroup", GroupCancel);

            Layout.OnCancel += LayoutCancel;
        }

        public bool LayoutCancel(Layout layout, PlayerIndex whoPressed)
        {
            Back();

            return true;
        }

        public bool GroupCancel(Group group, PlayerIndex whoPressed)
        {
            Back();
        
            return true;
        }
        
        public void BackButtonClick(Button button, PlayerIndex whoPressed)
        {
            Back();
        }

        void Back()
        {
            ((BaseGame)Barrage.Global.Engine.Game).GoToMainMenu();
        }

        public void OtherGamesButtonClick(Button button, PlayerIndex whoPressed)
        {
            // This button uses the engine's OtherGamesScreen id rather than the
            // ExtendedGameState.OtherGames id.
            Barrage.Global.Engine.Game.NextGameSectionId = (int)BarrageSectionIds.OtherGamesScreen;
        }

        public void HighScoresButtonClick(Button button, PlayerIndex whoPressed)
        {
            Barrage.Global.Engine.Game.NextGameSectionId = ExtendedGameState.HighScores;
        }

        public void HowToPlayButtonClick(Button button, PlayerIndex whoPressed)
        {
            Barrage.Global.Engine.Game.NextGameSectionId = ExtendedGameState.HowToPlay;
        }

        public void CreditsButtonClick(Button button, PlayerIndex whoPressed)
        {
            Barrage.Global.Engine.Game.NextGameSectionId = ExtendedGameState.Credits;
        }

        public void AwardsButtonClick(Button button, PlayerIndex whoPressed)
        {
            // Sign-in is checked for the controller that pressed the button. An unsigned player
            // gets a localized message, and a signed-in player gets an awards section built for
            // that controller.
            if (!Player.IsSignedIn(whoPressed))
            {
                Layout.ShowMessage(LanguageManager.Texts["NOT_AVAILABLE"], LanguageManager.Texts["AWARDS_NEED_SIGN_IN"]);
            }
            else
            {
                Barrage.Global.Engine.Game.NextGameSection = new AwardsSection(whoPressed);
            }
        }

        public override void MainLoop()
        {
            // Presence is reset on every pass, so gamers who sign in while this section is open
            // are also marked as at menu.
            foreach (SignedInGamer sig in Gamer.SignedInGamers)
            {
                sig.Presence.PresenceMode = GamerPresenceMode.AtMenu;
            }

            base.MainLoop();
        }
    }
}
