/*
 * Builds a category row from its layout and binds it to a CategoryPreviewModel once a model
 * arrives. The name label gets the model's name and its ShowAll command as its click. The model's
 * workout list reaches the WorkoutCards setter, which rebuilds the row of cards from it. MvvmCross
 * hosts the row as a list item through TemplateId, DataContext and BindingContext.
 */
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using Shire.Android.Controls;
using Wolf.Core.Models;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// A category row of the tablet library: the category's name (a tap shows all its workouts) over a row of its
    /// preview workout cards (a tap opens the workout's pre-workout screen), bound to a CategoryPreviewModel.
    /// </summary>
    public class CategoryPreviewView : FrameLayout, MvxBindings.IMvxListItem
    {
        /// <summary>
        /// Made once in the constructor; DataContext reads and writes through it, so the row's
        /// model is held here.
        /// </summary>
        readonly IMvxBindingContext bindingContext;
        readonly LinearLayout workouts;

        /// <summary>
        /// The setter drops whatever it is given, so the context the bindings were made on stays in
        /// place.
        /// </summary>
        public IMvxBindingContext BindingContext { get => bindingContext; set { } }

        public int TemplateId => Resource.Layout.category_preview;

        public object DataContext
        {
            get => bindingContext.DataContext;
            set => bindingContext.DataContext = value;
        }

        public CategoryPreviewView(Context context) : base(context)
        {
            LayoutInflater.From(context).Inflate(TemplateId, this, true);
            var name = FindViewById<TextView>(Resource.Id.categoryNameLabel);
            workouts = FindViewById<LinearLayout>(Resource.Id.categoryWorkouts);

            // The context is cast to IMvxLayoutInflaterHolder, so the row can only be built from a
            // context that implements it; any other context throws InvalidCastException here.
            bindingContext = new MvxAndroidBindingContext(context, (IMvxLayoutInflaterHolder)context);
            // DelayBind holds these bindings until a DataContext is set, so the row can be made
            // before its model exists.
            bindingContext.DelayBind(() =>
            {
                var set = this.CreateBindingSet<CategoryPreviewView, CategoryPreviewModel>();
                set.Bind(name).For(x => x.Text).To(x => x.Name);
                set.Bind(name).For(MvxBindingHelpers.ClickEvent(name)).To(x => x.ShowAll);
                // The path goes into the Value of WorkoutModels, so each new list there is passed
                // to the WorkoutCards setter below.
                set.Bind(this).For(x => x.WorkoutCards).To(x => x.WorkoutModels.Value);
                set.Apply();
            });
        }

        /// <summary>The preview's workout cards, one a workout model.</summary>
        public System.Collections.Generic.IEnumerable<CategoryWorkoutModel> WorkoutCards
        {
            get => null;
            set
            {
                // Each set starts from an empty row, so no cards from the previous list remain; a
                // null list leaves the row empty.
                workouts.RemoveAllViews();
                foreach (var model in value ?? Enumerable.Empty<CategoryWorkoutModel>())
                {
                    var card = new Library.CategoryWorkout(Context) { DataContext = model };
                    // Each handler captures the model of its own pass (a foreach variable is new
                    // on each pass); a model with no SelectedCommand makes the tap do nothing.
                    card.Click += (sender, e) => model.SelectedCommand?.Execute(null);
                    workouts.AddView(card);
                }
            }
        }
    }
}
