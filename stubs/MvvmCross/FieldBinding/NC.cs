// Stand-in for MvvmCross 5.x MvvmCross.FieldBinding: bindable fields (INotifyChange, INotifyChange<T>, INC<T>,
// NC<T>, INCList<T>, NCList<T>). Each set of Value raises Changed.
using System;
using System.Collections.Generic;

namespace MvvmCross.FieldBinding
{
    public interface INotifyChange
    {
        event EventHandler Changed;

        Type ValueType { get; }
    }

    public interface INotifyChange<T> : INotifyChange
    {
        T Value { get; }
    }

    public interface INC<T> : INotifyChange<T>
    {
        new T Value { get; set; }
    }

    public class NC<T> : INC<T>
    {
        private T value;

        public NC()
        {
        }

        public NC(T value)
        {
            this.value = value;
        }

        public event EventHandler Changed;

        public Type ValueType => typeof(T);

        public T Value
        {
            get => value;
            set
            {
                this.value = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        T INotifyChange<T>.Value => value;
    }

    public interface INCList<T> : INC<IList<T>>
    {
    }

    public class NCList<T> : NC<IList<T>>, INCList<T>
    {
        public NCList()
        {
        }

        public NCList(IList<T> value)
            : base(value)
        {
        }
    }
}
