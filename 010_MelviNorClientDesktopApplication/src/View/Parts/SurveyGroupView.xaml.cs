/*
 * Hosts a web browser that shows a survey page. The constructor wraps the browser in a
 * WebBrowserHostUIHandler with the context menu turned off. On load, the browser first goes to a
 * blank page, then takes its scripting object and URL from a SurveyGroupViewModel DataContext.
 * Unload disposes the browser.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.UIFramework.View.Controls;

namespace MelviNor.Client.Desktop.Application.View.Parts
{
    /// <summary>
    /// SurveyGroupView.xaml に対する相互作用ロジック
    /// </summary>
    public partial class SurveyGroupView : UserControl
    {
        /// <summary>
        /// Kept in a field so the handler stays referenced for the life of the view.
        /// </summary>
        private WebBrowserHostUIHandler _wbHandler;

        public SurveyGroupView()
        {
            InitializeComponent();

            this._wbHandler = new WebBrowserHostUIHandler(this.SurveyGroupBrowser);
            this._wbHandler.IsWebBrowserContextMenuEnabled = false;
        }

        void SurveyGroupBrowser_Unloaded(object sender, RoutedEventArgs e)
        {
            this.SurveyGroupBrowser.Dispose();
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // If the checks below return early, the browser is left on the blank page.
            this.SurveyGroupBrowser.Navigate("about:blank");
            SurveyGroupViewModel viewModel = this.DataContext as SurveyGroupViewModel;
            if (viewModel == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(viewModel.URL))
            {
                return;
            }
            // The scripting object is set before Navigate so it is in place while the page loads.
            this.SurveyGroupBrowser.ObjectForScripting = viewModel.JsScript;
            this.SurveyGroupBrowser.Navigate(new Uri(viewModel.URL));
        }
    }
}
