/*
 * Declares async setting of metric or non-metric units, optionally as a club owner.
 */
using System.Threading.Tasks;

namespace Wolf.Core.Services
{
    public interface ISetUnitsService
    {
        Task SetUnits(bool isMetric, bool isClubOwner = false);
    }
}
