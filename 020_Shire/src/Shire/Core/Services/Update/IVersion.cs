/*
 * A software number with major and minor parts, comparable with other versions so they can be
 * ordered.
 */
using System;

namespace Shire.Core.Services.Update
{
    public interface IVersion : IComparable<IVersion>
    {
        int SoftwareNumber { get; }
        int Major { get; }
        int Minor { get; }
    }
}
