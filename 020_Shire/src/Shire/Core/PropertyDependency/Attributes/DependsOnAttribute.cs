using System;
using FieldBinding;

namespace Shire.Core.PropertyDependency.Attributes
{
    /// <summary>
    /// Marks a property, method or command as depending on the named members: when one of them
    /// raises PropertyChanged, the retrievers' maps make the interceptor raise this property, call
    /// this method or refresh this command.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Field, AllowMultiple = true)]
    public class DependsOnAttribute : Attribute
    {
        public string[] DependProperties { get; }

        /// <summary>
        /// When a bindable field raises its change; a plain member leaves it at Set.
        /// </summary>
        public ChangeTrigger Trigger { get; } = ChangeTrigger.Set;

        /// <summary>
        /// The member of the dependency that the marked member shows (e.g. a user's Username); the
        /// dependency's own change raises the marked member.
        /// </summary>
        public string Path { get; set; }

        public DependsOnAttribute(params string[] dependProperties)
        {
            DependProperties = dependProperties ?? new string[0];
        }

        public DependsOnAttribute(ChangeTrigger trigger) : this(new string[0])
        {
            Trigger = trigger;
        }

        public DependsOnAttribute(string dependProperty, ChangeTrigger trigger) : this(dependProperty)
        {
            Trigger = trigger;
        }
    }
}
