/*
 * Draws the entities listed in EntityDataList, one instanced mesh per model. The constructor loads
 * eleven models and maps a key, entity type times 100 plus subtype, to the model's index in
 * entityMeshes. Render rebuilds every mesh's instances from the current list, then uploads and
 * draws each mesh. Callers fill EntityDataList before calling Render.
 */
using System.Collections.Generic;
using Barrage;
using Barrage.Meshes;
using Microsoft.Xna.Framework;

namespace AvatarNinja.Items.Game
{
    class EntitiesMesh : Mesh
    {
        public enum EntityType
        {
            Hazard,
            Bonus,
            PowerUp
        }

        public struct EntityData
        {
            public Matrix matrix;
            public EntityType entityType;
            public int subType;
        }

        /// <summary>
        /// These keys equal the EntityType value times 100, so they match the key Render builds:
        /// Bonus is 1 and PowerUp is 2.
        /// </summary>
        private const int BonusKey = 100;
        private const int SpecialBonusKey = 102;
        private const int PowerUpKey = 200;

        /// <summary>
        /// The values in assignedEntity are positions in this list, so the constructor must call
        /// addEntity in the same order it assigns indices.
        /// </summary>
        List<InstancedMesh> entityMeshes = new List<InstancedMesh>();

        /// <summary>
        /// Two subtypes can share a mesh: keys 100 and 101 both draw mesh 3, and keys 102 and 103
        /// both draw mesh 4.
        /// </summary>
        Dictionary<int, int> assignedEntity = new Dictionary<int,int>(10);

        public List<EntityData> EntityDataList { get { return entityData; } }

        List<EntityData> entityData = new List<EntityData>(20);

        private void addEntity(string entityName)
        {
            var instance = new InstancedMesh(entityName + "/body");
            entityMeshes.Add(instance);
            instance.FirstMaterial.Ambient = new Microsoft.Xna.Framework.Graphics.Color(64, 64, 64, 255);
            instance.FirstMaterial.Shininess = 40;
            instance.FirstMaterial.Vector4ArrayParameters.Add(new Vector4[16]);
            instance.Shader = Barrage.Shaders.ShaderManager.Shaders["Entity"];
        }

        public EntitiesMesh()
        {
            addEntity("FloatingLog");
            assignedEntity.Add(0, 0);
            addEntity("SpikeBall");
            assignedEntity.Add(1, 1);
            addEntity("BreakableLog");
            assignedEntity.Add(2, 2);
            addEntity("Bonus");
            assignedEntity.Add(BonusKey + 1, 3);
            assignedEntity.Add(BonusKey + 0, 3);
            addEntity("SpecialBonus");
            assignedEntity.Add(SpecialBonusKey + 0, 4);
            assignedEntity.Add(SpecialBonusKey + 1, 4);
            addEntity("PowerUpScore");
            assignedEntity.Add(PowerUpKey + 0, 5);
            addEntity("PowerUpMultiplier");
            assignedEntity.Add(PowerUpKey + 1, 6);
            addEntity("PowerUpInvulnerability");
            assignedEntity.Add(PowerUpKey + 2, 7);
            addEntity("PowerUpPerfectRythm");
            assignedEntity.Add(PowerUpKey + 3, 8);
            addEntity("PowerUpShield");
            assignedEntity.Add(PowerUpKey + 4, 9);
            addEntity("PowerUpRecoverConcentration");
            assignedEntity.Add(PowerUpKey + 5, 10);
        }
        /// <summary>
        /// One Motion is reused for every entry in Render, each time with that entry's matrix under
        /// the parent passed to Render.
        /// </summary>
        Motion temporalMotion = new Motion();

        public override void Render(Motion motion)
        {
            temporalMotion.Parent = motion;

            foreach (InstancedMesh m in entityMeshes)
            {
                // Clearing first keeps the previous frame's entities from being drawn again.
                m.ClearInstances();
            }

            foreach (EntityData data in entityData)
            {
                temporalMotion.Matrix = data.matrix;
                temporalMotion.Update();

                // A PowerUp with subType 2 gives 2 * 100 + 2 = 202, which maps to mesh 7. A type
                // and subtype pair the constructor never registered throws KeyNotFoundException.
                int index = (int)data.entityType * 100 + data.subType;

                index = assignedEntity[index];

                InstancedMesh entityMesh = entityMeshes[index];

                entityMesh.AddInstance(temporalMotion, true);
            }

            foreach (InstancedMesh m in entityMeshes)
            {
                m.UpdateData();
                m.Render(motion);
            }
        }
    }
}
