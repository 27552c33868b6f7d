/*
 * Wraps one tool control for the tool list and acts as a drag source whose data type is
 * ToolViewModel. The constructor copies the name, help text, enabled state and an icon path under
 * "/Images/" from the control once, so later changes to those on the control are not reflected.
 * Only Tool and IsLocked keep reading the wrapped control.
 */
using System.Windows;
using System;
using System.Windows.Controls;
using SensorExpertGUI.ViewModel.Commands;
using Utilities;
using SensorExpertModel.Tools;
using Utilities.DialogService;
using SensorExpertGUI.DragAndDropBehavior;

namespace SensorExpertGUI.ViewModel.ToolViewModels
{
    public class ToolViewModel : PropertyChangeNotifierBase, IDragSource
    {
        #region Display Properties

        private IToolControl tool;
        private bool enabledMeasurement;

        public string ToolName { get; set; }

        public IToolControl Tool
        {
            get => tool;
            set => tool = value;
        }
        public string ToolIcon { get; set; }
        public string ToolHelpText { get; set; }
        public bool EnabledMeasurement
        {
            get => enabledMeasurement;
            set {
                enabledMeasurement = value;
                RaisePropertyChanged("EnabledMeasurement");
            } 
        }
        /// <summary>
        /// Reads and writes the control's lock flag directly and raises no change notification, so
        /// bound views don't see the change.
        /// </summary>
        public bool IsLocked { get => tool.IsLocked; set { tool.IsLocked = value; } }

        #endregion Display Properties

        public ToolViewModel(IToolControl tool)
        {
            this.tool = tool;
            ToolIcon = "/Images/" + tool.ToolIcon;
            ToolName = tool.ToolName;
            ToolHelpText = tool.ToolHelpPath;

            // A status other than exactly "Enabled" or "Disabled" leaves EnabledMeasurement at its
            // default of false.
            if (tool.ToolStatus == "Enabled")
                EnabledMeasurement = true;

            if (tool.ToolStatus == "Disabled")
                EnabledMeasurement = false;
        }

        public Type DataType => typeof(ToolViewModel);
    }
}
