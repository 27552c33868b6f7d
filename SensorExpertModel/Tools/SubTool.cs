/*
 * Sub-tool that carries a ToolUIParameters control alongside the ISubTool descriptive values, all
 * marked for data-contract serialization. The copy constructor copies the six descriptive values
 * and builds a new ToolUIParameters from the source's. Its ControlValue is either copied or set to
 * DefaultValue, depending on isCopyValue. NormalToolControl then sets the new control's
 * ToolReference. SubToolEquals decides equality by name, unit, help path, bit length and the
 * control's current value.
 */
using SensorExpertModel.RegisterMapDetails;
using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    [DataContract]
    public class SubTool : ISubTool
    {
        /// <summary>
        /// New SubTool Object
        /// </summary>
        public SubTool()
        {

        }

        /// <summary>
        /// New SubTool Object with copy operator
        /// </summary>
        /// <param name="subtool">the source</param>
        /// <param name="isCopyValue">need to copy to copyvalue</param>
        public SubTool(SubTool subtool, bool isCopyValue)
        {
            this.SubToolBitLength = subtool.SubToolBitLength;
            this.SubToolName = subtool.SubToolName;
            this.SubToolUnit = subtool.SubToolUnit;
            this.SubToolHelpPath = subtool.SubToolHelpPath;
            this.SubToolGroupName = subtool.SubToolGroupName;
            this.SubToolGroupState = subtool.SubToolGroupState;
            // A null control stays null. Otherwise the copy gets its own ToolUIParameters, but its
            // DisplayValues and ValidValues lists are the same list objects as the source's,
            // because ToolUIParameters assigns those references.
            if (subtool.ToolControl != null)
            {
                this.ToolControl = new ToolUIParameters(subtool.ToolControl, isCopyValue);
            }
        }

        #region Properties

        /// <summary>
        /// <para>SubToolBitLength</para>
        /// </summary>
        [DataMember]
        public int SubToolBitLength
        {
            get;
            set;
        }

        /// <summary>
        /// <para>SubToolName</para>
        /// </summary>
        [DataMember]
        public string SubToolName
        {
            get;
            set;
        }

        /// <summary>
        /// <para>SubToolUnit</para>
        /// </summary>
        [DataMember]
        public string SubToolUnit
        {
            get;
            set;
        }

        /// <summary>
        /// <para>SubToolHelpPath</para>
        /// </summary>
        [DataMember]
        public string SubToolHelpPath
        {
            get;
            set;
        }

        /// <summary>
        /// <para>SubToolGroupName</para>
        /// </summary>
        [DataMember]
        public string SubToolGroupName
        {
            get;
            set;
        }

        /// <summary>
        /// <para>SubToolGroupState</para>
        /// </summary>
        [DataMember]
        public string SubToolGroupState
        {
            get;
            set;
        }

        /// <summary>
        /// <para>SubTool ControlValue</para>
        /// </summary>
        [DataMember]
        public ToolUIParameters ToolControl
        {
            get;
            set;
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Subtool == operator
        /// </summary>
        /// <param name="subTool">source to compare</param>
        /// <returns>true-same subtool / false - not same subtool</returns>
        public bool SubToolEquals(ISubTool subTool)
        {
            // Group name and group state are not compared, so sub-tools that differ only there
            // count as equal.
            if (this.SubToolName != subTool.SubToolName) 
            { 
                return false; 
            }
            if (this.SubToolUnit != subTool.SubToolUnit) 
            { 
                return false; 
            }
            if (this.SubToolHelpPath != subTool.SubToolHelpPath) 
            { 
                return false; 
            }
            if (this.SubToolBitLength != subTool.SubToolBitLength) 
            { 
                return false; 
            }
            // The other side is treated as a SubTool. Both controls must be null or both present,
            // so a control on one side only gives false.
            if ((this.ToolControl == null) != ((subTool as SubTool).ToolControl == null))
            {
                return false;
            }
            // Only ControlValue is compared, as a double with !=; DefaultValue, limits and display
            // values are ignored.
            if (this.ToolControl != null && 
                this.ToolControl.ControlValue != (subTool as SubTool).ToolControl.ControlValue)
            {
                return false;
            }
            return true;
        }

        #endregion Methods
    }
}
