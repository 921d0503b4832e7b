/*
 * Menu section listing three other games, each with a translated description, box art and a
 * screenshot. It is reached through the OtherGames id. A cancel from either the layout or the game
 * list goes to Back, which sets the next section to Extras. Every pass through MainLoop first sets
 * the presence of each signed-in gamer, then runs the base loop. All texts and textures are looked
 * up when the section is constructed, so they must already be loaded.
 */
using System.Collections.Generic;
using Barrage.GameUtils.Template.Controls;
using Barrage.Global;
using Barrage.GUI;
using Barrage.GUI.Controls;
using Barrage.Textures;
using Barrage.Language;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarNinja.Sections
{
	class OtherGamesSection : BGSection
	{
		public override int Id
		{
			get { return ExtendedGameState.OtherGames; }
		}

		public OtherGamesSection()
			: base(new Layout(LanguageManager.Texts["OTHER_GAMES_TITLE"], Template.ExtendedGameTemplate.Template))
		{
			// Handles cancel input that the game list itself does not consume.
			Layout.OnCancel +=new LayoutInteractionHandler(LayoutCancel);

			OtherGames games = new OtherGames(Layout);
			games.OnCancel += new OtherGamesBoolEvent(OtherGamesCancel);
			games.AddItem("Little Racers", LanguageExtender.Translate("LITTLE_RACERS_DESCRIPTION"), TextureManager.Textures["OtherGames/LRBoxArt"], TextureManager.Textures["OtherGames/LRScreenshot"]);
			games.AddItem("MotorHEAT", LanguageExtender.Translate("MOTORHEAT_DESCRIPTION"), TextureManager.Textures["OtherGames/MHBoxArt"], TextureManager.Textures["OtherGames/MHScreenshot"]);
			games.AddItem("Wool", LanguageExtender.Translate("WOOL_DESCRIPTION"), TextureManager.Textures["OtherGames/WoolBoxArt"], TextureManager.Textures["OtherGames/WoolScreenshot"]);
			Layout.AddControl(games);

			// The instruction bar pairs the Cancel button with the back action and the JUMP button
			// with moving to the next game.
			ButtonInstructions instructions = new ButtonInstructions(Layout);
			instructions.Instructions.Add(new KeyValuePair<ButtonInstructions.InstructionsButtons, string>(ButtonInstructions.InstructionsButtons.Cancel, LanguageExtender.Translate("BACK")));
			instructions.Instructions.Add(new KeyValuePair<ButtonInstructions.InstructionsButtons, string>(ButtonInstructions.InstructionsButtons.JUMP, LanguageExtender.Translate("NEXT_GAME")));
			Layout.AddControl(instructions);
		}

		private bool OtherGamesCancel()
		{
			Back();
			return true;
		}

		public bool LayoutCancel(Layout layout, Microsoft.Xna.Framework.PlayerIndex whoPressed)
		{
			Back();
			return true;
		}

		/// <summary>
		/// Both cancel handlers come here, so the return target is set in one place.
		/// </summary>
		void Back()
		{
			Engine.Game.NextGameSectionId = ExtendedGameState.Extras;
		}

		public override void MainLoop()
		{
			// This runs on every main loop pass, so the presence mode is set again for each
			// signed-in gamer for as long as the section is active.
			foreach (SignedInGamer gamer in Gamer.SignedInGamers)
			{
				gamer.Presence.PresenceMode = (GamerPresenceMode)46;
			}
			base.MainLoop();
		}
	}
}
