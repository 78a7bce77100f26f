/*
 * Touches members of Android widgets, MvvmCross types and Java exception and error types in code
 * whose results are thrown away, so that each of these members stays statically referenced in the
 * build. The Xamarin linker removes members it cannot see referenced, and keeps these.
 * LinkerPreserve carries the local [Preserve] attribute and holds a typeof reference to the
 * Akavache SQLite blob cache. LinkerPleaseInclude has one Include overload per type; each
 * subscribes to events, reads and writes properties, or constructs and disposes an instance. Only
 * the references matter, not the effects of the handlers.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Java.Interop;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.IoC;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.BindingContext;
using Akavache.Sqlite3;

namespace Wolf.Android
{
	[Preserve]
	public static class LinkerPreserve
	{
		static LinkerPreserve()
		{
			// Running this static constructor throws an exception whose message is the full name
			// of SQLitePersistentBlobCache; the typeof expression keeps that type referenced.
			throw new Exception(typeof(SQLitePersistentBlobCache).FullName);
		}
	}

	/// <summary>
	/// An attribute with no members; the Xamarin linker recognizes attributes by the name
	/// PreserveAttribute, so this local definition lets [Preserve] be applied without a library
	/// reference.
	/// </summary>
	public class PreserveAttribute : Attribute
	{
		public PreserveAttribute()
		{
		}
	}

	/// <summary>
	/// None of these handlers carries behavior the app relies on; each method body exists only to
	/// reference the event, property or constructor it touches.
	/// </summary>
	public class LinkerPleaseInclude
	{
		public void Include(Button button)
		{
			button.Click += (s, e) => { button.Text = button.Text + ""; };
		}

		public void Include(CheckBox checkBox)
		{
			checkBox.CheckedChange += (sender, args) => { checkBox.Checked = !checkBox.Checked; };
		}

		public void Include(Switch @switch)
		{
			@switch.CheckedChange += (sender, args) => { @switch.Checked = !@switch.Checked; };
		}

		public void Include(View view)
		{
			view.Click += (s, e) => { view.ContentDescription = view.ContentDescription + ""; };
		}

		public void Include(TextView text)
		{
            text.TextChanged += (sender, args) => { text.Text = text.Text + ""; };
			text.Hint = text.Hint + "";
		}

		public void Include(EditText et)
		{
			et.AfterTextChanged += (sender, e) => { et.Text = et.Text + ""; };
		}

		public void Include(CheckedTextView text)
		{
			text.TextChanged += (sender, args) => { text.Text = text.Text + ""; };
            text.Hint = text.Hint + "";
		}

		public void Include(CompoundButton cb)
		{
			cb.CheckedChange += (sender, args) => { cb.Checked = !cb.Checked; };
		}

		public void Include(SeekBar sb)
		{
			sb.ProgressChanged += (sender, args) => { sb.Progress = sb.Progress + 1; };
		}

		public void Include(Activity act)
		{
			act.Title = act.Title + "";
		}

		public void Include(INotifyCollectionChanged changed)
		{
			changed.CollectionChanged += (s, e) =>
			{
				// The interpolation reads every property of the event args, so each of their
				// getters is referenced.
				var test = $"{e.Action}{e.NewItems}{e.NewStartingIndex}{e.OldItems}{e.OldStartingIndex}";
			};
		}

		public void Include(ICommand command)
		{
			command.CanExecuteChanged += (s, e) =>
			{
				// Passing null references both CanExecute and Execute on the interface.
				if(command.CanExecute(null))
				{
					command.Execute(null);
				}
			};
		}

		public void Include(MvxPropertyInjector injector)
		{
			// Assigning to the parameter discards it; the line only references the parameterless
			// constructor.
			injector = new MvxPropertyInjector();

		}

		public void Include(INotifyPropertyChanged changed)
		{
			changed.PropertyChanged += (sender, e) =>
			{
				var test = e.PropertyName;
			};
		}

		public void Include(MvxTaskBasedBindingContext context)
		{
			// References both Dispose and the parameterless constructor of the binding context.
			context.Dispose();

			using (var tmp2 = new MvxTaskBasedBindingContext())
			{ }
		}

        /// <summary>
        /// Each using block below references a parameterless constructor and Dispose for one Java
        /// exception or error type.
        /// </summary>
        public void Include(Java.Lang.RuntimeException ex)
        {
            using (var tmp = new Java.Lang.RuntimeException())
            { }
        }

        public void Include(JniType type)
        {
            // The empty name only selects the string constructor for referencing.
            using (var tmp = new JniType(""))
            { }
        }

        public void Include(RemoteException rEx)
        {
            using (var tmp = new RemoteException())
            { }
        }

        public void Include(Java.Lang.IllegalStateException illEx)
        {
            using (var tmp = new Java.Lang.IllegalStateException())
            { }
        }

        public void Include(ActivityNotFoundException actNotFoundEx)
        {
            using (var tmp = new ActivityNotFoundException())
            { }
        }

        public void Include(Java.Lang.NoSuchMethodError noSuchMethodErr)
        {
            using (var tmp = new Java.Lang.NoSuchMethodError())
            { }
        }

        public void Include(Java.Lang.Error error)
        {
            using (var tmp = new Java.Lang.Error())
            { }
        }

        public void Include(Java.Lang.IncompatibleClassChangeError incompatibleErr)
        {
            using (var tmp = new Java.Lang.IncompatibleClassChangeError())
            { }
        }

        public void Include(Java.Lang.ClassNotFoundException classNotFoundEx)
        {
            using (var tmp = new Java.Lang.ClassNotFoundException())
            { }
        }

        public void Include(Java.Lang.IndexOutOfBoundsException indexOutOfBoundsEx)
        {
            using (var tmp = new Java.Lang.IndexOutOfBoundsException())
            { }
        }
    }
}
