/*
 * Runs a stage in play. It builds the stage, HUD, pause menu and awards scenes, wires up a render
 * chain, and on every frame updates the game and handles pausing. The constructor hooks
 * stage-finished and level-passed events and loads the pause layout. InitScenes must run before
 * InitRenderProcesses, because the render setup reads the scenes it creates, and initScenes is
 * overridden to do nothing. A pause comes from Start, a disconnected pad, the system guide or the
 * trial limit. Flags for guide and trial pauses let Resume either run by itself or refuse.
 */
using System;
using Barrage;
using Barrage.Scenes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using AvatarNinja.Logic;
using Barrage.Input;
using AvatarNinja.Logic.Entities;
using AvatarNinja.Scenes;
using Barrage.GUI;
using Barrage.GUI.Controls;
using Barrage.GUI.Controls.GroupControls;
using Barrage.Language;
using Barrage.Render;
using Barrage.Global;
using Barrage.GameUtils.Render;

namespace AvatarNinja.Sections
{
    class StageSection : GameSection
    {
        protected StageScene scene;
        protected HUDScene HUDScene;
        protected Scene layoutScene;

        protected Stage stage;

        Layout pauseLayout;

        public StageSection(Stage stage)
        {
            GameManager.CurrentGame.OnStageFinished += OnStageFinished;
            this.stage = stage;
            stage.OnLevelPassed += OnLevelPassed;

            // Cancel on the menu group, cancel on the layout and the Resume button all lead to
            // Resume. Exit leads to ForceExit.
            pauseLayout = Layout.Load("Pause");
            (pauseLayout.GetControl("MainMenuGroup") as Group).OnCancel += OnResume;

            (pauseLayout.GetControl("MainMenuGroup/Resume") as Button).OnInteraction += OnResume;
            (pauseLayout.GetControl("MainMenuGroup/Exit") as Button).OnInteraction += OnExit;
            pauseLayout.OnCancel += OnResume;
        }

        /// <summary>
        /// When level 6 is reached in trial mode, the stage pauses behind the trial dialog.
        /// trialCausedPause then blocks Resume until the game is no longer a trial.
        /// </summary>
        void OnLevelPassed(Stage s)
        {
            if (s.HazardsManager.CurrentLevel == 6 && Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
            {
                Controls.IgnoreIndices = false;
                trialCausedPause = true;
                ShowTrialDialog();
                stage.Pause();
            }
        }

        /// <summary>
        /// The message shows the glyphs for the Start and A buttons. The result goes to
        /// OnTrialModeDialog.
        /// </summary>
        void ShowTrialDialog()
        {
            pauseLayout.ShowDialog(
                LanguageManager.Texts["TRIAL_ENDED_TITLE"],
                string.Format(
                LanguageManager.Texts["TRIAL_ENDED_{0}_{1}"], 
                ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.Start), 
                ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.A)),
                DialogOptions.Back,
                1000,
                OnTrialModeDialog);
        }

        void OnTrialModeDialog(DialogResult result, PlayerIndex whoPressed)
        {
            // OK tries the purchase and leaves the stage paused. Any other result ends the stage.
            if (result == DialogResult.OK)
                Barrage.GameUtils.Game.GameUtils.TryBuy(whoPressed, pauseLayout);
            else
                ForceExit();
        }

        /// <summary>
        /// The three OnResume overloads fit the handler signatures for group cancel, layout cancel
        /// and button press.
        /// </summary>
        bool OnResume(Group group, PlayerIndex whoPressed)
        {
            Resume();
            return true;
        }

        /// <summary>
        /// Returns without resuming while a trial pause holds in trial mode. Otherwise it clears
        /// the flag and releases the forced player index before resuming the stage.
        /// </summary>
        void Resume()
        {
            if (trialCausedPause &&  Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
                return;
            trialCausedPause = false;
            Barrage.Input.Controls.ClearForcedPlayerIndex();
            stage.Resume();
        }

        bool OnResume(Layout layout, PlayerIndex whoPressed)
        {
            Resume();
            return true;
        }

        void OnResume(Button buttonPressed, PlayerIndex whoPressed)
        {
            Resume();
        }

        public override int Id
        {
            get { return ExtendedGameState.Playing; }
        }

        public override void InitSection()
        {
            base.InitSection();
        }

        /// <summary>
        /// StageLoader calls this while loading. The HUD gets the stage scene's camera, so it must
        /// be created after that scene.
        /// </summary>
        public void InitScenes()
        {
            scene = new StageScene(stage);
            AddScene(scene);

            HUDScene = new HUDScene(stage);
            HUDScene.OnFinishConfirm += OnFinishConfirm;
            HUDScene.StageCamera = scene.GameCamera;
            AddScene(HUDScene);

            layoutScene = new LayoutScene(pauseLayout);
            AddScene(layoutScene);

            AddScene(Barrage.GameUtils.Awards.AwardsScene.Instance);
        }

        public void InitRenderProcesses()
        {
            initRenderProcesses();
        }

        protected override void initScenes()
        {
        }

        RenderPass2D reflectionPass;

        /// <summary>
        /// The reflection pass draws the scene from the inverted camera into ReflectionRT, and the
        /// scene gets that texture. The antialias pass draws the scene, and bloom reads its output.
        /// The final process draws the HUD, pause and awards scenes, running the reflection pass
        /// and then ANFinalPass on the bloom output as intermediate passes.
        /// </summary>
        protected override void initRenderProcesses()
        {
            reflectionPass = new RenderPass2D(false);
            reflectionPass.SetRenderTarget(AvatarNinjaGame.ReflectionRT, false);
            reflectionPass.MustClearDepth = true;
            reflectionPass.addSource(new SceneRenderData(scene, scene.InvertedCamera));
            scene.Reflection = reflectionPass.RenderTarget.GetTexture();
            
            RenderPass2D antialiasPass = AvatarNinjaGame.AntialiasPass;
            // The pass is shared through AvatarNinjaGame, so it is cleared before this section
            // adds its source.
            antialiasPass.Clear();
            
            antialiasPass.MustClearColor = false;
            antialiasPass.MustClearDepth = true;
            antialiasPass.ZCull = true;
            antialiasPass.addSource(scene);

            AddRenderProcess(new RenderProcess(antialiasPass));

            // bloom
            BloomRenderProcess bp = AvatarNinjaGame.BloomProcess;
            bp.BloomMultiplier = 1.5f;
            bp.SetSource(antialiasPass.RenderTarget.GetTexture());
            AddRenderProcess(bp);
            
            RenderProcess finalpp = new RenderProcess();
            finalpp.FinalRenderPass.MustClearColor = false;
            finalpp.FinalRenderPass.MustClearDepth = true;
            finalpp.FinalRenderPass.ZCull = false;
            finalpp.addSource(HUDScene);
            finalpp.addSource(layoutScene);
            finalpp.addSource(Barrage.GameUtils.Awards.AwardsScene.Instance);
            finalpp.addIntermediatePass(reflectionPass);
            
            finalPP = new ANFinalPass(bp.RenderTarget.GetTexture(), stage);
            // This is only the starting color; MainLoop replaces it each frame with the scene's
            // light color.
            finalPP.Color = new Color(249, 213, 71);
            finalpp.addIntermediatePass(finalPP);

            AddRenderProcess(finalpp);
        }

        ANFinalPass finalPP;

        void OnExit(Button buttonPressed, PlayerIndex whoPressed)
        {
            ForceExit();
        }

        /// <summary>
        /// Releases the forced player index and ends the stage in the game manager. It then picks
        /// the main menu as the next section.
        /// </summary>
        void ForceExit()
        {
            Barrage.Input.Controls.ClearForcedPlayerIndex();
            GameManager.CurrentGame.FinishStage();
            Finish(HUDScene.EFinishAction.Exit);
        }

        void OnFinishConfirm(HUDScene.EFinishAction action)
        {
            Finish(action);
        }

        /// <summary>
        /// Music stops only when there is game data, but the results are shown in both cases.
        /// </summary>
        void OnStageFinished(GameData data)
        {
            if (data != null)
            {
                Barrage.GameUtils.Audio.Jukebox.Instance.Stop();
            }

            HUDScene.ShowResults();
        }

        void Finish(HUDScene.EFinishAction action)
        {
            // Retry returns to Loading, which builds a new stage. Every other action goes to the
            // main menu.
            if (action == HUDScene.EFinishAction.Retry)
                Engine.Game.NextGameSectionId = ExtendedGameState.Loading;
            else
                Engine.Game.NextGameSectionId = (int)Barrage.GameUtils.Game.BarrageSectionIds.MainMenu;
        }

        bool guideCausedPause;
        bool trialCausedPause;

        public override void MainLoop()
        {
            foreach (var g in Gamer.SignedInGamers)
            {
                // Presence switches every 5000 ms. An even TotalTime / 5000 shows the score, and
                // an odd one shows the level. Example: 7200 ms gives 1, which shows the level.
                if (Barrage.Global.Timer.DefaultTimer.TotalTime / 5000 % 2 == 0)
                {
                    g.Presence.PresenceMode = GamerPresenceMode.AvatarNinja_InGame;
                    g.Presence.PresenceValue = (int)GameManager.CurrentGame.ScoreManager.CurrentScore;
                }
                else
                {
                    g.Presence.PresenceMode = GamerPresenceMode.AvatarNinja_InGame_Distance;
                    g.Presence.PresenceValue = (int)stage.HazardsManager.CurrentLevel;
                }
            }

            GameManager.CurrentGame.Update();

            HUDScene.Enabled = !stage.IsPaused;
            if (stage.IsPaused)
            {
                // A pause caused by the guide ends by itself once the guide closes. Otherwise the
                // pause menu is updated.
                if (guideCausedPause && !Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
                {
                    guideCausedPause = false;
                    Resume();
                }
                else
                    pauseLayout.Update();

                // Reopens the trial dialog if it was closed while trial mode still holds.
                if (trialCausedPause && Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode && !pauseLayout.IsDialogShown)
                    ShowTrialDialog();
            }
            else
            {
                PlayerCharacter pl = stage.PlayerCharacter;
                // A disconnected pad and the Start button both pause with the player index forced
                // to the stage owner. Clearing guideCausedPause stops this pause from ending when
                // the guide closes.
                if (!Gamepad.Instance(pl.Owner).Connected)
                {
                    guideCausedPause = false;
                    Controls.SetForcedPlayerIndex(pl.Owner);
                    stage.Pause();
                }
                if (Controls.Start(pl.Owner))
                {
                    guideCausedPause = false;
                    Controls.SetForcedPlayerIndex(pl.Owner);
                    stage.Pause();
                }
                // Setting this flag lets the guide-closed check above resume the stage later.
                if (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
                {
                    guideCausedPause = true;
                    stage.Pause();
                }
            }

            finalPP.Color = new Color(scene.CurrentLightColor);

            layoutScene.Enabled = stage.IsPaused;
        }

        public override void Dispose()
        {
            // Unhooks from the game before disposing the scenes and the stage. The second
            // GC.Collect reclaims objects whose finalizers ran during WaitForPendingFinalizers.
            Barrage.GameUtils.Audio.Jukebox.Instance.Stop();
            if (GameManager.CurrentGame != null)
            {
                GameManager.CurrentGame.OnStageFinished -= OnStageFinished;
            }

            if (scene != null)
                scene.Dispose();
            scene = null;
            if (HUDScene != null)
                HUDScene.Dispose();
            if (GameManager.CurrentGame != null)
                GameManager.CurrentGame.DisposeStage();
            HUDScene = null;

            stage = null;
            base.Dispose();

            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
        }
    }
}
