/*
 * Hosts a switch-matrix diagram in a WebBrowser bound to a SwitchMatrixToolViewModel. When the
 * data context changes, the browser's current HTML is saved into the old view model. The browser
 * navigates to the new model's SVG only when that model has no saved HTML; saved HTML is shown by the
 * WebBrowserNavigator.Html binding in the XAML. The model's logic
 * object is then attached as the page's scripting target. SetSize runs after each page load and
 * GetSize runs on the model being left while a page is loaded. The configuration button finds the
 * enclosing MeasurementDashboardPage and asks it to expand the tool.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using SensorExpertGUI.ViewModel.ToolViewModels;

namespace SensorExpertGUI.Views
{
    /// <summary>
    /// Interaction logic for SwitchMatrixContainer.xaml
    /// </summary>

    public partial class SwitchMatrixContainer : UserControl
    {      
        /// <summary>
        /// Walks up visual parents recursively and returns the first one whose exact type is
        /// MeasurementDashboardPage, so a subclass does not match. It returns null when the walk
        /// reaches the root without a match.
        /// </summary>
        public object FindLastParent(Object obj)
        {
            if (obj == null)
                return null;
            if (obj.GetType() == typeof(SensorExpertGUI.Views.MeasurementDashboardPage))
                return obj;
            else
            {
                DependencyObject parent = VisualTreeHelper.GetParent((obj as UIElement));
                return FindLastParent(parent);
            }

        }      

        public SwitchMatrixContainer()
        {

            this.InitializeComponent();
        }
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                // Only a switch away from an existing model has HTML worth saving; a failure to
                // read the page is logged and the switch continues.
                if (e.OldValue != null) 
                {
                    try
                    {
                        //Save the html Content into the viewmodel
                        object document = webBrowser.Document;
                        (e.OldValue as SwitchMatrixToolViewModel).HTMLContents =
                            ((mshtml.IHTMLDocument3)document).documentElement.innerHTML;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("[error]" + ex.ToString());
                    }
                }
                //Navigate to the new filepath of the SVG & Update background image, scale, size etc
                string svgFilePath = (e.NewValue as SwitchMatrixToolViewModel).SVGFilePath;
                string htmlContents = (e.NewValue as SwitchMatrixToolViewModel).HTMLContents;
                if (svgFilePath != null)
                {
                    // A relative SVG path is resolved against the process's current directory, and
                    // Path.Combine returns an absolute svgFilePath unchanged.
                    Uri updatedFilePath = new Uri(Path.Combine(Directory.GetCurrentDirectory(), svgFilePath));

                    // A model that already holds saved HTML is shown by the Html binding instead.
                    if (htmlContents == null || htmlContents == string.Empty)
                    {
                        webBrowser.Navigate(updatedFilePath.OriginalString);
                    }

                    (e.NewValue as SwitchMatrixToolViewModel).SwitchMatrixLogicReference.SetBrowser(this.webBrowser);
                    webBrowser.ObjectForScripting = (e.NewValue as SwitchMatrixToolViewModel).SwitchMatrixLogicReference;
                }
                if (webBrowser.Document != null)
                {
                    ((mshtml.HTMLDocument)webBrowser.Document).focus();
                }
            }
            else if (webBrowser.Document != null)
            {
                // A null new value means the context was cleared; the HTML of a loaded page is
                // still saved into the model being left.
                dynamic document = webBrowser.Document;
                string htmlContents = ((mshtml.IHTMLDocument3)document).documentElement.innerHTML;
                (e.OldValue as SwitchMatrixToolViewModel).HTMLContents = htmlContents;
            }

            /*Get the size properties into the model*/
            if (e.OldValue != null && webBrowser.Document != null)
                (e.OldValue as SwitchMatrixToolViewModel).SwitchMatrixLogicReference.GetSize();
        }

        private void BtnAdvancedConfig_Click(object sender, RoutedEventArgs e)
        {

            // Without a dashboard ancestor the click does nothing, and the label is not toggled.
            var MeasurementDashboard = ((MeasurementDashboardPage)FindLastParent(this));
            if (MeasurementDashboard != null)
            {
                Button btnMain = sender as Button;
                // The label alternates between the two texts; any other content becomes "Advanced
                // Configuration".
                if ((string)btnMain.Content == "Advanced Configuration")
                {
                    btnMain.Content = "Basic Configuration";
                }
                else
                {
                    btnMain.Content = "Advanced Configuration";
                }

                MeasurementDashboard.ExpandSwitchMatrixTool();
                if (webBrowser.Document != null)
                    ((mshtml.HTMLDocument)webBrowser.Document).focus();
            }


        }


        /// <summary>
        /// After navigation finishes, SetSize on the current model's logic object runs against the
        /// loaded page.
        /// </summary>
        private void WebBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            if (this.DataContext != null)
            {
                (this.DataContext as SwitchMatrixToolViewModel).SwitchMatrixLogicReference.SetSize();
            }
        }
    }
}
