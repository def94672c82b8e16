/*
 * Rebuilds the layer list from the current page's elements and then restores a selection in it. On
 * each pass the loop picks one element by a reflected index and builds a row for it. The row holds
 * a PagePreview of that element, a button panel with lock, move-up, move-down and delete buttons,
 * and a separator line; the row is then handed to InstanceHolder085 with Singleton26's result for
 * LayerList. Sizes, alignments and margins are read from ValueTable, and image paths from
 * ResourceStrings, each time the list is built. After the loop, the page's Mode and
 * SelectionIndices decide which row, if any, is passed to SharedSingleton85.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.IO;
using Microsoft.Win32;
using ColorPickerControl;
using System.Drawing.Imaging;
using BitMiracle.LibJpeg;
using Xceed.Wpf.Toolkit;
using Newtonsoft.Json.Linq;
using System.Windows.Media.Animation;
using Newtonsoft.Json;
using System.Windows.Controls.Primitives;

using System.Xml.Serialization;

namespace Layout
{
    public partial class MainWindow : Window, System.Windows.Markup.IComponentConnector
    {
        public void BuildLayerList()
        {
            // isBusy is written here before any row is built. It is written again at the end only
            // when hasPendingUpdate is set, so otherwise this value is the one left after the
            // method returns.
            isBusy = ValueTable.Get(1508) != 0;
            // Runs once before the loop, on the same Singleton26 result for LayerList that every
            // new row is later passed to.
            InstanceHolder076.Invoke(Singleton26.Invoke(LayerList));
            int selectedIndex;
            // The counter starts at a table value and is advanced at the bottom of the loop. The
            // bound in the condition is read again from Elements on every pass rather than cached.
            int counter = ValueTable.Get(1512);
            while (counter < Heading.Invoke(viewModel.CurrentPage.Elements))
            {
                // Each increase of counter lowers layerIndex by the same step, so as counter grows
                // the rows walk Elements from its high end toward its low end. The subtracted
                // table value shifts which end entry the first pass reaches.
                int layerIndex = Heading.Invoke(viewModel.CurrentPage.Elements) - counter - ValueTable.Get(1516);
                DiagramElement element = SharedSingleton91.Invoke(viewModel.CurrentPage.Elements, layerIndex);
                System.Windows.Controls.StackPanel row = InstanceHolder262.Create();
                Signet.Invoke(row, ValueTable.GetDouble(1520));
                SingletonHolder263.Invoke(row, (System.Windows.Controls.Orientation)ValueTable.Get(1528));
                VerticalAlignSetter.Invoke(row, (System.Windows.VerticalAlignment)ValueTable.Get(1532));
                Torch.Invoke(row, new System.Windows.Thickness(ValueTable.GetDouble(1536), ValueTable.GetDouble(1544), ValueTable.GetDouble(1552), ValueTable.GetDouble(1560)));
                // The preview gets the element, the view model and the same layerIndex that each
                // of the row's four buttons is given below.
                PagePreview preview = new PagePreview(element, viewModel, layerIndex);

                Singleton96.Invoke(preview, (System.Windows.HorizontalAlignment)ValueTable.Get(1568));
                InstanceHolder050.Invoke(preview, ValueTable.GetDouble(1572));
                Torch.Invoke(preview, new System.Windows.Thickness(ValueTable.GetDouble(1580)));
                Singleton62.Invoke(ChildrenAccessor.Invoke(row), preview);
                System.Windows.Controls.StackPanel buttonPanel = InstanceHolder262.Create();
                Torch.Invoke(buttonPanel, new System.Windows.Thickness(ValueTable.GetDouble(1588), ValueTable.GetDouble(1596), ValueTable.GetDouble(1604), ValueTable.GetDouble(1612)));
                SingletonHolder263.Invoke(buttonPanel, (System.Windows.Controls.Orientation)ValueTable.Get(1620));
                VerticalAlignSetter.Invoke(buttonPanel, (System.Windows.VerticalAlignment)ValueTable.Get(1624));
                System.Windows.Controls.Button lockButton = InstanceHolder33.Create();
                // Besides its lock image, layerIndex is the only per-row value a button carries;
                // alignment, size and margin come from fixed table entries. The up, down and
                // delete buttons repeat this pattern with their own table entries.
                SingletonHolder253.Invoke(lockButton, layerIndex);
                VerticalAlignSetter.Invoke(lockButton, (System.Windows.VerticalAlignment)ValueTable.Get(1628));
                Singleton96.Invoke(lockButton, (System.Windows.HorizontalAlignment)ValueTable.Get(1632));
                Signet.Invoke(lockButton, ValueTable.GetDouble(1636));
                InstanceHolder050.Invoke(lockButton, ValueTable.GetDouble(1644));
                Torch.Invoke(lockButton, new System.Windows.Thickness(ValueTable.GetDouble(1652)));
                System.Windows.Controls.Image lockImage = Glyph2.Create();
                // The lock button's image depends on element.IsLocked, so it is chosen from the
                // element's state at the time the list is built.
                if (element.IsLocked)
                {
                    SingletonHolder57.Invoke(lockImage, SingletonHolder272.Create(UriFactory.Create(ResourceStrings.Resolve(9680))));
                }
                else
                {
                    SingletonHolder57.Invoke(lockImage, SingletonHolder272.Create(UriFactory.Create(ResourceStrings.Resolve(9771))));
                }
                Singleton87.Invoke(lockButton, lockImage);
                // The click handler is attached after the image is chosen, so every lock button
                // gets the same handler whatever the element's IsLocked state.
                SingletonHolder52.Invoke(lockButton, new System.Windows.RoutedEventHandler(lockUnlockLayerDO_Click));
                int lockButtonIndex = Singleton62.Invoke(ChildrenAccessor.Invoke(buttonPanel), lockButton);
                System.Windows.Controls.Button upButton = InstanceHolder33.Create();
                SingletonHolder253.Invoke(upButton, layerIndex);
                VerticalAlignSetter.Invoke(upButton, (System.Windows.VerticalAlignment)ValueTable.Get(1660));
                Singleton96.Invoke(upButton, (System.Windows.HorizontalAlignment)ValueTable.Get(1664));
                Signet.Invoke(upButton, ValueTable.GetDouble(1668));
                InstanceHolder050.Invoke(upButton, ValueTable.GetDouble(1676));
                Torch.Invoke(upButton, new System.Windows.Thickness(ValueTable.GetDouble(1684)));
                System.Windows.Controls.Image upImage = Glyph2.Create();
                SingletonHolder57.Invoke(upImage, SingletonHolder272.Create(UriFactory.Create(ResourceStrings.Resolve(9866))));
                Singleton87.Invoke(upButton, upImage);
                // The up button's image path is fixed rather than state-dependent. Its handler is
                // moveLayerDOUp_Click; the down button below uses moveLayerDODown_Click.
                SingletonHolder52.Invoke(upButton, new System.Windows.RoutedEventHandler(moveLayerDOUp_Click));
                int upButtonIndex = Singleton62.Invoke(ChildrenAccessor.Invoke(buttonPanel), upButton);
                System.Windows.Controls.Button downButton = InstanceHolder33.Create();
                SingletonHolder253.Invoke(downButton, layerIndex);
                VerticalAlignSetter.Invoke(downButton, (System.Windows.VerticalAlignment)ValueTable.Get(1692));
                Singleton96.Invoke(downButton, (System.Windows.HorizontalAlignment)ValueTable.Get(1696));
                Signet.Invoke(downButton, ValueTable.GetDouble(1700));
                InstanceHolder050.Invoke(downButton, ValueTable.GetDouble(1708));
                Torch.Invoke(downButton, new System.Windows.Thickness(ValueTable.GetDouble(1716)));
                System.Windows.Controls.Image downImage = Glyph2.Create();
                SingletonHolder57.Invoke(downImage, SingletonHolder272.Create(UriFactory.Create(ResourceStrings.Resolve(9953))));
                Singleton87.Invoke(downButton, downImage);
                SingletonHolder52.Invoke(downButton, new System.Windows.RoutedEventHandler(moveLayerDODown_Click));
                int downButtonIndex = Singleton62.Invoke(ChildrenAccessor.Invoke(buttonPanel), downButton);
                System.Windows.Controls.Button deleteButton = InstanceHolder33.Create();
                SingletonHolder253.Invoke(deleteButton, layerIndex);
                VerticalAlignSetter.Invoke(deleteButton, (System.Windows.VerticalAlignment)ValueTable.Get(1724));
                Singleton96.Invoke(deleteButton, (System.Windows.HorizontalAlignment)ValueTable.Get(1728));
                Signet.Invoke(deleteButton, ValueTable.GetDouble(1732));
                InstanceHolder050.Invoke(deleteButton, ValueTable.GetDouble(1740));
                Torch.Invoke(deleteButton, new System.Windows.Thickness(ValueTable.GetDouble(1748)));
                System.Windows.Controls.Image deleteImage = Glyph2.Create();
                SingletonHolder57.Invoke(deleteImage, SingletonHolder272.Create(UriFactory.Create(ResourceStrings.Resolve(10044))));
                Singleton87.Invoke(deleteButton, deleteImage);
                // With this delete button the panel's children stand in the order they were added:
                // lock, up, down, delete.
                SingletonHolder52.Invoke(deleteButton, new System.Windows.RoutedEventHandler(deleteDOLayerDO_Click));
                int deleteButtonIndex = Singleton62.Invoke(ChildrenAccessor.Invoke(buttonPanel), deleteButton);
                // The button panel joins the row only after all four buttons are in it, and after
                // the preview, so within the row the preview comes first.
                int buttonPanelIndex = Singleton62.Invoke(ChildrenAccessor.Invoke(row), buttonPanel);
                System.Windows.Shapes.Line separator = SingletonHolder032.Create();
                SingletonHolder77.Invoke(separator, ValueTable.GetDouble(1756));
                // The separator's brush comes from BrushCache built on a fresh SingletonHolder28
                // value, while each of its geometry values is a table entry.
                LineBrushSetter.Invoke(separator, BrushCache.Create(SingletonHolder28.Create()));
                Signet.Invoke(separator, ValueTable.GetDouble(1764));
                InstanceHolder050.Invoke(separator, ValueTable.GetDouble(1772));
                Torch.Invoke(separator, new System.Windows.Thickness(ValueTable.GetDouble(1780), ValueTable.GetDouble(1788), ValueTable.GetDouble(1796), ValueTable.GetDouble(1804)));
                InstanceHolder060.Invoke(separator, ValueTable.GetDouble(1812));
                Sign.Invoke(separator, ValueTable.GetDouble(1820));
                Ribbon.Invoke(separator, ValueTable.GetDouble(1828));
                LineEndSetter.Invoke(separator, ValueTable.GetDouble(1836));
                Singleton62.Invoke(ChildrenAccessor.Invoke(row), separator);
                // One row goes to LayerList per pass. The panel itself is not built again here, so
                // each row is kept as built until the next call.
                int rowIndex = InstanceHolder085.Invoke(Singleton26.Invoke(LayerList), row);
                counter += ValueTable.Get(1844);
            }
            // Read only after every row exists, so it reflects LayerList as just rebuilt.
            selectedIndex = InstanceHolder113.Invoke(LayerList);
            // The page's Mode picks one of two ways to restore the selection: from
            // SelectionIndices, or from a fixed table value.
            if ((int)viewModel.CurrentPage.Mode == ValueTable.Get(1848))
            {
                // shouldSelect starts from a table value and may be overwritten by one of the two
                // checks below.
                bool shouldSelect = (byte)ValueTable.Get(1852) != 0;
                if (selectedIndex < ValueTable.Get(1856))
                {
                    shouldSelect = (byte)ValueTable.Get(1860) != 0;
                }
                else if (selectedIndex != Heading.Invoke(viewModel.CurrentPage.Elements) - System.Linq.Enumerable.ToArray<int>((System.Collections.Generic.IEnumerable<int>)viewModel.CurrentPage.SelectionIndices)[ValueTable.Get(1864)] - ValueTable.Get(1868))
                {
                    // This branch runs only when selectedIndex passed the threshold test. It
                    // compares selectedIndex with the row that the chosen SelectionIndices entry
                    // maps to. SelectionIndices must have an entry at that table index, or the
                    // array access throws.
                    shouldSelect = (byte)ValueTable.Get(1872) != 0;
                }
                if (shouldSelect)
                {
                    // The target row is computed with the same bound-minus-index-minus-offset
                    // shape as layerIndex, using a separate offset entry, so an element index is
                    // reflected back into a row position.
                    SharedSingleton85.Invoke(LayerList, Heading.Invoke(viewModel.CurrentPage.Elements) - System.Linq.Enumerable.ToArray<int>((System.Collections.Generic.IEnumerable<int>)viewModel.CurrentPage.SelectionIndices)[ValueTable.Get(1876)] - ValueTable.Get(1880));
                }
            }
            else if (selectedIndex >= ValueTable.Get(1884))
            {
                // In any other mode the selection is moved to a fixed table value, but only when
                // selectedIndex reaches the threshold.
                SharedSingleton85.Invoke(LayerList, ValueTable.Get(1888));
            }
            
            // Only when hasPendingUpdate is set is isBusy given a second value after the list and
            // selection are rebuilt.
            if (hasPendingUpdate)
            {
                isBusy = ValueTable.Get(1892) != 0;
            }
        }
    }
}
