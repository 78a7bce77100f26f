/*
 * Carries a first and second name, stored exactly as given, in an MvvmCross messenger message
 * tagged with its sender.
 */
using MvvmCross.Plugins.Messenger;

namespace Wolf.Core.MvxMessages
{
    public class FullNameMessage : MvxMessage
    {
        public string FirstName { get; }
        public string SecondName { get; }

        public FullNameMessage(object sender, string firstName,string secondName) 
            : base(sender)
        {
            FirstName = firstName;
            SecondName = secondName;
        }
    }
}
