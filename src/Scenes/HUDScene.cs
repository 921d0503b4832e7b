/*
 * A 2D scene that puts the in-game HUD nodes for a stage behind a fixed camera. The results node
 * stays hidden until ShowResults. Its confirmation is passed on to OnFinishConfirm subscribers as
 * an EFinishAction: retry, continue or exit.
 */
using Barrage;
using Barrage.Elements.Cameras;
using Barrage.Scenes;

namespace AvatarNinja.Scenes
{
    class HUDScene : Scene2D
    {
        public enum EFinishAction
        {
            Retry,
            Continue,
            Exit
        }

        public delegate void FinishConfirmation(EFinishAction action);

        /// <summary>
        /// Milliseconds the results show the place reached before the score chart and the buttons.
        /// </summary>
        public const uint GameEndLingerTime = 3000;

        private FinishConfirmation finishConfirm;

        public event FinishConfirmation OnFinishConfirm
        {
            add { finishConfirm += value; }
            remove { finishConfirm -= value; }
        }

        protected Logic.Stage stage;

        private Items.Game.ResultsNode results;
        private Items.Game.ButtonTipsItem buttonTips;

        public HUDScene(Logic.Stage stage)
            : base()
        {
            this.stage = stage;

            // The same static camera is handed to buttonTips as its HUD camera below.
            Camera = new StaticCamera3D();

            buttonTips = new AvatarNinja.Items.Game.ButtonTipsItem(stage);
            buttonTips.HUDCamera = Camera;

            Add(buttonTips);

            Items.Game.DangerWarning warning = new Items.Game.DangerWarning(stage);

            Add(warning);

            Items.Game.BasicHUDNode basicHUD = new AvatarNinja.Items.Game.BasicHUDNode(stage);

            Add(basicHUD);

            Items.Game.LevelUpNode levelUp = new AvatarNinja.Items.Game.LevelUpNode(stage);

            Add(levelUp);

            Items.Game.CountdownNode countdown = new AvatarNinja.Items.Game.CountdownNode(stage);

            Add(countdown);

            results = new AvatarNinja.Items.Game.ResultsNode(stage);

            results.Visible = false;

            // ResultsNode declares its own delegate type; its parameter is this scene's
            // EFinishAction, so OnConfirm fits it directly.
            results.OnConfirm += new AvatarNinja.Items.Game.ResultsNode.FinishConfirmation(OnConfirm);

            Add(results);
        }

        /// <summary>
        /// Write-only; the camera is passed straight to buttonTips.
        /// </summary>
        public Barrage.Elements.Camera StageCamera { set { buttonTips.StageCamera = value; } }

        protected void InvokeFinishConfirm(EFinishAction action)
        {
            // The check skips the call when nobody has subscribed.
            if (finishConfirm != null)
            {
                finishConfirm(action);
            }
        }

        private void OnConfirm(EFinishAction action)
        {
            InvokeFinishConfirm(action);
        }

        public void ShowResults()
        {
            results.Show();
        }
    }
}
