/*
 * Menu visibility as a two-state machine. Each state holds a callback from its owner that installs
 * the next state. Hide on the shown state and Show on the hidden state build the opposite state,
 * hand it the same callback, and invoke it. Repeated calls in the same direction do nothing.
 * IsShow tells the two states apart.
 */
using System;
using System.Windows;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    abstract class MenuStateViewModel : UIFramework.ModelBase
    {
        /// <summary>
        /// The same callback is handed from state to state, so every transition reaches the same
        /// owner.
        /// </summary>
        protected Action<MenuStateViewModel> changeTo;

        public MenuStateViewModel(Action<MenuStateViewModel> changeTo)
        {
            this.changeTo = changeTo;
        }

        public virtual void Show()
        {

        }

        public virtual void Hide()
        {

        }

        /// <summary>
        /// Neither state overrides this, so it is Left in both.
        /// </summary>
        public virtual HorizontalAlignment HorizontalAlignment
        {
            get
            {
                return System.Windows.HorizontalAlignment.Left;
            }
        }

        public virtual bool IsShow
        {
            get { return false; }
        }
    }

    class ShowMenuState : MenuStateViewModel
    {
        public ShowMenuState(Action<MenuStateViewModel> changeTo) : base(changeTo)
        {

        }

        public override void Show()
        {
            
        }

        public override void Hide()
        {
            // Passing changeTo on lets the new state switch back later.
            changeTo(new HideMenuState(changeTo));
        }

        public override bool IsShow
        {
            get { return true; }
        }
    }

    class HideMenuState : MenuStateViewModel
    {
        public HideMenuState(Action<MenuStateViewModel> changeTo) : base(changeTo)
        {

        }

        public override void Show()
        {
            // Mirrors ShowMenuState.Hide, so Show then Hide returns to a HideMenuState.
            changeTo(new ShowMenuState(changeTo));
        }

        public override void Hide()
        {
           
        }

        public override bool IsShow
        {
            get { return false; }
        }
    }
}
