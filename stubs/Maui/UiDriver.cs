// Part of the stand-in for the MAUI platform: what a user's finger does on a real screen. It
// finds views on the top page, taps them (gesture recognizers or button clicks), picks list rows,
// sets input controls and describes the page. Call it on the UI thread (MauiHost.Invoke).
using System.Collections;
using System.Reflection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace Stubs
{
    public static class UiDriver
    {
        public static Page TopPage
        {
            get
            {
                var window = MauiHost.Window;
                if (window.Navigation.ModalStack.Count > 0) return window.Navigation.ModalStack[^1];
                return window.Page is NavigationPage navigation ? navigation.CurrentPage : window.Page;
            }
        }

        /// <summary>The visible views of an element, depth first, with list rows.</summary>
        public static IEnumerable<Element> Views(Element element)
        {
            // A view counts as shown when it and each parent have IsVisible set. Size, position
            // and covering by other views are not checked, as they would be on a real screen.
            if (element is VisualElement visual && !visual.IsVisible) yield break;
            yield return element;
            IEnumerable<Element> children = element switch
            {
                ListView list => Rows(list).Select(cell => (Element)(cell as ViewCell)?.View).Where(v => v != null),
                _ => ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>(),
            };
            foreach (var child in children)
                foreach (var view in Views(child)) yield return view;
        }

        public static List<Cell> Rows(ListView list)
        {
            var rows = new List<Cell>();
            int count = (list.ItemsSource as IEnumerable)?.Cast<object>().Count() ?? 0;
            for (int i = 0; i < count; i++) rows.Add(list.TemplatedItems[i]);
            return rows;
        }

        private static string FieldName(Page page, Element view) =>
            page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .FirstOrDefault(f => ReferenceEquals(f.GetValue(page), view))?.Name;

        public static string TextOf(Element view) => view switch
        {
            Label label => label.Text,
            Button button => button.Text,
            Entry entry => entry.Text,
            _ => null,
        };

        /// <summary>A view by field name, ClassId, or the start of its text.</summary>
        public static Element Find(string name)
        {
            var page = TopPage;
            var field = page.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (field?.GetValue(page) is Element byField) return byField;
            var views = Views(page).ToList();
            return views.FirstOrDefault(v => v.ClassId == name)
                ?? views.FirstOrDefault(v => TextOf(v) == name)
                ?? views.FirstOrDefault(v => TextOf(v)?.StartsWith(name, StringComparison.OrdinalIgnoreCase) == true)
                ?? throw new ArgumentException("No view: " + name);
        }

        private static bool Tappable(Element view) =>
            view is IButton || (view is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any());

        /// <summary>Taps the view, else its first tappable child, else its nearest tappable parent.</summary>
        public static void Tap(Element view)
        {
            var target = Views(view).FirstOrDefault(Tappable);
            for (var parent = view; target == null && parent != null; parent = parent.Parent)
                if (Tappable(parent)) target = parent;
            if (target == null) throw new ArgumentException("Nothing to tap there");
            // Only the first tap recognizer is fired, whatever its NumberOfTapsRequired, while a
            // finger's single tap reaches each recognizer that takes one tap.
            if (target is View withTaps && withTaps.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap)
                typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                    .Invoke(tap, [withTaps, null]);
            else
                ((IButton)target).Clicked();
        }

        public static void Tap(string name) => Tap(Find(name));

        /// <summary>The first visible list of the top page with rows.</summary>
        private static Element List() =>
            Views(TopPage).FirstOrDefault(v => v is CollectionView || (v is ListView list && list.ItemsSource != null))
                ?? throw new ArgumentException("No list on the page");

        /// <summary>Selects row n of a CollectionView or taps row n of a ListView.</summary>
        public static void Item(int n)
        {
            switch (List())
            {
                // SelectedItem is set directly, without regard to SelectionMode or the row's own
                // gesture recognizers, unlike a finger tapping the row.
                case CollectionView collection:
                    collection.SelectedItem = ((IEnumerable)collection.ItemsSource).Cast<object>().ElementAt(n);
                    break;
                case ListView list:
                    Tap(((ViewCell)Rows(list)[n]).View);
                    break;
            }
        }

        private static bool IsInput(Element view) => view is Entry || view is Switch || view is CheckBox || view is Picker || view.GetType().Name == "CtrlInCVStepper";

        /// <summary>
        /// Sets an input control: the named one, the first inside it or next to it; "N.K" is the
        /// K-th input of row N of the page's list.
        /// </summary>
        public static void Set(string name, string value)
        {
            Element input;
            var parts = name.Split('.');
            if (parts.Length == 2 && int.TryParse(parts[0], out int row) && int.TryParse(parts[1], out int k))
                input = Views(((ViewCell)Rows((ListView)List())[row]).View).Where(IsInput).ElementAt(k);
            else
            {
                var view = Find(name);
                input = Views(view).FirstOrDefault(IsInput);
                for (var parent = view.Parent; input == null && parent != null; parent = parent.Parent)
                    input = Views(parent).FirstOrDefault(IsInput);
            }
            bool on = value is "on" or "yes" or "true" or "1";
            switch (input)
            {
                case Entry entry: entry.Text = value; break;
                case Switch sw: sw.IsToggled = on; break;
                case CheckBox box: box.IsChecked = on; break;
                case Picker picker:
                    var items = picker.Items.ToList();
                    int index = items.FindIndex(i => i == value);
                    picker.SelectedIndex = index >= 0 ? index : items.FindIndex(i => i.StartsWith(value, StringComparison.OrdinalIgnoreCase));
                    break;
                case null: throw new ArgumentException("No input control at " + name);
                default: input.GetType().GetProperty("Value").SetValue(input, int.Parse(value)); break;
            }
        }

        /// <summary>The top page as text: its labels, entries, images, inputs and list rows.</summary>
        public static string Describe()
        {
            var page = TopPage;
            var lines = new List<string> { "== " + page.GetType().Name };
            foreach (var view in Views(page))
            {
                string name = FieldName(page, view) ?? view.ClassId;
                string tag = name == null ? "" : $" ({name})";
                switch (view)
                {
                    case Label l when !string.IsNullOrEmpty(l.Text): lines.Add($"  label{tag}: {l.Text}"); break;
                    case Button b: lines.Add($"  button{tag}: {b.Text}"); break;
                    case Entry e: lines.Add($"  entry{tag}: {e.Text}"); break;
                    case Switch s: lines.Add($"  switch{tag}: {(s.IsToggled ? "on" : "off")}"); break;
                    case CheckBox c: lines.Add($"  checkbox{tag}: {(c.IsChecked ? "on" : "off")}"); break;
                    case Picker p: lines.Add($"  picker{tag}: {p.SelectedItem} of [{string.Join(", ", p.Items)}]"); break;
                    case Image i when i.Source != null: lines.Add($"  image{tag}: {i.Source}"); break;
                    case ImageButton ib when ib.Source != null: lines.Add($"  image button{tag}: {ib.Source}"); break;
                    case CollectionView cv when cv.ItemsSource != null:
                        int n = 0;
                        foreach (var item in (IEnumerable)cv.ItemsSource)
                            lines.Add($"  item {n++}: {item}{(Equals(item, cv.SelectedItem) ? "  <selected>" : "")}");
                        break;
                    case ListView lv when lv.ItemsSource != null: lines.Add($"  list{tag}: {Rows(lv).Count} rows"); break;
                }
            }
            return string.Join(Environment.NewLine, lines);
        }
    }
}
