/*
 * Acts as a list cell that shows a registration benefit's image, title and description, bound to a
 * BenefitsModel through MvvmCross. The context constructor inflates the cell layout, finds its
 * views, creates a binding context and defers the bindings until a data context is set. A nested
 * converter turns the model's benefit type into a drawable id. Dispose clears the bindings.
 */
using System;
using System.Globalization;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform.Converters;
using Shire.Android.Controls;
using Shire.Android.Util;
using Wolf.Android.Controls.MvxBindings;
using Wolf.Core.Models;

namespace Wolf.Android.Controls
{
    public class RegistrationBenefitCell : LinearLayout, IMvxListItem
    {
        public IMvxBindingContext BindingContext { get; set; }

        public int TemplateId => Resource.Layout.registration_benefit_cell;

        /// <summary>
        /// The setter skips the assignment when the same object reference is already set, so the
        /// bindings aren't reapplied.
        /// </summary>
        public object DataContext {
            get {
                return BindingContext.DataContext;
            }
            set {
                if (BindingContext.DataContext == value) {
                    return;
                }
                BindingContext.DataContext = value;
            }
        }

        public string Title {
            get => titleTextView.Text;
            set => titleTextView.SetTextIfChanged(value);
        }

        public string Content {
			get => contentTextView.Text;
            set => contentTextView.SetTextIfChanged(value);
        }

        public int ImageResourceId {
            get => imageView.ResourceId;
            set => imageView.ResourceId = value;
        }

		FenrevioTextView titleTextView, contentTextView;
		BasicImageView imageView;

        /// <summary>
        /// Used when the runtime wraps an existing Java object. It does no inflation, so the view
        /// fields stay null in this path.
        /// </summary>
        public RegistrationBenefitCell(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public RegistrationBenefitCell(Context context) : base(context) {
			LayoutInflater.From(context).Inflate(TemplateId, this, true);
			titleTextView = FindViewById<FenrevioTextView>(Resource.Id.titleText);
			contentTextView = FindViewById<FenrevioTextView>(Resource.Id.benefits_content);
            imageView = FindViewById<BasicImageView>(Resource.Id.benefits_image);

			// The binding context has to exist before DelayBind. DelayBind holds the binding setup
			// until a DataContext is assigned, so the bindings target the real model.
			this.CreateBindingContext();
			BindingContext.DelayBind(() => {
				var set = this.CreateBindingSet<RegistrationBenefitCell, BenefitsModel>();

                // The image binds to the model's Benefit value, passed through the converter,
                // instead of a resource id on the model.
                set.Bind(imageView).For(x => x.ResourceId).To(vm => vm.Benefit).WithConversion(new BenefitTypeToImageValueConverter(context));
                set.Bind(titleTextView).For(x => x.Text).To(model => model.Title);
                set.Bind(contentTextView).For(x => x.Text).To(model => model.Description);

				set.Apply();
			});
		}

		/// <summary>
		/// Clears the bindings after the base dispose so the model no longer drives this view. The
		/// null check covers cells built with the JNI constructor.
		/// </summary>
		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
			BindingContext?.ClearAllBindings();
		}

		/// <summary>
		/// Looks up a drawable by name. For an enum member named N, it looks for the resource
		/// IcRegistrationN, so the drawable names must follow the enum member names.
		/// </summary>
		class BenefitTypeToImageValueConverter : MvxValueConverter<BenefitsModel.BenefitType, int> {
			Context context;

			public BenefitTypeToImageValueConverter(Context context) {
				this.context = context;
			}

			protected override int Convert(BenefitsModel.BenefitType value, Type targetType, object parameter, CultureInfo culture) {
				return ImageUtil.GetImageResourceFromName(context, $"IcRegistration{value.ToString()}");
			}
		}
	}
}
