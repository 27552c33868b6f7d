/*
 * Holds three settable strings, Place, Type and Name, without logic.
 */
using System;

namespace SensorExpertModel.SequenceValidation
{
    public class Position
    {
        public string Place { get; set; }
        public string Type { get; set; }
        public string Name { get; set; }
    }
}
