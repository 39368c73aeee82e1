using ObjectLibrary;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using TwincatService;
using System.Windows.Controls;

namespace ModuleWorkSpace
{
    /// <summary>
    /// Tab area view model. It publishes the selected element to the properties panel, tells the
    /// toolbox which set to show, and runs the z-order, group, edit and align commands against the
    /// workspace in the selected tab.
    /// </summary>
    public class ViewModelWorkSpace : BindableBase
    {
        ITCService tCService;

        /// <summary>
        /// Other modules use this aggregator to send tabs in (TabEvent) and to receive the selected
        /// object (PropertyObjectEvent) and the toolbox type (ToolboxEA).
        /// </summary>
        public IEventAggregator _ea;
        IApplicationCommands _applicationCommands;

        /// <summary>
        /// The workspace of the most recently selected WorkSpace tab. Selecting a tab of another
        /// kind does not clear it, so device state updates and the Paste check keep using the last
        /// workspace shown. With no tab left it is null.
        /// </summary>
        WorkSpace workSpace;

        public RelayCommand CloseTabCommand { get; private set; }
        public RelayCommand CloseAllTabCommand { get; private set; }


        public RelayCommand BringForwardCommand { get; private set; }
        public RelayCommand BringToFrontCommand { get; private set; }
        public RelayCommand SendBackwardCommand { get; private set; }
        public RelayCommand SendToBackCommand { get; private set; }
        public RelayCommand GroupCommand { get; private set; }
        public RelayCommand UngroupCommand { get; private set; }

        public RelayCommand CutCommand { get; private set; }
        public RelayCommand CopyCommand { get; private set; }
        public RelayCommand PasteCommand { get; private set; }
        public RelayCommand DeleteCommand { get; private set; }
        public RelayCommand SelectAllCommand { get; private set; }

        public RelayCommand AlignTopCommand { get; private set; }
        public RelayCommand AlignDownCommand { get; private set; }
        public RelayCommand AlignLeftCommand { get; private set; }
        public RelayCommand AlignRightCommand { get; private set; }


        ObservableCollection<Tab> _Tabs;
        public ObservableCollection<Tab> Tabs
        {
            get { return _Tabs; }
            private set
            {
                if (Tabs != value)
                {
                    SetProperty(ref _Tabs, value);
                }
            }
        }


        /// <summary>
        /// -1 means no tab is selected. Every command's Execute indexes Tabs with this value, so it
        /// must stay within range whenever a command can run.
        /// </summary>
        int _TabIndex = -1;
        public int TabIndex
        {
            get { return _TabIndex; }
            set
            {
                // Properties() runs only on a real change. Reassigning the current index does not
                // republish the selection or the toolbox type.
                if (TabIndex != value)
                {
                    SetProperty(ref _TabIndex, value);
                    Properties();
                }
            }
        }

        /// <summary>
        /// Publishes the selected tab's state. A WorkSpace whose ScreenName is "Design" gets the
        /// Design toolbox, any other WorkSpace gets Screen, and a non-workspace tab or no tab gets
        /// None with a null property object.
        /// </summary>
        private void Properties()
        {
            // The handler follows the shown workspace, so it is attached to one page at a time.
            if (workSpace != null)
                workSpace.SelectionService.PropertyChanged -= SelectionService_PropertyChanged;
            // With no selection, the properties panel is cleared, the toolbox falls back to None
            // and no workspace is kept for Paste.
            if (!(TabIndex > -1)){
                workSpace = null;
                _ea.GetEvent<PropertyObjectEvent>().Publish(new PropertyObject(null));
                _ea.GetEvent<ToolboxEA>().Publish(TabTyp.None);
                return;
            }
                
            
            Tab SelectedTab = Tabs[TabIndex];

            if (SelectedTab.Content is WorkSpace screen && screen.ScreenName != "Design")
            {
                // The field is set so that selection changes, device updates and Paste_CanExecute
                // all refer to this workspace.
                workSpace = screen;
                // Lets every later selection change on this page refresh the properties panel, not
                // only the selection at the moment the tab was chosen.
                workSpace.SelectionService.PropertyChanged += SelectionService_PropertyChanged;
                _ea.GetEvent<PropertyObjectEvent>().Publish(new PropertyObject(workSpace.SelectionService.LastSelected));
                _ea.GetEvent<ToolboxEA>().Publish(TabTyp.Screen);
            }
            else if (SelectedTab.Content is WorkSpace design && design.ScreenName == "Design")
            {
                workSpace = design;
                workSpace.SelectionService.PropertyChanged += SelectionService_PropertyChanged;
                _ea.GetEvent<PropertyObjectEvent>().Publish(new PropertyObject(workSpace.SelectionService.LastSelected));
                _ea.GetEvent<ToolboxEA>().Publish(TabTyp.Design);
            }
            else
            {
                _ea.GetEvent<PropertyObjectEvent>().Publish(new PropertyObject(null));
                _ea.GetEvent<ToolboxEA>().Publish(TabTyp.None);
            }
        }

        /// <summary>
        /// Always reads the field workspace, which is the last one passed through Properties().
        /// </summary>
        private void SelectionService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _ea.GetEvent<PropertyObjectEvent>().Publish(new PropertyObject(workSpace.SelectionService.LastSelected));
        }

        /// <summary>
        /// Registers every local command with the shared application composite commands, so that
        /// menu and toolbar entries reach this view model. CloseTabCommand is not registered and is
        /// used only through its own binding.
        /// </summary>
        public ViewModelWorkSpace(IEventAggregator ea, IApplicationCommands applicationCommands, ITCService tCService)
        {
            _ea = ea;
            _applicationCommands = applicationCommands;
            this.tCService = tCService;

            Tabs = new ObservableCollection<Tab>();

            _ea.GetEvent<TabEvent>().Subscribe(TabReceived);

            CloseTabCommand = new RelayCommand(CloseTab_Execute);
            CloseAllTabCommand = new RelayCommand(CloseAllTab_Execute);


            BringForwardCommand = new RelayCommand(BringForward_Execute, BringForward_CanExecute);
            BringToFrontCommand = new RelayCommand(BringToFront_Execute, BringToFront_CanExecute);
            SendBackwardCommand = new RelayCommand(SendBackward_Execute, SendBackward_CanExecute);
            SendToBackCommand = new RelayCommand(SendToBack_Execute, SendToBack_CanExecute);
            GroupCommand = new RelayCommand(Group_Execute, Group_CanExecute);
            UngroupCommand = new RelayCommand(Ungroup_Execute, Ungroup_CanExecute);

            CutCommand = new RelayCommand(Cut_Execute, Cut_CanExecute);
            CopyCommand = new RelayCommand(Copy_Execute, Copy_CanExecute);
            PasteCommand = new RelayCommand(Paste_Execute, Paste_CanExecute);
            DeleteCommand = new RelayCommand(Delete_Execute, Delete_CanExecute);
            SelectAllCommand = new RelayCommand(SelectAll_Execute, SelectAll_CanExecute);

            AlignTopCommand = new RelayCommand(AlignTop_Execute, AlignTop_CanExecute);
            AlignDownCommand = new RelayCommand(AlignDown_Execute, AlignDown_CanExecute);
            AlignLeftCommand = new RelayCommand(AlignLeft_Execute, AlignLeft_CanExecute);
            AlignRightCommand = new RelayCommand(AlignRight_Execute, AlignRight_CanExecute);

            _applicationCommands.CloseAllTab.RegisterCommand(CloseAllTabCommand);

            _applicationCommands.BringForward.RegisterCommand(BringForwardCommand);
            _applicationCommands.BringToFront.RegisterCommand(BringToFrontCommand);
            _applicationCommands.SendBackward.RegisterCommand(SendBackwardCommand);
            _applicationCommands.SendToBack.RegisterCommand(SendToBackCommand);
            _applicationCommands.Group.RegisterCommand(GroupCommand);
            _applicationCommands.Ungroup.RegisterCommand(UngroupCommand);

            _applicationCommands.Cut.RegisterCommand(CutCommand);
            _applicationCommands.Copy.RegisterCommand(CopyCommand);
            _applicationCommands.Paste.RegisterCommand(PasteCommand);
            _applicationCommands.Delete.RegisterCommand(DeleteCommand);
            _applicationCommands.SelectAll.RegisterCommand(SelectAllCommand);

            _applicationCommands.AlignTop.RegisterCommand(AlignTopCommand);
            _applicationCommands.AlignDown.RegisterCommand(AlignDownCommand);
            _applicationCommands.AlignLeft.RegisterCommand(AlignLeftCommand);
            _applicationCommands.AlignRight.RegisterCommand(AlignRightCommand);

            // Device state can change while no workspace is shown. The handler then does nothing
            // until a WorkSpace tab has been selected.
            tCService.DeviceChanged += TCService_DeviceChanged;
        }

        /// <summary>
        /// Passes the PLC connection and ADS state to every DeviceControl on the current workspace.
        /// </summary>
        private void TCService_DeviceChanged(object sender, DeviceChangeEvent e)
        {
            if (workSpace != null)
            {
                // Invoke is synchronous and runs the loop on the workspace's UI thread, because
                // the event may be raised on another thread and child elements may only be touched
                // from their owning thread.
                workSpace.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(
                () =>
                {
                    foreach (object obj in workSpace.Children.OfType<DeviceControl>())
                    {
                        try
                        {
                            // The properties are set by name through reflection. If one element
                            // lacks a property or rejects the value, the empty catch skips that
                            // element and the loop continues with the others.
                            obj.GetType().GetProperty("ConnectionState").SetValue(obj, e.ConnectionState);
                            obj.GetType().GetProperty("ADSState").SetValue(obj, e.AdsState);
                        }
                        catch
                        {

                        }
                    }
                }));
            }
        }

        /// <summary>
        /// A tab is identified by its Content reference, not by the Tab instance. Receiving a tab
        /// whose content is already open only switches to the existing tab.
        /// </summary>
        private void TabReceived(Tab tab)
        {
            if (!Tabs.Any(x => x.Content == tab.Content))
            {
                Tabs.Add(tab);
                // Switching to the new tab triggers Properties(), so the toolbox and the
                // properties panel follow the newly opened page.
                TabIndex = Tabs.Count - 1;
            }
            else
            {
                // Single expects at most one open tab per content. Adding tabs only through this
                // method keeps that true, because duplicates never get added.
                Tab tabDoubled = Tabs.Single(x => x.Content == tab.Content);
                TabIndex = Tabs.IndexOf(tabDoubled);
            }     
        }

        void CloseTab_Execute(object param)
        {
            // The command parameter must be the Tab to close. Any other type throws on the cast.
            Tab t = (Tab)param;
            // Closing the selected tab selects the previous one, or the next one when it is the
            // first, before the removal, so Properties() runs while the closing tab is still in
            // the list. Then the index follows that tab. Closing the only tab leaves -1, the
            // no-tab state.
            int index = Tabs.IndexOf(t);
            Tab next = index != TabIndex ? Tabs.ElementAtOrDefault(TabIndex) : Tabs.ElementAtOrDefault(index > 0 ? index - 1 : 1);
            TabIndex = Tabs.IndexOf(next);
            Tabs.Remove(t);
            TabIndex = Tabs.IndexOf(next);
        }

        void CloseAllTab_Execute(object param)
        {
            // The list is cleared first, so setting -1 afterwards publishes the empty state
            // through Properties().
            Tabs.Clear();
            TabIndex = -1;
        }

        #region Grouping & Positioning & Z-Order Commands
        /// <summary>
        /// Invokes when a user wants to bring elements forward. 
        /// If elements are already on top, the command won't execute
        /// </summary>
        /// <param name="message">User's selection</param>
        public void BringForward_Execute(object message)
        {
            // Execute methods assume a valid TabIndex. Their CanExecute counterparts check
            // Tabs.Count first, so they are meant to run only when a tab is open.
            if (Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                //OrderByDescending to fail fast when there s an element already on top
                List<UIElement> currentSelection = workSpace.SelectionService.CurrentSelection
                        .OrderByDescending(item => Panel.GetZIndex(item as UIElement)).Select(item => item as UIElement).ToList();

                // The Z index ceiling is the child count minus one, which assumes indices are kept
                // compact from 0 (see UpdateZIndex).
                int maxIndex = workSpace.Children.Count;

                // The selection is sorted from top to bottom, so the i-th element is capped at
                // maxIndex-1-i and two selected elements never compete for the same slot. Example:
                // 5 children, selection at Z 4 and 2. The first stays at 4 (min(4,5)). The second
                // goes to min(3,3)=3, and the element that held 3 drops to 2.
                for (int i = 0; i < currentSelection.Count; i++)
                {
                    int currentIndex = Panel.GetZIndex(currentSelection[i]);
                    int newIndex = Math.Min(maxIndex - 1 - i, currentIndex + 1);

                    if (currentIndex != newIndex)
                    {
                        Panel.SetZIndex(currentSelection[i], newIndex);

                        // Swap: the first other element already sitting at the target index takes
                        // the moved element's old index. The break limits the exchange to a single
                        // element.
                        IEnumerable<UIElement> disabledItems =
                        workSpace.Children.OfType<UIElement>().Where(item => Panel.GetZIndex(item) == newIndex);
                        foreach (var item in disabledItems)
                        {
                            if (item != currentSelection[i])
                            {
                                Panel.SetZIndex(item, currentIndex);
                                break;
                            }
                        }
                    }
                }
            }
        }

        private bool BringForward_CanExecute(object message)
        {
            if (Tabs.Count > 0 && Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                if (workSpace.SelectionService.CurrentSelection.Count > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Invokes when a user wants to bring elements to front. 
        /// If elements are already on top, the command won't execute
        /// </summary>
        /// <param name="message">User's selection</param>
        public void BringToFront_Execute(object message)
        {
            if (Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                // Both lists are sorted by Z, so relative order is kept inside the selected group
                // and inside the unselected group.
                List<UIElement> currentSelection = workSpace.SelectionService.CurrentSelection.OrderBy(item => Panel.GetZIndex(item as UIElement)).Select(item => item as UIElement).ToList();
                List<UIElement> allItems = workSpace.Children.Cast<UIElement>().OrderBy(item => Panel.GetZIndex(item)).ToList();

                int pos = 0;
                int onTopPos = 0;
                foreach (var element in allItems)
                {
                    if (currentSelection.Contains(element))
                    {
                        // Selected elements take the top slots in order and unselected ones are
                        // renumbered from 0. Example: 5 children, 2 selected. The others get 0, 1,
                        // 2 and the selection gets 3 and 4. The whole page ends up with compact
                        // indices.
                        Panel.SetZIndex(element, allItems.Count - currentSelection.Count + onTopPos++);
                    }
                    else
                    {
                        Panel.SetZIndex(element, pos++);
                    }
                }
            }
        }

        private bool BringToFront_CanExecute(object message)
        {
            if (Tabs.Count > 0 && Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                return workSpace.SelectionService.CurrentSelection.Count() > 0;
            }
            return false;
        }

        /// <summary>
        /// Invokes when a user wants to send elements backward. 
        /// If elements are already on bottom, the command won't execute
        /// </summary>
        /// <param name="message">User's selection</param>
        public void SendBackward_Execute(object message)
        {
            if (Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                // Mirror of BringForward. The sort is ascending, so the i-th selected element can
                // fall no lower than i. Example: selection at Z 0 and 2. The first stays at 0 and
                // the second moves to max(1,1)=1, swapping with the element that held 1.
                List<UIElement> currentSelection = workSpace.SelectionService.CurrentSelection
                        .OrderBy(item => Panel.GetZIndex(item as UIElement)).Select(item => item as UIElement).ToList();

                for (int i = 0; i < currentSelection.Count; i++)
                {
                    int currentIndex = Panel.GetZIndex(currentSelection[i]);
                    int newIndex = Math.Max(i, currentIndex - 1);

                    if (currentIndex != newIndex)
                    {
                        Panel.SetZIndex(currentSelection[i], newIndex);

                        IEnumerable<UIElement> disabledItems =
                        workSpace.Children.OfType<UIElement>().Where(item => Panel.GetZIndex(item) == newIndex);
                        foreach (var item in disabledItems)
                        {
                            if (item != currentSelection[i])
                            {
                                Panel.SetZIndex(item, currentIndex);
                                break;
                            }
                        }
                    }
                }
            }
        }

        private bool SendBackward_CanExecute(object message)
        {
            if (Tabs.Count > 0 && Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                return workSpace.SelectionService.CurrentSelection.Count() > 0;
            }
            return false;
        }

        /// <summary>
        /// Invokes when a user wants to send elements to back. 
        /// If elements are already on the bottom, the command won't execute
        /// </summary>
        /// <param name="message">User's selection</param>
        public void SendToBack_Execute(object message)
        {
            if (Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                // Same renumbering as BringToFront, reversed. With k selected, those take 0..k-1
                // in their old order and all other elements start at k.
                List<UIElement> currentSelection = workSpace.SelectionService.CurrentSelection.OrderBy(item => Panel.GetZIndex(item as UIElement)).Select(item => item as UIElement).ToList();
                List<UIElement> allItems = workSpace.Children.Cast<UIElement>().OrderBy(item => Panel.GetZIndex(item)).ToList();

                int baseIndex = 0;
                int pos = 0;
                foreach (var element in allItems)
                {
                    if (currentSelection.Contains(element))
                    {
                        Panel.SetZIndex(element, pos++);
                    }
                    else
                    {
                        Panel.SetZIndex(element, currentSelection.Count + baseIndex++);
                    }
                }
            }
        }

        private bool SendToBack_CanExecute(object message)
        {
            if (Tabs.Count > 0 && Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                return workSpace.SelectionService.CurrentSelection.Count() > 0;
            }
            return false;
        }

        /// <summary>
        /// Invokes when a user wants to group elements. 
        /// Top left elements parameters are used for a group element
        /// </summary>
        /// <param name="message">User's selection</param>
        public void Group_Execute(object message)
        {
            if (Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                // Only elements not yet in a group are grouped. Elements that already have a
                // ParentID keep their current group.
                IEnumerable<ControlBase> selectableItems = workSpace.SelectionService.CurrentSelection.OfType<ControlBase>().Where(item => item.ParentID == Guid.Empty);
                
                // Creating new ID that is the same for all selectable items
                Guid parentID = Guid.NewGuid();

                // And rewrite it for the each item in CurrentSelection
                foreach (ControlBase item in selectableItems)
                    item.ParentID = parentID;
            }
        }

        /// <summary>
        /// Invokes when a user has selected basic elements. User can't group grouped elements
        /// </summary>
        /// <param name="message">User's selection</param>
        private bool Group_CanExecute(object message)
        {
            // Grouping needs at least two ungrouped ControlBase elements. Non-ControlBase
            // selections are not counted.
            if (Tabs.Count > 0 && Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                var count = workSpace.SelectionService.CurrentSelection.OfType<ControlBase>().Where(item => item.ParentID == Guid.Empty).Count();
                return count > 1;
            }
            return false;
        }

        /// <summary>
        /// Invokes when a user wants to ungroup elements.
        /// 
        /// If they are grouped there will be Guid in their GroupID parameter. If user will 
        /// ungroup elements, they'll just write 0 to this parameter
        /// </summary>
        /// <param name="message">User's selection</param>
        public void Ungroup_Execute(object message)
        {
            if (Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                // Every selected ControlBase is reset to Guid.Empty, which is the value the rest
                // of this class treats as "not grouped".
                IEnumerable<IGroupable> selectableItems = workSpace.SelectionService.CurrentSelection.OfType<ControlBase>();
                foreach (var item in selectableItems)
                {
                    item.ParentID = Guid.Empty;
                }
            }
        }

        /// <summary>
        /// Invokes when a user has at least one grouped element selected
        /// </summary>
        /// <param name="message">User's selection</param>
        private bool Ungroup_CanExecute(object message)
        {
            if (Tabs.Count > 0 && Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                // Enabled as soon as one selected element carries a non-empty ParentID.
                IEnumerable<ControlBase> selectableItems = workSpace.SelectionService.CurrentSelection.OfType<ControlBase>().Where(item => item.ParentID != Guid.Empty);
                return selectableItems.Count() > 0;
            }
            return false;
        }

        #endregion
        #region Edit Commands
        /// <summary>
        /// Invokes when user wants to copy and then delete selected elements
        /// </summary>
        /// <param name="message">User's selection</param>
        public void Cut_Execute(object message)
        {
            if (Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                // Copy runs first because the delete clears the selection that the copy reads.
                CopyCurrentSelection(workSpace);
                DeleteCurrentSelection(workSpace);
            }
        }

        /// <summary>
        /// This command will be executed unless user selects nothing 
        /// and to select something
        /// </summary>
        /// <param name="message">User's selection</param>
        private bool Cut_CanExecute(object message)
        {
            // Cut, Copy and Delete are disabled on a workspace whose ScreenName is "Design".
            if (Tabs.Count > 0 && Tabs[TabIndex].Content is WorkSpace workSpace && workSpace.ScreenName != "Design" && workSpace.SelectionService.CurrentSelection.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Invokes when a user wants to copy elements
        /// </summary>
        /// <param name="message">User's selection</param>
        public void Copy_Execute(object message)
        {
            if (Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                CopyCurrentSelection(workSpace);
            }
        }

        /// <summary>
        /// This command will be executed unless user selects nothing
        /// and to select something
        /// </summary>
        /// <param name="message">User's selection</param>
        private bool Copy_CanExecute(object message)
        {
            if (Tabs.Count > 0 && Tabs[TabIndex].Content is WorkSpace workSpace && workSpace.ScreenName != "Design" && workSpace.SelectionService.CurrentSelection.Count > 0)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Invokes when user wants to paste elements into master
        /// </summary>
        /// <param name="message">User's selection</param>
        public void Paste_Execute(object message)
        {
            if (Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                // Maps each ParentID read from the clipboard to a fresh Guid. Pasted groups
                // therefore stay grouped among themselves but never join the groups of the
                // elements they were copied from.
                Dictionary<Guid, Guid> ids = new Dictionary<Guid, Guid>();

                List<ISelectable> pastedElements = new List<ISelectable>();
                XElement root = LoadSerializedDataFromClipBoard();
                // A missing, empty or unreadable clipboard leaves the page unchanged.
                if (root == null) return;

                // Expects the shape written by CopyCurrentSelection: Root, then Objects, then
                // Object elements.
                IEnumerable<XElement> objectElements = root.Elements("Objects").Elements("Object");

                foreach (XElement elm in objectElements)
                {
                    // Every pasted object is deserialized with the same 50, 50 arguments.
                    ControlBase obj = WorkSpace.DeserializeObjects(elm, 50, 50, null);
                    workSpace.AddChildren(obj);
                    pastedElements.Add(obj);
                }

                foreach (var item in pastedElements)
                {
                    IGroupable si = (IGroupable)item;
                    if (si.ParentID != Guid.Empty)
                    {
                        // The first element met with a given old group ID creates the new ID.
                        // Later elements with the same old ID reuse it. Example: two elements
                        // sharing group A and one in group B produce two new IDs, A' shared by the
                        // first two and B' for the third.
                        if (ids.ContainsKey(si.ParentID))
                        {
                            si.ParentID = ids[si.ParentID];
                        }
                        else
                        {
                            Guid newParentID = Guid.NewGuid();
                            ids.Add(si.ParentID, newParentID);
                            si.ParentID = newParentID;
                        }
                    }
                }
                // After a paste, only the pasted elements are selected, so they can be moved or
                // deleted at once.
                workSpace.SelectionService.ClearSelection();
                foreach (var item in pastedElements)
                    workSpace.SelectionService.AddToSelection(item);
            }
        }

        /// <summary>
        /// This command will be executed unless clipboard has ClipData
        /// </summary>
        /// <param name="message">User's selection</param>
        private bool Paste_CanExecute(object message)
        {
            // Unlike the other checks, this reads the last selected workspace field and not
            // Tabs[TabIndex]. It also only tests that XAML-format data exists, not whether it can
            // be parsed.
            if (Clipboard.ContainsData(DataFormats.Xaml) && workSpace != null &&  workSpace.ScreenName != "Design") return true;
            else return false;
        }

        /// <summary>
        /// Invokes when a user wants to delete elements
        /// </summary>
        /// <param name="message">User's selection</param>
        public void Delete_Execute(object message)
        {
            if (Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                DeleteCurrentSelection(workSpace);
            }
        }

        /// <summary>
        /// This command will be executed unless user selects nothing
        /// and to select something
        /// </summary>
        /// <param name="message">User's selection</param>
        private bool Delete_CanExecute(object message)
        {
            if (Tabs.Count > 0 && Tabs[TabIndex].Content is WorkSpace workSpace && workSpace.ScreenName != "Design")
            {
                if (workSpace.SelectionService.CurrentSelection.Count > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Invokes when a user wants to select all items on the page
        /// </summary>
        /// <param name="message">User's selection</param>
        public void SelectAll_Execute(object message)
        {
            // SelectAll is delegated to the selection service. CanExecute only requires the page
            // to have at least one child.
            if (Tabs[TabIndex].Content is WorkSpace canvas)
                canvas.SelectionService.SelectAll();
        }


        /// <summary>
        /// This command will be executed unless there are any items on the page
        /// </summary>
        /// <param name="message">User's selection</param>
        private bool SelectAll_CanExecute(object message)
        {
            if (Tabs.Count > 0 && Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                if (workSpace.Children.Count > 0)
                    return true;

            }
            return false;
        }

        #endregion
        #region Align Commands

        /// <summary>
        /// Invokes when a user wants to align selection to the top. 
        /// If one of the blocks is aligned on top already, command will execute only for other items
        /// </summary>
        /// <param name="message">User's selection</param>
        public void AlignTop_Execute(object message)
        {
            if (Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                // Alignment, like grouping, only applies to ungrouped ControlBase elements.
                // CanExecute counts the whole selection, so the command can be enabled and still
                // do nothing if fewer than two ungrouped elements are selected.
                IEnumerable<ControlBase> selectableItems = workSpace.SelectionService.CurrentSelection.OfType<ControlBase>().Where(item => item.ParentID == Guid.Empty);

                if (selectableItems.Count() > 1)
                {
                    // First UIELement Y-coordinate by default
                    double firstCoord = Canvas.GetTop(selectableItems.First());

                    // If there is any other element that's farther at the top than the first one, YCoord will be equals to that coordinate
                    foreach (var item in selectableItems)
                    {
                        if (firstCoord > Canvas.GetTop(item)) firstCoord = Canvas.GetTop(item);
                    }

                    // Resetting coordinates
                    foreach (var item in selectableItems)
                        Canvas.SetTop(item, firstCoord);
                }
            }
        }

        /// <summary>
        /// This command will be executed unless zero or one item is checked
        /// </summary>
        /// <param name="message">User's selection</param>
        private bool AlignTop_CanExecute(object message)
        {
            if (Tabs.Count > 0 && Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                if (workSpace.SelectionService.CurrentSelection.Count > 1)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Invokes when a user wants to align selection to the bottom. 
        /// If one of the blocks is aligned to bottom already, command will execute only for other items
        /// </summary>
        /// <param name="message">User's selection</param>
        public void AlignDown_Execute(object message)
        {
            if (Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                IEnumerable<ControlBase> selectableItems = workSpace.SelectionService.CurrentSelection.OfType<ControlBase>().Where(item => item.ParentID == Guid.Empty);

                if (selectableItems.Count() > 1)
                {
                    // First UIELement bottom Y-coordinate by default
                    double firstCoord = Canvas.GetTop(selectableItems.First()) + selectableItems.First().Height;

                    // If there is any other element that's farther at the bottom than the first one, YCoord will be equals to that coordinate
                    foreach (var item in selectableItems)
                    {
                        if (firstCoord < Canvas.GetTop(item) + item.Height) firstCoord = Canvas.GetTop(item) + item.Height;
                    }

                    // Resetting coordinates
                    foreach (var item in selectableItems)
                        Canvas.SetTop(item, firstCoord - item.Height);
                }
            }
        }

        /// <summary>
        /// This command will be executed unless zero or one item is checked
        /// </summary>
        /// <param name="message">User's selection</param>
        private bool AlignDown_CanExecute(object message)
        {
            if (Tabs.Count > 0 && Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                if (workSpace.SelectionService.CurrentSelection.Count > 1)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Invokes when a user wants to align selection to the left. 
        /// If one of the blocks is aligned to the left already, command will execute only for other items
        /// </summary>
        /// <param name="message">User's selection</param>
        public void AlignLeft_Execute(object message)
        {
            if (Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                IEnumerable<ControlBase> selectableItems = workSpace.SelectionService.CurrentSelection.OfType<ControlBase>().Where(item => item.ParentID == Guid.Empty);

                if (selectableItems.Count() > 1)
                {
                    // First UIELement X-coordinate by default
                    double firstCoord = Canvas.GetLeft(selectableItems.First());

                    // If there is any other element that's farther at the left than the first one, XCoord will be equals to that coordinate
                    foreach (var item in selectableItems)
                    {
                        if (firstCoord > Canvas.GetLeft(item)) firstCoord = Canvas.GetLeft(item);
                    }

                    // Resetting coordinates
                    foreach (var item in selectableItems)
                        Canvas.SetLeft(item, firstCoord);
                }
            }
        }

        /// <summary>
        /// This command will be executed unless zero or one item is checked
        /// </summary>
        /// <param name="message">User's selection</param>
        private bool AlignLeft_CanExecute(object message)
        {
            if (Tabs.Count > 0 && Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                if (workSpace.SelectionService.CurrentSelection.Count > 1)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Invokes when a user wants to align selection to the right. 
        /// If one of the blocks is aligned to the right already, command will execute only for other items
        /// </summary>
        /// <param name="message">User's selection</param>
        public void AlignRight_Execute(object message)
        {
            if (Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                IEnumerable<ControlBase> selectableItems = workSpace.SelectionService.CurrentSelection.OfType<ControlBase>().Where(item => item.ParentID == Guid.Empty);

                if (selectableItems.Count() > 1)
                {
                    // First UIELement right X-coordinate by default
                    double firstCoord = Canvas.GetLeft(selectableItems.First()) + selectableItems.First().Width;

                    // If there is any other element that's farther at the right than the first one, XCoord will be equals to that coordinate
                    foreach (var item in selectableItems)
                    {
                        if (firstCoord < Canvas.GetLeft(item) + item.Width) firstCoord = Canvas.GetLeft(item) + item.Width;
                    }

                    // Resetting coordinates
                    foreach (var item in selectableItems)
                        Canvas.SetLeft(item, firstCoord - item.Width);
                }
            }
        }

        /// <summary>
        /// This command will be executed unless zero or one item is checked
        /// </summary>
        /// <param name="message">User's selection</param>
        private bool AlignRight_CanExecute(object message)
        {
            if (Tabs.Count > 0 && Tabs[TabIndex].Content is WorkSpace workSpace)
            {
                if (workSpace.SelectionService.CurrentSelection.Count > 1)
                    return true;
            }
            return false;
        }

        #endregion

        #region Helpers 
        /// <summary>
        /// Serializes objects provided by workspace to XElement and then saves it to the clipboard
        /// </summary>
        /// <param name="workSpace">WorkSpace, where copying takes place</param>
        private void CopyCurrentSelection(WorkSpace workSpace)
        {
            // Cast to IEnumerable<ControlBase> for correct serialization
            IEnumerable<ControlBase> selectableItems = workSpace.SelectionService.CurrentSelection.OfType<ControlBase>();

            XElement selectedItems = WorkSpace.SerializeObjects(selectableItems);
            // The serialized items are wrapped in a Root element, because Paste reads
            // Objects/Object beneath the root.
            XElement root = new XElement("Root");
            root.Add(selectedItems);

            // The clipboard is cleared first, so the clipboard holds only this XAML-format entry.
            Clipboard.Clear();
            Clipboard.SetData(DataFormats.Xaml, root);
        }
        /// <summary>
        /// Removes currently selected items from the workspace
        /// </summary>
        /// <param name="workSpace">WorkSpace, where deleting takes place</param>
        private void DeleteCurrentSelection(WorkSpace workSpace)
        {
            // Only ControlBase children are removed. The selection is cleared afterwards, because
            // the removed elements are no longer on the page.
            foreach (ControlBase item in workSpace.SelectionService.CurrentSelection.OfType<ControlBase>())
            {
                workSpace.Children.Remove(item);
            }
            workSpace.SelectionService.ClearSelection();
            // Removal leaves gaps in the Z order. The BringForward and BringToFront limits rely on
            // indices being 0..Count-1.
            UpdateZIndex(workSpace);
        }

        /// <summary>
        /// Updates elements on the page to sort Z-properties starting from 0 
        /// </summary>
        /// <param name="workSpace">WorkSpace, where updating takes place</param>
        private void UpdateZIndex(WorkSpace workSpace)
        {
            // Renumbers by the current Z order. Example: indices 0, 1, 3, 4 become 0, 1, 2, 3,
            // with the same stacking.
            List<UIElement> allItems = workSpace.Children.Cast<UIElement>().OrderBy(item => Panel.GetZIndex(item)).ToList();
            for (int i = 0; i < allItems.Count; i++)
            {
                Panel.SetZIndex(allItems[i], i);
            }
        }

        /// <summary>
        /// Invokes when a user requests to paste items. 
        /// 
        /// Clipboard must contain XElement with a specific structure. Otherwise, if elements are differrent the anathema will burst out
        /// </summary>
        /// <returns></returns>
        private XElement LoadSerializedDataFromClipBoard()
        {
            if (Clipboard.ContainsData(DataFormats.Xaml))
            {
                // Data that is not stored as a string, or an empty string, yields null and Paste
                // makes no change.
                string clipboardData = Clipboard.GetData(DataFormats.Xaml) as string;

                if (string.IsNullOrEmpty(clipboardData))
                    return null;

                try
                {
                    return XElement.Load(new StringReader(clipboardData));
                }
                catch (Exception ex)
                {
                    // A parse failure is shown in a message box and null is returned, so Paste
                    // adds nothing.
                    MessageBox.Show(ex.StackTrace, ex.Message, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            return null;
        }

#endregion

    }
}
