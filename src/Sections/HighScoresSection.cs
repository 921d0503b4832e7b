/*
 * Runs the high score screen loaded by name and keeps a page selector in step with a HighScores
 * control. Picking a page moves the list, and any change in the list rebuilds the selector's
 * options. Cancelling from the layout or the main group opens a new Extras section. Each frame it
 * shows a warning while the config reports it unshown, sets presence, and forwards the X and Y
 * buttons to the list.
 */
using Barrage;
using Barrage.GUI;
using Barrage.GUI.Controls;
using Barrage.GUI.Controls.GroupControls;
using Barrage.Language;
using Barrage.Global;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using AvatarNinja.Template;
using Microsoft.Xna.Framework.Input;
using Barrage.Input;
using AvatarNinja.Config;
using AvatarNinja.Template.Controls;

namespace AvatarNinja.Sections
{
    class HighScoresSection : BGSection
    {
        const string MainGroup = "MainGroup";
        const string HighScores = "MainGroup/HighScores";
        const string PageSelector = "MainGroup/Page";

        public override int Id { get { return ExtendedGameState.HighScores; } }

        public HighScoresSection()
            : base("HighScores")
        {
            Layout.OnCancel += OnCancel;
            RegisterGroupCancelEvent(MainGroup, OnCancel);
            // true makes FillPages subscribe both change handlers. Later rebuilds pass false, so
            // the handlers are attached only once.
            FillPages(true);
        }

        void ShowWarning()
        {
            Layout.ShowMessage(LanguageExtender.Translate("HIGH_SCORES"), LanguageExtender.Translate("HIGH_SCORES_WARNING"));
            AvatarNinja.Config.GameConfig.HighScoresWarningIsShown();
        }

        void FillPages(bool firstTime)
        {
            // Both controls are looked up by path. If either is missing or of another type,
            // nothing is filled or subscribed.
            Selector pageSelector = Layout.GetControl(PageSelector) as Selector;
            if (pageSelector == null)
                return;

            HighScores highScores = Layout.GetControl(HighScores) as HighScores;
            if (highScores == null)
                return;

            if (firstTime)
            {
                pageSelector.OnChange += OnPageChange;
                highScores.OnChange += OnScoresChange;
            }

            pageSelector.Options.Clear();
            // Option values are zero-based page indices and labels are one-based: with 3 pages,
            // values 0, 1 and 2 read "1 / 3", "2 / 3" and "3 / 3". The first option is added even
            // when PageCount is below 1.
            pageSelector.addOption(0, string.Format("1 / {0}", GameMath.IntToString(highScores.PageCount)));
            for (int i = 1; i < highScores.PageCount; ++i)
            {
                pageSelector.addOption(i, string.Format("{0} / {1}", GameMath.IntToString(i+1), GameMath.IntToString(highScores.PageCount)));
            }
            // After a rebuild, the selection is moved back to the list's current page.
            pageSelector.CurrentOption = highScores.CurrentPage;
        }

        void OnScoresChange(Selector selectorChanged, int selection, string value)
        {
            FillPages(false);
        }

        void OnPageChange(Selector selectorChanged, int selection, string value)
        {
            HighScores highScores = Layout.GetControl(HighScores) as HighScores;
            if (highScores == null)
                return;

            // selection is the option value, which is the zero-based page index set in FillPages.
            highScores.CurrentPage = selection;
        }

        /// <summary>
        /// The two overloads match the group and layout cancel signatures, and both open a fresh
        /// ExtrasSection.
        /// </summary>
        bool OnCancel(Barrage.GUI.Controls.Group g, PlayerIndex whoPressed)
        {
            GoBack();
            return true;
        }

        bool OnCancel(Barrage.GUI.Layout layout, PlayerIndex whoPressed)
        {
            GoBack();
            return true;
        }

        void GoBack()
        {
            Engine.Game.NextGameSection = new ExtrasSection();
        }

        public override void MainLoop()
        {
            // This check runs every frame. ShowWarning calls GameConfig.HighScoresWarningIsShown
            // right after showing the message.
            if (AvatarNinja.Config.GameConfig.HighScoresWarningShown == false)
            {
                ShowWarning();
            }

            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                gamer.Presence.PresenceMode = GamerPresenceMode.Menus;

            // ButtonX takes playerIndex by ref, and the same variable then goes to ButtonY, so the
            // Y check starts from whatever ButtonX left in it.
            PlayerIndex playerIndex = PlayerIndex.One;
            if (Barrage.Input.Controls.ButtonX(ref playerIndex))
            {
                HighScores highScores = Layout.GetControl(HighScores) as HighScores;
                if (highScores != null)
                    highScores.goToFirstResult(playerIndex);
            }
            if (Barrage.Input.Controls.ButtonY(ref playerIndex))
            {
                HighScores highScores = Layout.GetControl(HighScores) as HighScores;
                if (highScores != null)
                    highScores.NotifyScores(playerIndex);
            }

            base.MainLoop();
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
