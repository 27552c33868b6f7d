/*
 * Base tool built from a list of sub-tools, used by Filtering, Resistance, Shunt,
 * SquareWaveVoltammetry and SwitchMatrix through its copy constructor. Copying turns SubToolMap
 * entries into reduced copies. It deep-copies SubTool entries with new ToolUIParameters, whose
 * ToolReference is pointed at the new tool. ToolEquals compares name, group and the sub-tools
 * pairwise. ResetValues copies control values from a default tool index by index, so both tools
 * need the same sub-tool layout.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// <para>ToolControl</para>
    /// </summary>
    [KnownType(typeof(SubTool))]
    [KnownType(typeof(SubToolMap))]
    [DataContract]
    public class NormalToolControl : IToolControl
    {
        /// <summary>
        /// New NormalToolControl object
        /// </summary>
        public NormalToolControl()
        {

        }

        /// <summary>
        /// Copy NormalToolControl
        /// </summary>
        /// <param name="tool">the NormalToolControl source</param>
        /// <param name="isCopyValue">Need to copy WithValue</param>
        public NormalToolControl(NormalToolControl tool, bool isCopyValue)
        {
            this.IsLocked = tool.IsLocked;
            this.ToolGroupName = tool.ToolGroupName;
            this.ToolIcon = tool.ToolIcon;
            this.ToolName = tool.ToolName;
            this.ToolHelpPath = tool.ToolHelpPath;
            this.ToolStatus = tool.ToolStatus;
            // SubTools is always a new list, even when the source's is null.
            this.SubTools = new List<ISubTool>();
            if (tool.SubTools != null)
            {
                foreach (var st in tool.SubTools)
                {
                    // A SubToolMap copy keeps only name and bit length, and continue keeps it out
                    // of the SubTool path below.
                    if (st is SubToolMap)
                    {
                        this.SubTools.Add(new SubToolMap(st));
                        continue;
                    }
                    // Every other entry is cast to SubTool. Its control takes the source value
                    // when isCopyValue is true, and otherwise the source's DefaultValue, as
                    // ToolUIParameters does.
                    SubTool subTool = new SubTool(st as SubTool, isCopyValue);
                    if (subTool.ToolControl != null)
                    {
                        // The back reference goes to the new tool, so the copy's controls refer to
                        // the copy and not to the source.
                        subTool.ToolControl.ToolReference = this;
                    }
                    this.SubTools.Add(subTool);
                }
            }
        }

        #region Properties

        /// <summary>
        ///  Gets or sets IsLocked
        /// </summary>
        [DataMember]
        public bool IsLocked
        {
            get;
            set;
        }

        /// <summary>
        /// <para>SubTools</para>
        /// </summary>
        [DataMember]
        public List<ISubTool> SubTools
        {
            get;
            set;
        }

        /// <summary>
        /// <para>ToolGroupName</para>
        /// </summary>
        [DataMember]
        public string ToolGroupName
        {
            get;
            set;
        }

        /// <summary>
        /// <para>ToolIcon</para>
        /// </summary>
        [DataMember]
        public string ToolIcon
        {
            get;
            set;
        }

        /// <summary>
        /// <para>ToolName</para>
        /// </summary>
        [DataMember]
        public string ToolName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ToolHelpPath
        /// </summary>
        [DataMember]
        public string ToolHelpPath
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets ToolStatus
        /// </summary>
        [DataMember]
        public string ToolStatus { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Compare to NormalToolControl Object
        /// </summary>
        /// <param name="toolControl">The source of NormalToolControl Object</param>
        /// <returns>true-Equal / false - Not Equal</returns>
        public bool ToolEquals(IToolControl toolControl)
        {
            bool retVal = false;
            if (this.ToolName != toolControl.ToolName)
            {
                return retVal;
            }
            #region Condition tool is NormalToolControl

            if (this.ToolGroupName != toolControl.ToolGroupName)
            {
                return retVal;
            }
            // Past the name and group checks, toolControl is treated as a NormalToolControl.
            var tool = toolControl as NormalToolControl;
            if (this.SubTools.Count != tool.SubTools.Count)
            {
                return retVal;
            }

            // Equal names, groups and zero sub-tools on both sides give true.
            retVal = true;
            for (int j = 0; j < this.SubTools.Count; j++)
            {
                // Both entries at index j must be SubTool. A SubToolMap on this side returns false
                // at once, so a tool holding any SubToolMap never equals another tool, itself
                // included.
                if (this.SubTools[j] is SubTool)
                {
                    if (!(tool.SubTools[j] is SubTool))
                    {
                        retVal = false;
                        return retVal;
                    }
                }
                else
                {
                    retVal = false;
                    return retVal;
                }
                // &= keeps a false result, but after a mismatch the loop keeps running to the end
                // instead of returning.
                retVal &= (this.SubTools[j] as SubTool).SubToolEquals(tool.SubTools[j]);
            }

            #endregion Condition tool is NormalToolControl

            return retVal;
        }

        /// <summary>
        /// NormalToolControl - ResetValues
        /// </summary>
        /// <param name="defaultTool">tool holding the values to reset to</param>
        public void ResetValues(IToolControl defaultTool)
        {
            // Index i here is paired with index i in defaultTool, and every entry on both sides is
            // cast to SubTool and read through its ToolControl. Both lists therefore need the same
            // order and only SubTool entries that have a control.
            for (int i = 0; i < this.SubTools.Count; i++)
            {
                (this.SubTools[i] as SubTool).ToolControl.ControlValue = ((defaultTool as NormalToolControl).SubTools[i] as SubTool).ToolControl.ControlValue;
            }
        }

        #endregion Methods
    }
}
