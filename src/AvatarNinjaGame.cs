/*
 * Entry game class for the engine: it loads the game configuration, registers the game's menu
 * template, maps section ids to section objects and preloads every asset folder before the base
 * preload runs. The award and peer-to-peer score managers are updated once after the configuration
 * loads and again on every main-loop pass outside active gameplay. Awards are saved before the
 * base class finishes a game. The static render targets and passes are shared across the game;
 * each is created lazily on first access, sized from the back buffer at that moment, and reused
 * afterwards.
 */
using Barrage.Render.Passes;
using Barrage.Textures;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Barrage;
using Barrage.Global;
using Barrage.GameUtils.Awards;
using Barrage.GameUtils.Game;
using Barrage.GameUtils.Scores;
using Barrage.GameUtils.Template;
using Barrage.GUI;
using Barrage.Render;
using Barrage.Scenes;
using Microsoft.Xna.Framework.Media;
using Barrage.GameUtils.Render;
using Barrage.ContentPipeline;
using AvatarNinja.Scores;
using AvatarNinja.Template;
using AvatarNinja.Sections;
using AvatarNinja.Config;

namespace AvatarNinja
{
    internal class AvatarNinjaGame : BaseGame
    {
        /// <summary>
        /// Passed to the base constructor, so every instance of the game is built with this one
        /// container name.
        /// </summary>
        public const string ContainerName = "AvatarNinja";

        /// <summary>
        /// Backing field for ReflectionRT; it stays null until the property is first read.
        /// </summary>
        private static RenderTarget2D reflectionRT;

        public AvatarNinjaGame()
            : base(ContainerName)
        {
        }

        public override void LoadConfig()
        {
            // The configuration is loaded first, and only then are the award and score managers
            // updated.
            GameConfig.LoadConfig();

            AwardManager.Instance.Update();

            GameP2PScoreManager.Instance.Update();
        }

        public override void MainLoop()
        {
            base.MainLoop();

            // The managers are skipped while the game itself is being played and run after the
            // base loop in every other state, including menus, pause and post-game.
            if (state != (int)BaseGameStates.Game)
            {
                AwardManager.Instance.Update();
                GameP2PScoreManager.Instance.Update();
            }
        }

        protected override void LoadTemplate()
        {
            TemplateManager.Templates.AddTemplate(ExtendedGameTemplate.Template, new ExtendedGameTemplate());
        }

        protected override bool IsSignInSafe(int state)
        {
            // Sign-in changes are treated as safe in every state except the awards animation and
            // post-game.
            return state != (int)BaseGameStates.AwardsAnimation
                && state != (int)BaseGameStates.PostGame;
        }

        protected override bool IsMenuState(int state)
        {
            // Any state other than the awards animation, active play or pause counts as a menu
            // state.
            return state != (int)BaseGameStates.AwardsAnimation
                && state != (int)BaseGameStates.Game
                && state != (int)BaseGameStates.Paused;
        }

        public override void FinishGame()
        {
            // Awards are saved before the base class tears the game down.
            AwardManager.Instance.Save();
            base.FinishGame();
        }

        public override Barrage.GameSection GetSection(int sectionId)
        {
            // Ids not matched here, including any engine ids other than the three listed, fall
            // through to the base class after the switch.
            switch (sectionId)
            {
                case (int)BarrageSectionIds.MainMenu:
                    return new MainMenuSection();
                case (int)BarrageSectionIds.Loading:
                    return new LoadingSection();
                case (int)BarrageSectionIds.Settings:
                    return new SettingsSection();
                case ExtendedGameState.HighScores:
                    return new HighScoresSection();
                case ExtendedGameState.Extras:
                    return new ExtrasSection();
                case ExtendedGameState.HowToPlay:
                    return new GameInstructionsSection();
                case ExtendedGameState.Credits:
                    return new CreditsSection();
                case ExtendedGameState.OtherGames:
                    return new OtherGamesSection();
            }

            return base.GetSection(sectionId);
        }

        protected override void PreloadThings()
        {
            // These folders are queued before base.PreloadThings runs; each call names one content
            // folder and the asset type loaded from it.
            BaseGame.preloadAssetDir<Texture>("Textures/");
            BaseGame.preloadAssetDir<Texture>("Textures/Credits/");
            BaseGame.preloadAssetDir<Texture>("Textures/GUI/");
            BaseGame.preloadAssetDir<Texture>("Textures/HowToPlay/");
            BaseGame.preloadAssetDir<Texture>("Textures/HUD/");
            BaseGame.preloadAssetDir<Texture>("Textures/OtherGames/");
            BaseGame.preloadAssetDir<Texture>("Textures/Awards/");
            BaseGame.preloadAssetDir<SoundEffect>("Sounds/");
            BaseGame.preloadAssetDir<Song>("Music/");
            BaseGame.preloadAssetDir<Song>("MenuMusic/");
            BaseGame.preloadAssetDir<XmlSource>("Layouts/");
            BaseGame.preloadAssetDir<Effect>("Shaders/");

            base.PreloadThings();
        }

        public static RenderTarget2D ReflectionRT
        {
            get
            {
                if (reflectionRT == null)
                {
                    // The target is half the back buffer in each dimension, for example 640x360
                    // for a 1280x720 buffer. Because it is created once, later back-buffer changes
                    // do not resize it.
                    reflectionRT = RenderPass2D.CreateRenderTarget(Engine.BackBufferSize * 0.5f);
                }
                return reflectionRT;
            }
        }

        static RenderPass2D avatarBGPass;
        public static RenderPass2D AvatarBGPass
        {
            get
            {
                if (avatarBGPass == null)
                {
                    // The pass is square, with its side equal to the back-buffer height, for
                    // example 720x720 on a 720-pixel-high buffer.
                    avatarBGPass = new RenderPass2D(
                        new Vector2(
                            Engine.BackBufferHeight,
                            Engine.BackBufferHeight
                        ));
                }
                return avatarBGPass;
            }
        }

        static RenderPass2D aaPass;
        public static RenderPass2D AntialiasPass
        {
            get
            {
                if (aaPass == null)
                {
                    // The pass is full back-buffer size with four-sample multisampling.
                    aaPass = new AntialiasRenderPass(Engine.BackBufferSize, MultiSampleType.FourSamples);
                }
                return aaPass;
            }
        }

        static BloomRenderProcess bloomProcess;
        public static BloomRenderProcess BloomProcess
        {
            get
            {
                if (bloomProcess == null)
                {
                    bloomProcess = new BloomRenderProcess(null);
                    // The bloom process is created without an argument and then given its own
                    // render target made with RenderPass2D's default size.
                    bloomProcess.SetRenderTarget(RenderPass2D.CreateRenderTarget(), true);
                }
                return bloomProcess;
            }
        }
    }
}
