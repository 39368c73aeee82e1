using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ObjectLibrary
{
    /// <summary>
    /// Keeps the selected items of one workspace and their IsSelected flags in step. PropertyChanged
    /// is raised after every change, so listeners can republish LastSelected.
    /// </summary>
    public class SelectionService : INotifyPropertyChanged
    {
        private readonly WorkSpace workSpace;

        public event PropertyChangedEventHandler PropertyChanged;

        public SelectionService(WorkSpace workSpace)
        {
            this.workSpace = workSpace;
        }

        /// <summary>
        /// Never null and never holds an item twice.
        /// </summary>
        public List<ISelectable> CurrentSelection { get; } = new List<ISelectable>();

        /// <summary>
        /// The item added last that is still selected, or null when nothing is selected.
        /// </summary>
        public ISelectable LastSelected
        {
            get { return CurrentSelection.LastOrDefault(); }
        }

        public void SelectItem(ISelectable item)
        {
            Clear();
            Add(item);
            Changed();
        }

        public void AddToSelection(ISelectable item)
        {
            Add(item);
            Changed();
        }

        public void RemoveFromSelection(ISelectable item)
        {
            item.IsSelected = false;
            CurrentSelection.Remove(item);
            Changed();
        }

        public void ClearSelection()
        {
            Clear();
            Changed();
        }

        public void SelectAll()
        {
            Clear();
            foreach (ISelectable item in workSpace.Children.OfType<ISelectable>())
                Add(item);
            Changed();
        }

        private void Add(ISelectable item)
        {
            item.IsSelected = true;
            if (!CurrentSelection.Contains(item))
                CurrentSelection.Add(item);
        }

        private void Clear()
        {
            foreach (ISelectable item in CurrentSelection)
                item.IsSelected = false;
            CurrentSelection.Clear();
        }

        private void Changed()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CurrentSelection"));
        }
    }
}
