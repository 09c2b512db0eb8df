/*
 * Toggle button that switches the video layout between LargerSizeRegion (checked) and
 * EqualSizeRegion (unchecked). It keeps IsChecked, the button image and a saved setting in step.
 * Setting either IsChecked or CurrentLayoutType drives the other. The cycle ends because the
 * layout change is queued on the dispatcher and skipped once the value already matches.
 */
using System;
using System.Windows;

using BellaVo.ViewModels.Button;
using MelviNor.Client.Desktop.Application.View;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Properties;

namespace MelviNor.Client.Desktop.Application.ViewModel.Button
{
    class LayoutChangeButtonViewModel : ButtonViewModelBase
    {
        private LayoutType currentLayoutType = LayoutType.LargerSizeRegion;
        VoiceControlViewModel voiceControlViewModel;
        bool isChecked = true;

        public LayoutChangeButtonViewModel(VoiceControlViewModel model)
        {
            voiceControlViewModel = model;
            ButtonImage = "../Resources/presenter_view.png";
        }

        public void DisposeEvent()
        {
        }

        public LayoutType CurrentLayoutType
        {
            get { return currentLayoutType; }
            set
            {
                // The change runs later on the UI dispatcher, so reading CurrentLayoutType right
                // after setting it still returns the old value. Example: setting EqualSizeRegion
                // stores it, saves settings and sets IsChecked false, which queues EqualSizeRegion
                // again; that second pass finds the value equal and does nothing.
                App.Current.Dispatcher.BeginInvoke(new Action(
                    () =>
                {
                    if (currentLayoutType != value)
                    {
                        currentLayoutType = value;
                        // The setting receives the hash code of the layout value, followed at once
                        // by a save.
                        MelviNor.Client.Desktop.Application.Properties.Settings.Default.VideoLayoutType = currentLayoutType.GetHashCode();
                        App.SaveSettings();
                        if (value == LayoutType.EqualSizeRegion)
                        {
                            IsChecked = false;
                        }
                        else
                        {
                            IsChecked = true;
                        }

                        OnPropertyChanged("CurrentLayoutType");
                    }
                }));
            }
        }

        public bool IsChecked
        {
            set
            {
                isChecked = value;
                ChangeSelfViewInformation();
                OnPropertyChanged("IsChecked");

            }
            get
            {
                return isChecked;
            }
        }

        /// <summary>
        /// Besides the image, this pushes the matching layout back through CurrentLayoutType, so
        /// toggling IsChecked alone is enough to change and save the layout.
        /// </summary>
        void ChangeSelfViewInformation()
        {
            if (!isChecked)
            {
                ButtonEnable = true;
                ButtonImage = "../Resources/tiled_view.png";
                this.CurrentLayoutType = LayoutType.EqualSizeRegion;
            }
            else
            {
                ButtonEnable = true;
                ButtonImage = "../Resources/presenter_view.png";
                this.CurrentLayoutType = LayoutType.LargerSizeRegion;
            }
        }
    }
}
