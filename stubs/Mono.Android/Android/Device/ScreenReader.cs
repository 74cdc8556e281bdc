// Stands in for the phone's display (the renderers of Xamarin.Forms' Android platform): reads
// the shown pages as lines of text and numbers every element a user can act on.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Android.Device
{
    /// <summary>
    /// One element a user can act on, by its number on the screen.
    /// </summary>
    internal sealed class Target
    {
        public object Element;
        public Element Owner;
        public int Index;
        public object Item;
        public string Line;
    }

    /// <summary>
    /// The screen as text: title, tabs, toolbar, the visible elements of the shown page, then the
    /// open alert, action sheet or prompt.
    /// </summary>
    internal sealed class ScreenReader
    {
        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> ItemViews =
            new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();

        readonly StringBuilder text = new StringBuilder();

        public List<Target> Targets { get; } = new List<Target>();

        public string Text => text.ToString();

        public static ScreenReader Read(IList<Page> pages, object dialog)
        {
            var reader = new ScreenReader();
            if (pages.Count == 0)
            {
                reader.Line(0, "(no page)");
                return reader;
            }
            reader.ReadPages(pages);
            reader.ReadDialog(dialog);
            return reader;
        }

        void ReadPages(IList<Page> pages)
        {
            Page shown = pages[pages.Count - 1];
            string title = pages.Where(p => !(p is NavigationPage)).Select(p => p.Title).FirstOrDefault(t => !string.IsNullOrEmpty(t));
            Line(0, "== " + (title ?? "(" + shown.GetType().Name + ")") + " ==");
            foreach (TabbedPage tabs in pages.OfType<TabbedPage>())
            {
                IEnumerable<string> names = tabs.Children.Select((child, i) =>
                    (i + 1) + " " + TabName(child) + (child == tabs.CurrentPage ? "*" : ""));
                Line(0, "tabs: " + string.Join(" | ", names));
            }
            foreach (ToolbarItem item in pages.SelectMany(p => p.ToolbarItems))
            {
                Add(0, new Target { Element = item }, "toolbar: " + (string.IsNullOrEmpty(item.Text) ? Source(item.IconImageSource) : item.Text));
            }
            Walk(shown, 0);
        }

        void ReadDialog(object dialog)
        {
            switch (dialog)
            {
                case AlertArguments alert:
                    Line(0, "-- alert: " + alert.Title + " --");
                    Line(0, alert.Message);
                    Line(0, "buttons: " + string.Join(" | ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null)));
                    break;
                case ActionSheetArguments sheet:
                    Line(0, "-- action sheet: " + sheet.Title + " --");
                    Line(0, "buttons: " + string.Join(" | ", SheetButtons(sheet)));
                    break;
                case PromptArguments prompt:
                    Line(0, "-- prompt: " + prompt.Title + " --");
                    Line(0, prompt.Message);
                    Line(0, "type the text (placeholder \"" + prompt.Placeholder + "\", initial \"" + prompt.InitialValue + "\")");
                    break;
            }
        }

        public static IEnumerable<string> SheetButtons(ActionSheetArguments sheet)
        {
            return (sheet.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null);
        }

        void Walk(Element element, int indent)
        {
            if (Hidden(element))
            {
                return;
            }
            if (element is ListView list)
            {
                WalkList(list, indent);
                return;
            }
            if (element is ItemsView items)
            {
                WalkItems(items, indent);
                return;
            }
            string own = Describe(element);
            if (IsActionable(element))
            {
                var inner = new List<Element>();
                if (own == null)
                {
                    own = "tap: " + Summary(element, inner);
                }
                Add(indent, new Target { Element = element }, own);
                foreach (Element child in inner)
                {
                    Walk(child, indent + 2);
                }
                return;
            }
            if (own != null)
            {
                foreach (string line in own.Split('\n').Where(l => l.Length > 0))
                {
                    Line(indent, line);
                }
                return;
            }
            foreach (Element child in Children(element))
            {
                Walk(child, indent);
            }
        }

        void WalkList(ListView list, int indent)
        {
            if (list.Header is View header)
            {
                Walk(header, indent);
            }
            var cells = list.TemplatedItems;
            for (int i = 0; i < cells.Count; i++)
            {
                Cell cell = cells[i];
                var inner = new List<Element>();
                Add(indent, new Target { Element = cell, Owner = list, Index = i }, "cell: " + CellText(cell, inner));
                foreach (Element child in inner)
                {
                    Walk(child, indent + 2);
                }
            }
            if (list.Footer is View footer)
            {
                Walk(footer, indent);
            }
        }

        void WalkItems(ItemsView items, int indent)
        {
            if (items.ItemsSource == null || items.ItemTemplate == null)
            {
                return;
            }
            Dictionary<object, View> views = ItemViews.GetOrCreateValue(items);
            bool selectable = items is SelectableItemsView s && s.SelectionMode != SelectionMode.None;
            foreach (object item in items.ItemsSource)
            {
                if (item == null)
                {
                    continue;
                }
                if (!views.TryGetValue(item, out View view))
                {
                    DataTemplate template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
                    view = template.CreateContent() as View;
                    if (view == null)
                    {
                        continue;
                    }
                    view.BindingContext = item;
                    view.Parent = items;
                    views[item] = view;
                }
                if (!selectable)
                {
                    Walk(view, indent);
                    continue;
                }
                var inner = new List<Element>();
                Add(indent, new Target { Element = items, Item = item }, "item: " + SummaryOf(view, inner));
                foreach (Element child in inner)
                {
                    Walk(child, indent + 2);
                }
            }
        }

        string CellText(Cell cell, List<Element> inner)
        {
            switch (cell)
            {
                case ViewCell viewCell:
                    return viewCell.View == null || Hidden(viewCell.View) ? "" : SummaryOf(viewCell.View, inner);
                case ImageCell imageCell:
                    return Join("image: " + Source(imageCell.ImageSource), imageCell.Text, imageCell.Detail);
                case TextCell textCell:
                    return Join(textCell.Text, textCell.Detail);
                case SwitchCell switchCell:
                    return Join(switchCell.Text, switchCell.On ? "on" : "off");
                case EntryCell entryCell:
                    return Join(entryCell.Label, entryCell.Text);
                default:
                    return cell.GetType().Name;
            }
        }

        /// <summary>
        /// The text of a whole subtree on one line; actionable elements inside go to inner.
        /// </summary>
        string SummaryOf(Element root, List<Element> inner)
        {
            if (IsActionable(root) || root is ListView || root is ItemsView)
            {
                inner.Add(root);
                return "";
            }
            return Describe(root)?.Replace("\n", " | ") ?? Summary(root, inner);
        }

        string Summary(Element element, List<Element> inner)
        {
            var parts = new List<string>();
            Collect(element, parts, inner);
            return string.Join(" | ", parts);
        }

        void Collect(Element element, List<string> parts, List<Element> inner)
        {
            foreach (Element child in Children(element))
            {
                if (Hidden(child))
                {
                    continue;
                }
                if (IsActionable(child) || child is ListView || child is ItemsView)
                {
                    inner.Add(child);
                    continue;
                }
                string own = Describe(child);
                if (own == null)
                {
                    Collect(child, parts, inner);
                }
                else if (own.Length > 0)
                {
                    parts.Add(own.Replace("\n", " | "));
                }
            }
        }

        /// <summary>
        /// A leaf element's text ("" when it shows nothing), or null for a container.
        /// </summary>
        static string Describe(Element element)
        {
            string chart = ChartText(element);
            if (chart != null)
            {
                return chart;
            }
            switch (element)
            {
                case Label label:
                    return label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text ?? "";
                case Button button when IsIcon(button):
                    return "button: " + (button.ImageSource != null ? "image " + Source(button.ImageSource) : "(icon) " + Caption(button));
                case Button button:
                    return "button: " + button.Text;
                case ImageButton imageButton:
                    return "button: image " + Source(imageButton.Source);
                case Entry entry:
                    return "entry" + Placeholder(entry.Placeholder) + ": " + (entry.IsPassword ? new string('*', (entry.Text ?? "").Length) : entry.Text);
                case Editor editor:
                    return "editor" + Placeholder(editor.Placeholder) + ": " + editor.Text;
                case Picker picker:
                    string items = string.Join(", ", picker.Items.Select((item, i) => "(" + i + ") " + item));
                    string choice = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "(none)";
                    return "picker" + Placeholder(picker.Title) + ": " + items + " = " + choice;
                case Switch toggle:
                    return "switch: " + (toggle.IsToggled ? "on" : "off");
                case DatePicker date:
                    // The date is always written as yyyy-MM-dd in the invariant culture, ignoring
                    // DatePicker.Format, unlike the Android renderer, which shows the date
                    // formatted with that Format.
                    return "date: " + date.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                case Image image:
                    return image.Source == null ? "" : "image: " + Source(image.Source);
                case ActivityIndicator indicator:
                    return indicator.IsRunning ? "activity indicator: running" : "";
                case BoxView _:
                    return "";
                default:
                    return null;
            }
        }

        /// <summary>
        /// A button showing no words: an image or an icon-font glyph (private-use characters).
        /// </summary>
        static bool IsIcon(Button button)
        {
            return (button.Text ?? "").All(c => char.IsWhiteSpace(c) || char.GetUnicodeCategory(c) == UnicodeCategory.PrivateUse);
        }

        /// <summary>
        /// The words shown with an icon button: the labels beside it in its layout.
        /// </summary>
        static string Caption(Button button)
        {
            return button.Parent is Layout layout ? Join(Siblings(layout).OfType<Label>().Select(l => Describe(l)).ToArray()) : "";
        }

        /// <summary>
        /// A label that serves as the caption of an icon button beside it.
        /// </summary>
        static bool IsCaption(Element element)
        {
            return element is Label && element.Parent is Layout layout
                && Siblings(layout).Any(e => e is Button b && b.ImageSource == null && IsIcon(b));
        }

        static IEnumerable<Element> Siblings(Layout layout)
        {
            return ((IElementController)layout).LogicalChildren.Where(e => !Invisible(e));
        }

        static bool IsActionable(Element element)
        {
            return element is Button || element is ImageButton || element is Entry || element is Editor
                || element is Picker || element is Switch || element is DatePicker
                || element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
        }

        /// <summary>
        /// Not printed on its own: invisible, or the caption of an icon button.
        /// </summary>
        static bool Hidden(Element element)
        {
            return Invisible(element) || IsCaption(element);
        }

        static bool Invisible(Element element)
        {
            return element is VisualElement visual && (!visual.IsVisible || visual.Opacity <= 0);
        }

        static IEnumerable<Element> Children(Element element)
        {
            if (element is ViewCell cell)
            {
                return cell.View == null ? Enumerable.Empty<Element>() : new Element[] { cell.View };
            }
            return ((IElementController)element).LogicalChildren.ToList();
        }

        /// <summary>
        /// The entries of a chart control: any view with a Chart property whose value has Entries.
        /// </summary>
        static string ChartText(Element element)
        {
            PropertyInfo property = element is View ? element.GetType().GetProperty("Chart", BindingFlags.Public | BindingFlags.Instance) : null;
            if (property == null)
            {
                return null;
            }
            object chart = property.GetValue(element);
            if (!(chart?.GetType().GetProperty("Entries")?.GetValue(chart) is IEnumerable entries))
            {
                return "";
            }
            var lines = new List<string>();
            foreach (object entry in entries)
            {
                object label = Read(entry, "Label");
                object valueLabel = Read(entry, "ValueLabel");
                object value = Read(entry, "Value");
                lines.Add("chart: " + label + " = " + valueLabel + " (" + Convert.ToString(value, CultureInfo.InvariantCulture) + ")");
            }
            return string.Join("\n", lines);
        }

        static object Read(object target, string name)
        {
            return target?.GetType().GetProperty(name)?.GetValue(target);
        }

        static string TabName(Page page)
        {
            return string.IsNullOrEmpty(page.Title) ? Source(page.IconImageSource) : page.Title;
        }

        /// <summary>
        /// An image source as the device finds it: drawable file, embedded resource or URI, marked
        /// "(missing)" when the device has no such file or resource.
        /// </summary>
        public static string Source(ImageSource source)
        {
            switch (source)
            {
                case null:
                    return "(none)";
                case FileImageSource file:
                    return file.File + (FileExists(file.File) ? "" : " (missing)");
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                case StreamImageSource stream:
                    return ResourceName(stream) ?? "(stream)";
                case FontImageSource font:
                    return "glyph " + font.Glyph;
                default:
                    return source.GetType().Name;
            }
        }

        static bool FileExists(string file)
        {
            if (string.IsNullOrEmpty(file))
            {
                return false;
            }
            if (file.StartsWith("file://", StringComparison.OrdinalIgnoreCase) && Uri.TryCreate(file, UriKind.Absolute, out Uri uri))
            {
                return File.Exists(uri.LocalPath);
            }
            if (Path.IsPathRooted(file))
            {
                return File.Exists(file);
            }
            return File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", "drawable", file));
        }

        /// <summary>
        /// The resource id behind ImageSource.FromResource, found in its closures.
        /// </summary>
        static string ResourceName(StreamImageSource source)
        {
            object target = source.Stream?.Target;
            for (int depth = 0; target != null && depth < 3; depth++)
            {
                string name = null;
                Assembly assembly = null;
                Delegate next = null;
                foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object value = field.GetValue(target);
                    name = value as string ?? name;
                    assembly = value as Assembly ?? assembly;
                    next = value as Delegate ?? next;
                }
                if (name != null && assembly != null)
                {
                    return "resource " + name + (assembly.GetManifestResourceInfo(name) == null ? " (missing)" : "");
                }
                target = next?.Target;
            }
            return null;
        }

        static string Placeholder(string placeholder)
        {
            return string.IsNullOrEmpty(placeholder) ? "" : " \"" + placeholder + "\"";
        }

        static string Join(params string[] parts)
        {
            return string.Join(" | ", parts.Where(p => !string.IsNullOrEmpty(p)));
        }

        void Add(int indent, Target target, string description)
        {
            Targets.Add(target);
            bool disabled = target.Element is VisualElement visual && !visual.IsEnabled
                || target.Element is MenuItem menu && !menu.IsEnabled;
            target.Line = new string(' ', indent) + "[" + Targets.Count + "] " + description + (disabled ? " (disabled)" : "");
            text.AppendLine(target.Line);
        }

        void Line(int indent, string line)
        {
            text.AppendLine(new string(' ', indent) + line);
        }
    }
}
