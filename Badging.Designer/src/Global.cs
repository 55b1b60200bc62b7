/*
 * Holds designer-wide state in one shared instance created by the static constructor: project
 * properties, license flags, the property grid, the map from canvas elements to tree items, and
 * the data provider. Constructing the instance or setting ProjectProperties calls
 * _ApplyProperties, which switches the data provider to its sample object when not in design mode.
 * Setting SelectedObject moves the adorner and the tree selection from the old element to the new
 * one, then raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Badging.Common;
using Badging.Common.Helpers;
using Badging.DataProvider.Common;

namespace Badging.Designer
{
    public class Global : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public bool NeedToSave;
        public ProjectProperties ProjectProperties
        {
            get
            {
                return this._ProjectProperties;
            }
            set
            {
                this._ProjectProperties = value;
                _ApplyProperties();
            }
        }
        private ProjectProperties _ProjectProperties = new ProjectProperties();
        public ContentHelper CommonHelper;
        public Dictionary<LicenseHelper.OptionalFeature, bool> LicenseFeatures { get; set; } = new Dictionary<LicenseHelper.OptionalFeature, bool>();
        public PropertyGrid ObjectPropertyGrid;
        public static Global Static { get; private set; }
        public string ProjectFileName = string.Empty;
        public Dictionary<FrameworkElement, TreeViewItem> ObjectToTree { get; private set; }
        /// <summary>
        /// Field initializers run before the constructor body, so the provider already exists when
        /// the constructor calls _ApplyProperties.
        /// </summary>
        public IDataProvider DataProvider = new UltraDataProvider();

        public Global()
        {
            this.NeedToSave = false;
            this.CommonHelper = new ContentHelper();
            this.ObjectToTree = new Dictionary<FrameworkElement, TreeViewItem>();
            _ApplyProperties();
        }

        static Global()
        {
            // The only place Static is assigned, so a missing library can show its warning box
            // during type initialization.
            Static = new Global();
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

		public MoveElement SelectedObject
        {
            set
            {
                // The old selection loses its adorner and tree highlight, and selection passes to
                // the parent tree item, if there is one.
                if (_SelectedObject != null)
                {
                    _SelectedObject.ClearAdoner();

                    if (ObjectToTree.ContainsKey(_SelectedObject.Element))
                    {
                        var tree = ObjectToTree[_SelectedObject.Element];
                        // Sets the flag on the owning tree view before IsSelected changes, so the
                        // change is marked as coming from code.
                        TreeViewExtender.SetIsChangedFromCode(TreeViewItemExtender.GetTreeView(tree), true);
                        tree.IsSelected = false;

                        tree = tree.Parent as TreeViewItem;
                        if (tree != null)
                        {
                            TreeViewExtender.SetIsChangedFromCode(TreeViewItemExtender.GetTreeView(tree), true);
                            tree.IsSelected = true;
                        }
                    }

                    // If value is the same instance as before, its Element is now null, so the
                    // check below fails and nothing is adorned.
                    _SelectedObject.Element = null;
                }

                _SelectedObject = value;
                // A null value, or one still drawing or without an element, only clears the old
                // selection.
                if (_SelectedObject != null && _SelectedObject.IsDrawing == false && _SelectedObject.Element != null)
                {
                    _SelectedObject.AddAdorner();

                    if (ObjectToTree.ContainsKey(_SelectedObject.Element))
                    {
                        var tree = ObjectToTree[_SelectedObject.Element];
                        TreeViewExtender.SetIsChangedFromCode(TreeViewItemExtender.GetTreeView(tree), true);
                        tree.IsSelected = true;
                    }
                }

                OnPropertyChanged("SelectedObject");
            }
            get
            {
                return _SelectedObject;
            }
        }
        private MoveElement _SelectedObject;

        private void _ApplyProperties()
        {
            // The default value of this metadata is true only inside a visual designer, so the
            // provider is left alone there.
            if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue) return;

            try
            {
				this.DataProvider.UseSampleObject();
            }
            catch (System.DllNotFoundException ex)
            {
                // A missing native library is reported as a warning; any other exception from the
                // provider is ignored.
                MessageBox.Show(ex.Message, ApplicationDetails.ProductTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            catch (Exception) { }
        }
    }
}
