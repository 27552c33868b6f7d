namespace SensorExpertModel.Tools
{
    /// <summary>
    /// ?SubToolMap?
    /// </summary>
    public class SubToolMap : ISubTool
    {
        /// <summary>
        /// <para>Create New SubTool Object</para>
        /// </summary>
        public SubToolMap()
        {

        }

        /// <summary>
        /// Copy SubToolMap
        /// </summary>
        /// <param name="subtool">the source to copy</param>
        public SubToolMap(ISubTool subtool)
        {
            this.SubToolBitLength = subtool.SubToolBitLength;
            this.SubToolName = subtool.SubToolName;
        }

        #region Properties

        /// <summary>
        /// <para>SubToolBitLength</para>
        /// </summary>
        public int SubToolBitLength
        {
            get;
            set;
        }

        /// <summary>
        /// <para>SubToolHelpPath</para>
        /// </summary>
        public string SubToolHelpPath
        {
            get;
            set;
        }

        /// <summary>
        /// <para>SubToolName</para>
        /// </summary>
        public string SubToolName
        {
            get;
            set;
        }

        /// <summary>
        /// <para>SubToolUnit</para>
        /// </summary>
        public string SubToolUnit
        {
            get;
            set;
        }

        /// <summary>
        /// <para>SubToolGroupName</para>
        /// </summary>
        public string SubToolGroupName
        {
            get;
            set;
        }

        /// <summary>
        /// <para>SubToolGroupState</para>
        /// </summary>
        public string SubToolGroupState
        {
            get;
            set;
        }

        #endregion Properties
    }
}
