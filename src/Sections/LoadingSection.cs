/*
 * Runs the screen shown while the next stage loads. It hosts a StageLoader under a titled layout
 * and starts loading once its scenes are set up. When loading finishes the title changes. If user
 * confirmation is needed and vibration is on, the controller vibrates. An interaction from the
 * loader starts the music and hands the loaded stage section to the game as the next section. A
 * load error returns to the main menu. If the loaded section was never handed over, Dispose
 * disposes it here.
 */
using System;
using Barrage.GUI;
using Barrage.Scenes;
using Barrage.GUI.Elements;
using Barrage.Meshes.Text;
using Microsoft.Xna.Framework;
using Barrage.Meshes;
using Barrage.Textures;
using Barrage.Render.Passes;
using Barrage.Elements;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Global;
using Barrage.Input;
using Barrage.Language;
using Barrage.GameUtils.Template;
using AvatarNinja.Config;
using AvatarNinja.Template.Controls;
using AvatarNinja.Logic;
using Barrage.GameUtils.Game;
using AvatarNinja.Scenes;
using Barrage.GUI.Controls.GroupControls;
using AvatarNinja.Template;
using StageLoader = AvatarNinja.Template.Controls.StageLoader;

namespace AvatarNinja.Sections
{
    class LoadingSection : BGSection
    {
        StageLoader loader;

        public LoadingSection()
            : base(new Layout(LanguageManager.Texts["LOADING_TITLE"], ExtendedGameTemplate.Template))
        {
            loader = new StageLoader(Layout);
            // With this set to false, the vibration branch in OnFinishLoad runs only if something
            // later sets it back to true.
            loader.NeedsUserConfirm = false;
            loader.LoadFinished += OnFinishLoad;
            loader.OnInteraction += OnInteraction;
            loader.LoadError += OnLoadError;
            Layout.AddControl(loader);
        }

        public override int Id
        {
            get { return ExtendedGameState.Loading; }
        }

        void OnInteraction()
        {
            // Marks the loaded section as handed to the game, so Dispose leaves it alive.
            accepted = true;
            Barrage.GameUtils.Audio.Jukebox.Instance.Start();
            Engine.Game.NextGameSection = loader.LoadedSection;
        }

        void OnLoadError()
        {
            ((BaseGame)Engine.Game).GoToMainMenu();
        }

        void OnFinishLoad()
        {
            Layout.Title = LanguageExtender.Translate("LOAD_COMPLETE_TITLE");
            if (loader.NeedsUserConfirm && AvatarNinja.Config.GameConfig.VibrationEnabled)
            {
                // Vibrates the current player's pad at 0.4 strength on both values passed.
                Gamepad.Instance(GameManager.CurrentConfig.PlayerIndex).vibrateFor(.4f, .4f, 333);
            }
        }

        protected override void initScenes()
        {
            base.initScenes();
            // The base scenes are built before loading starts.
            loader.startLoading();
        }

        public override void MainLoop()
        {
            // Sets the loading presence for each signed-in gamer on every frame.
            foreach (var s in Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers)
            {
                s.Presence.PresenceMode = Microsoft.Xna.Framework.GamerServices.GamerPresenceMode.AvatarNinja_LoadingStageState;
            }
            base.MainLoop();
        }

        bool accepted;

        public override void Dispose()
        {
            if (!accepted)
            {
                // An exception thrown while disposing the unused section is swallowed, so this
                // section's own base Dispose still runs.
                try
                {
                    if (loader.LoadedSection != null)
                        loader.LoadedSection.Dispose();
                }
                catch (Exception)
                {
                }
            }

            base.Dispose();
        }


    }
}
