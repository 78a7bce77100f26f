/*
 * Value equality for User objects, and a messenger message sent when the invite-user view closes.
 */
namespace Wolf.Core.ViewModels.Settings.AccountSelection
{
    using fenreVio.Api.DataObjects;
    using System.Collections.Generic;
    using MvvmCross.Binding.Bindings;
    using fenreVio.Collections;




#pragma warning disable CA1812 // Never instantiated by Mvx
    class UserEqualityComparer : IEqualityComparer<User>
#pragma warning restore CA1812 // Never instantiated by Mvx
    {
        public bool Equals(User x, User y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x is null || y is null)
                return false;

            // Two users are equal only when Id, Email and Username all match. Two nulls count as
            // equal by reference, and one null makes them unequal.
            return x.Id == y.Id && x.Email == y.Email && x.Username == y.Username;
        }
        /// <summary>
        /// The hash uses only Id, which agrees with Equals because equal users share an Id.
        /// </summary>
        public int GetHashCode(User obj) => obj.Id.GetHashCode();
    }

    public class InviteUserViewModelClosedMessage : MvvmCross.Plugins.Messenger.MvxMessage
    {
        /// <summary>
        /// The message carries only its sender.
        /// </summary>
        public InviteUserViewModelClosedMessage(object sender) : base(sender) { }
    }


}
