/*
 * An observable list of calendar days that raises a collection Reset whenever any day it holds
 * raises PropertyChanged, so views bound to the list redraw when a day changes in place. The
 * constructor listens to the list's own CollectionChanged to subscribe added days and unsubscribe
 * removed ones, and ClearItems unsubscribes all days itself.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Wolf.Core.Models;

namespace Wolf.Core.ViewModels.Calendar
{
    public class CalendarEventCollection : ObservableCollection<CalendarDayModel>
    {
        public CalendarEventCollection()
        {
            this.CollectionChanged += this.UpdatePropertyNotification;
        }


        void UpdatePropertyNotification(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                    (item as INotifyPropertyChanged).PropertyChanged += OnCalendarDayChanged;
            }
            if(e.OldItems!=null)
                foreach (var item in e.OldItems)
                    (item as INotifyPropertyChanged).PropertyChanged -= OnCalendarDayChanged;
        }

        protected override void ClearItems()
        {
            // The base clear raises a Reset with no OldItems, so UpdatePropertyNotification cannot
            // unsubscribe these items; this is done here before clearing.
            foreach (var item in this)
                (item as INotifyPropertyChanged).PropertyChanged -= OnCalendarDayChanged;
            base.ClearItems();
        }

        void OnCalendarDayChanged(object sender, PropertyChangedEventArgs e)
        {
            var reset = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            this.OnCollectionChanged(reset);
        }
    }
}
