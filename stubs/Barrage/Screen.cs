// Stand-in for the renderer, in a terminal: what the screen shows, as lines of text. It lists the
// current section's class name, then for each enabled scene the texts of its visible text meshes
// (the texts of one item that sit on one height make one line, left to right), with each layout's
// groups shown as their controls, the focused one marked "> ", and any open dialog or message.
using System.Collections.Generic;
using System.Linq;
using Barrage.Elements;
using Barrage.GUI.Controls;
using Barrage.GUI.Elements;
using Barrage.Meshes.Text;
using Barrage.Scenes;

namespace Barrage.Global
{
    static class Screen
    {
        internal static string Describe(GameSection section)
        {
            List<string> lines = new List<string> { "== " + section.GetType().Name + " ==" };
            foreach (Scene scene in section.scenes)
            {
                if (!scene.Enabled)
                    continue;
                foreach (Element e in scene.Elements)
                    Walk(e, lines, false);
                LayoutScene layoutScene = scene as LayoutScene;
                string dialog = layoutScene == null ? null : layoutScene.Layout.DescribeDialog();
                if (dialog != null)
                    lines.Add(dialog);
            }
            return string.Join("\n", lines);
        }

        /// <summary>Within a control's element, the elements of nested controls are left out.</summary>
        static void Walk(Element element, List<string> lines, bool insideControl)
        {
            if (!element.Visible || insideControl && element is GroupControlElement)
                return;
            GroupNode group = element as GroupNode;
            if (group != null)
            {
                foreach (GroupControl c in group.Group.Controls)
                {
                    lines.Add((c.Focused ? "> " : "  ") + c.Describe());
                    GroupControlElement e = group.ElementOf(c);
                    if (e != null && c.ControlType != "Button" && c.ControlType != "Selector")
                        WalkInside(e.Element, lines, true);
                }
                return;
            }
            WalkInside(element, lines, insideControl);
        }

        static void WalkInside(Element element, List<string> lines, bool insideControl)
        {
            if (!element.Visible)
                return;
            Item item = element as Item;
            if (item != null)
                lines.AddRange(item.Meshes.OfType<TextMesh>().Where(t => !string.IsNullOrEmpty(t.Text))
                    .GroupBy(t => t.Properties.Offset.Y + t.Offset.Y).OrderByDescending(g => g.Key)
                    .Select(g => string.Join("  ", g.OrderBy(t => t.Properties.Offset.X + t.Offset.X).Select(t => t.Text))));
            Node node = element as Node;
            if (node != null)
                foreach (Element child in node.Children)
                    Walk(child, lines, insideControl);
        }
    }
}
