/*
 * Tool that holds a list of RegisterMap entries and a list of sub-tools, plus the name, group,
 * icon, help path, status and lock values shared by IToolControl types. The copy constructor
 * builds each register through RegisterMap's copy constructor, so every copy has its own fields
 * wired to its own registers. It replaces every sub-tool with a reduced SubToolMap. ToolEquals
 * decides equality by tool name, register count and each register's value in list order.
 */
using SensorExpertModel.RegisterMapDetails;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// MMR Tool
    /// </summary>
    [KnownType(typeof(SubToolMap))]
    [DataContract]
    public class MMRRegister : IToolControl
    {
        /// <summary>
        /// New MMR Object
        /// </summary>
        public MMRRegister()
        {

        }

        /// <summary>
        /// New MMR Object with copy operator
        /// </summary>
        /// <param name="mmr">source of the MMR</param>
        /// <param name="isCopyValue">Need to copy value</param>
        public MMRRegister(MMRRegister mmr, bool isCopyValue = false)
        {
            // Both lists are always created, so copying a source whose lists are null yields empty
            // lists rather than null.
            RegisterList = new List<RegisterMap>();
            if (mmr.RegisterList != null)
            {
                foreach (var register in mmr.RegisterList)
                {
                    // isCopyFields keeps its default of true, so fields are copied as well.
                    // Without isCopyValue, each copied register's value stays 0.
                    RegisterList.Add(new RegisterMap(register, isCopyValue));
                }
            }
            SubTools = new List<ISubTool>();
            if (mmr.SubTools != null)
            {
                foreach (var reg in mmr.SubTools)
                {
                    // Whatever the source type, each entry becomes a SubToolMap holding only
                    // SubToolName and SubToolBitLength; unit, help path and group values are not
                    // carried over.
                    SubTools.Add(new SubToolMap(reg));
                }
            }

            IsLocked = mmr.IsLocked;
            ToolGroupName = mmr.ToolGroupName;
            ToolIcon = mmr.ToolIcon;
            ToolName = mmr.ToolName;
            ToolHelpPath = mmr.ToolHelpPath;
            ToolStatus = mmr.ToolStatus;
        }

        #region Properties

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
        ///  Gets or sets IsLocked
        /// </summary>
        [DataMember]
        public bool IsLocked
        {
            get;
            set;
        }

        /// <summary>
        /// <para>RegisterList</para>
        /// </summary>
        [DataMember]
        public List<RegisterMap> RegisterList
        {
            get;
            set;
        }

        /// <summary>
        /// <para>ToolHelpPath</para>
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
        /// MMR Equal Operator
        /// </summary>
        /// <param name="toolControl">source MMR</param>
        /// <returns>true - Equal / false - Not Equal</returns>
        public bool ToolEquals(IToolControl toolControl)
        {
            var result = false;
            if (this.ToolName != toolControl.ToolName)
            {
                return result;
            }
            #region Condition tool is MMR
            // Past the name check, toolControl is treated as an MMRRegister.
            if (this.RegisterList.Count != (toolControl as MMRRegister).RegisterList.Count)
            {
                return result;
            }
            // Two tools with the same name and empty register lists count as equal.
            result = true;
            for (int i = 0; i < this.RegisterList.Count; i++)
            {
                // Registers are paired by position, and only RegisterValue is compared, not
                // Address or Id. Values [5, 0] against [0, 5] are unequal.
                if (this.RegisterList[i].RegisterValue != (toolControl as MMRRegister).RegisterList[i].RegisterValue)
                {
                    return false;
                }
            }

            #endregion Condition tool is MMR
            return result;
        }

        #endregion Methods
    }
}
