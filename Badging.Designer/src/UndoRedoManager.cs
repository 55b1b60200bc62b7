using System.Collections.Generic;
using System.Windows;

namespace Badging.Designer
{
    /// <summary>
    /// Records the designer's edits for undo: elements created and deleted, and single property
    /// changes, which apply to the element last selected.
    /// </summary>
    public class UndoRedoManager
    {
        public static UndoRedoManager Instance { get; } = new UndoRedoManager();

        private FrameworkElement _SelectedElement;

        private readonly Stack<UndoEntry> _UndoStack = new Stack<UndoEntry>();

        private class UndoEntry
        {
            public FrameworkElement Element;
            public bool IsCreated;
            public bool IsDeleted;
            public DependencyProperty Property;
            public object OldValue;
            public object NewValue;
        }

        public void SelectObject(FrameworkElement element)
        {
            _SelectedElement = element;
        }

        public void NewObject(FrameworkElement element)
        {
            _SelectedElement = element;
            _UndoStack.Push(new UndoEntry { Element = element, IsCreated = true });
        }

        /// <summary>
        /// Called before the selected element leaves its side.
        /// </summary>
        public void DeleteObject()
        {
            _UndoStack.Push(new UndoEntry { Element = _SelectedElement, IsDeleted = true });
        }

        public void ChangeSingleProperty(DependencyProperty property, object oldValue, object newValue)
        {
            _UndoStack.Push(new UndoEntry { Element = _SelectedElement, Property = property, OldValue = oldValue, NewValue = newValue });
        }

        /// <summary>
        /// Shows the selected element's changed properties in the property grid.
        /// </summary>
        public void UpdateProperties()
        {
            Global.Static.ObjectPropertyGrid?.Update();
        }
    }
}
