// Stand-in for the device's screen and touch input (no window system here): what the user sees (the top
// activity, its fragments, the dialogs shown over it, each view with an id) and the views the user's touches
// and typing reach (the topmost window first).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace AndroidHost
{
    static class Screen
    {
        /// <summary>The windows the user sees, topmost first: the shown popups and dialogs (newest first), then the top activity.</summary>
        public static IEnumerable<(string Owner, View Root)> Windows(Activity top)
        {
            foreach (var popup in HostEnvironment.ShownPopups.Reverse())
                yield return ("popup window", popup);
            foreach (var dialog in HostEnvironment.ShownDialogs.Reverse())
                yield return ("dialog " + dialog.GetType().FullName, dialog.Window.DecorView);
            if (top != null)
                yield return ("activity " + top.GetType().FullName, top.Window.DecorView);
        }

        public static IEnumerable<View> Walk(View view)
        {
            yield return view;
            if (view is ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++)
                    foreach (var child in Walk(group.GetChildAt(i)))
                        yield return child;
        }

        /// <summary>The id name of a view ("login_button"), or null when it has none from the resource table.</summary>
        public static string IdName(View view)
        {
            if (view.Id == View.NoId)
                return null;
            var name = ResourceTable.GetName(view.Id);
            return name != null && name.StartsWith("id/", StringComparison.Ordinal) ? name.Substring(3) : null;
        }

        /// <summary>The view with that id name the user can reach: shown ones first, topmost window first.</summary>
        public static View Find(Activity top, string idName, out string problem)
        {
            problem = null;
            // "OUTER/ID": the view with that id inside the view named OUTER (a row's switch or picker).
            var roots = Windows(top).Select(w => w.Root);
            var path = idName.Split(new[] { '/' }, 2);
            if (path.Length == 2 && !path[0].Contains('='))
            {
                var outer = Find(top, path[0], out problem);
                if (outer == null)
                    return null;
                roots = new[] { outer };
                idName = path[1];
            }
            // "ID=TEXT": of the views with that id (a list's rows), the one showing TEXT.
            var split = idName.Split(new[] { '=' }, 2);
            idName = split[0];
            var id = ResourceTable.GetId("id", idName);
            if (id == 0)
            {
                problem = $"no id named {idName} in the resource table";
                return null;
            }
            var found = roots.SelectMany(Walk).Where(v => v.Id == id && (split.Length < 2 || (v as TextView)?.Text == split[1])).ToList();
            var view = found.FirstOrDefault(v => v.IsShown) ?? found.FirstOrDefault();
            if (view == null)
                problem = $"no view {idName} on the screen";
            else if (!view.IsShown)
                problem = $"{idName} is not shown";
            else if (!view.Enabled)
                problem = $"{idName} is not enabled";
            return problem == null ? view : null;
        }

        /// <summary>The web view the user sees that the page talks through: a shown one with JavaScript interfaces, topmost first.</summary>
        public static WebView CurrentWebView(Activity top)
        {
            var webViews = Windows(top).SelectMany(w => Walk(w.Root)).OfType<WebView>().Where(v => v.IsShown).ToList();
            return webViews.FirstOrDefault(v => HostEnvironment.GetJavascriptInterfaces(v).Count > 0) ?? webViews.FirstOrDefault();
        }

        static string Text(View view)
        {
            switch (view)
            {
                case WebView web:
                    return "url " + (web.Url ?? "(none)");
                case AbsSpinner spinner:
                    // a spinner shows its selected item
                    return "selected " + (spinner.SelectedView == null ? "none" : Quote(Walk(spinner.SelectedView).OfType<TextView>().FirstOrDefault()?.Text));
                case ProgressBar bar:
                    return $"progress {bar.Progress}/{bar.Max}";
                case CompoundButton button:
                    return (button.Checked ? "checked " : "unchecked ") + Quote(button.Text);
                case TextView text:
                    return Quote(text.Text) + (text.Error != null ? " error " + Quote(text.Error) : ""); // a field's error shown by it
                case ImageView image when image.Drawable?.GetType().GetProperty("ResourceId", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(image.Drawable) is int drawable:
                    return "image " + ResourceTable.GetName(drawable); // the drawable resource it shows
                case TextSwitcher switcher when switcher.CurrentView is TextView shownText:
                    return Quote(shownText.Text); // a toolbar's title: the text it shows
                case NumberPicker picker:
                    return Quote(Walk(picker).OfType<EditText>().FirstOrDefault()?.Text); // a number picker: the value its text field shows
                case AndroidX.ViewPager.Widget.ViewPager pager when pager.Adapter != null:
                    return $"page {pager.CurrentItem + 1} of {pager.Adapter.Count}";
                default:
                    return view.Selected ? "selected" : ""; // a view in its selected state (a favourite's button)
            }
        }

        static string Quote(string s) => s == null ? "" : "\"" + s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\"") + "\"";

        /// <summary>Writes what the user sees: the activity stack's top, its fragments, the dialogs, and each view with an id.</summary>
        public static void Print(TextWriter output, ActivityManager manager)
        {
            var top = manager.Top;
            if (top == null)
                output.WriteLine("no activity");
            else
            {
                output.WriteLine($"activity {top.GetType().FullName}" + (top.Title != null ? $" title {Quote(top.Title)}" : ""));
                foreach (var manager2 in new[] { "FragmentManager", "SupportFragmentManager" })
                    PrintFragments(output, top.GetType().GetProperty(manager2)?.GetValue(top), "  ");
            }
            foreach (var dialog in HostEnvironment.ShownDialogs)
                output.WriteLine($"dialog {dialog.GetType().FullName}" + (dialog.Title != null ? $" title {Quote(dialog.Title)}" : ""));
            // A popup menu shown (by its anchor): its items, which "click ID" picks.
            var popup = (Android.Views.IMenu)AndroidX.AppCompat.View.Menu.MenuPopupHelper.Shown?.Menu ?? Android.Widget.PopupMenu.Shown?.Menu;
            if (popup != null)
            {
                output.WriteLine("popup menu:");
                for (var i = 0; i < popup.Size(); i++)
                    if (popup.GetItem(i) is SimpleMenuItem item && item.IsVisible)
                        output.WriteLine($"  {ResourceTable.GetName(item.ItemId)?.Replace("id/", "")}  {Quote(item.Title ?? "")}");
            }
            foreach (var window in Windows(top).Reverse())
            {
                output.WriteLine($"views of the {window.Owner}:");
                PrintViews(output, window.Root, "  ");
            }
        }

        static void PrintFragments(TextWriter output, object fragmentManager, string indent)
        {
            if (!(fragmentManager?.GetType().GetProperty("Fragments")?.GetValue(fragmentManager) is IEnumerable fragments))
                return;
            foreach (var fragment in fragments.Cast<object>().Where(f => f != null))
            {
                var type = fragment.GetType();
                var visible = type.GetProperty("IsVisible")?.GetValue(fragment) as bool? ?? false;
                var tag = type.GetProperty("Tag")?.GetValue(fragment) as string;
                output.WriteLine($"{indent}fragment {type.FullName} {(visible ? "shown" : "hidden")}" + (tag != null ? $" tag {tag}" : ""));
                PrintFragments(output, SafeGet(fragment, "ChildFragmentManager"), indent + "  ");
            }
        }

        static object SafeGet(object o, string property)
        {
            try { return o.GetType().GetProperty(property)?.GetValue(o); }
            catch (Exception) { return null; } // a fragment not attached has no child manager
        }

        /// <summary>Where a view is moved from its place (its translation, e.g. a widget slid off the screen's edge).</summary>
        static string Moved(View view)
            => view.TranslationX != 0 || view.TranslationY != 0 ? FormattableString.Invariant($"  moved {view.TranslationX:0.#},{view.TranslationY:0.#}") : "";

        static void PrintViews(TextWriter output, View view, string indent)
        {
            var name = IdName(view);
            if (name != null)
                output.WriteLine($"{indent}{name}  {view.GetType().Name}  {(view.IsShown ? "shown" : "hidden")}  {Text(view)}".TrimEnd() + Moved(view));
            if (view is ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++)
                    PrintViews(output, group.GetChildAt(i), name != null ? indent + "  " : indent);
        }
    }
}
