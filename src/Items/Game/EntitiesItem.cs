/*
 * Turns the stage's live hazards, bonuses and power-ups into per-frame draw data for one shared
 * EntitiesMesh, and plays a burst of crash particles when a shuriken hits a hazard. DoUpdate
 * empties the mesh's entity list and refills it with a world matrix and type codes for every
 * entity not yet released. Each matrix comes from one reused Motion whose parent is the entity's
 * world matrix, with an animated sway, bob or spin on top. The emitter has no steady birth rate,
 * so particles appear only through the stage's OnShurikenHit event.
 */
using Barrage;
using Barrage.Elements;
using Barrage.Items;
using Barrage.Meshes;
using Barrage.Textures;
using Microsoft.Xna.Framework.Graphics;
using AvatarNinja.Logic;
using AvatarNinja.Logic.Entities;
using System;
using Barrage.Global;
using System.Collections.Generic;
using AvatarNinja.Items.Game;
using Microsoft.Xna.Framework;

namespace AvatarNinja.Items.Game
{
    /// <summary>
    /// Item que se encarga de dibujar las entidades del juego
    /// </summary>
    class EntitiesItem : Node
    {
        EntitiesMesh mesh;
        Stage stage;
        /// <summary>
        /// Emitter for hit bursts. It is added as a child element so it updates and draws with this
        /// node.
        /// </summary>
        ParticleEmitter crashEmitter;
        /// <summary>
        /// Scratch Motion reused for every entity each frame, to build its matrix without
        /// allocating a new Motion.
        /// </summary>
        Motion temporalMotion = new Motion();

        /// <summary>
        /// Inicializa una nueva instancia de la clase EntitiesItem
        /// </summary>
        public EntitiesItem(Stage stage)
        {
            this.stage = stage;
            mesh = new EntitiesMesh();
            Item item = new Item(mesh);
            addElement(item);

            this.crashEmitter = new ParticleEmitter(TextureManager.Textures["Crash"], 64);
            // A birth rate of 0 means the emitter adds no particles by itself. Every particle
            // comes from the Emit calls in OnShurikenHit.
            this.crashEmitter.birthRate = 0;
            this.crashEmitter.lifespan = .4f;
            this.crashEmitter.baseColor = Vector3.One;
            this.crashEmitter.baseSize = 150;
            this.crashEmitter.baseSpeed = Vector3.Zero;

            this.crashEmitter.randomSpeed = new Microsoft.Xna.Framework.Vector3(1.5f, 1.5f, 0);
            this.crashEmitter.WorldTransform = true;

            this.crashEmitter.linearSizeVariation = 0;
            this.crashEmitter.quadraticSizeVariation = 0;

            addElement(this.crashEmitter);

            // The handler is attached once here. From then on, every shuriken hit on this stage
            // triggers a burst.
            stage.OnShurikenHit += OnShurikenHit;
        }

        private void OnShurikenHit(Stage stage, Hazard hazard)
        {
            // Each hit emits 16 particles at the hazard's world position. The random speed spreads
            // them in X and Y only.
            for (int i = 0; i < 16; i++)
            {
                this.crashEmitter.Emit(hazard.WorldPosition);
            }
        }

        /// <see cref="Element.DoUpdate"/>
        protected override void DoUpdate()
        {
            // This list belongs to the mesh, so clearing and refilling it here is how the mesh
            // learns what to draw this frame.
            List<EntitiesMesh.EntityData> entityData = mesh.EntityDataList;
            entityData.Clear();
            foreach (Hazard hazard in stage.Hazards)
                if (!hazard.Released)
                {
                    // Reset comes first because one Motion is shared by every entity. The Wall
                    // case, for example, sets only Scale.
                    temporalMotion.Reset();
                    EntitiesMesh.EntityData newEntity = new EntitiesMesh.EntityData();
                    // Parenting to the hazard's world matrix makes the rotation, translation and
                    // scale below local adjustments on top of its real placement.
                    temporalMotion.Parent= hazard.WorldMatrix;
                    switch (hazard.HazardType)
                    {
                        case HazardType.FloatingLog:
                            // The log rolls about the forward axis by up to 0.15 rad and bobs by
                            // up to 0.05. Adding 2.5 and 1.7 times the hazard's X to the phase
                            // keeps logs at different X positions out of step.
                            temporalMotion.Rotation = Quaternion.CreateFromAxisAngle(Vector3.Forward, .15f * (float)Math.Sin(.8f + Timer.DefaultTimer.TotalTimeSeconds + 2.5f * hazard.Position.X));
                            temporalMotion.Translation = new Vector3(0, .05f * (float)Math.Sin(2.1f + Timer.DefaultTimer.TotalTimeSeconds * .75f + 1.7 * hazard.Position.X), 0);
                            temporalMotion.Scale = new Vector3(.66f);
                            break;

                        case HazardType.HighWood:
                            // A high obstacle swings about the up axis by up to 0.5 rad and bobs
                            // twice as far as a log. It is drawn at a third of its size.
                            temporalMotion.Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, .5f * (float)Math.Sin(.8f + Timer.DefaultTimer.TotalTimeSeconds + 2.5f * hazard.Position.X));
                            temporalMotion.Translation = new Vector3(0, .1f * (float)Math.Sin(2.1f + Timer.DefaultTimer.TotalTimeSeconds * .75f + 1.7 * hazard.Position.X), 0);
                            temporalMotion.Scale = new Vector3(.33f);
                            break;

                        // Walls get no animation, only a 0.6 scale. Types without a case keep
                        // whatever Reset left.
                        case HazardType.Wall:
                            temporalMotion.Scale = new Vector3(.6f);
                            break;
                    }

                    newEntity.matrix = temporalMotion.WorldMatrix;
                    newEntity.entityType = EntitiesMesh.EntityType.Hazard;
                    // The enum value is stored as a plain int so the mesh can pick a model within
                    // the entity type.
                    newEntity.subType = (int)hazard.HazardType;
                    entityData.Add(newEntity);
                }

            foreach (Bonus bonus in stage.Bonuses)
                if (!bonus.Released)
                {
                    temporalMotion.Reset();
                    var bd = new EntitiesMesh.EntityData();
                    temporalMotion.Parent = bonus.WorldMatrix;

                    // Bonuses spin about the up axis at 4 rad per second of total timer time, all
                    // in phase.
                    temporalMotion.Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, Timer.DefaultTimer.TotalTimeSeconds * 4f);

                    temporalMotion.Scale = new Vector3(.6f);

                    bd.matrix = temporalMotion.WorldMatrix;
                    bd.entityType = EntitiesMesh.EntityType.Bonus;
                    bd.subType = (int)bonus.BonusType;
                    entityData.Add(bd);
                }

            // Power-ups use the same spin and scale as bonuses and differ only in their entity
            // type and subtype.
            foreach (PowerUp powerUp in stage.PowerUps)
                if (!powerUp.Released)
                {
                    temporalMotion.Reset();
                    var pd = new EntitiesMesh.EntityData();
                    temporalMotion.Parent = powerUp.WorldMatrix;

                    temporalMotion.Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, Timer.DefaultTimer.TotalTimeSeconds * 4f);

                    temporalMotion.Scale = new Vector3(.6f);

                    pd.matrix = temporalMotion.WorldMatrix;
                    pd.entityType = EntitiesMesh.EntityType.PowerUp;
                    pd.subType = (int)powerUp.PowerUpType;
                    entityData.Add(pd);
                }

            base.DoUpdate();
        }
    }
}
