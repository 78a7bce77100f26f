/*
 * Spinner adapter for MvvmCross list items that uses a tablet or phone layout for the closed item
 * and a separate dropdown layout. It builds a TextSpinnerItem for each view it is asked to create.
 * It keeps every created item in Children so that disposing the adapter also disposes those items.
 */
using System;
using Shire.Core.ShireMvx;
using Android.Content;
using Android.Runtime;
using System.Collections.Generic;
using Wolf.Android.Controls.MvxBindings;
using MvvmCross.Platform;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;

namespace Wolf.Android.Views.Settings
{
	public class InWorkoutSpinnerAdapter : MvxListViewAdapter<object>
	{
		private List<TextSpinnerItem> Children = new List<TextSpinnerItem>();

		/// <summary>
		/// The base receives int.MinValue as a placeholder template id, which the body replaces
		/// with the device-dependent layout.
		/// </summary>
		public InWorkoutSpinnerAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext, int.MinValue)
		{
			// If no IDeviceInformation is registered, info stays null and the phone layout is
			// used.
			Mvx.TryResolve(out IDeviceInformation info);
			ItemTemplateId = info != null && info.IsTablet ? Resource.Layout.textspinner_texticon_tablet : Resource.Layout.textspinner_texticon;
			DropDownItemTemplateId = Resource.Layout.textspinner_dropdown_texticon;
		}

		/// <summary>
		/// Constructor for re-wrapping an existing Java object; it sets no template ids.
		/// </summary>
		public InWorkoutSpinnerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		protected override IMvxListItemView CreateViewBasedOnInfo(object dataContext, int templateId)
		{
			var view = new TextSpinnerItem(Context, templateId);
			Children.Add(view);
			view.DataContext = dataContext;
			return view;
		}

		/// <summary>
		/// Every position reports ItemTemplateId, so the closed view never varies by item.
		/// </summary>
		protected override int GetTemplateIdForPosition(int position)
		{
			return ItemTemplateId;
		}

		/// <summary>
		/// The base is disposed first; Children is then nulled, so a second call skips the loop
		/// through the null-conditional operators.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				Children?.ForEach(x => x?.Dispose());
				Children?.Clear();
				Children = null;
			}
		}
	}
}
