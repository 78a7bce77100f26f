/*
 * Declares an internal marker attribute that can be placed once on classes, structs, enums,
 * constructors, methods, properties, fields, events, interfaces or delegates. It carries two
 * public bool fields, AllMembers and Conditional, both false unless set.
 */
using System;
using System.Net.Http;
using System.Reactive;
using System.Reactive.Linq;
using Refit;
namespace RefitInternalGenerated
{
    [System.AttributeUsage (System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Enum | System.AttributeTargets.Constructor | System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Event | System.AttributeTargets.Interface | System.AttributeTargets.Delegate, AllowMultiple = false)]
    internal sealed class PreserveAttribute : System.Attribute
    {
        //
        // Fields
        //
        public bool AllMembers;
        
        public bool Conditional;
    }
}
