using System;
using System.Diagnostics;

namespace SensorExpertModel
{
    /// <summary>
    /// Customer feedback sent as an e-mail through the default mail program
    /// </summary>
    public class SendFeedbackModel : ICustomerFeedback
    {
        /// <summary>
        /// New SendFeedbackModel object
        /// </summary>
        /// <param name="applicationVersion">version of the application</param>
        public SendFeedbackModel(string applicationVersion)
        {
            this.ApplicationVersion = applicationVersion;
        }

        /// <summary>
        /// Gets the message
        /// </summary>
        public string Message
        {
            get { return "Application version: " + this.ApplicationVersion + Environment.NewLine + "Sender: " + this.SenderName + Environment.NewLine; }
        }

        /// <summary>
        /// Gets or sets the application version
        /// </summary>
        public string ApplicationVersion { get; set; }

        /// <summary>
        /// Gets the recipient
        /// </summary>
        public string Recipient
        {
            get { return "sensorpal.support@example.com"; }
        }

        /// <summary>
        /// Gets or sets the name of the sender
        /// </summary>
        public string SenderName { get; set; }

        /// <summary>
        /// Gets the subject
        /// </summary>
        public virtual string Subject
        {
            get { return "SensorPal feedback (version " + this.ApplicationVersion + ")"; }
        }

        /// <summary>
        /// Opens a new e-mail message to the recipient in the default mail program
        /// </summary>
        public void PopUpEmailDialog()
        {
            Process.Start("mailto:" + this.Recipient + "?subject=" + Uri.EscapeDataString(this.Subject) + "&body=" + Uri.EscapeDataString(this.Message));
        }
    }
}
