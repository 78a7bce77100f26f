// Stand-in for MvvmCross 5.x MvvmCross.Binding.Droid.BindingContext (IMvxAndroidBindingContext,
// MvxAndroidBindingContext, the BindingInflate extensions) and MvvmCross.Binding.Droid.Views.IMvxLayoutInflaterHolder:
// a binding context that inflates layouts through a layout inflater whose factory makes each view (by its class
// name, short prefixes through the setup's namespace abbreviations) and binds its "MvxBind" attribute
// ("Text Name; Click Save, Mode=OneWay, Converter=Visibility, ConverterParameter=x") to the context's data context.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Util;
using Android.Views;
using MvvmCross.Binding.Binders;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Binding.Droid.Views
{
    public interface IMvxLayoutInflaterHolder
    {
        LayoutInflater LayoutInflater { get; }
    }
}

namespace MvvmCross.Binding.Droid.BindingContext
{
    public interface IMvxAndroidBindingContext : IMvxBindingContext, IMvxLayoutInflaterHolder
    {
        IMvxLayoutInflaterHolder LayoutInflaterHolder { get; set; }

        View BindingInflate(int resourceId, ViewGroup viewGroup);

        View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot);
    }

    public class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
    {
        private readonly Context droidContext;

        public MvxAndroidBindingContext(Context droidContext, IMvxLayoutInflaterHolder layoutInflaterHolder, object source = null)
            : base(source)
        {
            this.droidContext = droidContext;
            LayoutInflaterHolder = layoutInflaterHolder;
        }

        public IMvxLayoutInflaterHolder LayoutInflaterHolder { get; set; }

        public LayoutInflater LayoutInflater => LayoutInflaterHolder?.LayoutInflater;

        public View BindingInflate(int resourceId, ViewGroup viewGroup) => BindingInflate(resourceId, viewGroup, viewGroup != null);

        /// <summary>Inflates the layout; its views' MvxBind attributes are bound on this context.</summary>
        public virtual View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            var inflater = LayoutInflater ?? (droidContext != null ? LayoutInflater.From(droidContext) : null);
            if (inflater == null)
                throw new InvalidOperationException("No layout inflater for the binding context");
            var bindingInflater = inflater.CloneInContext(droidContext ?? inflater.Context);
            bindingInflater.Factory2 = new MvxBindingLayoutInflaterFactory(this, bindingInflater);
            using (MvxAndroidBindingContextHelpers.Push(this))
                return bindingInflater.Inflate(resourceId, viewGroup, attachToRoot);
        }
    }

    public static class MvxAndroidBindingContextOwnerExtensions
    {
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
            => ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup);

        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup, bool attachToRoot)
            => ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup, attachToRoot);
    }

    /// <summary>The layout inflater's factory during a binding inflate: makes the view, then binds its MvxBind attribute.</summary>
    public class MvxBindingLayoutInflaterFactory : Java.Lang.Object, LayoutInflater.IFactory2
    {
        private readonly IMvxBindingContext bindingContext;
        private readonly LayoutInflater inflater;

        public MvxBindingLayoutInflaterFactory(IMvxBindingContext bindingContext, LayoutInflater inflater)
        {
            this.bindingContext = bindingContext;
            this.inflater = inflater;
        }

        public View OnCreateView(View parent, string name, Context context, IAttributeSet attrs) => OnCreateView(name, context, attrs);

        public View OnCreateView(string name, Context context, IAttributeSet attrs)
        {
            if (!Mvx.TryResolve(out IMvxAndroidViewBinder binder))
                return null;
            var view = inflater.CreateView(binder.FullName(name), null, attrs);
            binder.BindView(view, attrs, bindingContext);
            return view;
        }
    }

    /// <summary>The class names of layouts' views (short prefixes expanded) and the binding of their MvxBind attributes.</summary>
    public interface IMvxAndroidViewBinder
    {
        string FullName(string name);

        void BindView(View view, IAttributeSet attrs, IMvxBindingContext bindingContext);
    }

    public class MvxAndroidViewBinder : IMvxAndroidViewBinder
    {
        private readonly IDictionary<string, string> abbreviations;

        public MvxAndroidViewBinder(IDictionary<string, string> abbreviations)
        {
            this.abbreviations = abbreviations;
        }

        /// <summary>
        /// "wolf.X" is "Wolf.Android.Controls.X" when "wolf" abbreviates that namespace; a bare Mvx view name
        /// ("MvxListView", "MvxRecyclerView") is MvvmCross's view.
        /// </summary>
        public string FullName(string name)
        {
            var dot = name.IndexOf('.');
            if (dot > 0 && abbreviations != null && abbreviations.TryGetValue(name.Substring(0, dot), out var ns))
                return ns + name.Substring(dot);
            if (dot < 0)
            {
                foreach (var mvxNamespace in new[] { typeof(MvxListView).Namespace, typeof(MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerView).Namespace })
                {
                    if (typeof(MvxListView).Assembly.GetType(mvxNamespace + "." + name) != null)
                        return mvxNamespace + "." + name;
                }
            }
            return name;
        }

        public void BindView(View view, IAttributeSet attrs, IMvxBindingContext bindingContext)
        {
            if (view == null || attrs == null)
                return;
            for (var i = 0; i < attrs.AttributeCount; i++)
            {
                // Only the MvxBind attribute is read here; MvvmCross also binds a view's MvxLang
                // attribute, which this stub skips.
                if (attrs.GetAttributeName(i) != "MvxBind")
                    continue;
                foreach (var description in MvxBindingDescriptionText.Parse(attrs.GetAttributeValue(i)))
                    description.Bind(view, bindingContext);
            }
        }
    }

    /// <summary>One binding of an MvxBind text: target, source path, converter, converter parameter, mode.</summary>
    public class MvxBindingDescriptionText
    {
        public string TargetName { get; set; }

        public string SourcePath { get; set; }

        public string ConverterName { get; set; }

        public string ConverterParameter { get; set; }

        public MvxBindingMode Mode { get; set; } = MvxBindingMode.Default;

        public static IEnumerable<MvxBindingDescriptionText> Parse(string text)
        {
            // The text is cut at every ';' and ',' with no regard for quotes, so a converter
            // parameter that holds a comma is split apart. Only the Converter, ConverterParameter
            // and Mode keys are kept. MvvmCross's binding parser keeps quoted values whole and
            // also reads keys such as FallbackValue, which this stub drops.
            foreach (var part in (text ?? string.Empty).Split(';'))
            {
                var clauses = part.Split(',').Select(c => c.Trim()).ToArray();
                if (clauses.Length == 0 || clauses[0].Length == 0)
                    continue;
                var head = clauses[0].Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                var description = new MvxBindingDescriptionText
                {
                    TargetName = head[0],
                    SourcePath = head.Length > 1 ? head[1].Trim() : string.Empty
                };
                foreach (var clause in clauses.Skip(1))
                {
                    var split = clause.IndexOf('=');
                    if (split < 0)
                        continue;
                    var key = clause.Substring(0, split).Trim();
                    var value = clause.Substring(split + 1).Trim().Trim('\'', '"');
                    if (key == "Converter")
                        description.ConverterName = value;
                    else if (key == "ConverterParameter")
                        description.ConverterParameter = value;
                    else if (key == "Mode" && Enum.TryParse(value, out MvxBindingMode mode))
                        description.Mode = mode;
                }
                yield return description;
            }
        }

        public void Bind(object target, IMvxBindingContext bindingContext)
        {
            var targetBinding = MvxTargetBindings.Create(target, TargetName);
            if (targetBinding == null)
            {
                MvxBindingTrace.Trace(MvxTraceLevel.Error, "Failed to create target binding for {0} on {1}", TargetName, target.GetType().Name);
                return;
            }
            IMvxValueConverter converter = null;
            if (ConverterName != null && Mvx.TryResolve(out IMvxValueConverterLookup lookup))
                converter = lookup.Find(ConverterName);
            var binding = new MvxFullBinding(bindingContext.DataContext, SourcePath, targetBinding, Mode, converter, ConverterParameter);
            bindingContext.RegisterBinding(target, binding);
        }
    }
}
