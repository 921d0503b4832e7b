/*
 * Lazily created singleton 2D scene used as a background. It holds a large red rectangle, drawn
 * with a rays shader and offset from the screen centre, and a square rectangle left of centre that
 * shows a texture supplied through PlayerTexture. The constructor is protected, so the scene is
 * only obtained through Instance.
 */
using Barrage.Items._2D;
using Barrage.Scenes;
using Barrage.Shaders;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Elements.Cameras;
using Barrage.Meshes;
using Rectangle = Barrage.Items._2D.Rectangle;

namespace AvatarNinja.Scenes
{
    class BGScene : Scene2D
    {
        #region Instance
        private static BGScene instance;
        public static BGScene Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BGScene();
                }

                return instance;
            }
        }
        #endregion

        private Rectangle avatarRectangle;

        public Texture2D PlayerTexture
        {
            set
            {
                // The setter writes straight into the avatar rectangle's first material, which
                // exists once construction completes.
                avatarRectangle.Mesh.FirstMaterial.Texture = value;
            }
        }

        protected BGScene()
        {
            // The offset is 40% of the pseudo back-buffer width on X and minus 40% of its height
            // on Y.
            Vector2 center = new Vector2(Camera2D.PseudoBackBufferWidth * 0.4f, -Camera2D.PseudoBackBufferHeight * 0.4f);

            Rectangle bg = new Rectangle(
                new Vector2(4096,4096),
                new Color(158, 0, 0)
                );
            bg.Mesh.FirstMaterial.Specular = new Color(230, 230, 230);
            bg.RectangleMesh.Shader = ShaderManager.Shaders["BGRedRays"];
            bg.Motion.Translation = new Vector3(center, 0);
            this.Add(bg);

            // The avatar rectangle starts with no texture. It is square, with its side equal to
            // the pseudo back-buffer height, and is shifted left by 20% of the width.
            avatarRectangle = new Rectangle(null, new Vector2(Camera2D.PseudoBackBufferHeight));
            avatarRectangle.RectangleMesh.Shader = ShaderManager.Shaders["BGAvatar"];
            avatarRectangle.Motion.Translation = new Vector3(-Camera2D.PseudoBackBufferWidth * 0.2f, 0, 0);
            this.Add(avatarRectangle);
        }
    }
}
