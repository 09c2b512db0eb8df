/*
 * Calendar day that also carries an observable list of its appointments, created with the day and
 * exposed without a setter.
 */
using System.Collections.ObjectModel;

namespace MelviNor.Client.UIFramework.ViewModel.Calendars
{
    public class AppointmentDay : Day
    {
        private ObservableCollection<Appointment> appointments = new ObservableCollection<Appointment>();

        public ObservableCollection<Appointment> Appointments
        {
            get { return appointments; }
        }
    }
}
