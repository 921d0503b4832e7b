/*
 * Builds a flat, textured water quad in the XZ plane, 200 units wide along X and 40 deep along Z.
 * The four vertices are drawn as a two-triangle strip with the "Water2" shader.
 */
using Barrage.GameUtils.Meshes;
using Microsoft.Xna.Framework.Graphics;
using Barrage;
using Barrage.Global.Vertex;
using Microsoft.Xna.Framework;

namespace AvatarNinja.Meshes
{
    class WaterMesh : UserVertexMesh<VertexNormalMap>
    {
        #region Constructor

        public WaterMesh()
        {
            initMesh();

            Material m = new Material();
            // The same "Water" texture is set as the main texture and also added to the material's
            // texture list.
            m.Texture = Barrage.Textures.TextureManager.Textures["Water"];
            m.Ambient = Color.Gray;
            m.Textures.Add(Barrage.Textures.TextureManager.Textures["Water"]);
            m.Shininess = 40;

            materials.Add(m);

            shader = Barrage.Shaders.ShaderManager.Shaders["Water2"];
        }

        #endregion

        #region UserVertexMesh Overrides

        public override PrimitiveType PrimitiveType
        {
            get { return PrimitiveType.TriangleStrip; }
        }

        public override int PrimitiveCount
        {
            // Four strip vertices make exactly two triangles: (0,1,2) and (1,2,3).
            get { return 2; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Vertices run left to right and then front to back so the strip covers the quad. UVs map
        /// the corners from 0 to 1, and every vertex shares the same three direction vectors
        /// because the surface is flat.
        /// </summary>
        private void initMesh()
        {
            initMesh(4);

            Vertices[0] = new VertexNormalMap(new Vector3(-100, 0, 20), new Vector2(0, 0), Vector3.Up, Vector3.Forward, Vector3.Left);
            Vertices[1] = new VertexNormalMap(new Vector3(100, 0, 20), new Vector2(1, 0), Vector3.Up, Vector3.Forward, Vector3.Left);
            Vertices[2] = new VertexNormalMap(new Vector3(-100, 0, -20), new Vector2(0, 1), Vector3.Up, Vector3.Forward, Vector3.Left);
            Vertices[3] = new VertexNormalMap(new Vector3(100, 0, -20), new Vector2(1, 1), Vector3.Up, Vector3.Forward, Vector3.Left);
        }

        #endregion
    }
}
