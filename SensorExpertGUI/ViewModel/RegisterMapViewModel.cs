/*
 * Turns a register model into bindable views: a list of its non-reserved fields, a hex string and
 * one RegisterBit cell per bit, with the most significant bit first. Reading RegisterBinValue
 * re-syncs the cells from the register value, and assigning it writes the bits back to the
 * register. Selecting a field highlights that field's bit span.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SensorExpertModel.RegisterMapDetails;
using Utilities;

namespace SensorExpertGUI.ViewModel
{
    public class RegisterMapViewModel : PropertyChangeNotifierBase
    {
        ObservableCollection<RegisterBit> registerBinValue;
        RegisterMap register;
        FieldsViewModel selectedField;
        public RegisterMapViewModel(RegisterMap register)
        {
            this.register = register;
            
            FieldViewModel = new List<FieldsViewModel>();
            foreach (Field field in register.Fields)
            { 
                // The match is case-sensitive, so only names containing "reserved" or "Reserved"
                // are skipped.
                if (field.FieldName.IndexOf("reserved") == -1 && field.FieldName.IndexOf("Reserved") == -1)
                {
                    FieldViewModel.Add(new FieldsViewModel(field));
                }
            }

            // Cells start as "0" and unhighlighted; the getter fills in the real bits on each
            // read.
            registerBinValue = new ObservableCollection<RegisterBit>();
            for (int i = 0; i < register.RegisterSize; i++)
            {
                registerBinValue.Add(new RegisterBit { BitValue = "0", IsHighlighted = false });
            }
        }

        public string RegisterName
        {
            get { return register.Name; }
        }

        public string RegisterAddress
        {
            get {  return register.Address.ToString(); }
        }

        public string RegisterDescription
        {
            get { return register.Description; }
        }

        public string RegisterValue
        {
            get { return register.RegisterValue.ToString(); }
        }

        public string HexControlValue
        {
            get
            {
                // Lowercase hex digits, left-padded with zeros to RegisterSize / 4 characters.
                return "0x" + System.Convert.ToString(register.RegisterValue, 16).PadLeft(register.RegisterSize / 4, '0');
            }
        }

        public ObservableCollection<RegisterBit> RegisterBinValue
        {
            get
            {
                if (registerBinValue.Count > 0)
                {
                    // The binary text is padded to RegisterSize, so cell 0 holds the most
                    // significant bit. Example: RegisterSize 8 and value 5 give "00000101",
                    // setting cells 5 and 7 to "1".
                    string bin = System.Convert.ToString(register.RegisterValue, 2).PadLeft(register.RegisterSize, '0');
                    for (int i = 0; i < bin.Length; i++)
                    {
                        registerBinValue[i].BitValue = bin[i].ToString();
                    }
                }
                return registerBinValue;
            }
            set
            {
                // The cell texts are joined in order and parsed as base 2. The register is
                // written, and a notification raised, only when the parsed value differs from the
                // stored one.
                string binValue = string.Empty;

                foreach (RegisterBit rb in value)
                {
                    binValue = binValue + rb.BitValue;
                }
                registerBinValue = value;
                long result = System.Convert.ToInt64(binValue, 2);
                if (register.RegisterValue != result)
                {
                    register.RegisterValue = result;
                    RaisePropertyChanged("RegisterValue");
                    RaisePropertyChanged("HexControlValue");
                    RaisePropertyChanged("RegisterBinValue");
                }       
            }
        }

        public FieldsViewModel SelectedField
        {
            get { return selectedField; }
            set
            {
                selectedField = value;
                // Every highlight is cleared first, so at most one field's span stays lit.
                for (int i = 0; i < RegisterBinValue.Count; i++)
                {
                    RegisterBinValue[i].IsHighlighted = false;
                }

                if (selectedField != null)
                {
                    // Field bits count from the least significant bit while cells start at the
                    // most significant one. Example: RegisterSize 16, StartBit 4 and StopBit 7
                    // give startIndx 8, and cells 8 to 11 (bits 7 down to 4) are highlighted.
                    int startIndx = register.RegisterSize - selectedField.StopBit - 1;
                    for (int i = startIndx; i < (startIndx + selectedField.StopBit - selectedField.StartBit + 1); i++)
                    {
                        RegisterBinValue[i].IsHighlighted = true;
                    }
                }
                RaisePropertyChanged("SelectedField");
            }
        }

        public List<FieldsViewModel> FieldViewModel { get; set; }
    }
}
