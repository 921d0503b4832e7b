// Stand-in for the engine's GUI (namespaces Barrage.GUI, .GUI.Controls, .GUI.Controls.GroupControls,
// .GUI.Elements, .Scenes): layouts read from Content/Layouts, groups of buttons and selectors,
// dialogs and messages, and the pad navigation, which is real. up/down move the focus in a group,
// left/right change a selector, a interacts, b cancels: an open dialog or message first, then the
// focused group's or control's cancel handler, then the layout's OnCancel.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Barrage.Elements;
using Barrage.Global;
using Barrage.GUI.Controls;
using Barrage.GUI.Controls.GroupControls;
using Barrage.GUI.Elements;
using Barrage.Language;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Barrage.GUI
{
    public delegate bool LayoutInteractionHandler(Layout layout, PlayerIndex whoPressed);
    public delegate void DialogHandler(DialogResult result, PlayerIndex whoPressed);
    public delegate void ControlHandler(Control control);

    public enum DialogOptions { OkCancel, Back }

    public enum DialogResult { OK, Cancel, Back }

    public class Control : IDisposable
    {
        public Control(Layout layout)
        {
            Layout = layout;
        }

        public Layout Layout { get; }
        public string Id { get; set; }
        public virtual string ControlType { get { return GetType().Name; } }

        public event ControlHandler OnRemoved;

        internal void Removed()
        {
            if (OnRemoved != null)
                OnRemoved(this);
        }

        public virtual void Update()
        {
        }

        /// <summary>Whether the control takes the pad's presses when no group does.</summary>
        internal virtual bool Focusable { get { return false; } }

        internal virtual bool Interact(PlayerIndex whoPressed) { return false; }
        internal virtual bool Cancel(PlayerIndex whoPressed) { return false; }
        internal virtual void Change(int step, PlayerIndex whoPressed) { }

        /// <summary>What the control shows, as text for the terminal; null when it shows nothing of its own.</summary>
        internal virtual string Describe() { return null; }

        public virtual void Dispose()
        {
        }
    }

    public class Layout : IDisposable
    {
        readonly List<Group> groups = new List<Group>();
        readonly List<Control> controls = new List<Control>();
        readonly List<Dialog> dialogs = new List<Dialog>();

        public Layout(string title, string template)
        {
            Title = title;
            Template = template;
        }

        /// <summary>Reads Content/Layouts/name.xml: a Layout with a title and a template, holding groups of controls.</summary>
        public static Layout Load(string name)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(Path.Combine(Engine.ContentManager.RootDirectory, "Layouts", name + ".xml"));
            XmlNode root = document.DocumentElement;
            Layout layout = new Layout(LanguageManager.Texts[XmlHelper.GetXMLAttribute(root, "title", "")], XmlHelper.GetXMLAttribute(root, "template", ""));
            foreach (XmlNode groupNode in root.SelectNodes("Group"))
            {
                Group group = new Group(layout, XmlHelper.GetXMLAttribute(groupNode, "id", ""));
                foreach (XmlNode controlNode in groupNode.ChildNodes)
                    if (controlNode.NodeType == XmlNodeType.Element)
                        group.Add(GroupControlCreatorManager.Instance.Create(controlNode, layout));
                layout.groups.Add(group);
            }
            return layout;
        }

        public string Title { get; set; }
        public string Template { get; }

        public event LayoutInteractionHandler OnCancel;

        internal IEnumerable<Group> Groups { get { return groups; } }
        internal IEnumerable<Control> Controls { get { return controls; } }

        /// <summary>The group that takes the pad's presses: the first that holds a control.</summary>
        internal Group FocusedGroup { get { return groups.FirstOrDefault(g => g.Controls.Count > 0); } }

        Control FocusedControl { get { return controls.FirstOrDefault(c => c.Focusable); } }

        public bool IsDialogShown { get { return dialogs.Count > 0; } }

        /// <summary>A group's id, "group/control", or a control added to the layout by its id.</summary>
        public Control GetControl(string path)
        {
            string[] parts = path.Split('/');
            Group group = groups.Find(g => g.Id == parts[0]);
            if (group == null)
                return controls.Find(c => c.Id == path);
            return parts.Length == 1 ? group : group.Controls.Find(c => c.Id == parts[1]);
        }

        public void AddControl(Control control)
        {
            controls.Add(control);
        }

        public void Remove(string path)
        {
            GroupControl control = GetControl(path) as GroupControl;
            if (control != null && control.Group != null)
                control.Group.Remove(control);
        }

        public void ShowMessage(string title, string text)
        {
            Show(new Dialog(title, text, new[] { DialogResult.OK }, 0, null));
        }

        public void ShowDialog(string title, string text, DialogOptions options, DialogHandler handler)
        {
            ShowDialog(title, text, options, 0, handler);
        }

        /// <summary>The dialog takes no press for its first delay milliseconds.</summary>
        public void ShowDialog(string title, string text, DialogOptions options, int delay, DialogHandler handler)
        {
            DialogResult[] results = options == DialogOptions.OkCancel
                ? new[] { DialogResult.OK, DialogResult.Cancel }
                : new[] { DialogResult.OK, DialogResult.Back };
            Show(new Dialog(title, text, results, Barrage.Global.Timer.DefaultTimer.TotalTime + delay, handler));
        }

        /// <summary>A dialog opened while another is up waits for it to close.</summary>
        void Show(Dialog dialog)
        {
            dialogs.Add(dialog);
            Engine.RequestScreen();
        }

        /// <summary>Runs the layout's controls and takes the pad's presses for this frame.</summary>
        public void Update()
        {
            foreach (Control c in controls.ToArray())
                c.Update();

            PlayerIndex who = PlayerIndex.One;
            Group group = FocusedGroup;
            Control focused = group != null ? group.Focused : FocusedControl;
            if (dialogs.Count > 0)
                UpdateDialog(dialogs[0]);
            else if (Barrage.Input.Controls.Pressed(Buttons.B, ref who))
                Cancel(group, focused, who);
            else if (Barrage.Input.Controls.Pressed(Buttons.A, ref who))
            {
                if (focused != null)
                    focused.Interact(who);
            }
            else if (group != null && Barrage.Input.Controls.Pressed(Buttons.DPadUp, ref who))
                group.Move(-1);
            else if (group != null && Barrage.Input.Controls.Pressed(Buttons.DPadDown, ref who))
                group.Move(1);
            else if (focused != null && Barrage.Input.Controls.Pressed(Buttons.DPadLeft, ref who))
                focused.Change(-1, who);
            else if (focused != null && Barrage.Input.Controls.Pressed(Buttons.DPadRight, ref who))
                focused.Change(1, who);
        }

        void Cancel(Group group, Control focused, PlayerIndex who)
        {
            if (group != null ? group.RaiseCancel(who) : focused != null && focused.Cancel(who))
                return;
            if (OnCancel != null)
                foreach (LayoutInteractionHandler handler in OnCancel.GetInvocationList())
                    if (handler(this, who))
                        return;
        }

        void UpdateDialog(Dialog dialog)
        {
            PlayerIndex who = PlayerIndex.One;
            if (Barrage.Global.Timer.DefaultTimer.TotalTime < dialog.NotBefore)
                return;
            if (Barrage.Input.Controls.Pressed(Buttons.A, ref who))
                Close(dialog, dialog.Options[dialog.Focus], who);
            else if (Barrage.Input.Controls.Pressed(Buttons.B, ref who))
                Close(dialog, dialog.Options[dialog.Options.Length - 1], who);
            else if (Barrage.Input.Controls.Pressed(Buttons.DPadUp, ref who) || Barrage.Input.Controls.Pressed(Buttons.DPadLeft, ref who))
                dialog.Focus = Math.Max(0, dialog.Focus - 1);
            else if (Barrage.Input.Controls.Pressed(Buttons.DPadDown, ref who) || Barrage.Input.Controls.Pressed(Buttons.DPadRight, ref who))
                dialog.Focus = Math.Min(dialog.Options.Length - 1, dialog.Focus + 1);
        }

        void Close(Dialog dialog, DialogResult result, PlayerIndex who)
        {
            dialogs.Remove(dialog);
            if (dialogs.Count > 0)
                Engine.RequestScreen();
            if (dialog.Handler != null)
                dialog.Handler(result, who);
        }

        /// <summary>The open dialog or message, as the terminal shows it.</summary>
        internal string DescribeDialog()
        {
            if (dialogs.Count == 0)
                return null;
            Dialog d = dialogs[0];
            return "[" + d.Title + "] " + d.Text + "\n   " + string.Join("  ", d.Options.Select(
                (o, i) => (i == d.Focus ? "> " : "") + LanguageManager.Texts[o.ToString().ToUpperInvariant()]));
        }

        public void Dispose()
        {
            foreach (Group g in groups)
                g.Dispose();
            foreach (Control c in controls)
                c.Dispose();
        }

        class Dialog
        {
            public Dialog(string title, string text, DialogResult[] options, long notBefore, DialogHandler handler)
            {
                Title = title;
                Text = text;
                Options = options;
                NotBefore = notBefore;
                Handler = handler;
            }

            public string Title { get; }
            public string Text { get; }
            public DialogResult[] Options { get; }
            public long NotBefore { get; }
            public DialogHandler Handler { get; }
            public int Focus { get; set; }
        }
    }
}

namespace Barrage.GUI.Controls
{
    public delegate bool GroupHandler(Group group, PlayerIndex whoPressed);

    public enum GroupNavigateMode { Vertical, Free }

    public class GroupConfiguration
    {
        public bool Loop { get; set; }
        public GroupNavigateMode NavigateMode { get; set; }
    }

    /// <summary>Settings for the groups of a given id.</summary>
    public class GroupConfigurationManager
    {
        readonly Dictionary<string, GroupConfiguration> configs = new Dictionary<string, GroupConfiguration>();

        public static GroupConfigurationManager Config { get; } = new GroupConfigurationManager();

        public void AddConfig(string groupId, GroupConfiguration config)
        {
            configs[groupId] = config;
        }

        internal GroupConfiguration For(string groupId)
        {
            GroupConfiguration config;
            return configs.TryGetValue(groupId, out config) ? config : new GroupConfiguration();
        }
    }

    public interface IGroupControlCreator
    {
        GroupControl ParseXml(XmlNode xn, Layout layout);
    }

    /// <summary>Builds the controls a layout file names: Button, Selector, or a type with a registered factory.</summary>
    public class GroupControlCreatorManager
    {
        readonly Dictionary<string, IGroupControlCreator> factories = new Dictionary<string, IGroupControlCreator>();

        public static GroupControlCreatorManager Instance { get; } = new GroupControlCreatorManager();

        public void addFactory(string controlType, IGroupControlCreator creator)
        {
            factories[controlType] = creator;
        }

        internal GroupControl Create(XmlNode xn, Layout layout)
        {
            IGroupControlCreator creator;
            if (factories.TryGetValue(xn.Name, out creator))
                return creator.ParseXml(xn, layout);
            GroupControl control;
            switch (xn.Name)
            {
                case "Button": control = new Button(layout); break;
                case "Selector": control = new Selector(layout); break;
                default: throw new InvalidDataException("Unknown control type in layout: " + xn.Name);
            }
            control.parseXml(xn);
            return control;
        }
    }

    /// <summary>A control that sits in a group of a layout.</summary>
    public class GroupControl : Control
    {
        public GroupControl(Layout layout) : base(layout)
        {
        }

        public Group Group { get; internal set; }
        public string Text { get; set; } = "";

        public bool Focused { get { return Group != null && Group.Focused == this && Layout.FocusedGroup == Group; } }

        /// <summary>Reads the id and the text, a language key, of the control's XML element.</summary>
        public virtual void parseXml(XmlNode xn)
        {
            Id = XmlHelper.GetXMLAttribute(xn, "id", "");
            Text = LanguageManager.Texts[XmlHelper.GetXMLAttribute(xn, "text", "")];
        }

        internal override bool Focusable { get { return true; } }

        internal override string Describe() { return Text; }
    }

    public class Group : Control
    {
        readonly List<GroupControl> controls = new List<GroupControl>();
        readonly GroupConfiguration config;
        int focus;

        public Group(Layout layout, string id) : base(layout)
        {
            Id = id;
            config = GroupConfigurationManager.Config.For(id);
        }

        public event GroupHandler OnCancel;

        internal List<GroupControl> Controls { get { return controls; } }
        internal GroupControl Focused { get { return controls.Count > 0 ? controls[focus] : null; } }

        internal void Add(GroupControl control)
        {
            control.Group = this;
            controls.Add(control);
        }

        internal void Remove(GroupControl control)
        {
            int index = controls.IndexOf(control);
            controls.RemoveAt(index);
            if (focus > index || focus == controls.Count)
                focus = Math.Max(0, focus - 1);
            control.Group = null;
            control.Removed();
        }

        /// <summary>Moves the focus; past either end it wraps round when the group loops, else it stops.</summary>
        internal void Move(int step)
        {
            int next = focus + step;
            if (config.Loop)
                next = (next + controls.Count) % controls.Count;
            focus = Math.Max(0, Math.Min(controls.Count - 1, next));
        }

        internal bool RaiseCancel(PlayerIndex who)
        {
            if (OnCancel != null)
                foreach (GroupHandler handler in OnCancel.GetInvocationList())
                    if (handler(this, who))
                        return true;
            return false;
        }

        public override void Dispose()
        {
            foreach (GroupControl c in controls)
                c.Dispose();
        }
    }

    /// <summary>The list of pad buttons and what they do, shown at the foot of a screen.</summary>
    public class ButtonInstructions : Control
    {
        public enum InstructionsButtons { OK, Cancel, JUMP, A, ButtonA, ButtonB, ButtonY, Start, Up, Right }

        public ButtonInstructions(Layout layout) : base(layout)
        {
        }

        public List<KeyValuePair<InstructionsButtons, string>> Instructions { get; } = new List<KeyValuePair<InstructionsButtons, string>>();

        /// <summary>The pad button as the terminal names it.</summary>
        public static string ButtonToCharacter(InstructionsButtons button)
        {
            switch (button)
            {
                case InstructionsButtons.Cancel:
                case InstructionsButtons.ButtonB: return "B";
                case InstructionsButtons.ButtonY: return "Y";
                case InstructionsButtons.Start: return "START";
                case InstructionsButtons.Up: return "UP";
                case InstructionsButtons.Right: return "RIGHT";
                default: return "A";
            }
        }

        internal override string Describe()
        {
            return string.Join("   ", Instructions.Select(i => ButtonToCharacter(i.Key) + " " + i.Value));
        }
    }
}

namespace Barrage.GUI.Controls.GroupControls
{
    public delegate void ButtonHandler(Button buttonPressed, PlayerIndex whoPressed);
    public delegate void SelectorHandler(Selector selectorChanged, int selection, string value);

    public class Button : GroupControl
    {
        public Button(Layout layout) : base(layout)
        {
        }

        public event ButtonHandler OnInteraction;

        internal override bool Interact(PlayerIndex whoPressed)
        {
            if (OnInteraction != null)
                OnInteraction(this, whoPressed);
            return true;
        }
    }

    /// <summary>A button with options, each a value and its text; left and right pick the option.</summary>
    public class Selector : Button
    {
        protected Dictionary<int, string> options = new Dictionary<int, string>();
        protected int currentOption;

        public Selector(Layout layout) : base(layout)
        {
        }

        public event SelectorHandler OnChange;

        public Dictionary<int, string> Options { get { return options; } }
        public bool Loop { get; set; }

        /// <summary>The value of the chosen option; setting it raises no OnChange.</summary>
        public int CurrentOption
        {
            get { return currentOption; }
            set { currentOption = value; }
        }

        public string CurrentOptionValue
        {
            get
            {
                string text;
                return options.TryGetValue(currentOption, out text) ? text : "";
            }
        }

        int Index { get { return options.Keys.ToList().IndexOf(currentOption); } }

        public bool CanSelectPrevious { get { return options.Count > 1 && (Loop || Index > 0); } }
        public bool CanSelectNext { get { return options.Count > 1 && (Loop || Index < options.Count - 1); } }

        public void addOption(int value, string text)
        {
            options[value] = text;
        }

        internal override void Change(int step, PlayerIndex whoPressed)
        {
            if (step < 0 ? !CanSelectPrevious : !CanSelectNext)
                return;
            List<int> values = options.Keys.ToList();
            currentOption = values[(Index + step + values.Count) % values.Count];
            SendEvent();
        }

        protected virtual void SendEvent()
        {
            if (OnChange != null)
                OnChange(this, currentOption, CurrentOptionValue);
        }

        internal override string Describe() { return Text + ": " + CurrentOptionValue; }
    }
}

namespace Barrage.GUI.Elements
{
    /// <summary>The element the template builds for a group control.</summary>
    public interface GroupControlElement
    {
        Element Element { get; }
        float Height { get; }
    }

    /// <summary>The elements of a layout, built by its template.</summary>
    public class LayoutElement : Node
    {
        public LayoutElement(Layout layout)
        {
            Layout = layout;
        }

        public Layout Layout { get; }
    }

    /// <summary>A group's elements, stacked top down by their heights.</summary>
    public class GroupNode : Node
    {
        public enum VerticalLayout { Center, Top }

        readonly Dictionary<GroupControl, GroupControlElement> elements = new Dictionary<GroupControl, GroupControlElement>();

        public GroupNode(Group group)
        {
            Group = group;
        }

        public Group Group { get; }
        public VerticalLayout VerticalMode { get; set; }

        internal void Add(GroupControl control, GroupControlElement element)
        {
            elements[control] = element;
            addElement(element.Element);
        }

        internal GroupControlElement ElementOf(GroupControl control)
        {
            GroupControlElement element;
            return elements.TryGetValue(control, out element) ? element : null;
        }

        protected override void DoUpdate()
        {
            float y = 0;
            foreach (GroupControl c in Group.Controls)
            {
                GroupControlElement e = ElementOf(c);
                if (e == null)
                    continue;
                e.Element.Motion.Translation = new Vector3(0, -y, 0);
                y += e.Height;
            }
            base.DoUpdate();
        }
    }
}

namespace Barrage.Scenes
{
    using Barrage.GUI;

    /// <summary>Shows a layout through the elements its template builds; the owner of the layout runs its Update.</summary>
    public class LayoutScene : Scene2D
    {
        public LayoutScene(Layout layout)
        {
            Layout = layout;
            LayoutElement root = new LayoutElement(layout);
            Barrage.GameUtils.Template.TemplateManager.Templates[layout.Template].Build(layout, root);
            Add(root);
        }

        public Layout Layout { get; }
    }
}
