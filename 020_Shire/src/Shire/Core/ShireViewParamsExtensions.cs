using System.Collections.Generic;
using MvvmCross.Core.ViewModels;

/// <summary>
/// These are helper methods that wrap MvvmCross's `MvxBundle`.  `MvxBundle`s are like a special key/value dictionary.  
/// `MvxBundle`s are used for passing data from view to view (with MvvmCross) and activity to activity (on Android).
/// Because we use these for animation tracking, we have some MvxBundle extension methods here, to make it easy on the original 
/// developer (me!).
/// </summary>
namespace Shire.Core
{
    /// <summary>
    /// Both helpers return a new bundle and leave the existing bundle's data untouched.
    /// </summary>
    public static class ShireViewParamsExtensions
    {
        public static MvxBundle AnimateTransition(this MvxBundle existingParams, bool isAnimated = true)
        {
            // The flag is stored as the string "true" or "false", because bundle data holds only
            // strings.
            return new MvxBundle(AddOrReplaceBoolKey(existingParams.Data, "animatedIn", isAnimated));
        }

        public static MvxBundle AnimateClose(this MvxBundle existingParams, bool isAnimated = true)
        {
            return new MvxBundle(AddOrReplaceBoolKey(existingParams.Data, "animatedClose", isAnimated));
        }

        /// <summary>
        /// Copies the dictionary first, so a null dict throws here. Repeated calls overwrite the
        /// key rather than failing on a duplicate Add.
        /// </summary>
        private static IDictionary<string, string> AddOrReplaceBoolKey(IDictionary<string, string> dict, string whichKey, bool enabled)
        {
            var newDict = new Dictionary<string, string>(dict);
            if (newDict.ContainsKey(whichKey))
            {
                newDict[whichKey] = enabled ? "true" : "false";
            }
            else
            {
                newDict.Add(whichKey, enabled ? "true" : "false");
            }
            return newDict;
        }
    }
}
