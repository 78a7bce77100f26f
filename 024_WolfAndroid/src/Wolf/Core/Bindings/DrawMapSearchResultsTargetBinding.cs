/*
 * Lets a binding push place-autocomplete predictions into a target that implements
 * IUpdateSearchResults. The default mode is one-way, so values flow only from the view model to
 * the target.
 */
using static fenreVio.Api.Google.PlaceAutoComplete;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using System;
using System.Collections.Generic;
using Wolf.Core.Interfaces;

namespace Wolf.Core.Bindings
{
    public class DrawMapSearchResultsTargetBinding : MvxTargetBinding
    {
        protected IUpdateSearchResults Implementer => (IUpdateSearchResults)Target;

        public DrawMapSearchResultsTargetBinding(IUpdateSearchResults target)
            : base(target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target", "Object must implement IUpdateSearchResults");
            }
        }

        public override Type TargetType => typeof(List<Prediction>);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public override void SetValue(object value)
        {
            // Only a List of Prediction is forwarded. A null or any other type is ignored, which
            // leaves the shown results unchanged.
            if (value is List<Prediction> textList)
            {
                Implementer?.UpdateSearchResults(textList);
            }
        }
    }
}
