/*
 * A list-row view that inflates a layout into itself, finds one text view and binds that view's
 * Text to the row's data context, which is the item string itself. The binding is registered with
 * DelayBind, so it is applied once a data context is set. Disposal clears the bindings before
 * releasing the text view.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform.Core;
using Shire.Android.Controls;
using Wolf.Android.Controls.MvxBindings;

namespace Wolf.Android.Views.Onboarding
{
	public class WifiSecurityItem : LinearLayout, IMvxListItem 
	{
		private IMvxBindingContext _bindingContext;
		
		public IMvxBindingContext BindingContext
		{
			get { return _bindingContext; }
			set { _bindingContext = value; }
		}
		
		private FenrevioTextView securityText;
		public int TemplateId => Resource.Layout.item_wifi_security;

		public object DataContext
		{
			get { return _bindingContext.DataContext; }
			set
			{
				// An identical reference is ignored, so the same item is not rebound.
				if (_bindingContext.DataContext == value)
					return;

				_bindingContext.DataContext = value;
			}
		}
		
		public WifiSecurityItem(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public WifiSecurityItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public WifiSecurityItem(Context context, int templateId) : base(context)
		{
			Init(context, templateId);
		}

		private void Init(Context context, int templateId) {
			var inflater = LayoutInflater.From(context);			
			inflater.Inflate(templateId, this, true);
			securityText = FindViewById<FenrevioTextView>(Resource.Id.securityText);			
			// The cast requires the hosting context to implement IMvxLayoutInflaterHolder;
			// otherwise it throws.
			_bindingContext = new MvxAndroidBindingContext(this.Context, (IMvxLayoutInflaterHolder) this.Context);
			
			_bindingContext.DelayBind(() =>
			{
				var set = this.CreateBindingSet<WifiSecurityItem, string>();
				// The expression x => x binds the whole string data context rather than one of its
				// properties.
				set.Bind(securityText).For(x => x.Text).To(x => x);
				set.Apply();
			});			
		}
		
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// Bindings are cleared whether or not disposing is true, but the text view is released
			// only on explicit disposal.
			_bindingContext?.ClearAllBindings();
			
			if( disposing)
			{
				securityText?.Dispose();
				securityText = null;
			}
		}
	}
}
