/*
 * Declares the contracts for drag sources and drop targets. Each one names the data type it
 * handles, and targets accept rearranged or dropped data with an optional insertion index.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Threading;

namespace SensorExpertGUI.DragAndDropBehavior
{
    // Interfaces ****************************************************************************************

    public interface IDragSource
    {
        Type DataType { get; }
    }

    public interface IDropTarget
    {
        Type DataType { get; }
        /// <summary>
        /// Callers may omit the index, in which case -1 is passed.
        /// </summary>
        void Rearrange(object data, int index = -1);
        void Drop(object data, int index = -1);
    }
}
