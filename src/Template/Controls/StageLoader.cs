/*
 * A loader control that builds the next stage and its StageSection. startLoading turns physics off
 * and clears it before the base loader runs. Load waits for preloading to finish, prepares and
 * loads the next stage, wraps the stage in a StageSection and builds its scenes. PostLoad turns
 * physics back on. LoadedSection and LoadedStage stay null until Load has run.
 */
using System;
using Barrage.GUI;
using Barrage.GameUtils.Template.Controls;
using Barrage.GUI.Controls.GroupControls;
using Barrage.GameUtils.Game;
using Barrage.Global;
using AvatarNinja.Scores;
using AvatarNinja.Sections;
using Barrage.Meshes;
using Barrage.Meshes.Text;
using Barrage.GameUtils.Template;
using Barrage.GUI.Elements;
using Microsoft.Xna.Framework;
using Barrage.Textures;
using Microsoft.Xna.Framework.Graphics;
using AvatarNinja.Logic;
using AvatarNinja.Scenes;

namespace AvatarNinja.Template.Controls
{
    class StageLoader : Loader
    {
        /// <summary>
        /// ControlType returns this name.
        /// </summary>
        public const string Type = "StageLoader";

        private StageSection section;
        private Stage stage;

        public override string ControlType
        {
            get { return Type; }
        }

        public StageLoader(Layout layout)
            : base(layout)
        {
        }

        public override void startLoading()
        {
            Engine.Physics.Enabled = false;
            Engine.Physics.Clear();
            base.startLoading();
        }

        public StageSection LoadedSection
        {
            get { return section; }
        }

        public Stage LoadedStage
        {
            get { return stage; }
        }

        protected override void Load()
        {
            ((BaseGame)Engine.Game).WaitForPreloadFinish();
            GameManager.CurrentGame.PrepareNextStage();
            stage = GameManager.CurrentGame.LoadStage();
            // The section is built here, but its render processes are not.
            section = new StageSection(stage);
            section.InitScenes();
        }

        protected override void PostLoad()
        {
            Engine.Physics.Enabled = true;
        }
    }
}
