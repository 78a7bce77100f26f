using fenreVio.Api.DataObjects.Workout;
using fenreVio.Api.DataObjects.Caption;

namespace Shire.Core.Util
{
    /// <summary>
    /// Parses a caption control string into live workout control values.
    /// </summary>
    public interface ICaptionParser
    {
        LiveWorkoutControlValues GetWorkoutControlValues(string controlString);
    }
}
