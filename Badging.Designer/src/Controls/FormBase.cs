/*
 * Hosts one editable side of a badge on a canvas inside a border, and keeps the document-outline
 * tree and the shared Global.Static state (selection, element-to-tree map, save flag, property
 * grid) in step with the canvas children. LoadEmpty or LoadFromFile must run first, because they
 * set RootBorder and RootCanvas, which every handler reads. With the pointer tool, mouse-down
 * hit-tests, selects and captures an element, and mouse-move drags it. With any other tool,
 * mouse-down drops a zero-sized placeholder, mouse-move sizes it, and mouse-up swaps it for the
 * real element and switches back to the pointer.
 */
using Badging.DataProvider.Common;
using Badging.DataProvider.Common.Converters;
using Badging.Designer.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using ZXing;

namespace Badging.Designer.Controls
{
    public class FormBase : UserControl
    {
        #region ====  Properties and Variables  ====
        /// <summary>
        /// Set only by LoadEmpty or LoadFromFile; the SelectedTool setter dereferences it.
        /// </summary>
        public Border RootBorder { get; private set; }
        /// <summary>
        /// The Canvas held as Content of the ContentControl that is RootBorder's child; every
        /// canvas child is a design element.
        /// </summary>
        public Canvas RootCanvas { get; private set; }
        /// <summary>
        /// Parent node under which AddElementToTree inserts items; it must be assigned before any
        /// element is added or loaded.
        /// </summary>
        public TreeViewItem DocumentOutlineRoot { get; set; }
        /// <summary>
        /// Written by MyHitTestResult during a hit test and reset to null at the start of each
        /// mouse-down.
        /// </summary>
        protected FrameworkElement _ClickedElement = null;
        /// <summary>
        /// Null unless this instance is a SideViewer, in which case its _ZoomSlider is returned.
        /// </summary>
        public Slider ZoomSlider { get { return (this as SideViewer)?._ZoomSlider; } }
        #endregion

        #region ====  Events  ====
        /// <summary>
        /// Raised by the SelectedTool setter on every assignment, even when the value is unchanged.
        /// </summary>
        public event EventHandler<ToolBoxTools> ToolChanged;
        #endregion

        #region ====  Constructors  ====
        public FormBase()
        {
            // Sets the backing field rather than the property, because the setter touches
            // RootBorder, which is still null here.
            _SelectedTool = ToolBoxTools.Pointer;
        }
        #endregion

        #region ====  Public Properties  ====
        private ToolBoxTools _SelectedTool;
        public virtual ToolBoxTools SelectedTool
        {
            get => _SelectedTool;
            set
            {
                _SelectedTool = value;

                // The pointer restores the default cursor; every drawing tool shows the cross
                // cursor built from resource bytes.
                if (_SelectedTool == ToolBoxTools.Pointer)
                {
                    RootBorder.Cursor = null;
                }
                else
                {
                    using (MemoryStream memoryStream = new MemoryStream(Designer.Resources.Cross))
                        RootBorder.Cursor = new Cursor(memoryStream);
                }
                ToolChanged?.Invoke(this, _SelectedTool);
            }
        }
        #endregion

        #region ====  Public methods  ====
        /// <summary>
        /// Replaces the current side with a blank one from a resource, clears the selection and
        /// returns to the pointer tool; the loaded border must have a ContentControl child whose
        /// Content is a Canvas.
        /// </summary>
        public virtual void LoadEmpty(string resourceName)
        {
            Global.Static.SelectedObject = null;

            ContentHolder.Children.Clear();

            RootBorder = Badging.Common.Helpers.ContentHelper.LoadSideFromResource(resourceName);
            ContentHolder.Children.Add(RootBorder);
            RootCanvas = (RootBorder.Child as ContentControl).Content as Canvas;

            SelectedTool = ToolBoxTools.Pointer;
        }
        /// <summary>
        /// Hit-test callback: stops at the first FrameworkElement hit inside RootCanvas and skips
        /// everything else, such as visuals outside the canvas.
        /// </summary>
        public HitTestResultBehavior MyHitTestResult(HitTestResult result)
        {
            FrameworkElement frameworkElement = result.VisualHit as FrameworkElement;
            if (frameworkElement != null && ContentHelper.IsChildren(RootCanvas, frameworkElement))
            {
                // When the hit visual sits in a Viewbox, the Viewbox is chosen because it is the
                // element placed on the canvas.
                if (frameworkElement.Parent is Viewbox)
                {
                    _ClickedElement = (FrameworkElement)frameworkElement.Parent;
                }
                else
                {
                    _ClickedElement = frameworkElement;
                }
                return HitTestResultBehavior.Stop;
            }
            return HitTestResultBehavior.Continue;
        }
        /// <summary>
        /// If the file yields no border, the current content stays as it is, but the selection is
        /// still cleared and the tool reset.
        /// </summary>
        public void LoadFromFile(string fileName)
        {
            //load from file
            Global.Static.SelectedObject = null;

            Border border = ContentHelper.LoadSideFromFile(fileName);

            if (border != null)
            {
                RootBorder = border;
                ContentHolder.Children.Clear();
                ContentHolder.Children.Add(RootBorder);
                RootCanvas = (RootBorder.Child as ContentControl).Content as Canvas;

                // Each top-level canvas child gets one outline item, in canvas order.
                foreach (FrameworkElement item in RootCanvas.Children)
                {
                    AddElementToTree(item);
                }
            }
            SelectedTool = ToolBoxTools.Pointer;
        }
        public TreeViewItem AddElementToTree(FrameworkElement element) => AddElementToTree(element, -1);
        /// <summary>
        /// Builds an outline item labelled by element kind, links it both ways with the element and
        /// inserts it at index, or appends it when index is -1.
        /// </summary>
        public TreeViewItem AddElementToTree(FrameworkElement element, int index)
        {
            // A Viewbox is unwrapped, so the tree item and the ObjectToTree key refer to its inner
            // element.
            if (element is Viewbox viewbox)
                return AddElementToTree(viewbox.Child as FrameworkElement, index);

            // Elements of other kinds, such as a Border, keep this label.
            TreeViewItem item = new TreeViewItem { Header = "Unknown object" };
            TreeViewItemExtender.SetDocumentItem(item, element);
            // An empty ExtendedProperties stands in when Tag holds none.
            ExtendedProperties properties = element.Tag as ExtendedProperties ?? new ExtendedProperties();

            if (element is TextBlock tb1)
            {
                // Example: empty text bound to "DataObject.Name" gives "Text (Binded to Name)";
                // text "Hello" gives "Text (Hello)".
                if (string.IsNullOrWhiteSpace(tb1.Text))
                {
                    var bindingExpression = BindingOperations.GetBindingExpression(element, TextBlock.TextProperty);
                    if (bindingExpression == null)
                        item.Header = "Text";
                    else
                        item.Header = $"Text (Binded to {bindingExpression.ParentBinding.Path.Path.Replace("DataObject.", "")})";
                }
                else
                {
                    item.Header = $"Text ({tb1.Text})";
                }
            }
            else if (element is Rectangle rectangle)
            {
                item.Header = $"Rectangle";
            }
            else if (element is Image image)
            {
                string name = "Image";
                // Images created by _CreateBarcode carry type "barcode" and are labelled
                // "Barcode".
                if (properties["type"] == "barcode")
                    name = "Barcode";

                var bindingExpression = BindingOperations.GetBindingExpression(element, Image.SourceProperty);
                item.Header = bindingExpression == null
                    ? name
                    : $"{name} (Binded to [{bindingExpression.ParentBinding.Path.Path.Replace("DataObject.", "")}])";
            }
            else if (element is Ellipse ellipse)
            {
                item.Header = $"Ellipse";
            }

            if (index > -1)
            {
                DocumentOutlineRoot.Items.Insert(index, item);
            }
            else
            {
                DocumentOutlineRoot.Items.Add(item);
            }
            Global.Static.ObjectToTree.Add(element, item);
            // Copies the owning TreeView reference from the root, so the new item resolves to the
            // same tree.
            TreeViewItemExtender.SetTreeView(item, TreeViewItemExtender.GetTreeView(DocumentOutlineRoot));
            return item;
        }
        /// <summary>
        /// Places the element on the side at (x, y), adds its outline item and marks the document
        /// unsaved.
        /// </summary>
        public void AddElement(FrameworkElement element, double x, double y)
        {
            ContentHelper.AddElementToSide(element, RootBorder, x, y);
            AddElementToTree(element);
            Global.Static.NeedToSave = true;
        }
        /// <summary>
        /// Acts only when the selection belongs to this canvas: Delete removes it and Space
        /// switches back to the pointer tool.
        /// </summary>
        protected void UserControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (Global.Static.SelectedObject == null || !RootCanvas.Children.Contains(Global.Static.SelectedObject.Element))
            {
                //no need to continue. nothing selected!
                return;
            }

            if (e.Key == Key.Delete)
            {
                RemoveElement(Global.Static.SelectedObject.Element);
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Space)
            {
                SelectedTool = ToolBoxTools.Pointer;
                e.Handled = true;
                return;
            }
        }
        /// <summary>
        /// Expects the canvas child itself (possibly a Viewbox); the selection is cleared and mouse
        /// capture released before the element leaves the canvas.
        /// </summary>
        public void RemoveElement(FrameworkElement element)
        {
            Global.Static.SelectedObject = null;
            element.ReleaseMouseCapture();

            // The map is keyed by the inner element, so a Viewbox has to be unwrapped before the
            // lookup.
            FrameworkElement elementToTree = _GetRealObjectToTree(element);
            if (Global.Static.ObjectToTree.ContainsKey(elementToTree))
            {
                TreeViewItem elementTreeItem = Global.Static.ObjectToTree[elementToTree];
                Global.Static.ObjectToTree.Remove(elementToTree);
                (elementTreeItem.Parent as TreeViewItem).Items.Remove(elementTreeItem);
            }
            // Records the deletion with the undo manager before the element is detached from the
            // canvas.
            UndoRedoManager.Instance.DeleteObject();

            RootCanvas.Children.Remove(element);
        }

        private FrameworkElement _GetRealObjectToTree(FrameworkElement element)
        {
            if (element is Viewbox viewbox)
                return viewbox.Child as FrameworkElement;

            return element;
        }

        /// <summary>
        /// Arrow keys nudge the selected element by one unit, within the canvas bounds; the key is
        /// marked handled and the grid refreshed even when no move happens.
        /// </summary>
        protected void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            if (Global.Static.SelectedObject == null || !RootCanvas.Children.Contains(Global.Static.SelectedObject.Element))
            {
                //no need to continue. nothing selected!
                return;
            }

            double temp;
            switch (e.Key)
            {
                case Key.Left:
                    temp = Canvas.GetLeft(Global.Static.SelectedObject.Element) - 1;
                    // Strictly greater than zero: at Left 1 the new value 0 is rejected, so keys
                    // never bring an edge to 0; an unset Canvas.Left is NaN, and NaN fails every
                    // comparison, so nothing moves.
                    if (temp > 0)
                        Canvas.SetLeft(Global.Static.SelectedObject.Element, temp);
                    _UpdatePropertyGridAndHandled(e);
                    break;
                case Key.Up:
                    temp = Canvas.GetTop(Global.Static.SelectedObject.Element) - 1;
                    if (temp > 0)
                        Canvas.SetTop(Global.Static.SelectedObject.Element, temp);
                    _UpdatePropertyGridAndHandled(e);
                    break;
                case Key.Right:
                    temp = Canvas.GetLeft(Global.Static.SelectedObject.Element) + 1;
                    // Example: Left 100, Width 50, canvas Width 151 gives 101 + 50 = 151, which is
                    // not below 151, so the element stays.
                    if (temp + Global.Static.SelectedObject.Element.Width < RootCanvas.Width)
                        Canvas.SetLeft(Global.Static.SelectedObject.Element, temp);
                    _UpdatePropertyGridAndHandled(e);
                    break;
                case Key.Down:
                    temp = Canvas.GetTop(Global.Static.SelectedObject.Element) + 1;
                    if (temp + Global.Static.SelectedObject.Element.Height < RootCanvas.Height)
                        Canvas.SetTop(Global.Static.SelectedObject.Element, temp);
                    _UpdatePropertyGridAndHandled(e);
                    break;
            }
        }

        private void _UpdatePropertyGridAndHandled(KeyEventArgs e)
        {
            e.Handled = true;
            Global.Static.ObjectPropertyGrid.Update();
        }

        /// <summary>
        /// Hooks that let subclasses adjust the mouse point while dragging or sizing; the defaults
        /// return it unchanged.
        /// </summary>
        protected virtual Point CheckNewPositionMove(Point pt) => pt;
        protected virtual Point CheckNewPositionCreate(Point pt) => pt;
        /// <summary>
        /// Subclasses supply the Grid that hosts RootBorder; LoadEmpty, LoadFromFile and the hit
        /// test all use it.
        /// </summary>
        protected virtual Grid ContentHolder => null;
        protected void ContentHolder_PreviewLeftMouseDown(object sender, MouseButtonEventArgs e)
        {
            _ClickedElement = null;
            if (_SelectedTool == ToolBoxTools.Pointer)
            {
                // The point is taken relative to the sender but tested against ContentHolder, so
                // the two must share coordinates.
                Point n = e.GetPosition((UIElement)sender);

                VisualTreeHelper.HitTest(this.ContentHolder, null, MyHitTestResult, new PointHitTestParameters(n));

                // A click on empty canvas, on the border or outside the canvas clears any
                // selection.
                if (_ClickedElement == null || _ClickedElement == RootCanvas || _ClickedElement == RootBorder)
                {
                    if (Global.Static.SelectedObject != null)
                    {
                        Global.Static.SelectedObject = null;
                    }
                    return;
                }
                SelectElement(_ClickedElement);
            }
            else
            {
                FrameworkElement element;
                // The placeholder is an Ellipse for the ellipse tool and a Border for all other
                // tools; mouse-up replaces it with the real element.
                if (_SelectedTool == ToolBoxTools.Ellipse)
                    element = new Ellipse() { StrokeThickness = 1, Stroke = new SolidColorBrush(Colors.Black) };
                else
                    element = new Border() { BorderThickness = new Thickness(1), BorderBrush = new SolidColorBrush(Colors.Black), };
                element.Tag = false;

                RootCanvas.Children.Add(element);
                Point pt = e.GetPosition(RootCanvas);
                Canvas.SetLeft(element, pt.X);
                Canvas.SetTop(element, pt.Y);
                element.Width = 0;
                element.Height = 0;

                // IsDrawing marks creation mode, and Position holds the canvas anchor that
                // mouse-up uses as the new element's top-left.
                Global.Static.SelectedObject = new MoveElement
                {
                    IsDrawing = true,
                    Element = element,
                    Position = pt
                };
            }
        }

        /// <summary>
        /// Makes the element the shared selection, records the mouse offset inside it as Position,
        /// captures the mouse so drags keep reaching it, and notifies the undo manager.
        /// </summary>
        public void SelectElement(FrameworkElement element)
        {
            Global.Static.SelectedObject = new MoveElement
            {
                Element = element
            };
            Global.Static.SelectedObject.Position = Mouse.GetPosition(Global.Static.SelectedObject.Element);
            Global.Static.SelectedObject.Element.CaptureMouse();

            UndoRedoManager.Instance.SelectObject(element);
        }

        /// <summary>
        /// With the pointer tool this only ends the drag; with a drawing tool it turns the
        /// placeholder into the real element.
        /// </summary>
        protected void ContentHolder_PreviewLeftMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (Global.Static.SelectedObject == null || Global.Static.SelectedObject.Element == null)
            {
                return;
            }
            Global.Static.SelectedObject.Element.ReleaseMouseCapture();

            if (_SelectedTool != ToolBoxTools.Pointer)
            {
                double x = Global.Static.SelectedObject.Position.X;
                double y = Global.Static.SelectedObject.Position.Y;

                double width = Global.Static.SelectedObject.Element.Width;
                // A click without a drag leaves the placeholder 0 by 0, which yields an 80 by 23
                // element.
                if (width == 0)
                    width = 80;
                double height = Global.Static.SelectedObject.Element.Height;
                if (height == 0)
                    height = 23;

                FrameworkElement element = null;
                switch (_SelectedTool)
                {
                    case ToolBoxTools.Rectangle:
                        element = new Rectangle { Stroke = new SolidColorBrush(Colors.Black), StrokeThickness = 1, Fill = new SolidColorBrush(Colors.White) };
                        break;
                    case ToolBoxTools.Ellipse:
                        element = new Ellipse { Stroke = new SolidColorBrush(Colors.Black), StrokeThickness = 1, Fill = new SolidColorBrush(Colors.White) };
                        break;
                    case ToolBoxTools.Text:
                        element = new TextBlock() { Text = "Text" };
                        break;
                    case ToolBoxTools.Image:
                        element = _CreateImage(@"Badging.DataProvider.Common;component/Images/ImagePlaceholder.png", "image");
                        break;
                    case ToolBoxTools.Barcode:
                        element = _CreateBarcode();
                        break;
                }
                // The placeholder is removed in every case, even when no element is created below.
                RootCanvas.Children.Remove(Global.Static.SelectedObject.Element);

                if (element != null)
                {
                    element.Width = width;
                    element.Height = height;
                    AddElement(element, x, y);
                    // The new element becomes the selection at its anchor, is recorded as new for
                    // undo, and the tool returns to the pointer, which also resets the cursor and
                    // raises ToolChanged.
                    Global.Static.SelectedObject = new MoveElement
                    {
                        Element = element,
                        Position = new Point(x, y)
                    };

                    UndoRedoManager.Instance.NewObject(element);
                    SelectedTool = ToolBoxTools.Pointer;
                }
            }
        }

        /// <summary>
        /// BeginInit and EndInit bracket the setting of UriSource; the Tag records the type key
        /// that AddElementToTree reads.
        /// </summary>
        private Image _CreateImage(string uriString, string type)
        {
            var myBitmapImage = new BitmapImage();
            myBitmapImage.BeginInit();
            myBitmapImage.UriSource = new Uri(uriString, UriKind.Relative);
            myBitmapImage.EndInit();

            Image img = new Image()
            {
                Stretch = Stretch.Uniform,
                Source = myBitmapImage,
                Tag = new ExtendedProperties(new KeyValuePair<string, string>("type", type)),
            };
            return img;
        }

        /// <summary>
        /// Encodes a fixed sample value as CODE_128 and stores type, value and format in Tag
        /// alongside the rendered image.
        /// </summary>
        private Image _CreateBarcode()
        {
            string value = "0123456789";
            Image img = new Image()
            {
                Stretch = Stretch.Uniform,
                Source = BarcodeConverter.GenerateBarcodeBase64Source(value, BarcodeFormat.CODE_128),
                Tag = new ExtendedProperties(
                    new KeyValuePair<string, string>("type", "barcode"),
                    new KeyValuePair<string, string>("value", value),
                    new KeyValuePair<string, string>("format", BarcodeFormat.CODE_128.ToString())
                ),
            };
            return img;
        }

        /// <summary>
        /// Runs only while the left button is down and something is selected, and refreshes the
        /// property grid on every move.
        /// </summary>
        protected void Holder_PreviewLeftMouseMove(object sender, MouseEventArgs e)
        {
            if (Global.Static.SelectedObject == null || Global.Static.SelectedObject.Element == null || e.LeftButton != MouseButtonState.Pressed)
                return;
            Point temp;
            if (_SelectedTool == ToolBoxTools.Pointer)
            {
                // The element's top-left follows the mouse point on the canvas, after any subclass
                // adjustment.
                temp = CheckNewPositionMove(Mouse.GetPosition(RootCanvas));
                Canvas.SetLeft(Global.Static.SelectedObject.Element, temp.X);
                Canvas.SetTop(Global.Static.SelectedObject.Element, temp.Y);
            }
            else
            {
                temp = CheckNewPositionCreate(Mouse.GetPosition(RootCanvas));
                // The adjusted point's X and Y become the placeholder's Width and Height.
                Global.Static.SelectedObject.Element.Width = temp.X;
                Global.Static.SelectedObject.Element.Height = temp.Y;
            }
            Global.Static.NeedToSave = true;
            Global.Static.ObjectPropertyGrid.Update();
        }
        #endregion
    }
}
