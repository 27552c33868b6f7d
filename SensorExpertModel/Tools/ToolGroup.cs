using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Tool Group Class
    /// </summary>
    [DataContract]
    public class ToolGroup
    {
        /// <summary>
        /// Gets or sets Name
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets Tools
        /// </summary>
        [DataMember]
        public List<IToolControl> Tools { get; set; }

        /// <summary>
        /// Gets or sets ToolGroupType
        /// </summary>
        [DataMember]
        public ToolGroupType ToolGroupType { get; set; }
    }



}
