/*
 * Shows the credits screen inside the animated-background section layout. The constructor builds a
 * titled layout holding a Credits control with three entries and a bar of button hints. Cancel,
 * whether from the layout or from the credits control, sets the next section to Extras. On every
 * main loop pass, each signed-in gamer's presence is set to watching credits before the base loop
 * runs.
 */
using System.Collections.Generic;
using Barrage.GUI.Controls;

using Barrage.Language;
using Barrage.GUI;
using Barrage.GUI.Elements;
using Barrage.GameUtils.Template.Controls;
using AvatarNinja.Template;
using Barrage.Elements;
using Barrage.Items;
using Microsoft.Xna.Framework.Graphics;
using Barrage;
using Barrage.Textures;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Barrage.Global;
using Barrage.Elements.Cameras;
using Barrage.GameUtils.Sections;

namespace AvatarNinja.Sections
{
    #region CreditsSection

    /// <summary>
    /// Seccion con los creditos del juego
    /// </summary>
    internal class CreditsSection : BGSection
    {
        const string MainGroup = "MainGroup";

        /// <see cref="Section.Id">Section.Id</see>
        public override int Id
        {
            // This id identifies the section; Back uses the Extras id the same way, through
            // NextGameSectionId, to leave.
            get { return ExtendedGameState.Credits; }
        }

        /// <summary>
        /// Creador de la seccion
        /// </summary>
        public CreditsSection()
            : base(new Layout(LanguageManager.Texts["CREDITS_TITLE"], Template.ExtendedGameTemplate.Template))
        {
            // Two cancel paths exist: this one from the layout and another from the credits
            // control. Both end in Back.
            Layout.OnCancel += LayoutCancel;

            var credits = new Credits(3, Layout);
            credits.OnCancel += CreditsCancel;

            // Each entry takes two strings, a texture from the Credits folder and CreditsFunctions
            // flags joined with |, so one entry can show several roles.
            credits.AddItem("Pablo Navarro", "PNavarro", TextureManager.Textures["Credits/pnavarro"],
                CreditsFunctions.Scene | CreditsFunctions.Scenes | CreditsFunctions.Texture);

            credits.AddItem("Sergio Vidal", "SVidal", TextureManager.Textures["Credits/svidal"],
                CreditsFunctions.Scene | CreditsFunctions.Render |
                CreditsFunctions.Meshes | CreditsFunctions.Particles);

            credits.AddItem("Hugo Serrano", "HSerrano", TextureManager.Textures["Credits/hserrano"],
                CreditsFunctions.Effects | CreditsFunctions.Meshes |
                CreditsFunctions.Materials | CreditsFunctions.Renderer);

            Layout.AddControl(credits);

            var buttonInstructions = new ButtonInstructions(Layout);
            // The hint text lists cancel as going back and OK as turning the page.
            buttonInstructions.Instructions.Add(new KeyValuePair<ButtonInstructions.InstructionsButtons, string>(ButtonInstructions.InstructionsButtons.Cancel, LanguageExtender.Translate("BACK")));
            buttonInstructions.Instructions.Add(new KeyValuePair<ButtonInstructions.InstructionsButtons, string>(ButtonInstructions.InstructionsButtons.OK, LanguageExtender.Translate("NEXT_PAGE")));
            Layout.AddControl(buttonInstructions);
        }

        private bool CreditsCancel()
        {
            // Returning true after Back is the same result the layout handler gives.
            Back();

            return true;
        }

        /// <see cref="LayoutInteractionHandler">LayoutInteractionHandler</see>
        public bool LayoutCancel(Layout layout, PlayerIndex whoPressed)
        {
            Back();
            return true;
        }

        /// <summary>
        /// Leaving the credits goes back to the extras menu, like every other screen opened from it.
        /// </summary>
        private void Back()
        {
            Engine.Game.NextGameSectionId = ExtendedGameState.Extras;
        }

        /// <see cref="Section.MainLoop">Section.MainLoop</see>
        public override void MainLoop()
        {
            //Establecer el presence de los usuarios.
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                // This is set again on every pass for each gamer in SignedInGamers, so anyone who
                // signs in while the screen is open also gets this presence.
                gamer.Presence.PresenceMode = GamerPresenceMode.WatchingCredits;
            }

            base.MainLoop();
        }
    }
    #endregion
}
