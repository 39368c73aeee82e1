using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ObjectLibrary
{
    /// <summary>
    /// Keeps the selected items of one workspace and their IsSelected flags in step. A grouped item
    /// is selected, added and removed together with every element of its group. PropertyChanged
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
            AddToSelection(item);
        }

        public void AddToSelection(ISelectable item)
        {
            foreach (ISelectable member in WithGroup(item))
                Add(member);
            Changed();
        }

        public void RemoveFromSelection(ISelectable item)
        {
            foreach (ISelectable member in WithGroup(item))
            {
                member.IsSelected = false;
                CurrentSelection.Remove(member);
            }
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

        /// <summary>
        /// The other elements of the workspace with the item's non-empty ParentID, then the item
        /// itself, so that it stays LastSelected.
        /// </summary>
        private IEnumerable<ISelectable> WithGroup(ISelectable item)
        {
            Guid group = (item as IGroupable)?.ParentID ?? Guid.Empty;
            if (group != Guid.Empty)
                foreach (ISelectable member in workSpace.Children.OfType<IGroupable>().Where(m => m.ParentID == group && m != item).OfType<ISelectable>())
                    yield return member;
            yield return item;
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
