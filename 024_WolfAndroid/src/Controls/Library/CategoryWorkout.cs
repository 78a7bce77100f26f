/*
 * A grid card that inflates its template, finds four text views and binds them to a
 * CategoryWorkoutModel through its own MvvmCross binding context. DataContext passes straight
 * through to that context. DelayBind holds back the bindings until a data context is set.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Core.Converters;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using Wolf.Core.Models;

namespace Wolf.Android.Controls.Library
{
    /// <summary>
    /// A workout card of the category grid: the workout's name, its target label and its estimated calories,
    /// bound to a CategoryWorkoutModel.
    /// </summary>
    public class CategoryWorkout : FrameLayout, MvxBindings.IMvxListItem
    {
        readonly IMvxBindingContext bindingContext;

        /// <summary>
        /// The setter ignores assignments, so the context built in the constructor stays in use.
        /// </summary>
        public IMvxBindingContext BindingContext { get => bindingContext; set { } }

        public int TemplateId => Resource.Layout.category_workout;

        public object DataContext
        {
            get => bindingContext.DataContext;
            set => bindingContext.DataContext = value;
        }

        public CategoryWorkout(Context context) : base(context)
        {
            LayoutInflater.From(context).Inflate(TemplateId, this, true);
            var name = FindViewById<TextView>(Resource.Id.workoutNameLabel);
            var targetLabel = FindViewById<TextView>(Resource.Id.targetLabel);
            var burnLabel = FindViewById<TextView>(Resource.Id.burnLabel);
            var burnValue = FindViewById<TextView>(Resource.Id.burnValue);

            // The Context passed in must implement IMvxLayoutInflaterHolder, or this cast throws.
            bindingContext = new MvxAndroidBindingContext(context, (IMvxLayoutInflaterHolder)context);
            bindingContext.DelayBind(() =>
            {
                var set = this.CreateBindingSet<CategoryWorkout, CategoryWorkoutModel>();
                set.Bind(name).For(x => x.Text).To(x => x.Title);
                set.Bind(targetLabel).For(x => x.Text).To(x => x.TargetTypeString);
                set.Bind(burnLabel).For(x => x.Text).To(x => x.CalorieUnit);
                // The numeric calorie value goes through a converter to become text, while the
                // other three labels bind strings directly.
                set.Bind(burnValue).For(x => x.Text).To(x => x.Calories.Value).WithConversion(new DoubleToStringValueConverter(0, true, true, "~"));
                // Apply activates the set; without it, none of these bindings take effect.
                set.Apply();
            });
        }
    }
}
