/*
 * Immutable pair of a feature id and its decoded value, whose type depends on the feature.
 */
using Pelrenia.FitPro2.Core.Commands;
using Pelrenia.FitPro2.Core.Features;
using fenreVio.Logger;

namespace Pelrenia.FitPro2.Communication
{
	internal readonly struct FeatureValue
	{
		internal readonly FeatureId featureId;
		internal readonly object value;
		internal FeatureValue(FeatureId featureId, object value)
		{
			this.featureId = featureId;
			this.value = value;
		}
	}
}
