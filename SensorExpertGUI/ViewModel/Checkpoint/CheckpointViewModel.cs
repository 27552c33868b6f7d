/*
 * Presents one checkpoint model to the view. The name, creation time, sequence and both the
 * current and saved graph points are read live from the model. A rename can be undone:
 * OldCheckPointName holds the name to restore, and CancelRenameCheckPoint writes it back.
 */
using System.Collections.Generic;
using Utilities;
using SensorExpertModel;
using SensorExpertGUI.ViewModel.Commands;

namespace SensorExpertGUI.ViewModel.Checkpoint
{
    public class CheckpointViewModel : PropertyChangeNotifierBase
    {
        /// <summary>
        /// Blank or whitespace names are dropped without notification, so the model keeps its
        /// previous name.
        /// </summary>
        public string CheckPointName
        {
            get { return checkpointModel.CheckpointName; }
            set
            {
                // if the checkpoint name is not empty
                if (!string.IsNullOrWhiteSpace(value))
                {
                    checkpointModel.CheckpointName = value;
                    RaisePropertyChanged("CheckPointName");
                }
            }
        }
        public string OldCheckPointName { get; set; }

        public string CheckPointTime
        {
            get => checkpointModel.TimeofCreation.ToShortTimeString();
        }

        public MeasurementSequence Sequence { get => checkpointModel.MeasurementSequence; }
        public bool CancelIntended { get; set; }

        /// <summary>
        /// Setting true while CancelIntended is set saves the current name as the undo target and
        /// clears the flag. Only the first modification after a cancel intent therefore records a
        /// name.
        /// </summary>
        public bool IsCheckPointModified
        {
            set
            {
                if (value == true && CancelIntended == true)
                {
                    OldCheckPointName = CheckPointName;
                    CancelIntended = false;
                }
                isCheckPointModified = value;
            }
        }


        // For Current Graph
        public List<double> CurrentXPlots { get => checkpointModel.CurrentGraphXValue; }
        public List<List<double>> CurrentYPlots { get => checkpointModel.CurrentGraphYValue; }

        // For Old Graph
        public List<double> XPlots { get => checkpointModel.GraphXValue; }
        public List<List<double>> YPlots { get => checkpointModel.GraphYValue; }

        public BindingCommand CancelRenameCheckPoint { get; set; }

        private SensorExpertModel.CheckpointModel checkpointModel;

        bool isCheckPointModified;

        public SensorExpertModel.CheckpointModel GetCheckPoint()
        {
            return checkpointModel;
        }

        public CheckpointViewModel(SensorExpertModel.CheckpointModel chpt)
        {
            checkpointModel = chpt;
            // Until a modification records a newer name, a cancel restores the name the checkpoint
            // had at construction.
            OldCheckPointName = chpt.CheckpointName;
            // CancelRename is the execute action and CanCancelRename the can-execute check,
            // which always allows.
            CancelRenameCheckPoint = new BindingCommand(CancelRename, CanCancelRename);
        }

        private bool CanCancelRename(object arg)
        {
            return true;
        }

        private void CancelRename(object obj)
        {
            CheckPointName = OldCheckPointName;
        }
    }
}
