using Barrage.GameUtils.Sections;
using Barrage.GUI;
using Barrage.Scenes;
using Barrage.Render;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarNinja.Sections
{
    /// <summary>
    /// Seccion base del fondo animado.
    /// </summary>
    internal abstract class BGSection : LayoutSection
    {
        #region Miembros

        private Scenes.BGScene bgScene;
        private Scenes.BGAvatarScene bgAvatarScene;
        #endregion
        #region Propiedades

        /// <summary>
        /// <see cref="BGScene"/> de esta seccion.
        /// </summary>
        protected Scenes.BGScene BGScene
        {
            get { return bgScene; }
        }
        #endregion
        #region Constructores

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="BGSection">BGSection</see>.
        /// </summary>
        /// <param name="layout">Layout que utilizara esta seccion.</param>
        public BGSection(Layout layout)
            : base(layout)
        {
        }

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="BGSection">BGSection</see>.
        /// </summary>
        /// <param name="layout">Ruta al layout que utilizara esta seccion.</param>
        public BGSection(string layout)
            : base(layout)
        {
        }
        #endregion
        #region Métodos

        /// <see cref="Section.initScenes">Section.initScenes</see>
        protected override void initScenes()
        {
            // Base scenes are set up first so the background scenes are added after them.
            base.initScenes();

            // The avatar scene is a shared instance, so the viewpoint change persists between
            // sections that use it.
            this.bgAvatarScene = Scenes.BGAvatarScene.Instance;
            this.bgAvatarScene.AvatarCamera.ChangeViewpoint();
            this.AddScene(this.bgAvatarScene);

            // Both background scenes are singletons, so every section built on this class shares
            // the same background state.
            this.bgScene = Scenes.BGScene.Instance;
            this.AddScene(this.bgScene);
        }

        /// <see cref="Section.initRenderProcesses">Section.initRenderProcesses</see>
        protected override void initRenderProcesses()
        {
            // The avatar pass is shared and reused by every background section, so it is cleared
            // before this section adds its own source.
            RenderPass2D bgAvatarSceneRP = AvatarNinjaGame.AvatarBGPass;
            bgAvatarSceneRP.Clear();
            // Magenta fill colour for the avatar render target, behind everything the avatar scene
            // draws.
            bgAvatarSceneRP.BackgroundColor = new Color(255, 0, 255);
            bgAvatarSceneRP.MustClearColor = true;
            bgAvatarSceneRP.MustClearDepth = true;
            bgAvatarSceneRP.addSource(this.bgAvatarScene);

            // The background scene reads the avatar through this texture, so the render target has
            // to exist before the texture is taken.
            this.bgScene.PlayerTexture = bgAvatarSceneRP.RenderTarget.GetTexture();

            RenderProcess bgProcess = new RenderProcess();
            bgProcess.FinalRenderPass.MustClearColor = false; //no limpiar despues de que se una el playerRP con el bgRP y el awardsRP
            bgProcess.FinalRenderPass.MustClearDepth = false;
            // The avatar pass runs as an intermediate step so its texture is filled before the
            // background scene samples it.
            bgProcess.addIntermediatePass(bgAvatarSceneRP);
            bgProcess.addSource(this.bgScene);
            // Source order sets the draw order: background, the section's own controls, the
            // rectangle post-process, then awards on top.
            bgProcess.addSource(this.DefaultScene);
            bgProcess.addSource(new PostprocessScene(null, Barrage.Shaders.ShaderManager.Shaders["BGRectangle"]));
            bgProcess.addSource(Barrage.GameUtils.Awards.AwardsScene.Instance);
            base.renderProcesses.Add(bgProcess);
        }
        #endregion
        #region Metodos de actualizacion

        /// <see cref="Section.MainLoop">Section.MainLoop</see>
        public override void MainLoop()
        {
            base.MainLoop();
        }
        #endregion
    }
}
