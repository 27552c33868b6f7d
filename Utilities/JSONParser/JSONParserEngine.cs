using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using Utilities.JSONParser.JSONClasses;

namespace Utilities.JSONParser
{
    /// <summary>
    /// Reads the application's JSON data files.
    /// </summary>
    public class JSONParserEngine
    {
        /// <summary>
        /// The firmware versions file, beside the firmware (.hex) files, relative to the working directory.
        /// </summary>
        public static readonly string FirmwareVersionsFile = Path.Combine("Firmware Files", "FirmwareVersions.json");

        public JSONParserEngine()
        {
            FirmwareVersions = new FirmwareVersions { Version = "0.0.0.0" };
        }

        /// <summary>
        /// Gets or sets the register map read by ParseJSONData.
        /// </summary>
        public RegisterFieldMapping RegisterFieldMapping { get; set; }

        /// <summary>
        /// Gets or sets the tools read by ParseJSONData.
        /// </summary>
        public ToolsData Tools { get; set; }

        /// <summary>
        /// Gets or sets the latest firmware version read by ParseFirmwareJSONFile; "0.0.0.0" when none is known.
        /// </summary>
        public FirmwareVersions FirmwareVersions { get; set; }

        /// <summary>
        /// Reads the register map and the tools from one tools file.
        /// </summary>
        /// <param name="fileName">tools file</param>
        public void ParseJSONData(string fileName)
        {
            string json = File.ReadAllText(fileName);
            RegisterFieldMapping = (RegisterFieldMapping)StringToObject(json, typeof(RegisterFieldMapping));
            Tools = (ToolsData)StringToObject(json, typeof(ToolsData));
        }

        /// <summary>
        /// Reads the latest firmware version from the firmware versions file; "0.0.0.0" if the file is missing.
        /// </summary>
        public void ParseFirmwareJSONFile()
        {
            FirmwareVersions = File.Exists(FirmwareVersionsFile)
                ? (FirmwareVersions)StringToObject(File.ReadAllText(FirmwareVersionsFile), typeof(FirmwareVersions))
                : new FirmwareVersions { Version = "0.0.0.0" };
        }

        /// <summary>
        /// Reads an object of the given data contract type from JSON text.
        /// </summary>
        public object StringToObject(string json, Type type)
        {
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return new DataContractJsonSerializer(type).ReadObject(stream);
            }
        }

        /// <summary>
        /// Writes an object of the given data contract type as JSON text.
        /// </summary>
        public string ObjectToString(object data, Type type)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new DataContractJsonSerializer(type).WriteObject(stream, data);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}
