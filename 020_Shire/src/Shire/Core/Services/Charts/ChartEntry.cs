/*
 * Holds one chart point as public float X and Y fields set by the constructor.
 */
namespace Shire.Core.Services.Charts
{
    public class ChartEntry
    {
        public float YValue;

        public float XValue;

        public ChartEntry(float x, float y)
        {
            YValue = y;
            XValue = x;
        }
    }
}
