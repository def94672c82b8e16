using System.Linq;
using System.Windows;

namespace Layout
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Makes the selection of the current page follow the layer list and refreshes the canvas.
        /// </summary>
        private void UpdateSelection()
        {
            var page = viewModel.CurrentPage;
            if ((int)page.SelectionMode != Constants.Get(5192))
            {
                if (InstanceHolder113.Invoke(LayerList) < Constants.Get(5196))
                {
                    // No layer chosen: drop any selection that is still active.
                    if ((int)page.SelectionMode != 0 || SingletonHolder023.Invoke(page.SelectedIndices) != 0)
                    {
                        RefreshView(Constants.Get(5200) != 0, Constants.Get(5204) != 0, null);
                        page.ClearSelection();
                    }
                }
                else
                {
                    int layerIndex = InstanceHolder113.Invoke(LayerList);
                    // This uses the same mirrored index as the lookup below, so an element that is
                    // already selected is not selected again.
                    bool alreadySelected = (int)page.SelectionMode == Constants.Get(5208)
                        && SingletonHolder023.Invoke(page.SelectedIndices) == Constants.Get(5212)
                        && layerIndex == Heading.Invoke(page.Elements) - Constants.Get(5216) - page.SelectedIndices.First();
                    if (!alreadySelected)
                    {
                        // The layer list shows the elements in reverse order.
                        DiagramElement element = SharedSingleton91.Invoke(page.Elements, Heading.Invoke(page.Elements) - Constants.Get(5220) - layerIndex);
                        // When the element's IsLocked is set, the current selection stays as it is
                        // and only the canvas refresh below runs.
                        if (!element.IsLocked)
                        {
                            RefreshView(Constants.Get(5224) != 0, Constants.Get(5228) != 0, null);
                            page.SelectElement(Heading.Invoke(page.Elements) - Constants.Get(5232) - layerIndex);
                        }
                    }
                }
            }
            // This runs on every path, including when the selection mode skips all selection
            // changes, so the canvas and settings are always refreshed.
            Rune.Invoke(drawingCanvas);
            ApplyConfiguration();
        }
    }
}
