// Stand-in for MvvmCross 5.x source bindings (MvvmCross.Binding.Bindings.Source): a dotted member path read from a
// source object ("User.Name", "Title.Value", a list's item "Groups[3].Enabled"), watched for changes along the way (INotifyPropertyChanged of each
// object on the path, and the Changed event of the bindable fields, INotifyChange, whose Value is read). A public
// method with at most one parameter at the end of the path reads as a command that calls it (method binding).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;

namespace MvvmCross.Binding.Bindings.Source
{
    public sealed class MvxSourcePath : IDisposable
    {
        private readonly string[] members;
        private readonly List<Action> unsubscribers = new List<Action>();
        private object source;

        public MvxSourcePath(object source, string path)
        {
            this.source = source;
            members = string.IsNullOrEmpty(path) || path == "."
                ? new string[0]
                : path.Replace("[", ".[").Split('.').Select(m => m.Trim()).Where(m => m.Length > 0).ToArray();
            Subscribe();
        }

        /// <summary>Raised when a change along the path may have changed the value.</summary>
        public event EventHandler Changed;

        /// <summary>The value at the end of the path; false when the path cannot be read (a null on the way, a missing member).</summary>
        public bool TryGetValue(out object value)
        {
            value = source;
            foreach (var member in members)
            {
                if (value == null || !TryRead(value, member, out value))
                {
                    value = null;
                    return false;
                }
            }
            if (value is INotifyChange)
                value = ReadChangeValue(value);
            return true;
        }

        /// <summary>Writes the value at the end of the path (a property, a field, or a bindable field's Value).</summary>
        public bool TrySetValue(object value)
        {
            object owner = source;
            for (var i = 0; i < members.Length - 1; i++)
            {
                if (owner == null || !TryRead(owner, members[i], out owner))
                    return false;
            }
            if (owner == null)
                return false;

            if (members.Length == 0)
                return owner is INotifyChange && TryWrite(owner, "Value", value);

            // A bindable field at the end of the path takes the value into its Value.
            var last = members[members.Length - 1];
            if (!(owner is INotifyChange && last == "Value") && TryRead(owner, last, out var leaf) && leaf is INotifyChange)
                return TryWrite(leaf, "Value", value);
            return TryWrite(owner, last, value);
        }

        /// <summary>The type at the end of the path, when it can be read.</summary>
        public Type ValueType
        {
            get
            {
                object owner = source;
                Type type = source?.GetType();
                foreach (var member in members)
                {
                    if (owner == null)
                        return null;
                    var info = FindMember(owner.GetType(), member);
                    type = (info as PropertyInfo)?.PropertyType ?? (info as FieldInfo)?.FieldType;
                    TryRead(owner, member, out owner);
                }
                return type;
            }
        }

        public void Dispose()
        {
            lock (unsubscribers)
                Unsubscribe();
            source = null;
        }

        private void Subscribe()
        {
            object current = source;
            for (var i = 0; i <= members.Length && current != null; i++)
            {
                var member = i < members.Length ? members[i] : null;
                Watch(current, member);
                if (member == null || !TryRead(current, member, out current))
                    break;
            }
        }

        private void Watch(object target, string member)
        {
            // a field is watched through its own Changed only (as MvvmCross's field source bindings), not its owner's PropertyChanged
            if (target is INotifyPropertyChanged inpc && member != null && !(FindMember(target.GetType(), member) is FieldInfo))
            {
                PropertyChangedEventHandler handler = (s, e) =>
                {
                    if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == member)
                        OnPathChanged();
                };
                inpc.PropertyChanged += handler;
                unsubscribers.Add(() => inpc.PropertyChanged -= handler);
            }
            if (target is INotifyChange change && (member == null || member == "Value"))
            {
                EventHandler handler = (s, e) => OnPathChanged();
                change.Changed += handler;
                unsubscribers.Add(() => change.Changed -= handler);
            }
        }

        private void OnPathChanged()
        {
            // An object on the path may have been replaced: watch the new path (a view model may change it from
            // any thread, as MvvmCross takes).
            lock (unsubscribers)
            {
                Unsubscribe();
                Subscribe();
            }
            Changed?.Invoke(this, EventArgs.Empty);
        }

        private void Unsubscribe()
        {
            foreach (var unsubscribe in unsubscribers)
                unsubscribe();
            unsubscribers.Clear();
        }

        private static MemberInfo FindMember(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy;
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperty(name, flags | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                    return property;
                var field = t.GetField(name, flags | BindingFlags.DeclaredOnly);
                if (field != null)
                    return field;
            }
            foreach (var parent in type.GetInterfaces())
            {
                var property = parent.GetProperty(name);
                if (property != null && property.GetIndexParameters().Length == 0)
                    return property;
            }
            return null;
        }

        private static bool TryRead(object owner, string member, out object value)
        {
            // an index into a list ("Groups[3]")
            if (member.StartsWith("[") && owner is System.Collections.IList list && int.TryParse(member.Trim('[', ']'), out var index))
            {
                value = index < list.Count ? list[index] : null;
                return index < list.Count;
            }
            switch (FindMember(owner.GetType(), member))
            {
                case PropertyInfo property when property.CanRead:
                    // a getter that throws (a view model's value not loaded yet) leaves the path unread, as MvvmCross takes it
                    try { value = property.GetValue(owner); }
                    catch (TargetInvocationException) { value = null; return false; }
                    return true;
                case FieldInfo field:
                    value = field.GetValue(owner);
                    return true;
            }

            var method = owner.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == member && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1);
            if (method != null)
            {
                value = method.GetParameters().Length == 0
                    ? new MvxCommand(() => method.Invoke(owner, null))
                    : (object)new MvxCommand<object>(parameter => method.Invoke(owner, new[] { parameter }));
                return true;
            }
            value = null;
            return false;
        }

        private static bool TryWrite(object owner, string member, object value)
        {
            switch (FindMember(owner.GetType(), member))
            {
                case PropertyInfo property when property.CanWrite:
                    property.SetValue(owner, MvxBindingValueConversion.ToType(value, property.PropertyType));
                    return true;
                case FieldInfo field when !field.IsInitOnly:
                    field.SetValue(owner, MvxBindingValueConversion.ToType(value, field.FieldType));
                    return true;
                default:
                    return false;
            }
        }

        private static object ReadChangeValue(object change)
        {
            return TryRead(change, "Value", out var value) ? value : null;
        }
    }
}
