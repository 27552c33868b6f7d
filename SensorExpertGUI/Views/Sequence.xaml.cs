/*
 * Draws the link arrows and separators between processing steps in a wrapping list, and redraws
 * them whenever items are added or removed or the wrapper changes size. ShowLinks finds the
 * WrapPanel inside the listBox template and groups the item containers into visual rows by
 * comparing each item's top with the next item's top. It then sets the visibility of fixed child
 * slots in each item's template: every item gets a mid-row state, the last item on a row gets
 * return arrows and the first gets left arrows, and both ends of the whole sequence are trimmed.
 * Every lookup uses fixed child indices, so both templates must keep their exact nesting and child
 * order.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SensorExpertGUI.Views
{
    public partial class Sequence : UserControl
    {
        public Sequence()
        {
            InitializeComponent();
            ((INotifyCollectionChanged)listBox.Items).CollectionChanged += new NotifyCollectionChangedEventHandler(Sequence_CollectionChanged);

        }

        /// <summary>
        /// UpdateLayout makes the changed list measure and arrange its items before ShowLinks reads
        /// their positions; without it, new items may lack containers or report old coordinates,
        /// and rows would be grouped wrongly.
        /// </summary>
        private void Sequence_CollectionChanged(object sender, EventArgs e)
        {          
            listBox.UpdateLayout();
            ShowLinks();
        }

        /// <summary>
        /// A resize can move items onto other rows, so the row grouping and the arrows are rebuilt.
        /// </summary>
        private void Wrapper_SizeChanged(object sender, EventArgs e)
        { 
            ShowLinks();
        }

        private void ShowLinks()
        {
            try
            {
                // Top of the current item in this control's coordinates, compared with the next
                // item's top to detect a row break.
                double Y_pos = 0;
                // Get Children of wrap panel.
                //listBox -> ScrollContentPresenter -> Grid -> Grid -> Border -> ScrollViewer -> Grid -> Scrollbar -> Grid -> ContentPresenter -> wrap panel.
                var children = ((VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(
                    VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(listBox, 0), 0), 0), 1), 0), 0))
                    as WrapPanel).Children;
                // Each inner list is one visual row and holds, in left-to-right order, the tool
                // StackPanel found three levels inside each ListBoxItem.
                List<List<StackPanel>> listOfRows = new List<List<StackPanel>>();
                List<StackPanel> currentRow = new List<StackPanel>();
                // Example: items A and B have top 0, and C and D have top 80. B's next item C has
                // a different top, so [A, B] is stored. D has no next item, so [C, D] is stored as
                // the last row, giving two rows. An empty list gives no rows.
                foreach (object child in children)
                {
                    int current_index = children.IndexOf(child as UIElement);
                    int next_index = current_index + 1;
                    if (next_index < children.Count)
                    {
                        var next_child = children[next_index];
                        var current_child_transform = (child as UIElement).TransformToAncestor(this).Transform(new Point(0, 0));
                        Y_pos = current_child_transform.Y;
                        var next_child_transform = next_child.TransformToAncestor(this).Transform(new Point(0, 0));
                        //Add Separators between the child with current index 'u' and the child with index 'u+1' and above the end of its line.
                        var toolPanel = //Viewbox -> Grid -> Grid:Tool 
                            (VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(child as ListBoxItem, 0), 0), 0) as StackPanel);
                        currentRow.Add(toolPanel);
                        // A different top on the next item means the current item is the last one
                        // on its row.
                        if (Y_pos != next_child_transform.Y)
                        {
                            listOfRows.Add(currentRow);
                            currentRow = new List<StackPanel>();//Reset current list of children for next line.
                            // The first inner StackPanel of the tool panel; its last child is the
                            // slot that is made visible at a row end.
                            StackPanel rowPanel = (toolPanel).Children[0] as StackPanel;
                            rowPanel.Children[rowPanel.Children.Count - 1].Visibility = Visibility.Visible;
                            //Show separator before "return" arrow
                        }
                    }
                    else //child with index 'u+1' 
                    {
                        //Grid -> Grid:Tool 
                        var toolPanel = (VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(child as ListBoxItem, 0), 0), 0) as StackPanel);
                        // The final item always closes the last row, so every stored row is
                        // non-empty and row[0] and row[row.Count - 1] below stay in range.
                        currentRow.Add(toolPanel);
                        listOfRows.Add(currentRow);

                    }
                }
                // Loop on the children of all rows: ShowToolVisibility, ShowSeparatorVisibility
                foreach (var row in listOfRows)
                {
                    // Every item is first reset to the mid-row state, because an item that ended a
                    // row at the old width may now sit mid-row; the row-end and row-start settings
                    // after this loop override the reset.
                    foreach (StackPanel child in row)
                    {
                        (child.Children[0] as StackPanel).Children[1].Visibility = Visibility.Visible;//Horizontal Separator visibility
                        (child.Children[0] as StackPanel).Children[3].Visibility = Visibility.Visible;//[+] icon visibility
                        (child.Children[0] as StackPanel).Children[4].Visibility = Visibility.Visible;//Down arrow visibility
                        (child.Children[0] as StackPanel).Children[5].Visibility = Visibility.Collapsed;// Vert Separator
                        (child.Children[0] as StackPanel).Children[6].Visibility = Visibility.Hidden;//arrow return visibility
                        (child.Children[1] as StackPanel).Children[4].Visibility = Visibility.Hidden;//BC visibility
                        (child.Children[1] as StackPanel).Children[5].Visibility = Visibility.Hidden;//Vertical Arrow next line visibility
                        (child.Children[0] as StackPanel).Children[0].Visibility = Visibility.Hidden;//Left Arrow
                        (child.Children[1] as StackPanel).Children[0].Visibility = Visibility.Hidden;//Left Arrow

                    }
                    (row[row.Count - 1].Children[0] as StackPanel).Children[4].Visibility = Visibility.Collapsed;// Hide Downarrow for last child.
                    (row[row.Count - 1].Children[0] as StackPanel).Children[5].Visibility = Visibility.Visible;// Show vertical separator for last child.
                    (row[row.Count - 1].Children[1] as StackPanel).Children[4].Visibility = Visibility.Visible;// Show BC for last child.
                    (row[row.Count - 1].Children[0] as StackPanel).Children[6].Visibility = Visibility.Visible;//Show arrow return for last child.
                    (row[row.Count - 1].Children[1] as StackPanel).Children[5].Visibility = Visibility.Visible;//Show arrow return for last child.
                    (row[0].Children[0] as StackPanel).Children[0].Visibility = Visibility.Visible;//Show arrow left.
                    (row[0].Children[1] as StackPanel).Children[0].Visibility = Visibility.Visible;//Show arrow left.


                }

                // With no items there are no rows, and this block, which indexes the first and
                // last rows, is skipped.
                if (listOfRows.Count > 0)
                {
                    // Hide the separator at the start of the first tool.
                    (listOfRows[0][0].Children[0] as StackPanel).Children[0].Visibility = Visibility.Hidden;
                    (listOfRows[0][0].Children[0] as StackPanel).Children[1].Visibility = Visibility.Hidden;
                    // Show the second panel of every child of each line.
                    foreach (List<StackPanel> lin in listOfRows)
                    {
                        foreach (StackPanel cn in lin)
                        {
                            (cn.Children[1] as StackPanel).Visibility = Visibility.Visible;
                        }
                    }
                    // Hide the "Return" arrow and links at the end of the last tool.
                    (listOfRows[listOfRows.Count - 1][listOfRows[listOfRows.Count - 1].Count - 1].Children[0] as StackPanel).Children[3].Visibility = Visibility.Hidden;
                    (listOfRows[listOfRows.Count - 1][listOfRows[listOfRows.Count - 1].Count - 1].Children[0] as StackPanel).Children[4].Visibility = Visibility.Collapsed;
                    (listOfRows[listOfRows.Count - 1][listOfRows[listOfRows.Count - 1].Count - 1].Children[0] as StackPanel).Children[5].Visibility = Visibility.Hidden;
                    (listOfRows[listOfRows.Count - 1][listOfRows[listOfRows.Count - 1].Count - 1].Children[0] as StackPanel).Children[6].Visibility = Visibility.Hidden;
                    //Hide the second panel of each child in the last row.
                    foreach (StackPanel lin in listOfRows[listOfRows.Count - 1])
                    {
                        (lin.Children[1] as StackPanel).Visibility = Visibility.Hidden;
                    }

                }

            }
            catch (Exception ex)
            {
                // A failure is only written to the console, for example when GetChild goes out of
                // range because the template is not built yet or when a cast yields null. Slots
                // not yet set keep their previous visibility.
                Console.WriteLine("[error] in ShowLinks" + ex.Message);
            }

        }

    }
}
