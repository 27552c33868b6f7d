using System.Collections.Generic;
using System.Collections.ObjectModel;
using SensorExpertGUI.ViewModel;
using SensorExpertModel.RegisterMapDetails;
using Xunit;

namespace Gui.Tests
{
    public class RegisterMapViewModelTests
    {
        /// <summary>
        /// An 8-bit register holding 5 is given the bits of 6: the register takes the new value and the value, hex and
        /// bit views are told to read it again.
        /// </summary>
        [Fact]
        public void WrittenBitsUpdateTheRegisterAndItsViews()
        {
            var register = new RegisterMap { Name = "AFECON", Fields = new List<Field>(), RegisterSize = 8, RegisterValue = 5 };
            var vm = new RegisterMapViewModel(register);
            var raised = new List<string>();
            vm.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            var bits = new ObservableCollection<RegisterBit>();
            foreach (char c in "00000110")
            {
                bits.Add(new RegisterBit { BitValue = c.ToString() });
            }
            vm.RegisterBinValue = bits;

            Assert.Equal(6, register.RegisterValue);
            Assert.Equal(new[] { "RegisterValue", "HexControlValue", "RegisterBinValue" }, raised);
        }
    }
}
