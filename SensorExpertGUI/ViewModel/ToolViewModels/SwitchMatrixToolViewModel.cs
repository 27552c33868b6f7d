/*
 * Presents a switch-matrix tool, storing most of its state on the underlying
 * SwitchMatrixToolControl. The logic reference is read and written straight through to the
 * control, and HTMLContents is mirrored to the control on every assignment. Resetting clears the
 * logic's size and reloads the markup from the file at SVGFilePath.
 */
using System;
using System.IO;
using SensorExpertModel.Tools;
using SwitchMatrixLogic;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class SwitchMatrixToolViewModel : ToolViewModel
    {
        private string htmlContents;
        private SwitchMatrixToolControl switchMatrixToolControl;

        public SwitchMatrixToolViewModel(IToolControl tool) : base(tool)
        {
            SwitchMatrixToolControl tempSwitchMatrixTc = tool as SwitchMatrixToolControl;
            switchMatrixToolControl = tempSwitchMatrixTc;
            this.SVGFilePath = tempSwitchMatrixTc.SVGFilePath;
            this.ToolGroupName = tempSwitchMatrixTc.ToolGroupName;
            this.HTMLContents = tempSwitchMatrixTc.HTMLContents;
            this.SwitchMatrixLogicReference = tempSwitchMatrixTc.SwitchMatrixLogicReference;
        }

        public string SVGFilePath { get; set; }

        public string ToolGroupName { get; set; }

        /// <summary>
        /// The control holds the only copy of this value; the view model keeps no field for it.
        /// </summary>
        public SwitchMatrixLogic.SwitchMatrixLogic SwitchMatrixLogicReference
        {
            get => switchMatrixToolControl.SwitchMatrixLogicReference;
            set => switchMatrixToolControl.SwitchMatrixLogicReference = value;
        }

        /// <summary>
        /// Each assignment updates the local copy and the control and raises a notification, even
        /// when the value is unchanged.
        /// </summary>
        public string HTMLContents
        {
            get => htmlContents;
            set
            {
                htmlContents = value;
                switchMatrixToolControl.HTMLContents = value;
                this.RaisePropertyChanged("HTMLContents");
            }
        }

        public void ResetSwitchMatrix()
        {
            this.SwitchMatrixLogicReference.ResetSize();
            // The relative path is resolved against the process's current directory; an absolute
            // SVGFilePath is returned unchanged by Path.Combine.
            string path = Path.Combine(Directory.GetCurrentDirectory(), this.SVGFilePath);
            string htmlFilePath = new Uri(path).OriginalString;
            
            // A missing or unreadable file makes StreamReader throw, and nothing here catches it.
            using (StreamReader sr = new StreamReader(htmlFilePath))
            {
                var htmlString = sr.ReadToEnd();
                // Two assignments run, so bindings receive an empty document before the file text.
                HTMLContents = string.Empty;
                HTMLContents = htmlString;
            }
        }

    }
}
