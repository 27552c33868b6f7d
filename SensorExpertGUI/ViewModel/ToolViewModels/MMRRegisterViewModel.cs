/*
 * Lists every register of an MMRRegister tool as a register map view model, in the tool's order,
 * and tracks which one is current, starting with the first.
 */
using System.Collections.Generic;
using SensorExpertModel.RegisterMapDetails;
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class MMRRegisterViewModel : ToolViewModel
    {
        RegisterMapViewModel currentRegisterMap;
        public MMRRegisterViewModel(IToolControl tool)
            : base(tool as MMRRegister)
        {
            ToolRegistersList = new List<RegisterMapViewModel>();
           
            // A tool of another type leaves the list empty and CurrentRegisterMap null.
            if (tool is MMRRegister)
            {
                foreach (RegisterMap register in (tool as MMRRegister).RegisterList)
                {
                    ToolRegistersList.Add(new RegisterMapViewModel(register));
                }
                // The first register becomes current, so RegisterList must not be empty or
                // indexing throws.
                currentRegisterMap = ToolRegistersList[0];
            }
        }

        public List<RegisterMapViewModel> ToolRegistersList { get; set; }

        public RegisterMapViewModel CurrentRegisterMap
        {
            get { return currentRegisterMap; }
            set {
                // A notification is raised only when a different instance is assigned.
                if (currentRegisterMap != value)
                {
                    currentRegisterMap = value;
                    RaisePropertyChanged("CurrentRegisterMap");
                }
            }
        }
    }
}
