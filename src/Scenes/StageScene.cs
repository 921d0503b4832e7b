/*
 * Sets up the in-game scene: skybox, game camera, light, water, shadows, forest backdrop, player,
 * entities and an inverted camera that follows the game camera. The light and skybox are tinted by
 * a colour taken from the current hazard level. The constructor applies that colour at once, and
 * each Update moves towards it gradually. Render hides water and shadows whenever the active
 * camera is the inverted one.
 */
using System.Linq;
using Barrage;
using Barrage.Elements;
using Barrage.Items;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Elements.Cameras;
using Barrage.GameUtils.Logic;
using Barrage.Global;
using AvatarNinja.Items.Game;

namespace AvatarNinja.Scenes
{
    /// <summary>
    /// Scene que configura losdistintos items del juego.
    /// </summary>
    internal class StageScene : Scene
    {
        private Logic.Stage stage;
        private Camera invertedCamera;
        private PlayerItem avatarItem;
        private WaterItem water;
        private EntitiesItem entities;
        private Barrage.Elements.Light light;
        private ShadowsItem shadows;
        private GameCamera gameCamera;
        private Barrage.Items.Skybox skybox;

        /// <summary>
        /// Camara invertida.;
        /// </summary>
        public Camera InvertedCamera
        {
            get { return invertedCamera; }
        }

        /// <summary>
        /// Reflejo del jugador.
        /// </summary>
        public Texture2D Reflection
        {
            // Write-only. The assigned texture goes straight to the water item.
            set { water.Texture = value; }
        }

        /// <summary>
        /// Obtiene la <see cref="GameCamera">GameCamera</see>.
        /// </summary>
        public GameCamera GameCamera
        {
            get { return this.gameCamera; }
        }

        /// <summary>
        /// Gets the lighting conditions from the current level.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="desiredColor">Color of the desired.</param>
        public static void GetLightingConditions(uint level, out Vector3 desiredColor)
        {
            // The hue repeats every 20 levels: level 5 gives 5/19 ≈ 0.263 and level 20 gives 0
            // again. Saturation 0.2 and value 1 keep the tint pale.
            desiredColor = GameMath.HSVtoRGB(new Vector3(level % 20 / 19f, .2f, 1)).ToVector3();
        }

        /// <summary>
        /// Inicializa una nueva instancia de la clase StageScene 
        /// </summary>
        public StageScene(Logic.Stage stage)
        {
            skybox = new Skybox("Skybox");
            skybox.Mesh.Shader = Barrage.Shaders.ShaderManager.Shaders["StageSkybox"];
            Add(skybox);

            this.stage = stage;
            this.gameCamera = new GameCamera(stage);

            Camera = gameCamera;
            Add(gameCamera);

            Color lightColor = new Color(0.982f, 0.849f, 0.715f);
            light = new Light(lightColor);
            light.Ambient = lightColor;
            light.Specular = lightColor;
            light.Attenuation = new Vector3(1, 0, 0);
            light.Motion.Translation = new Vector3(100000f, 150000f, 400000f);
            // The light is oriented by a look-at from its position with Z flipped towards the
            // origin. The rotation is then taken from that matrix.
            light.Motion.Rotation = Quaternion.CreateFromRotationMatrix(Matrix.CreateLookAt(light.Motion.Translation*new Vector3(1,1,-1), Vector3.Zero, Vector3.UnitY));
            Add(light);
            addLight(light);

            water = new WaterItem(stage);
            this.Add(water);

            shadows = new ShadowsItem(stage);
            this.Add(shadows);

            this.Add(new BackgroundItem(stage));

            avatarItem = new PlayerItem(this.stage);
            Add(avatarItem);

            entities = new EntitiesItem(stage);
            Add(entities);

            this.invertedCamera = new InvertedCamera(gameCamera);
            Add(invertedCamera);

            // The first colour is applied directly rather than blended, so the scene starts
            // already matching its level. The skybox is tinted only in Update.
            Vector3 newLight;
            GetLightingConditions(stage.HazardsManager.CurrentLevel, out newLight);
            this.currentLightColor = newLight;
            this.light.Specular = this.light.Ambient = this.light.Diffuse =
                new Color(newLight);
        }

        private Vector3 currentLightColor;

        public Vector3 CurrentLightColor
        {
            get { return currentLightColor; }
        }

        /// <see cref="Scene.Update"/>
        public override void Update()
        {
            Vector3 newLight;
            GetLightingConditions(stage.HazardsManager.CurrentLevel, out newLight);

            // Each update closes 1% of the gap to the level colour, so after about 69 updates half
            // of a level change has been applied (0.99^69 ≈ 0.5).
            currentLightColor = Vector3.Lerp(this.currentLightColor, newLight, .01f);
            this.light.Ambient = this.light.Diffuse = this.light.Specular =
                new Color(this.currentLightColor);

            this.skybox.Diffuse =
                new Color(this.currentLightColor);
            
            base.Update();
        }

        /// <see cref="Scene.Render"/>
        public override void Render()
        {
            // This is a reference comparison with the inverted camera. Water and shadows draw for
            // any other camera.
            water.Visible = Camera != InvertedCamera;
            shadows.Visible = Camera != InvertedCamera;
            base.Render();
        }

        /// <summary>
        /// Dispose del stage.
        /// </summary>
        public override void Dispose()
        {
            // The stage reference is dropped before the base dispose.
            stage = null;
            base.Dispose();
        }
    }
}
