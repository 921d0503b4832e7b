/*
 * Shows the awards screen: an Awards control for the given player plus Back and Next Page button
 * hints. Cancelling from either the layout or the awards control sets the next section to Extras.
 * Each frame, every signed-in gamer's presence is set to the awards menu before the base loop
 * runs.
 */
using System.Collections.Generic;
using Barrage;
using Barrage.GameUtils.Template.Controls;
using Barrage.GUI;
using Barrage.GUI.Controls;
using Barrage.GUI.Controls.GroupControls;
using AvatarNinja.Template;
using Microsoft.Xna.Framework.GamerServices;
using Maths = Barrage.Global.GameMath;
using Barrage.Language;
using Barrage.Global;
using Barrage.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Render;
using AvatarNinja.Scenes;
using Barrage.Scenes;
using Barrage.Shaders;
using Barrage.Textures;
using AvatarNinja.Config;

namespace AvatarNinja.Sections
{
    class AwardsSection : BGSection
    {
        const string MainGroup = "MainGroup";

        public override int Id { get { return ExtendedGameState.Awards; } }

        public AwardsSection(PlayerIndex playerIndex)
            : base(new Barrage.GUI.Layout(LanguageManager.Texts["AWARDS_TITLE"], ExtendedGameTemplate.Template))
        {
            // Two cancel routes exist, one from the layout and one from the awards control. Both
            // call Back and report the cancel as handled by returning true.
            Layout.OnCancel += LayoutCancel;

            Barrage.GameUtils.Template.Controls.Awards awards = new Barrage.GameUtils.Template.Controls.Awards(3, Layout, playerIndex);
            awards.OnCancel += AwardsCancel;
            Layout.AddControl(awards);

            Barrage.GUI.Controls.ButtonInstructions buttonsControl = new ButtonInstructions(Layout);
            buttonsControl.Instructions.Add(new KeyValuePair<ButtonInstructions.InstructionsButtons, string>(ButtonInstructions.InstructionsButtons.Cancel, LanguageExtender.Translate("BACK")));
            buttonsControl.Instructions.Add(new KeyValuePair<ButtonInstructions.InstructionsButtons, string>(ButtonInstructions.InstructionsButtons.OK, LanguageExtender.Translate("NEXT_PAGE")));
            Layout.AddControl(buttonsControl);
        }

        bool AwardsCancel()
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
            // Selects the next section by id rather than by building a section object.
            Engine.Game.NextGameSectionId = ExtendedGameState.Extras;
        }

        public override void MainLoop()
        {
            // Presence is reassigned every frame for whichever gamers are signed in at that
            // moment.
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                gamer.Presence.PresenceMode = GamerPresenceMode.MenusExtrasAwards;

            base.MainLoop();
        }
    }
}
