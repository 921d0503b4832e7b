/*
 * Draws button hints above hazards while the hazard manager's current level is below 4. Each
 * update rebuilds three particle meshes, one each for jump, duck and attack hints. Every hazard
 * chooses a mesh by its type, its X position is projected from the stage camera into the HUD
 * camera, and one translucent sprite is appended to that mesh. The cameras are supplied only
 * through the write-only properties and are read on every update.
 */
using Barrage;
using AvatarNinja.Logic;
using Barrage.Elements;
using Barrage.Meshes;
using Barrage.Textures;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Shaders;
using AvatarNinja.Logic.Entities;

namespace AvatarNinja.Items.Game
{
	class ButtonTipsItem : Item
	{
		const float PARTICLE_SIZE = 40000;

		ParticleMesh jumpParticles;
		ParticleMesh duckParticles;
		ParticleMesh attackParticles;

		Stage stage;

		Camera stageCamera;
		Camera hudCamera;

		public Camera StageCamera
		{
			set { stageCamera = value; }
		}

		public Camera HUDCamera
		{
			set { hudCamera = value; }
		}

		public ButtonTipsItem(Stage stage)
		{
			this.stage = stage;

			// Each mesh holds at most 32 sprites, so at most 32 hints of one kind can be shown at
			// a time.
			jumpParticles = new ParticleMesh(TextureManager.Textures["TipJump"], 32, ShaderManager.Shaders["AlphaParticle"]);
			addMesh(jumpParticles);

			duckParticles = new ParticleMesh(TextureManager.Textures["TipDuck"], 32, ShaderManager.Shaders["AlphaParticle"]);
			addMesh(duckParticles);

			attackParticles = new ParticleMesh(TextureManager.Textures["TipAttack"], 32, ShaderManager.Shaders["AlphaParticle"]);
			addMesh(attackParticles);
		}

		protected override void DoUpdate()
		{
			// Visibility is rechecked every frame, but the sprites are still rebuilt while the
			// item is hidden.
			Visible = stage.HazardsManager.CurrentLevel < 4;
			// Counts are reset before the loop, so the meshes hold only the hazards that exist in
			// this frame.
			jumpParticles.ParticleNumber = 0;
			duckParticles.ParticleNumber = 0;
			attackParticles.ParticleNumber = 0;

			ParticleMesh particles;
			Vector3 projection;
			foreach (Hazard hazard in stage.Hazards)
			{
				particles = null;

				switch (hazard.HazardType)
				{
					case HazardType.FloatingLog:
						particles = jumpParticles;
						break;
					case HazardType.HighWood:
						particles = duckParticles;
						break;
					case HazardType.Wall:
						particles = attackParticles;
						break;
				}

				// Hazards of any other type leave particles null and get no hint; once a mesh is
				// full, further hazards of that kind are skipped.
				if (particles != null && particles.ParticleNumber < particles.MaxParticles)
				{
					// Hints sit at Y = -1 in stage space; when the projection returns false, the
					// hazard gets no hint this frame.
					if (Camera.TransformProjections(stageCamera, hudCamera, new Vector3(hazard.Position.X, -1, 0), out projection))
					{
						particles.ParticleData[particles.ParticleNumber].Position = projection;
						// An alpha of 190 out of 255 draws the hint partly transparent.
						particles.ParticleData[particles.ParticleNumber].Color = new Color(255, 255, 255, 190);
						particles.ParticleData[particles.ParticleNumber].Size = PARTICLE_SIZE;
						particles.ParticleNumber++;
					}
				}
			}
			base.DoUpdate();
		}

		protected override void DoRender()
		{
			base.DoRender();
		}
	}
}
