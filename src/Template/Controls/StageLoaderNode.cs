using Barrage;
using Barrage.GameUtils.Meshes;
using Barrage.GameUtils.Template;
using Barrage.Meshes.Text;
using Barrage.Elements;
using Barrage.Language;
using Barrage.GameUtils.Scores;
using Barrage.GameUtils.Template.Controls;
using Barrage.Global;
using Barrage.GUI.Controls;
using Barrage.Meshes;
using Barrage.Textures;
using AvatarNinja.Scores;
using AvatarNinja.Logic;

namespace AvatarNinja.Template.Controls
{
	class StageLoaderNode : Node
	{
		StageLoader loader;
		TextMesh loadingText;
        /// <summary>
        /// Starts at ELoadState's default value, so if the loader begins in that state no status
        /// text is set until the state changes.
        /// </summary>
        ELoadState lastState;

		public StageLoaderNode(StageLoader loader)
		{
			this.loader = loader;

			Item dialog = new Item();

			HUDRectangle rectangle = new HUDRectangle(new Microsoft.Xna.Framework.Vector2(420, 250));
			dialog.addMesh(rectangle);

			TextMesh title = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Microsoft.Xna.Framework.Vector2(0, 100), Barrage.Meshes.Text.HorizontalAlignment.Center), 40);
			title.FirstMaterial.Diffuse = GameTemplate.DialogTitleColor;
			dialog.addMesh(title);

			TextBoxMesh description = new TextBoxMesh(GameTemplate.StandardFont, new TextBoxDrawProperties(Barrage.Meshes.Text.HorizontalAlignment.Left, new Microsoft.Xna.Framework.Vector2(380, 165), 1, Barrage.Meshes.Text.VerticalAlignment.Center, new Microsoft.Xna.Framework.Vector2(0, -10)));

			// The entry is cast with as, so a missing entry and an entry of another type both lead
			// to the game-goal text.
			GameHighscore best = GameP2PScoreManager.Instance.BestEntry(GameManager.CurrentConfig.PlayerIndex, out uint ranking) as GameHighscore;
			if (best != null)
			{
				title.Text = LanguageManager.Texts["YOUR_BEST_SCORE"];
				string positionInWorld;
				// In trial mode a translated trial label replaces the numeric rank.
				if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
				{
					positionInWorld = LanguageExtender.Translate("TRIAL_MODE");
				}
				else
				{
					// The ranking is zero-based: 0 is shown as "1", and 1233 is shown as "1,234"
					// with a group separator.
					positionInWorld = GameMath.UIntToString(ranking + 1, "#,0");
				}
				description.Text = string.Format(LanguageExtender.Translate("BEST_SCORE: {0}"), GameMath.LongToString(best.Score, "#,0")) + "\n" + string.Format(LanguageExtender.Translate("LEVEL: {0}"), best.MaxLevel) + "\n" + string.Format(LanguageExtender.Translate("WORLD_RANKING: {0}"), positionInWorld);
			}
			else
			{
				title.Text = LanguageManager.Texts["GAME_GOAL"];
				// The glyph of the JUMP button is inserted into the goal description.
				description.Text = string.Format(LanguageManager.Texts["GAME_GOAL_DESCRIPTION_{0}"], ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.JUMP));
			}
			dialog.addMesh(description);

			addElement(dialog);

			Item loading = new Item();

			loadingText = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, Microsoft.Xna.Framework.Vector2.Zero, Barrage.Meshes.Text.HorizontalAlignment.Center), 40);
			loading.addMesh(loadingText);
			loading.Motion.Translation = new Microsoft.Xna.Framework.Vector3(0, -150, 0);

			addElement(loading);
		}

		protected override void DoUpdate()
		{
			ELoadState state = loader.LoadState;
			if (state != lastState)
			{
				// States other than these two leave the previous status text in place.
				switch (loader.LoadState)
				{
                    case ELoadState.LOADING_LEVEL:
						loadingText.Text = LanguageExtender.Translate("LOADING_PLEASE_WAIT");
						break;
					case ELoadState.LOADING_FINISHED:
						// When confirmation is needed, the player is prompted to press JUMP;
						// otherwise the waiting text stays.
						if (loader.NeedsUserConfirm)
						{
							loadingText.Text = string.Format(LanguageExtender.Translate("PRESS_{0}_TO_CONTINUE"), ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.JUMP));
						}
						else
						{
							loadingText.Text = LanguageExtender.Translate("LOADING_PLEASE_WAIT");
						}
						break;
				}
			}
			lastState = state;
			// Total time is split into 500-unit slots, and every third slot is transparent: 1200
			// gives slot 2, which is white, while 1600 gives slot 3, which is transparent.
			loadingText.FirstMaterial.Diffuse = ((int)(Timer.DefaultTimer.TotalTime / 500) % 3 == 0) ? Microsoft.Xna.Framework.Graphics.Color.TransparentWhite : Microsoft.Xna.Framework.Graphics.Color.White;
			base.DoUpdate();
		}
	}
}
