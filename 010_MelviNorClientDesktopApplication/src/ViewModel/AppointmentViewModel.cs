/*
 * Wraps an appointment for display, keyed by its meeting id, exposing its duration, a selection
 * flag that raises change notification through SetProperty, and whether a join button should be
 * shown.
 */
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.UIFramework;

using Microsoft.DwayneNeed.Win32;

using System;
using System.Windows;
using System.Windows.Interop;
using System.Runtime.InteropServices;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class AppointmentViewModel : IdentifiableModelBase<Guid>
    {
        public override Guid Identifier => Appointment.MeetingId;

        /// <summary>
        /// Evaluated against the current clock on every read, so its value can change over time
        /// without any property being set.
        /// </summary>
        public bool IsShowJoinButton
        {
            get
            {
                return CanShowJoinButton();
            }
        }  

        public Appointment Appointment { get; private set; }

        /// <summary>
        /// For example, a start of 9:00 and an end of 10:30 give 1:30; this is negative if the end
        /// precedes the start.
        /// </summary>
        public TimeSpan TimeSpan 
        { 
            get 
            { 
                return Appointment.EndTime - Appointment.StartTime;
            } 
        }

        public Repository Repository { get; private set; }

        private bool isSelected;

        public bool IsSelected
        {
            get => isSelected;

            set => SetProperty(ref isSelected, value, nameof(IsSelected));
        }

        public AppointmentViewModel(Appointment appointment, Repository repository)
        {
            this.Appointment = appointment;
            this.Repository = repository;
        }

        /// <summary>
        /// Obsolete appointments always hide the button. Ended ones keep it for one day past their
        /// end time: one ending at 10:00 yesterday loses it from 10:00 today.
        /// </summary>
        private bool CanShowJoinButton()
        {
            if (Appointment.Status == AppointmentStatusType.Ended)
            {
                if (Appointment.EndTime <= DateTime.Now.AddDays(-1))
                {
                    return false;
                }
            }

            return Appointment.Status != AppointmentStatusType.Obsolete;
        }
    }
}
