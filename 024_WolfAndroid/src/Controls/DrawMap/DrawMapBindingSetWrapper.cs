using MvvmCross.Binding.BindingContext;
using System;
using System.Runtime.CompilerServices;
using Wolf.Android.Views.DrawMap;
using Wolf.Core.ViewModels.DrawMap;

namespace Wolf.Android.Controls.DrawMap
{
    public class DrawMapBindingSetWrapper
    {
        public DrawMapBindingSetWrapper(MvxFluentBindingDescriptionSet<DrawMapView, DrawMapViewModel> bindingSet)
        {
            this.bindingSet = bindingSet;
        }


        /// <summary>
        /// Forwards to the wrapped set so that several subsections can add bindings to one shared
        /// set before the single Apply.
        /// </summary>
        public MvxFluentBindingDescription<TChildTarget, DrawMapViewModel> Bind<TChildTarget>(TChildTarget target)
            where TChildTarget : class
        {
            return this.bindingSet.Bind<TChildTarget>(target);
        }


        private MvxFluentBindingDescriptionSet<DrawMapView, DrawMapViewModel> bindingSet;
        private bool hasApplyBeenCalled;
        private string applyHasBeenCalledBy;

        // This is used because we are breaking up a binding method into logical subsections.
        // Apply needs to be called ONCE in one of the methods in the subsections. This verifies that Apply is ONLY called once.
        public void Apply([CallerMemberName] string member = "")
        {
            if (hasApplyBeenCalled)
                throw new Exception("You are calling Apply from more than one place. This creates multiple bindings and is bad! Called by " + applyHasBeenCalledBy);

            // The caller is recorded before applying, so a second call can name the first caller
            // in its exception.
            applyHasBeenCalledBy = member;
            this.bindingSet.Apply();
            // The flag is set only after the underlying Apply returns, so a throwing Apply does
            // not block a later attempt.
            hasApplyBeenCalled = true;
        }
    }
}
