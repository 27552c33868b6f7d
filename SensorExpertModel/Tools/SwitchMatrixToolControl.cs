using System.Runtime.Serialization;
using SwitchMatrixLogic;
namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Switch Matrix ToolControl class
    /// </summary>
    [DataContract]
    public class SwitchMatrixToolControl : IToolControl
    {
        /// <summary>
        /// Constructor of Switch Matrix tool control.
        /// </summary>
        public SwitchMatrixToolControl()
        {

        }
        /// <summary>
        /// Toll control
        /// </summary>
        /// <param name="toolControl">tool control instance</param>
        /// <param name="isCopyValue">copy value</param>
        public SwitchMatrixToolControl(SwitchMatrixToolControl toolControl, bool isCopyValue)
        {
            this.ToolGroupName = toolControl.ToolGroupName;
            this.IsLocked = toolControl.IsLocked;
            this.SVGFilePath = toolControl.SVGFilePath;
            this.ToolHelpPath = toolControl.ToolHelpPath;
            this.ToolStatus = toolControl.ToolStatus;
            this.ToolIcon = toolControl.ToolIcon;
            this.ToolName = toolControl.ToolName;
            this.HTMLContents = toolControl.HTMLContents;
            if (toolControl.SwitchMatrixLogicReference == null)
            {
                this.SwitchMatrixLogicReference = new SwitchMatrixLogic.SwitchMatrixLogic(toolControl.SVGFilePath);
            }
            else
            {
                this.SwitchMatrixLogicReference = toolControl.SwitchMatrixLogicReference;
            }
        }

        #region Properties
        /// <summary>
        /// Gets or sets IsLocked
        /// </summary>
        [DataMember]
        public bool IsLocked { get; set; }

        /// <summary>
        /// Gets or sets ToolGroupName
        /// </summary>
        [DataMember]
        public string ToolGroupName { get; set; }

        /// <summary>
        /// Gets or sets ToolIcon
        /// </summary>
        [DataMember]
        public string ToolIcon { get; set; }

        /// <summary>
        ///  Gets or sets ToolName
        /// </summary>
        [DataMember]
        public string ToolName { get; set; }

        /// <summary>
        /// Gets or sets ToolHelpPath
        /// </summary>
        [DataMember]
        public string ToolHelpPath { get; set; }

        /// <summary>
        /// Gets or sets ToolStatus
        /// </summary>
        [DataMember]
        public string ToolStatus { get; set; }

        /// <summary>
        /// Gets or sets SVGFilePath
        /// </summary>
        [DataMember]
        public string SVGFilePath { get; set; }
        /// <summary>
        /// Gets or sets HTMLContents
        /// </summary>
        [DataMember]
        public string HTMLContents { get; set; }

        /// <summary>
        /// Gets or sets SwitchMatrixLogicReference
        /// </summary>
        public SwitchMatrixLogic.SwitchMatrixLogic SwitchMatrixLogicReference { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Compares this tool with another switch matrix tool.
        /// </summary>
        public bool ToolEquals(IToolControl toolControl)
        {
            SwitchMatrixToolControl smTool = toolControl as SwitchMatrixToolControl;
            if (smTool == null)
            {
                return false;
            }
            if (this.ToolName != smTool.ToolName)
            {
                return false;
            }
            if (this.ToolGroupName != smTool.ToolGroupName)
            {
                return false;
            }
            if (this.ToolHelpPath != smTool.ToolHelpPath)
            {
                return false;
            }
            if (this.ToolIcon != smTool.ToolIcon)
            {
                return false;
            }
            if (this.ToolStatus != smTool.ToolStatus)
            {
                return false;
            }
            if (this.IsLocked != smTool.IsLocked)
            {
                return false;
            }
            if (this.HTMLContents != smTool.HTMLContents)
            {
                return false;
            }
            if (this.SVGFilePath != smTool.SVGFilePath)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
