/*
 * Parses a control string into live workout control values.
 */
using static fenreVio.Api.DataObjects.Workout;

namespace Shire.Core.Util
{
    public interface ICaptionParser
    {
        LiveWorkoutControlValues GetWorkoutControlValues(string controlString);
    }
}
