/*
 * Contract for a sub-tool's six settable values: name, unit, bit length, help path, group name and
 * group state. SubTool and SubToolMap implement it. The tool classes keep their sub-tools as a
 * list of this interface, so code that needs a SubTool's ToolControl must cast.
 */
using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    public interface ISubTool
    {
        /// <summary>
        /// <para>SubToolName</para>
        /// </summary>
        [DataMember]
        string SubToolName { get; set; }

        /// <summary>
        /// <para>SubToolUnit</para>
        /// </summary>
        [DataMember]
        string SubToolUnit { get; set; }

        /// <summary>
        /// <para>SubToolBitLength</para>
        /// </summary>
        [DataMember]
        int SubToolBitLength { get; set; }

        /// <summary>
        /// <para>SubToolHelpPath</para>
        /// </summary>
        [DataMember]
        string SubToolHelpPath { get; set; }

        /// <summary>
        /// <para>SubToolGroupName</para>
        /// </summary>
        [DataMember]
        string SubToolGroupName { get; set; }

        /// <summary>
        /// <para>SubToolGroupState</para>
        /// </summary>
        [DataMember]
        string SubToolGroupState { get; set; }
    }
}
