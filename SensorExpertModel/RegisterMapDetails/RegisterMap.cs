/*
 * Models one register of a register map: its address, name, size in bits, current value and the
 * bit fields that slice it. The value and its fields are kept in step both ways. Setting
 * RegisterValue pushes the new value into every Field, and a change to a field's control calls
 * UpdateRegisterOnFieldUpdate, which writes those bits back into RegisterValue. The equality
 * guards in both setters end that round trip, because the write-back reproduces a value already
 * stored. Fields hold back references to their register that are not serialized; they are rebuilt
 * after deserialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SensorExpertModel.RegisterMapDetails
{
    /// <summary>
    /// <para>Represent an entry on the  register map sheet</para>
    /// </summary>
    [DataContract]
    public class RegisterMap
    {
        #region Constructor

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="RegisterMap" /> class.</para>
        /// </summary>
        public RegisterMap()
        {

        }

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="RegisterMap" /> class.</para>
        /// </summary>
        public RegisterMap(RegisterMap reg, bool isCopyValue = false, bool isCopyFields = true)
        {
            this.Address = reg.Address;
            this.BlockName = reg.BlockName;
            this.Description = reg.Description;
            // Fields is always a new list, so it stays empty when isCopyFields is false. Each
            // copied field points its RegisterReference at this copy, not at the source.
            this.Fields = new List<Field>();
            if (isCopyFields)
            {
                foreach (var field in reg.Fields)
                {
                    var copyField = new Field(field, isCopyValue);
                    copyField.RegisterReference = this;
                    this.Fields.Add(copyField);
                }
            }
            this.Id = reg.Id;
            this.Mode = reg.Mode;
            this.Name = reg.Name;
            // RegisterSize must be set before RegisterValue, because the setter's push into the
            // fields pads the bit string to RegisterReference.RegisterSize.
            this.RegisterSize = reg.RegisterSize;
            // Without isCopyValue, registerValue stays 0 and the copied fields keep the
            // ControlValue their copy constructor gave them.
            if (isCopyValue)
            {
                this.RegisterValue = reg.RegisterValue;
            }
        }

        #endregion

        #region Properties

        [DataMember]
        public long Address
        {
            get; set;
        }

        [DataMember]
        public string BlockName
        {
            get;
            set;
        }

        [DataMember]
        public string Description
        {
            get;
            set;
        }

        [DataMember]
        public List<Field> Fields
        {
            get;
            set;
        }

        [DataMember]
        public string Id
        {
            get;
            set;
        }

        [DataMember]
        public string Mode
        {
            get;
            set;
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public int RegisterSize
        {
            get;
            set;
        }

        /// <summary>
        /// The backing field, not the property, is the serialized member, so deserialization fills
        /// it without running the setter's push into the fields.
        /// </summary>
        [DataMember(Name = "RegisterValue")]
        private long registerValue;
        public long RegisterValue
        {
            get
            {
                return this.registerValue;
            }
            set
            {
                if (this.registerValue != value)
                {
                    this.registerValue = value;
                    if (this.Fields != null)
                    {
                        foreach (var field in this.Fields)
                        {
                            field.UpdateFieldOnRegisterUpdate(value);
                        }
                    }
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Restores the back references of the fields, which are not serialized
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            foreach (var field in this.Fields)
            {
                field.RegisterReference = this;
                field.FieldControl.FieldReference = field;
            }
        }

        public void UpdateRegisterOnFieldUpdate(double fieldControlValue, int fieldStartBit, int fieldStopBit)
        {
            // Reversing the binary string makes index i hold bit i, least significant first, so
            // StartBit and StopBit can be used directly as indexes.
            char[] charArray = Convert.ToString(this.RegisterValue, 2).PadLeft(this.RegisterSize, '0').ToCharArray();
            Array.Reverse(charArray);
            char[] controlCharArray = Convert.ToString((long)fieldControlValue, 2).PadLeft((fieldStopBit - fieldStartBit) + 1, '0').ToCharArray();
            Array.Reverse(controlCharArray);
            int fieldSize = (fieldStopBit - fieldStartBit) + 1;
            // A value needing more bits than the field leaves the register unchanged. For example,
            // a field covering bits 1..2 given 5 ("101", three chars against a size of 2) writes
            // nothing.
            if (controlCharArray.Length <= fieldSize)
            {
                int index = 0;
                // Example: RegisterValue 10 with RegisterSize 8 gives bits 0,1,0,1,0,0,0,0.
                // Writing 3 into bits 1..2 gives 0,1,1,1,0,0,0,0, which reverses to "00001110", so
                // the register becomes 14.
                for (int count = fieldStartBit; count <= fieldStopBit; count++)
                {
                    charArray[count] = controlCharArray[index++];
                }
                Array.Reverse(charArray);
                // Assigning through the property runs the setter, which pushes the new value into
                // every field. The edited field already holds its value, so its guard stops the
                // cycle.
                this.RegisterValue = Convert.ToInt64(new string(charArray), 2);
            }
        }

        #endregion
    }
}
