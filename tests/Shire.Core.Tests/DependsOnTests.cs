/*
 * Checks the DependsOn support: the property retriever finds dependencies through an override and
 * its base declaration, and an interceptor registered with MvvmCross raises dependent properties,
 * calls dependent methods and refreshes dependent commands when a property change is raised.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Shire.Core.PropertyDependency;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.PropertyDependency.Cache;
using Shire.Core.PropertyDependency.Interceptors;
using Shire.Core.PropertyDependency.Retrievers;
using Xunit;

namespace Shire.Core.Tests
{
    public class DependsOnTests
    {
        /// <summary>
        /// FullName depends on both names, SaveCommand on LastName and the private UpdateSummary on
        /// FirstName, so each raised name reaches a different set of dependents.
        /// </summary>
        private class PersonViewModel : MvxNotifyPropertyChanged
        {
            public int SummaryUpdates;

            public string FirstName { get; set; }
            public string LastName { get; set; }

            [DependsOn(nameof(FirstName), nameof(LastName))]
            public string FullName => FirstName + " " + LastName;

            [DependsOn(nameof(LastName))]
            public ICommand SaveCommand { get; } = new MvxCommand(() => { });

            [DependsOn(nameof(FirstName))]
            private void UpdateSummary() => SummaryUpdates++;
        }

        private abstract class FormViewModel : MvxNotifyPropertyChanged
        {
            public string Email { get; set; }

            [DependsOn(nameof(Email))]
            public abstract bool CanSubmit { get; }
        }

        /// <summary>
        /// The override names Confirmed besides Email, while the base member names Email alone.
        /// </summary>
        private class ConfirmedFormViewModel : FormViewModel
        {
            public bool Confirmed { get; set; }

            [DependsOn(nameof(Email), nameof(Confirmed))]
            public override bool CanSubmit => Confirmed && Email != null;
        }

        [Fact]
        public void AnOverrideDependsOnWhatItAndItsBaseMemberName()
        {
            // A club's sign-up form: its submit button's state overrides the base form's.
            var retriever = new PropertyDependencyRetriever();

            var maps = retriever.RetrieveDependenciesForType(typeof(ConfirmedFormViewModel));

            // Confirmed comes only from the override's attribute; Email is named by both.
            Assert.Contains(maps, m => m.PropertyName == nameof(ConfirmedFormViewModel.Confirmed));
            Assert.Contains(maps, m => m.PropertyName == nameof(FormViewModel.Email));
        }

        [Fact]
        public void AChangeRaisesItsDependentsThroughTheRegisteredInterceptor()
        {
            // As the app's setup wires it: the three caches over their retrievers, the interceptor in IoC.
            Mvx.RegisterSingleton<IMvxInpcInterceptor>(new DependentPropertyInterceptor(
                new DependencyCache<PropertyData>(new PropertyDependencyRetriever()),
                new DependencyCache<MethodInfo>(new MethodDependencyRetriever()),
                new DependencyCache<CommandData>(new CommandDependencyRetriever())));

            var viewModel = new PersonViewModel();
            var raised = new List<string>();
            viewModel.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            var saveRefreshed = 0;
            viewModel.SaveCommand.CanExecuteChanged += (s, e) => saveRefreshed++;

            viewModel.RaisePropertyChanged(nameof(PersonViewModel.FirstName));

            // Dependents are raised before the changed property itself; SaveCommand does not
            // depend on FirstName, so its command is not refreshed.
            Assert.Equal(new[] { "FullName", "FirstName" }, raised);
            // UpdateSummary ran once, though it is private.
            Assert.Equal(1, viewModel.SummaryUpdates);
            Assert.Equal(0, saveRefreshed);

            raised.Clear();
            viewModel.RaisePropertyChanged(nameof(PersonViewModel.LastName));

            // The command property is raised as well as refreshed.
            Assert.Equal(new[] { "FullName", "SaveCommand", "LastName" }, raised);
            // UpdateSummary still counts 1, as LastName is not among its dependencies.
            Assert.Equal(1, viewModel.SummaryUpdates);
            Assert.Equal(1, saveRefreshed);
        }
    }
}
