// Stand-in for the engine's menu template and its stock controls (namespaces
// Barrage.GameUtils.Template, .GameUtils.Template.Controls): the template builds the elements of a
// layout; credits, instructions, other games and awards are paged lists; the loader runs a load.
using System;
using System.Collections.Generic;
using System.Linq;
using Barrage.Audios;
using Barrage.Elements;
using Barrage.Global;
using Barrage.GUI;
using Barrage.GUI.Controls;
using Barrage.GUI.Elements;
using Barrage.Meshes.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Barrage.GameUtils.Template
{
    /// <summary>The look of the menus: sounds, fonts, colours and the elements built for layouts.</summary>
    public class GameTemplate
    {
        protected static BaseAudio interactionAudio, selectorAudio, cancelAudio, moveAudio;
        protected static string interactAudioName = "MenuInteract";
        protected static string selectorAudioName = "MenuSelector";

        public static BaseAudio InteractionAudio { get { return interactionAudio; } }
        public static BaseAudio SelectorAudio { get { return selectorAudio; } }

        public static BitmapFont StandardFont { get { return BitmapFontManager.Fonts["Standard"]; } }
        public static BitmapFont TitleFont { get { return BitmapFontManager.Fonts["Title"]; } }
        public static Color TitleColor { get; set; } = Color.White;
        public static Color DialogTitleColor { get; set; } = Color.White;

        public virtual GroupControlElement CreateGroupControl(GroupControl control, Group group)
        {
            return new ControlNode(control);
        }

        public virtual GroupNode CreateGroup(Group group)
        {
            return new GroupNode(group);
        }

        public virtual Barrage.Element CreateControl(Control control)
        {
            return new ControlNode(control);
        }

        protected virtual void CreateElement(Layout layout, LayoutElement element)
        {
        }

        /// <summary>The layout's own elements first, then its groups, then its other controls.</summary>
        internal void Build(Layout layout, LayoutElement root)
        {
            CreateElement(layout, root);
            foreach (Group group in layout.Groups)
            {
                GroupNode node = CreateGroup(group);
                foreach (GroupControl control in group.Controls)
                    node.Add(control, CreateGroupControl(control, group));
                root.addElement(node);
            }
            foreach (Control control in layout.Controls)
            {
                Barrage.Element element = CreateControl(control);
                if (element != null)
                    root.addElement(element);
            }
        }

        /// <summary>Shows what a control describes of itself as one text.</summary>
        class ControlNode : Node, GroupControlElement
        {
            readonly Control control;
            readonly TextMesh text = new TextMesh(StandardFont, new TextDrawProperties(HorizontalAlignment.Center));

            public ControlNode(Control control)
            {
                this.control = control;
                addElement(new Item(text));
            }

            public Barrage.Element Element { get { return this; } }
            public float Height { get { return 40; } }

            protected override void DoUpdate()
            {
                text.Text = control.Describe() ?? "";
                base.DoUpdate();
            }
        }
    }

    public class TemplateCollection
    {
        readonly Dictionary<string, GameTemplate> templates = new Dictionary<string, GameTemplate>();

        public void AddTemplate(string name, GameTemplate template)
        {
            templates[name] = template;
        }

        public GameTemplate this[string name] { get { return templates[name]; } }
    }

    public static class TemplateManager
    {
        public static TemplateCollection Templates { get; } = new TemplateCollection();
    }
}

namespace Barrage.GameUtils.Template.Controls
{
    public delegate bool OtherGamesBoolEvent();

    /// <summary>A list shown a page at a time: a turns the page, b raises OnCancel.</summary>
    public abstract class PagedControl : Control
    {
        readonly List<string> items = new List<string>();
        readonly int itemsPerPage;
        int page;

        protected PagedControl(int itemsPerPage, Layout layout) : base(layout)
        {
            this.itemsPerPage = itemsPerPage;
        }

        public event OtherGamesBoolEvent OnCancel;

        int PageCount { get { return Math.Max(1, (items.Count + itemsPerPage - 1) / itemsPerPage); } }

        protected void AddText(string item)
        {
            items.Add(item);
        }

        internal override bool Focusable { get { return true; } }

        internal override bool Interact(PlayerIndex whoPressed)
        {
            page = (page + 1) % PageCount;
            return true;
        }

        internal override bool Cancel(PlayerIndex whoPressed)
        {
            return OnCancel != null && OnCancel();
        }

        internal override string Describe()
        {
            return string.Join("\n", new[] { (page + 1) + "/" + PageCount }.Concat(items.Skip(page * itemsPerPage).Take(itemsPerPage)));
        }
    }

    [Flags]
    public enum CreditsFunctions
    {
        Scene = 1, Scenes = 2, Texture = 4, Render = 8, Meshes = 16, Particles = 32, Effects = 64, Materials = 128, Renderer = 256
    }

    public class Credits : PagedControl
    {
        public Credits(int itemsPerPage, Layout layout) : base(itemsPerPage, layout)
        {
        }

        public void AddItem(string name, string shortName, Texture portrait, CreditsFunctions functions)
        {
            AddText(name + " (" + shortName + "): " + functions);
        }
    }

    public class GameInstructions : PagedControl
    {
        public GameInstructions(int itemsPerPage, Layout layout) : base(itemsPerPage, layout)
        {
        }

        public void AddItem(string text, Texture picture)
        {
            AddText(text);
        }
    }

    /// <summary>One game a page.</summary>
    public class OtherGames : PagedControl
    {
        public OtherGames(Layout layout) : base(1, layout)
        {
        }

        public void AddItem(string name, string description, Texture boxArt, Texture screenshot)
        {
            AddText(name + ": " + description);
        }
    }

    /// <summary>The awards of the player's profile.</summary>
    public class Awards : PagedControl
    {
        public Awards(int itemsPerPage, Layout layout, PlayerIndex player) : base(itemsPerPage, layout)
        {
            foreach (string award in Barrage.GameUtils.Awards.AwardManager.Instance.AwardsOf(Barrage.GameUtils.Player.Player.GetPlayerName(player)))
                AddText(award);
        }
    }

    public enum ELoadState { NOT_STARTED, LOADING_LEVEL, LOADING_FINISHED }

    /// <summary>
    /// Runs Load the frame after startLoading, so the loading screen is shown first, then PostLoad,
    /// and raises LoadFinished; OnInteraction follows at once, or on a press of a when the loader
    /// needs the user to confirm. A load that throws raises LoadError.
    /// </summary>
    public abstract class Loader : Control
    {
        bool shown;

        protected Loader(Layout layout) : base(layout)
        {
        }

        public bool NeedsUserConfirm { get; set; } = true;
        public ELoadState LoadState { get; private set; }

        public event Action LoadFinished;
        public event Action OnInteraction;
        public event Action LoadError;

        public virtual void startLoading()
        {
            LoadState = ELoadState.LOADING_LEVEL;
            shown = false;
        }

        protected abstract void Load();

        protected virtual void PostLoad()
        {
        }

        public override void Update()
        {
            if (LoadState != ELoadState.LOADING_LEVEL)
                return;
            if (!shown)
            {
                shown = true;
                return;
            }
            try
            {
                Load();
            }
            catch (Exception e)
            {
                Engine.Output.WriteLine("Loading failed: " + e);
                LoadState = ELoadState.NOT_STARTED;
                if (LoadError != null)
                    LoadError();
                return;
            }
            PostLoad();
            LoadState = ELoadState.LOADING_FINISHED;
            if (LoadFinished != null)
                LoadFinished();
            if (!NeedsUserConfirm && OnInteraction != null)
                OnInteraction();
        }

        internal override bool Focusable { get { return true; } }

        internal override bool Interact(PlayerIndex whoPressed)
        {
            if (LoadState != ELoadState.LOADING_FINISHED || !NeedsUserConfirm)
                return false;
            if (OnInteraction != null)
                OnInteraction();
            return true;
        }
    }
}
