/*
 * Outcomes of invite and removal operations on a secondary; NoOp is the zero default.
 */
namespace Wolf.Core.Services
{
    public enum SecondaryOperationResult
    {
        NoOp,
        InviteSent,
        ErrorSendingInvite,
        SecondaryRemoved,
        ErrorRemovingSecondary,
        ErrorInviteInvalidEmailAddress
    }
}
