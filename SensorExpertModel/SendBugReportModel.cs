namespace SensorExpertModel
{
    /// <summary>
    /// Bug report sent as an e-mail through the default mail program
    /// </summary>
    public class SendBugReportModel : SendFeedbackModel
    {
        /// <summary>
        /// New SendBugReportModel object
        /// </summary>
        /// <param name="applicationVersion">version of the application</param>
        public SendBugReportModel(string applicationVersion) : base(applicationVersion)
        {

        }

        /// <summary>
        /// Gets the subject
        /// </summary>
        public override string Subject
        {
            get { return "SensorPal bug report (version " + this.ApplicationVersion + ")"; }
        }
    }
}
