using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// <para>IToolControl</para>
    /// </summary>
    public interface IToolControl
    {
        #region Properties

        /// <summary>
        /// <para>ToolName</para>
        /// </summary>
        [DataMember]
        string ToolName { get; set; }

        /// <summary>
        /// <para>ToolGroupName</para>
        /// </summary>
        [DataMember]
        string ToolGroupName { get; set; }

        /// <summary>
        /// <para>ToolHelpPath</para>
        /// </summary>
        [DataMember]
        string ToolHelpPath { get; set; }

        /// <summary>
        /// <para>IsLocked</para>
        /// </summary>
        [DataMember]
        bool IsLocked { get; set; }

        /// <summary>
        /// Gets or sets ToolIcon
        /// </summary>
        [DataMember]
        string ToolIcon { get; set; }

        /// <summary>
        /// Gets or sets ToolStatus
        /// </summary>
        [DataMember]
        string ToolStatus { get; set; }

        #endregion Properties

        /// <summary>
        /// ToolsEquals
        /// </summary>
        /// <param name="toolControl">tool to compare with</param>
        /// <returns>true if the tools are equal</returns>
        bool ToolEquals(IToolControl toolControl);
    }
}
