/*
 * Runs the main menu. The constructor binds each menu button, found by its layout path, to a
 * handler, and both cancel and the Exit button go through the same confirmation dialog. Other
 * sections are reached by setting the game's next section id. In trial mode a trial notice appears
 * only for the first instance built while the static flag is unset. CheckPurchaseButton, called
 * from the constructor and on every MainLoop, removes the Unlock button once trial mode is off.
 * Each frame also sets the presence of signed-in gamers, and pressing Y sends score notifications
 * for the player who pressed it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Barrage.Global;
using Barrage.Meshes;
using Barrage.Input;
using Barrage.GameUtils.Game;
using Barrage.GUI;
using Barrage.GUI.Controls.GroupControls;
using Barrage.Meshes.Text;
using Barrage.GameUtils.Player;
using Barrage.GameUtils.Scores;
using Barrage.Language;
using AvatarNinja.Scores;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Barrage;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Textures;
using Barrage.GameUtils.Template;
using Microsoft.Xna.Framework.GamerServices;
using AvatarNinja.Logic;

namespace AvatarNinja.Sections
{
    class MainMenuSection : BGSection
    {
        private static bool shownTrialMessage;
        /// <summary>
        /// These are control paths inside the MainMenu layout, used both to register handlers and
        /// to look up or remove controls.
        /// </summary>
        private const String SoloButton = "MainMenuGroup/Solo";
        private const String SettingsButton = "MainMenuGroup/Settings";
        private const String ExtrasButton = "MainMenuGroup/Extras";
        private const String UnlockButton = "MainMenuGroup/Unlock";
        private const String ExitButton = "MainMenuGroup/Exit";
        private long startTime;
        private bool purchaseButtonRemoved;

        public override int Id
        {
            get { return (int)BarrageSectionIds.MainMenu; }
        }

        public MainMenuSection()
            : base("MainMenu")
        {
            // Player indices are cleared when the menu opens; the navigation handlers set them
            // again from the player who pressed.
            Controls.ClearIndices();

            RegisterButtonEvent(ExitButton, ExitButtonClick);
            RegisterButtonEvent(SoloButton, SoloButtonClick);
            RegisterButtonEvent(SettingsButton, SettingsButtonClick);
            RegisterButtonEvent(ExtrasButton, ExtrasButtonClick);
            RegisterButtonEvent(UnlockButton, PurchaseButtonClick);
            CheckPurchaseButton();
            Layout.OnCancel += OnCancel;
            startTime = Timer.DefaultTimer.TotalTime;
            if (Guide.IsTrialMode && !shownTrialMessage)
            {
                // The translated info text is a format string whose {0} is filled with 5.
                Layout.ShowMessage(LanguageExtender.Translate("TRIAL_MODE_TITLE"), String.Format(LanguageExtender.Translate("TRIAL_MODE_INFO_{0}"), 5u));
                shownTrialMessage = true;
            }
        }

        private bool OnCancel(Layout layout, Microsoft.Xna.Framework.PlayerIndex whoPressed)
        {
            PromptExit(whoPressed);
            return true;
        }

        private void ExitButtonClick(Button button, Microsoft.Xna.Framework.PlayerIndex whoPressed)
        {
            PromptExit(whoPressed);
        }

        private void PromptExit(Microsoft.Xna.Framework.PlayerIndex whoPressed)
        {
            // Only the OK choice leads to OnExitDialog ending the game.
            Layout.ShowDialog(LanguageManager.Texts["EXIT"], LanguageManager.Texts["EXIT_PROMPT"], DialogOptions.OkCancel, new DialogHandler(OnExitDialog));
        }

        private void SettingsButtonClick(Button button, Microsoft.Xna.Framework.PlayerIndex whoPressed)
        {
            // The presser is recorded as the controlling index before the section changes.
            Controls.SetIndex(whoPressed);
            Barrage.Global.Engine.Game.NextGameSectionId = ExtendedGameState.Settings;
        }

        private void ExtrasButtonClick(Button button, Microsoft.Xna.Framework.PlayerIndex whoPressed)
        {
            Controls.SetIndex(whoPressed);
            Barrage.Global.Engine.Game.NextGameSectionId = ExtendedGameState.Extras;
        }

        private void OnExitDialog(DialogResult result, Microsoft.Xna.Framework.PlayerIndex whoPressed)
        {
            // Any result other than OK leaves the menu open.
            if (result == DialogResult.OK)
            {
                ((BaseGame)Barrage.Global.Engine.Game).FinishGame();
            }
        }

        private void SoloButtonClick(Button button, Microsoft.Xna.Framework.PlayerIndex whoPressed)
        {
            // The config is built from the presser, and the index is then read back through
            // GameManager.CurrentConfig.
            GameConfig config = new GameConfig(whoPressed);
            GameManager.SetConfig(config);
            Controls.SetIndex(GameManager.CurrentConfig.PlayerIndex);
            Barrage.Global.Engine.Game.NextGameSectionId = ExtendedGameState.Loading;
        }

        private void CoopButtonClick(Button button, Microsoft.Xna.Framework.PlayerIndex whoPressed)
        {
            Barrage.Global.Engine.Game.NextGameSectionId = ExtendedGameState.Loading;
        }

        private void CheckPurchaseButton()
        {
            // The flag is set even when the control is not found, so after trial mode ends the
            // lookup happens at most once.
            if (!Guide.IsTrialMode && !purchaseButtonRemoved)
            {
                Control c = Layout.GetControl(UnlockButton);
                if (c != null)
                {
                    // The handler is detached before the control is removed from the layout.
                    UnRegisterButtonEvent(UnlockButton, PurchaseButtonClick);
                    Layout.Remove(UnlockButton);
                }
                purchaseButtonRemoved = true;
            }
        }
        public void PurchaseButtonClick(Button button, Microsoft.Xna.Framework.PlayerIndex whoPressed)
        {
            GameUtils.TryBuy(whoPressed, Layout);
        }

        protected override void initScenes()
        {
            base.initScenes();
        }
        protected override void initRenderProcesses()
        {
            base.initRenderProcesses();
        }
        public override void Dispose()
        {
            base.Dispose();
        }
        public override void MainLoop()
        {
            // The same presence mode is written to every signed-in gamer on each frame.
            foreach (var gamer in Gamer.SignedInGamers)
                gamer.Presence.PresenceMode = (GamerPresenceMode)46;

            PlayerIndex who = PlayerIndex.One;
            // who is passed by ref so the call can report which player pressed Y; PlayerIndex.One
            // is only its starting value.
            if (Controls.ButtonY(ref who))
            {
                GameP2PScoreManager.Instance.NotifyScores(who);
            }
            // Checking again each frame lets the Unlock button disappear while the menu is
            // showing, as soon as trial mode ends.
            CheckPurchaseButton();
            base.MainLoop();
        }
    }
}
