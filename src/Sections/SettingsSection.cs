/*
 * Runs the settings screen loaded by name, with selectors for sound volume, music volume and
 * vibration. Volume changes apply as soon as a selector changes. The vibration choice is applied
 * and the config saved only in GoBack. Every cancel and every selector interaction calls GoBack,
 * which then opens a new main menu section.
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
using Microsoft.Xna.Framework.Media;
using AvatarNinja.Config;
using Microsoft.Xna.Framework.Storage;

namespace AvatarNinja.Sections
{
    class SettingsSection : BGSection
    {
        const string MainGroup = "MainMenuGroup";
        const string AudioVolumeSelector = "MainMenuGroup/Audio";
        const string MusicVolumeSelector = "MainMenuGroup/Music";
        const string VibrationSelector = "MainMenuGroup/Vibration";

        public override int Id { get { return ExtendedGameState.Settings; } }

        public SettingsSection()
            : base("Settings")
        {
            FillVolumes();
            FillVibration();
            Layout.OnCancel += OnCancel;
            RegisterGroupCancelEvent(MainGroup, OnCancel);
        }

        void FillVibration()
        {
            Selector vibrationSelector = Layout.GetControl(VibrationSelector) as Selector;
            // Interacting with the selector leaves the screen through the OnCancel overload that
            // takes a Button.
            vibrationSelector.OnInteraction += OnCancel;
            vibrationSelector.OnChange += OnVibrationChange;
            vibrationSelector.addOption(0, LanguageManager.Texts["OFF"]);
            vibrationSelector.addOption(1, LanguageManager.Texts["ON"]);
            // Option 1 is On, so the stored flag maps to 1 and its absence to 0.
            vibrationSelector.CurrentOption = GameConfig.VibrationEnabled ? 1 : 0;
        }

        void OnVibrationChange(Selector selectorChanged, int selection, string value)
        {
            // A test rumble plays only when vibration is turned on and exactly one player index is
            // listed; it runs on that player's gamepad.
            if (selection == 1 && Barrage.Input.Controls.PlayerIndices.Count == 1)
            {
                Gamepad.Instance(Barrage.Input.Controls.PlayerIndices[0]).vibrateFor(0.4f, 0.4f, 333);
            }
        }

        void FillVolumes()
        {
            Selector audioSelector = Layout.GetControl(AudioVolumeSelector) as Selector;
            audioSelector.OnInteraction += OnCancel;
            if (audioSelector == null)
                return;

            Selector musicSelector = Layout.GetControl(MusicVolumeSelector) as Selector;
            musicSelector.OnInteraction += OnCancel;
            if (musicSelector == null)
                return;

            // Builds eleven options on each selector, values 0 to 10, labelled 0% to 100% in steps
            // of 10.
            for (int i = 0; i <= 10; i++)
            {
                audioSelector.addOption(i, (i * 10).ToString() + "%");
                musicSelector.addOption(i, (i * 10).ToString() + "%");
            }

            // A volume becomes an option by multiplying by 10 and truncating, so a sound volume of
            // 0.5 selects option 5, "50%".
            audioSelector.CurrentOption = (int)(Audio.SoundVolume * 10);
            musicSelector.CurrentOption = (int)(Audio.MusicVolume * 10);

            // The change handlers are attached only after the initial options are set.
            audioSelector.OnChange += SetAudioVolume;
            musicSelector.OnChange += SetMusicVolume;
        }

        void OnCancel(Button buttonPressed, PlayerIndex whoPressed)
        {
            GoBack();
        }

        void SetAudioVolume(Selector selectorChanged, int selection, string value)
        {
            // Option 7 stores 7 * 0.1f, about 0.7, turning the 0 to 10 option back into a 0 to 1
            // volume.
            Audio.SoundVolume = selection * 0.1f;
        }

        void SetMusicVolume(Selector selectorChanged, int selection, string value)
        {
            Audio.MusicVolume = selection * 0.1f;
            // MediaPlayer.Volume is set only while the game, not the user's own music, controls
            // playback.
            if (MediaPlayer.GameHasControl)
            {
                MediaPlayer.Volume = Audio.MusicVolume;
            }
        }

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
            Selector vibrationSelector = Layout.GetControl(VibrationSelector) as Selector;

            // Vibration is committed here from the selector's current option, just before the
            // config is saved.
            Gamepad.VibrationEnabled = vibrationSelector.CurrentOption == 1;
            GameConfig.SaveConfig();

            Engine.Game.NextGameSection = new MainMenuSection();
        }

        public override void MainLoop()
        {
            // Presence is reassigned every frame for all gamers signed in at that moment.
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                gamer.Presence.PresenceMode = GamerPresenceMode.Menus;

            base.MainLoop();
        }
    }
}
