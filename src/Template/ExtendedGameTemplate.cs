/*
 * Customises the base game template: it replaces the menu sounds with pooled sound effects and
 * registers a looping, free-navigation "MainGroup" configuration and a "HighScores" control
 * factory. Its Create overrides turn GUI definitions into game-specific elements, giving controls
 * in "MainMenuGroup" the menu style and controls in other groups the settings style, and tilting
 * and offsetting the main menu. The font properties load lazily, and both return the "Menu" font.
 */
using Barrage;
using Barrage.GUI;
using Barrage.GUI.Controls;
using Barrage.GUI.Controls.GroupControls;
using Barrage.GUI.Elements;
using Barrage.Meshes.Text;
using Barrage.Global;
using Microsoft.Xna.Framework.Graphics;
using Barrage.GameUtils.Template;
using Microsoft.Xna.Framework.Audio;
using Barrage.Audios;
using Barrage.Input;
using Microsoft.Xna.Framework;
using AvatarNinja.Template.Controls;
using Barrage.Elements.Cameras;

namespace AvatarNinja.Template
{
    class ExtendedGameTemplate : GameTemplate
    {
        public static string Template = "Game";

        #region Constructor

        public ExtendedGameTemplate()
        {
            // The second argument sets each pool's size, so up to that many copies of a sound can
            // play at once; move and selector sounds get 5.
            interactionAudio = new PooledAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/" + interactAudioName), 3);
            selectorAudio = new PooledAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/" + selectorAudioName), 5);
            cancelAudio = new PooledAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/MenuBack"), 3);

            // Menu movement uses two sound variants in one group.
            GroupedAudio moveGA = new GroupedAudio();
            
            moveGA.AddAudio(new PooledAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/MenuMove"), 5));
            moveGA.AddAudio(new PooledAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/MenuMove2"), 5));

            moveAudio = moveGA;

            DialogTitleColor = new Color(21, 158, 255);

            GroupConfiguration gCFG = new GroupConfiguration();
            gCFG.Loop = true;
            gCFG.NavigateMode = GroupNavigateMode.Free;

            // Registered under "MainGroup", with looping and free navigation.
            GroupConfigurationManager.Config.AddConfig("MainGroup", gCFG);

            GroupControlCreatorManager.Instance.addFactory("HighScores", HighScoresCreator.Instance);
        }

        #endregion

        #region Menu Info

        public static Color LightGreen = new Color(155, 255, 66);

        public static Color LightRed = new Color(255, 123, 50);

        private static BitmapFont menuFont = null;

        /// <summary>
        /// Cached on first access, so BitmapFontManager must already hold "Menu" by then. HUDFont
        /// loads the same font into its own cache.
        /// </summary>
        public static BitmapFont MenuFont
        {
            get
            {
                if (menuFont == null)
                {
                    menuFont = BitmapFontManager.Fonts["Menu"];
                }

                return menuFont;
            }
        }

        #endregion

        #region HUD Info

        public static Color HUDTitleColor = new Color(200, 20, 20);

        public static Color HUDColor = new Color(255, 255, 255);

        public static Color HUDChangedColor = new Color(200, 200, 20);

        private static BitmapFont hudFont = null;

        public static BitmapFont HUDFont
        {
            get
            {
                if (hudFont == null)
                {
                    hudFont = BitmapFontManager.Fonts["Menu"];
                }

                return hudFont;
            }
        }

        #endregion

        #region Controls

        /// <summary>
        /// HighScores is checked first, so it works in any group. Selectors and buttons get the
        /// main-menu style only in "MainMenuGroup" and the settings style everywhere else; other
        /// control types go to the base template.
        /// </summary>
        public override GroupControlElement CreateGroupControl(GroupControl control, Group group)
        {
            switch (control.ControlType)
            {
                case "HighScores":
                    return new HighScoresNode((HighScores)control);
            }

            if (group.Id == "MainMenuGroup")
            {
                switch (control.ControlType)
                {
                    case "Selector": return new MenuSelectorItem((Selector)control);
                    case "Button": return new MenuButtonItem((Button)control);
                }
            }
            else
            {
                switch (control.ControlType)
                {
                    case "Selector": return new SettingsSelectorItem((Selector)control);
                    case "Button": return new SettingsButtonItem((Button)control);
                }

            }

            return base.CreateGroupControl(control, group);
        }

        public override GroupNode CreateGroup(Group group)
        {
            GroupNode gn = base.CreateGroup(group);

            if (group.Id == "MainMenuGroup")
            {
                gn.VerticalMode = GroupNode.VerticalLayout.Top;
                // The main menu is rotated -5 degrees about Z and shifted by 35% of the pseudo
                // back-buffer width and -5% of its height.
                gn.Motion.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, MathHelper.ToRadians(-5));
                gn.Motion.Translation = new Vector3(Camera2D.PseudoBackBufferWidth * 0.35f, -Camera2D.PseudoBackBufferHeight * 0.05f, 0);
            }

            return gn;
        }

        public override Barrage.Element CreateControl(Control control)
        {
            switch (control.ControlType)
            {
                case "StageLoader": return new StageLoaderNode((StageLoader)control);
            }

            return base.CreateControl(control);
        }

        /// <summary>
        /// Adds an ANLayoutTitle to each layout element. Base.CreateElement is not called here.
        /// </summary>
        protected override void  CreateElement(Layout layout, LayoutElement element)
        {
            element.addElement(new ANLayoutTitle(layout));
        }

        #endregion
    }
}
