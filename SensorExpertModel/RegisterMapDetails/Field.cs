using System;
using System.Runtime.Serialization;

namespace SensorExpertModel.RegisterMapDetails
{
    /// <summary>
    /// <para>Represent a ?field? of the register map  for each register.  The field is optional;  
    /// each register may have zero or more fields that comprise subsets of the register</para>
    /// </summary>
    public class Field
    {
        #region Constructor

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="Field" /> class.</para>
        /// </summary>
        public Field()
        {

        }

        /// <summary>
        /// <para>Copy Initializes a new instance of the <see cref="Field" /> class.</para>
        /// </summary>
        public Field(Field field, bool isCopyValue = false)
        {
            this.FieldId = field.FieldId;
            this.FieldName = field.FieldName;
            this.FieldTitle = field.FieldTitle;
            this.FieldControl = new FieldUIParameters(field.FieldControl, isCopyValue);
            this.FieldControl.FieldReference = this;
            this.Description = field.Description;
            this.StartBit = field.StartBit;
            this.StopBit = field.StopBit;
        }

        #endregion

        #region Properties

        /// <summary>
        ///  Gets or sets FieldId
        /// </summary>
        public string FieldId
        {
            get;
            set;
        }

        /// <summary>
        ///  Gets or sets FieldName
        /// </summary>
        public string FieldName
        {
            get;
            set;
        }

        public string FieldTitle
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets FieldControl
        /// </summary>
        public FieldUIParameters FieldControl
        {
            get;
            set;
        }

        /// <summary>
        /// <para>RegisterReference</para>
        /// </summary>
        [IgnoreDataMember]
        public RegisterMap RegisterReference
        {
            get;
            set;
        }

        public int StartBit
        {
            get;
            set;
        }

        public int StopBit
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }
        
        #endregion

        #region Methods

        public void UpdateFieldOnRegisterUpdate(long registerValue)
        {
            char[] charArray = Convert.ToString(registerValue, 2).PadLeft(RegisterReference.RegisterSize, '0').ToCharArray();
            Array.Reverse(charArray);
            char[] bitCharArray = new char[(this.StopBit - this.StartBit) + 1];
            int index = 0;
            for (int count = this.StartBit; count <= this.StopBit; count++)
            {
                bitCharArray[index++] = charArray[count];
            }
            Array.Reverse(bitCharArray);
            this.FieldControl.ControlValue = Convert.ToInt64(new string(bitCharArray), 2);
        }

        public void UpdateFieldOnToolUpdate(long fieldValue)
        {
            this.FieldControl.ControlValue = fieldValue;
        }

        #endregion          
    }
}
