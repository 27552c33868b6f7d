/*
 * Backs the menu's feedback and bug-report entries. Each entry opens a dialog model that is built
 * once, with the entry assembly's version, and the commands are always enabled. Any exception from
 * opening a dialog is caught and shown as an error in the dashboard's shared feedback instead of
 * propagating.
 */
using System;
using System.Reflection;
using SensorExpertGUI.ViewModel.Commands;
using SensorExpertModel;
using Utilities;
using Utilities.Feedback;

namespace SensorExpertGUI.ViewModel
{
    public class MenuStripViewModel : PropertyChangeNotifierBase
    {
        ICustomerFeedback customerFeedback;
        ICustomerFeedback customerReportBug;

        public BindingCommand SendFeedbackCommand { get; set; }

        public BindingCommand SendBugReportCommand { get; set; }

        public MenuStripViewModel()
        {
            // Both dialog models receive the same version string, read once at construction.
            customerFeedback = new SendFeedbackModel(this.GetApplicationVersion());
            customerReportBug = new SendBugReportModel(this.GetApplicationVersion());

            this.SendFeedbackCommand = new BindingCommand(this.DoSendFeedback, this.CanDoSendFeedback);
            this.SendBugReportCommand = new BindingCommand(this.DoSendBugReport, this.CanDoSendBugReport);
        }

        private bool CanDoSendBugReport(object arg)
        {
            return true;
        }

        private void DoSendBugReport(object obj)
        {
            try
            {
                // Any exception is turned into an error message, so a failed dialog never reaches
                // the command caller.
                customerReportBug.PopUpEmailDialog();
            }
            catch (Exception)
            {
                MeasurementDashboardViewModel.Feedback.SetFeedback(FeedBackType.Error, "An error occured while opening the Send Bug Report window.", 5000);
            }
        }

        private bool CanDoSendFeedback(object arg)
        {
            return true;
        }

        private void DoSendFeedback(object obj)
        {
            try
            {
                customerFeedback.PopUpEmailDialog();
            }
            catch (Exception)
            {
                MeasurementDashboardViewModel.Feedback.SetFeedback(FeedBackType.Error, "An error occured while opening the Send Feedback window.", 5000);
            }
        }

        /// <summary>
        /// Returns the four-part major.minor.build.revision version of the process's entry
        /// assembly.
        /// </summary>
        private string GetApplicationVersion()
        {
            return Assembly.GetEntryAssembly().GetName().Version.ToString();
        }
    }
}
