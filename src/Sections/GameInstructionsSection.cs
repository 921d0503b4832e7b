/*
 * Shows the how-to-play pages: a GameInstructions control filled with sixteen translated pages,
 * most paired with a texture, plus Back and Next Page hints. Cancelling from the layout or from
 * the control sets the next section id to Extras. Each frame, every signed-in gamer's presence is
 * set to the instructions menu before the base loop runs.
 */
using System.Collections.Generic;
using Barrage;
using Barrage.GameUtils.Template.Controls;
using Barrage.GUI;
using Barrage.GUI.Controls;
using AvatarNinja.Template;
using Microsoft.Xna.Framework.GamerServices;
using Barrage.Global;
using Barrage.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Render;
using AvatarNinja.Scenes;
using Barrage.Scenes;
using Barrage.Shaders;
using Barrage.Textures;
using Barrage.Language;

namespace AvatarNinja.Sections
{
    class GameInstructionsSection : BGSection
    {
        const string MainGroup = "MainGroup";

        public override int Id { get { return ExtendedGameState.HowToPlay; } }

        public GameInstructionsSection()
            : base(new Barrage.GUI.Layout(LanguageManager.Texts["HOW_TO_PLAY_TITLE"], ExtendedGameTemplate.Template))
        {
            Layout.OnCancel += LayoutCancel;

            Barrage.GameUtils.Template.Controls.GameInstructions gameInstructions = new Barrage.GameUtils.Template.Controls.GameInstructions(3, Layout);
            gameInstructions.OnCancel += GameInstructionsCancel;
            
            // Pages are added in display order. Pages 3, 4, 8 and 16 pass null instead of a
            // texture.
            gameInstructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_1"), TextureManager.Textures["HowToPlay/Intro"]);
            // Keys that end in placeholders are format strings. Here the glyph for the OK button
            // replaces {0}, so the text follows the button mapping instead of naming a button.
            gameInstructions.AddItem(string.Format(LanguageExtender.Translate("HOW_TO_PLAY_2_{0}"), ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.OK)), TextureManager.Textures["HowToPlay/RythmBar"]);
            gameInstructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_3"), null);
            gameInstructions.AddItem(string.Format(LanguageExtender.Translate("HOW_TO_PLAY_4_{0}"), ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.OK)), null);
            // This page takes three glyphs in order: Up for {0}, Cancel for {1} and Right for {2}.
            // A translation that uses {3} or higher makes string.Format throw a FormatException.
            gameInstructions.AddItem(string.Format(LanguageExtender.Translate("HOW_TO_PLAY_5_{0}_{1}_{2}"), ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.Up), ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.Cancel), ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.Right)), TextureManager.Textures["HowToPlay/Obstacles"]);
            gameInstructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_6"), TextureManager.Textures["HowToPlay/Coins"]);
            gameInstructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_7"), TextureManager.Textures["HowToPlay/GoldenCoin"]);
            gameInstructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_8"), null);
            // Pages 9 to 15 each pair text with one texture from the HowToPlay set, in the order
            // listed.
            gameInstructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_9"), TextureManager.Textures["HowToPlay/PowerUp"]);
            gameInstructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_10"), TextureManager.Textures["HowToPlay/PowerUpInvulnerability"]);
            gameInstructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_11"), TextureManager.Textures["HowToPlay/PowerUpScore"]);
            gameInstructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_12"), TextureManager.Textures["HowToPlay/PowerUpMultiplier"]);
            gameInstructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_13"), TextureManager.Textures["HowToPlay/PowerUpRythm"]);
            gameInstructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_14"), TextureManager.Textures["HowToPlay/PowerUpFocus"]);
            gameInstructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_15"), TextureManager.Textures["HowToPlay/PowerUpShield"]);
            gameInstructions.AddItem(LanguageExtender.Translate("HOW_TO_PLAY_16"), null);

            // The instructions control is added before the hint bar, which is built after it.
            Layout.AddControl(gameInstructions);

            Barrage.GUI.Controls.ButtonInstructions buttonsControl = new ButtonInstructions(Layout);
            buttonsControl.Instructions.Add(new KeyValuePair<ButtonInstructions.InstructionsButtons, string>(ButtonInstructions.InstructionsButtons.Cancel, LanguageExtender.Translate("BACK")));
            buttonsControl.Instructions.Add(new KeyValuePair<ButtonInstructions.InstructionsButtons, string>(ButtonInstructions.InstructionsButtons.OK, LanguageExtender.Translate("NEXT_PAGE")));
            Layout.AddControl(buttonsControl);
        }

        /// <summary>
        /// Both cancel handlers return true after requesting the Extras section by id.
        /// </summary>
        bool GameInstructionsCancel()
        {
            Back();
            return true;
        }

        public bool LayoutCancel(Layout layout, PlayerIndex whoPressed)
        {
            Back();
            return true;
        }

        void Back()
        {
            Engine.Game.NextGameSectionId = ExtendedGameState.Extras;
        }

        public override void MainLoop()
        {
            // Presence is reassigned every frame for all gamers signed in at that moment.
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                gamer.Presence.PresenceMode = GamerPresenceMode.MenusExtrasInstructions;

            base.MainLoop();
        }
    }
}
