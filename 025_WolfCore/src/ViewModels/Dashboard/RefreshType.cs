/*
 * Serializers that honor EnumMemberAttribute write these members as the lowercase strings given.
 */
using System.Runtime.Serialization;

namespace Wolf.Core.ViewModels.Dashboard {
    public enum RefreshType {
        [EnumMember(Value = "unspecified")]
        Unspecified,
        [EnumMember(Value = "overnight")]
        Overnight,
    }
}
