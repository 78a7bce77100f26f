/*
 * Shows the accounts section of the navigation drawer: a user list, a family-plan label, a
 * manage-accounts button and an add-account area, with labels filled from AppStrings.
 * OnViewCreated looks up the views, sets their fixed text, gives the user list its adapter and
 * binds everything to AccountsContentViewModel in one binding set. OnActivityCreated then grows
 * the content layout with a vertical scale animation instead of the base margin animator. CleanUp
 * detaches the adapter.
 */
using System.Linq.Expressions;
using Android.Animation;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Plugins.Visibility;
using Wolf.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.NavigationDrawer;
using Android.Content.PM;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Shire.Android.Controls;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Shire.Android.Converters;
using Wolf.Core.Converters;

namespace Wolf.Android.Views.NavigationDrawer
{
	public class AccountsContentView : BaseContentView<AccountsContentViewModel>
	{
		private LinearLayout accountsContentLayout;
		private FenrevioTextView familyPlan;
		private MvxRecyclerView users;
		private FenrevioButton manageAccounts;

		protected override int LayoutId => Resource.Layout.Menu_accounts_content;

		/// <summary>
		/// False makes BaseContentView.OnActivityCreated skip its ValueAnimator, so
		/// OnAnimationUpdate is never wired and the scale animation in OnActivityCreated is the
		/// only entrance effect.
		/// </summary>
		protected override bool UseBaseAnimator => false;

		protected override int AnimationDurationMS => 250;

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			var visibiityConverter = new VisibilityGoneValueConverter(false);
			var primaryUserConverter = new BoolStringValueConverter(AppStrings.primary_user_title, string.Empty);

			familyPlan = view.FindViewById<FenrevioTextView>(Resource.Id.accountContent_familyPlan);
			manageAccounts = view.FindViewById<FenrevioButton>(Resource.Id.accountContent_manageAccountsButton);
			var addAccountLayout = view.FindViewById<LinearLayout>(Resource.Id.accountContent_addAccountStackLayout);
			var addAccountImage = view.FindViewById<BasicImageView>(Resource.Id.accouinContent_addAccountImage);
			var addAccounttext = view.FindViewById<FenrevioTextView>(Resource.Id.accountContent_addAccountText);
			var bspecText = view.FindViewById<FenrevioTextView>(Resource.Id.accountContent_bspecText);
			accountsContentLayout = view.FindViewById<LinearLayout>(Resource.Id.accountContent_linearLayout);

			//Set text values.
			bspecText.Text = AppStrings.navbar_other_accounts;
			familyPlan.Text = AppStrings.navbar_family_plan;
			addAccounttext.Text = AppStrings.navbar_add_account;
			manageAccounts.Text = AppStrings.settings_manage_accounts;

			users = view.FindViewById<MvxRecyclerView>(Resource.Id.accountContent_recyclerView);
			// A RecyclerView draws nothing without a layout manager; this one stacks the users
			// vertically.
			users.SetLayoutManager(new LinearLayoutManager(Activity));

			var set = this.CreateBindingSet<AccountsContentView, AccountsContentViewModel>();
			set.Bind(users).For(v => v.ItemsSource).To(x => x.Users);
			
			// The adapter is assigned before set.Apply, so the ItemsSource binding, which takes
			// effect at Apply, is applied with this adapter in place.
			users.Adapter = new UsersAdapter(BindingContext as IMvxAndroidBindingContext);

			// The family-plan label and the manage-accounts button share the IsFamilyPlan flag and
			// the same converter, so they show and hide together.
			set.Bind(familyPlan).For(v => v.Visibility).To(x => x.IsFamilyPlan).WithConversion(visibiityConverter);
			set.Bind(manageAccounts).For(v => v.Visibility).To(x => x.IsFamilyPlan).WithConversion(visibiityConverter);
			set.Bind(manageAccounts).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(manageAccounts)).To(x => x.NavManageAccounts);
			set.Bind(addAccountLayout).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(addAccountLayout)).To(vm => vm.AddAccountClicked);
			// The add-account text area and its image are both bound to AddAccountClicked.
			set.Bind(addAccountImage).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(addAccountImage)).To(vm => vm.AddAccountClicked);

			set.Apply();
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
			// Animates the layout's vertical scale to 1 over AnimationDurationMS, 250 ms here,
			// starting from whatever scale the layout already has.
			accountsContentLayout.Animate().ScaleY(1).SetDuration(AnimationDurationMS);
		}

		/// <summary>
		/// Left empty because UseBaseAnimator is false and no base animator is ever attached to it.
		/// </summary>
		protected override void OnAnimationUpdate(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
		{
		}

		protected override void CleanUp()
		{
			base.CleanUp();
			// The base runs first and releases its animator, which is null here. Clearing the
			// adapter then detaches UsersAdapter from the recycler view.
			users.SetAdapter(null);
		}
	}
}
