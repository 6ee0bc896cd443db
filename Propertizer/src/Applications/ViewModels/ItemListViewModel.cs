/*
 * A WPF view model for the property item list that mirrors the model's items as ItemViewModel
 * wrappers and turns model totals and party names into display strings, rounded numbers and menu
 * headers. Each wrapper's PropertyChanged and the collection's CollectionChanged lead to
 * OnPropertyChanged(String.Empty), which tells bindings to re-read every property, so the computed
 * getters recompute after any edit. Commands add, insert and remove items and keep their Number
 * values consecutive. Sorting and drag-and-drop both work through the collection's default view,
 * and renumbering is followed by a sort on Number so the shown order follows the numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Waf.Applications;
using System.Windows;
using System.Windows.Data;

using Propertizer.Domain;
using GongSolutions.Wpf.DragDrop;

namespace Propertizer.Applications.ViewModels
{
    public class ItemListViewModel : ViewModelBase, IDropTarget, IDragSource
    {
        /// <summary>
        /// Backing field for SelectedItem; the commands' can-execute checks and
        /// DivisionSelectedItem read it.
        /// </summary>
        ItemViewModel selectedItem;

        DelegateCommand removeItemCommand;
        DelegateCommand addNewItemCommand;
        DelegateCommand minimizePaymentCommand;
        DelegateCommand sortColumnCommand;

        /// <summary>
        /// Direction used the first time a column is sorted; later clicks toggle from the value
        /// stored in directions.
        /// </summary>
        ListSortDirection startingDirection = ListSortDirection.Ascending;


        /// <summary>
        /// Last sort direction per column name, created on the first sort; it lets a repeated click
        /// on a column reverse that column's order.
        /// </summary>
        Dictionary<string, ListSortDirection> directions;

        public ItemListViewModel()
        {
            // ToList takes a snapshot of the model's list before any wrapper is built; each
            // wrapper is subscribed so edits to it refresh this view model's totals.
            foreach (var item in PropertizerModel.Instance.items.ToList())
            {
                var vm = new ItemViewModel(item);
                vm.PropertyChanged += ItemChanged;
                itemViewModels.Add(vm);
            }
            // Adding or removing a wrapper refreshes all bindings, so count-based text such as
            // NameHeader stays current.
            itemViewModels.CollectionChanged += (o, e) => OnPropertyChanged(String.Empty);
            ItemViewModels = itemViewModels;

            // When the model signals a change, the wrappers are rebuilt from scratch; the old ones
            // are dropped from the list and are not unsubscribed.
            PropertizerModel.onModelChanged += () =>
            {
                itemViewModels.Clear();

                foreach (var item in PropertizerModel.Instance.items.ToList())
                {
                    var vm = new ItemViewModel(item, false);
                    vm.PropertyChanged += ItemChanged;
                    itemViewModels.Add(vm);
                }
                OnPropertyChanged(String.Empty);
            };
        }

        public string NameHeader
        {
            // Counts the model's items rather than the wrappers, e.g. 3 items gives "3 Property
            // Items".
            get { return PropertizerModel.Instance.items.Count.ToString() + " Property Items"; }
        }

        public string PartyOneHeader
        {
            get {
                // A petitioner gets "P" and any other role gets "R", so the header reads as the
                // first name followed by "(P)" or "(R)".
                string role = PropertizerModel.Instance.partyInfo[(int)PartyNumber.One].Role == PartyRole.petitioner ? "P" : "R";

                return PropertizerModel.Instance.partyInfo[(int)PartyNumber.One].firstName + " (" + role + ")";
            }
        }

        public string PartyTwoHeader
        {
            get
            {
                string role = PropertizerModel.Instance.partyInfo[(int)PartyNumber.Two].Role == PartyRole.petitioner ? "P" : "R";

                return PropertizerModel.Instance.partyInfo[(int)PartyNumber.Two].firstName + " (" + role + ")";
            }
        }

        public ItemViewModel SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // Returning early on the same value avoids a full refresh and command
                // re-evaluation when the selection is re-assigned.
                if (selectedItem == value)
                    return;

                selectedItem = value;
                OnPropertyChanged(String.Empty);

                // The commands' enabled state depends on whether something is selected, so they
                // are told to re-query after each change.
                RemoveItemCommand.RaiseCanExecuteChanged();
                InsertNewItemCommand.RaiseCanExecuteChanged();
                MinimizePaymentCommand.RaiseCanExecuteChanged();
            }
        }

        public bool SelectedItemNotNull { get { return !(selectedItem == null); } }

        public string PartyOneSeparateRowHeader
        {
            get { return PropertizerModel.Instance.PartyOne.firstName + "'s Separate To " + PropertizerModel.Instance.PartyTwo.firstName + "'s Separate:"; }
        }

        public string PartyTwoSeparateRowHeader
        {
            get { return PropertizerModel.Instance.PartyTwo.firstName + "'s Separate To " + PropertizerModel.Instance.PartyOne.firstName + "'s Separate:"; }
        }

        public decimal PartyOneSeparatePayment
        {
            // The getter rounds with Math.Round's default to-even rule (2.5 gives 2) while the
            // setter stores the unrounded value, so every figure built from it is rounded.
            get { return Math.Round(PropertizerModel.Instance.PartyOne.SeparateReceivables.rcvbl.Amount); }
            set {
                PropertizerModel.Instance.PartyOne.SeparateReceivables.rcvbl.Amount = value;

                OnPropertyChanged(String.Empty);
            }
        }
        public decimal PartyTwoSeparatePayment
        {
            get { return Math.Round(PropertizerModel.Instance.PartyTwo.SeparateReceivables.rcvbl.Amount); }
            set
            {
                PropertizerModel.Instance.PartyTwo.SeparateReceivables.rcvbl.Amount = value;

                OnPropertyChanged(String.Empty);
            }
        }
        /// <summary>
        /// Just the negation of the other party's separate payment; e.g. a PartyTwoSeparatePayment
        /// of 100 gives -100.
        /// </summary>
        public decimal PartyTwoToPartyOne
        {
            get { return Math.Round(-PartyTwoSeparatePayment); }
        }

        public decimal PartyOneToPartyTwo
        {
            get { return Math.Round(-PartyOneSeparatePayment); }
        }

        /// <summary>
        /// With PartyOneSeparatePayment 300 and PartyTwoSeparatePayment 100 this is -300 + 100 =
        /// -200, and PartyTwoReconcile is -100 + 300 = 200, so the two reconcile values are always
        /// opposites.
        /// </summary>
        public decimal PartyOneReconcile
        {
            get { return Math.Round(PartyOneToPartyTwo + PartyTwoSeparatePayment); }
        }

        public decimal PartyTwoReconcile
        {
            get { return Math.Round(PartyTwoToPartyOne + PartyOneSeparatePayment); }
        }

        public string PreTaxNetResult
        {
            get {
                // The pre-tax equalizing payment is adjusted by party one's reconcile value; the
                // sign then picks who receives the amount.
                var netPayment = PropertizerModel.Instance.EqualizingPayment + PartyOneReconcile;
                if (netPayment == 0)
                    return "No payment";

                // A negative net goes to party one and a positive net to party two; e.g. -1234.6
                // rounds to 1235 and shows as "1,235 to" party one's first name.
                var number = netPayment < 0 ? PartyNumber.One : PartyNumber.Two;
                return Math.Round(Math.Abs(netPayment)).ToString("#,##0") + " to " + PropertizerModel.Instance.partyInfo[(int) number].firstName;
            }
        }

        /// <summary>
        /// The position of each entry is what an item's DivisionIndex stores, so the order of these
        /// six strings must not change; the array is rebuilt on every read with the current names
        /// and roles.
        /// </summary>
        public string[] DivisonSchemes
        {
            get {
                return new[] {
                                "Equity is equally divided",
                                "Equity is divided using a constant ratio",
                                "Equity is Assigned fully to " + PropertizerModel.Instance.partyInfo[(int) PartyNumber.One].firstName + " [" + PropertizerModel.Instance.partyInfo[(int) PartyNumber.One].Role + "]",
                                "Equity is Assigned fully to " + PropertizerModel.Instance.partyInfo[(int) PartyNumber.Two].firstName + " [" + PropertizerModel.Instance.partyInfo[(int) PartyNumber.Two].Role + "]",
                                "Fixed amount to " + PropertizerModel.Instance.partyInfo[(int) PartyNumber.One].firstName + " [" + PropertizerModel.Instance.partyInfo[(int) PartyNumber.One].Role + "], balance to " + PropertizerModel.Instance.partyInfo[(int) PartyNumber.Two].firstName + " [" + PropertizerModel.Instance.partyInfo[(int) PartyNumber.Two].Role + "]",
                                "Fixed amount to " + PropertizerModel.Instance.partyInfo[(int) PartyNumber.Two].firstName + " [" + PropertizerModel.Instance.partyInfo[(int) PartyNumber.Two].Role + "], balance to " + PropertizerModel.Instance.partyInfo[(int) PartyNumber.One].firstName + " [" + PropertizerModel.Instance.partyInfo[(int) PartyNumber.One].Role + "]"
            };
            }
        }

        public string DivisionSelectedItem
        {
            get
            {
                // Without a selection the combo box shows empty text instead of indexing into the
                // array.
                if(SelectedItemNotNull)
                    return DivisonSchemes[selectedItem.DivisionIndex];

                return string.Empty;
            }
            set
            {
                // The chosen text is mapped back to its position; text that doesn't exactly match
                // a current entry gives -1 and is ignored, as are a missing selection and an
                // unchanged index.
                int index = Array.IndexOf(DivisonSchemes, value);
                if (!SelectedItemNotNull || index < 0 || index == SelectedItem.DivisionIndex)
                    return;

                SelectedItem.DivisionIndex = index;
            }
        }

        public string PostTaxNetResult
        {
            get
            {
                // Same sign rule as PreTaxNetResult but built on the post-tax payment, and
                // ToString() is called without the "#,##0" grouping format.
                var netPayment = PropertizerModel.Instance.PostTaxEqualizingPayment + PartyOneReconcile;
                if (netPayment == 0)
                    return "No payment";

                var number = netPayment < 0 ? PartyNumber.One : PartyNumber.Two;
                return Math.Round(Math.Abs(netPayment)).ToString() + " to " + PropertizerModel.Instance.partyInfo[(int) number].firstName;
            }
        }

        public string AllToPartyOneHeader
        {
            // The underscore marks the WPF access key; the four headers put it on different
            // letters (A, L, B, N) so each menu entry has its own key.
            get { return "_All To " + PropertizerModel.Instance.PartyOne.firstName; }
        }

        public string AllToPartyTwoHeader
        {
            get { return "A_ll To " + PropertizerModel.Instance.PartyTwo.firstName; }
        }

        public string BalanceToPartyOneHeader
        {
            get { return "_Balance to " + PropertizerModel.Instance.PartyOne.firstName; }
        }

        public string BalanceToPartyTwoHeader
        {
            get { return "Bala_nce to " + PropertizerModel.Instance.PartyTwo.firstName; }
        }

        /// <summary>
        /// Default column widths; each setter raises only its own property name, not a full
        /// refresh.
        /// </summary>
        int numberWidth = 40;
        int nameWidth = 220;
        public int NumberWidth
        {
            get { return numberWidth; }
            set
            {
                numberWidth = value;
                OnPropertyChanged("NumberWidth");
            }
        }
        public int NameWidth
        {
            get { return nameWidth; }
            set
            {
                nameWidth = value;
                OnPropertyChanged("NameWidth");
            }
        }

        /// <summary>
        /// The single collection behind the list; the constructor, the commands, sorting and
        /// drag-and-drop all work on this instance.
        /// </summary>
        ObservableCollection<ItemViewModel> itemViewModels = new ObservableCollection<ItemViewModel>();
        public ObservableCollection<ItemViewModel> ItemViewModels
        {
            get { return itemViewModels; }
            set { itemViewModels = value; }
        }

        public ListCollectionView ItemsView
        {
            // Each read builds a new ListCollectionView over the same collection, so it does not
            // carry the sort set on DataView, which is the default view.
            get { return new ListCollectionView(itemViewModels); }
        }

        public string TotalJointFMV
        {
            // Rounds, then formats with thousand separators; e.g. 1234567.5 rounds to even 1234568
            // and shows as "1,234,568".
            get { return Math.Round(PropertizerModel.Instance.TotalJointFMV).ToString("#,##0"); }
        }
        public string TotalJointDebt
        {
            get { return Math.Round(PropertizerModel.Instance.TotalJointDebt).ToString("#,##0"); }
        }
        public string TotalJointEquity
        {
            get { return Math.Round(PropertizerModel.Instance.TotalJointEquity).ToString("#,##0"); }
        }
        public string TotalPartyOnePreTax
        {
            get
            {
                // These two totals are not rounded here; the model's NUMBER_PCT_FORMAT alone
                // decides how they look.
                return PropertizerModel.Instance.TotalPartyOnePreTax.ToString(PropertizerModel.Instance.NUMBER_PCT_FORMAT);
            }
        } 
        public string TotalPartyTwoPreTax
        {
            get
            {
                return PropertizerModel.Instance.TotalPartyTwoPreTax.ToString(PropertizerModel.Instance.NUMBER_PCT_FORMAT);
            }
        }
        public string TotalTaxBasis
        {
            get { return Math.Round(PropertizerModel.Instance.TotalTaxBasis).ToString("#,##0"); }
        }

        public string TotalPartyOnePostTax
        {
            get { return Math.Round(PropertizerModel.Instance.TotalPartyOnePostTax).ToString("#,##0"); }
        }

        public string TotalPartyTwoPostTax
        {
            get { return Math.Round(PropertizerModel.Instance.TotalPartyTwoPostTax).ToString("#,##0"); }
        }

        public string EqualizingPayment
        {
            get {
                // The model's sign convention: below zero party one receives, above zero party two
                // receives, zero shows "No payment".
                var payment = PropertizerModel.Instance.EqualizingPayment;

                if(payment== 0)
                    return "No payment";

                var number = payment < 0? PartyNumber.One : PartyNumber.Two;
                return Math.Round(Math.Abs(payment)).ToString("#,##0") + " to " + PropertizerModel.Instance.partyInfo[(int)number].firstName;
            }
        }

        public string PostTaxEqualizingPayment
        {
            get
            {
                var payment = PropertizerModel.Instance.PostTaxEqualizingPayment;

                if (payment == 0)
                    return "No payment";

                var number = payment < 0 ? PartyNumber.One : PartyNumber.Two;
                return Math.Round(Math.Abs(payment)).ToString("#,##0") + " to " + PropertizerModel.Instance.partyInfo[(int)number].firstName;
            }
        }

        public bool HasError { get { return false; } }

        public DelegateCommand RemoveItemCommand
        {
            get
            {
                if (removeItemCommand == null)
                {
                    // Created once on first read and cached, so the same instance receives
                    // RaiseCanExecuteChanged from SelectedItem.
                    removeItemCommand = new DelegateCommand(
                        RemoveSelectedFromList,
                        () => { return SelectedItemNotNull; });
                }
                return removeItemCommand;
            }
        }

        void RemoveSelectedFromList()
        {
            try
            {
                // Unsubscribing first keeps the removed wrapper from refreshing this view model
                // after it leaves the list.
                selectedItem.PropertyChanged -= ItemChanged;
                // The position and Number are read before removal because both are needed
                // afterwards to renumber and to pick the next selection.
                var index = itemViewModels.IndexOf(SelectedItem);

                int number = SelectedItem.TheItem.Number;

                // The item is taken out of both the model and the wrapper list so the two stay in
                // step.
                PropertizerModel.Instance.items.Remove(SelectedItem.TheItem);
                itemViewModels.Remove(SelectedItem);

                ShiftListIndex(number);

                // Selection moves to the previous row; e.g. removing the row at index 2 selects
                // index 1, while removing index 0 selects the row that moved into index 0.
                if (itemViewModels.Count >= 1)
                    SelectedItem = itemViewModels.ElementAt(index > 0 ? --index : index);
            }
            catch (NullReferenceException e)
            {
                MessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// Closes the gap left by a removed number: with items 1 to 5 and number 3 removed, 4 and 5
        /// become 3 and 4. The shared PropertyItem.ID counter is decremented once to match.
        /// </summary>
        void ShiftListIndex(int number)
        {
            --PropertyItem.ID;

            foreach (var item in ItemViewModels)
            {
                if (item.Number >= number)
                    --item.Number;
            }
        }

        void ReIndexList()
        {
            PropertyItem.ID = 1;

            foreach (var item in ItemViewModels)
            {
                item.Number = PropertyItem.ID++;
            }
        }

        public DelegateCommand AddNewItemCommand
        {
            get
            {
                if (addNewItemCommand == null)
                {
                    addNewItemCommand = new DelegateCommand(
                        () =>
                        {
                            // The command is announced through OnCommandExecuting before the list
                            // changes.
                            OnCommandExecuting(this, "AddNewItemCommand");

                            // The new wrapper is appended at the end and selected, which also
                            // re-evaluates the selection-dependent commands.
                            var newVM = new ItemViewModel();
                            newVM.PropertyChanged += ItemChanged;
                            itemViewModels.Add(newVM);

                            SelectedItem = newVM;
                        });
                }
                return addNewItemCommand;
            }
        }

        public DelegateCommand InsertNewItemCommand
        {
            get
            {
                return new DelegateCommand(
                    (param) =>
                    {
                        // The parameter is the text "before" or "after"; null or empty defaults to
                        // "before", and any text other than "before" (case-insensitive) inserts
                        // after.
                        string direction = (string)param;
                        if (String.IsNullOrEmpty(direction))
                            direction = "before";

                        OnCommandExecuting(this, "InsertNewItemCommand");

                        if (SelectedItemNotNull)
                        {
                            InsertNewItem(direction.ToLower() == "before");
                        }
                    },
                    (param) => { return SelectedItemNotNull; });
            }
        }

         private void AddModelToCollection(ItemViewModel model)
        {
            model.PropertyChanged += ItemChanged;
            itemViewModels.Add(model);
        }

        void InsertNewItem(bool before = true)
        {
            // Inserting before takes the selected item's number and inserting after takes the next
            // one; e.g. with the selection at 3, before gives 3 and after gives 4.
            var number = before? selectedItem.Number : selectedItem.Number + 1;
            // Every item at or above the target number moves up one so the new item can take that
            // number without a duplicate; with target 3, items 3..n become 4..n+1.
            foreach (var item in itemViewModels.Where(p => p.Number >= number))
            {
                ++item.Number;
            }

            var newItem = new ItemViewModel(number);
            // The wrapper is appended at the end of the collection; the sort on Number that
            // follows puts it in its numbered place in the view.
            AddModelToCollection(newItem);
            SelectedItem = newItem;

            SortyByNumber();
        }

        public DelegateCommand MinimizePaymentCommand
        {
            get
            {
                if (minimizePaymentCommand == null)
                {
                    minimizePaymentCommand = new DelegateCommand(
                        () =>
                        {
                            OnCommandExecuting(this, "MinimizePaymentCommand");
                            // The model works out the payment for the selected item, then all of
                            // that wrapper's bindings are refreshed.
                            PropertizerModel.Instance.MinimizePayment(SelectedItem.TheItem);
                            SelectedItem.OnPropertyChanged(String.Empty);
                        },
                        () => { return SelectedItemNotNull;});
                }
                return minimizePaymentCommand;
            }
        }

        public DelegateCommand SortColumnCommand
        {
            get
            {
                if (sortColumnCommand == null)
                {
                    // The column name comes in as the command parameter and must be a property
                    // name of ItemViewModel for the sort description to work.
                    sortColumnCommand = new DelegateCommand(
                        sortList_OnExecuting);
                }
                return sortColumnCommand;
            }
        }

        void sortList_OnExecuting(object parameter)
        {
            OnCommandExecuting(this, "sortList_OnExecuting");
            // Calls the two-argument overload with reversal on, so each click after the first on
            // the same column flips its order.
            sortList_OnExecuting(parameter, true);
        }

       


        void ToggleSortDirection(string parameter)
        {
            // Flips the stored direction for one column; the key must already exist, which the
            // caller checks.
            directions[parameter] = directions[parameter] == ListSortDirection.Ascending ?
                                ListSortDirection.Descending :
                                ListSortDirection.Ascending;
        }

        void sortList_OnExecuting(object parameter, bool reverseSortDirection = true)
        {
            if (directions == null)
            {
                directions = new Dictionary<string, ListSortDirection>();
            }

            var paramString = parameter.ToString();

            // A known column is toggled only when reversal is asked for; SortyByNumber passes
            // false so re-sorting by Number keeps its current direction. Clicking Name three times
            // gives Ascending, Descending, Ascending.
            if (directions.ContainsKey(paramString))
            {
                if (reverseSortDirection)
                {
                    ToggleSortDirection(paramString);
                }
            }
            else
            {
                directions[paramString] = startingDirection;
            }

            // Previous sort descriptions are removed so only one column orders the list at a time.
            clearSorting();
            SortDescription sd = new SortDescription(paramString, directions[paramString]);
            DataView.SortDescriptions.Add(sd);
        }

        ICollectionView dataView;

        ICollectionView DataView
        {
            get
            {
                if (dataView == null)
                {
                    // Bindings made straight to the collection use its default view, so sorts
                    // added here change the order those bindings show.
                    dataView = CollectionViewSource.GetDefaultView(itemViewModels);
                }


                return dataView;
            }
        }

        private class SortStringsNumberically : IComparer
        {
            string propertyToSort;
            ListSortDirection directionToSort;

            internal SortStringsNumberically(string param, ListSortDirection direction)
            {
                this.propertyToSort = param;
                this.directionToSort = direction;
            }
            #region IComparer Members

            public int Compare(object a, object b)
            {
                string stringA = a.GetType().GetProperty(propertyToSort).GetValue(a, null).ToString();
                string stringB = b.GetType().GetProperty(propertyToSort).GetValue(b, null).ToString();

                decimal decimalA, decimalB;

                if (decimal.TryParse(stringA, out decimalA) && decimal.TryParse(stringB, out decimalB))
                {
                    if (directionToSort == ListSortDirection.Descending)
                        return decimalB.CompareTo(decimalA);
                    else
                        return decimalA.CompareTo(decimalB);
                }
                else
                {
                    if (directionToSort == ListSortDirection.Descending)
                        return stringB.CompareTo(stringA);
                    else
                        return stringA.CompareTo(stringB);
                }
            }
            #endregion
        }

        public Visibility SeparatePaymentsVisility
        {
            get { return separatePaymentsVisibility; }
            set
            {
                separatePaymentsVisibility = value;
                OnPropertyChanged("SeparatePaymentsVisility");
            }
        }
        /// <summary>
        /// Separate payment rows start hidden until the setter changes this.
        /// </summary>
        Visibility separatePaymentsVisibility = Visibility.Collapsed;

        void clearSorting()
        {
            // Clearing only when descriptions exist skips a needless reset of the view.
            if (DataView.SortDescriptions.Count > 0)
                DataView.SortDescriptions.Clear();
        }

        public void SelectFirstItem()
        {
            try
            {
                // First throws on an empty list; the exception is caught and the selection stays
                // as it was.
                this.SelectedItem = this.ItemViewModels.First();
            }
            catch (Exception)
            {
            }
            
        }


        public void ItemChanged(object sender, PropertyChangedEventArgs e)
        {
            // An empty property name makes WPF re-read every binding on this view model, so totals
            // and headers follow any item edit.
            OnPropertyChanged(String.Empty);
        }

        //drag & drop
        void IDropTarget.DragOver(DropInfo dropInfo)
        {
            GongSolutions.Wpf.DragDrop.DragDrop.DefaultDropHandler.DragOver(dropInfo);
        }

        void IDropTarget.Drop(DropInfo dropInfo)
        {
            // The library's default handler moves the dragged item first; the renumbering below
            // then reads the new order.
            GongSolutions.Wpf.DragDrop.DragDrop.DefaultDropHandler.Drop(dropInfo);
 
            int number = 1;
            // Numbers are handed out 1, 2, 3 in the target collection's order after the move, so
            // Number matches the new positions.
            foreach (ItemViewModel pi in dropInfo.TargetCollection)
            {
                // The following changes will re-order the list
                pi.Number = number++;
            }
            // Re-applies the Number sort in its current direction so the view follows the new
            // numbers.
            SortyByNumber();

            // This will force the View to dump its cache and re-order
            ICollectionView view = CollectionViewSource.GetDefaultView(dropInfo.TargetCollection);
            view.Refresh();
        }

        internal void SortyByNumber()
        {
            // The second argument false keeps the stored direction for Number instead of flipping
            // it.
            sortList_OnExecuting("Number", false);
        }

        void IDragSource.StartDrag(DragInfo dragInfo)
        {
            // Dragging uses the library's default behaviour with no changes of its own.
            GongSolutions.Wpf.DragDrop.DragDrop.DefaultDragHandler.StartDrag(dragInfo);
        }
    }

    public class MockItemListViewModel : ItemListViewModel
    {
        /// <summary>
        /// A static list, so the same six wrappers are shared by every instance; only the last one
        /// has a category set.
        /// </summary>
        static List<ItemViewModel> MockItems = new List<ItemViewModel>() { new ItemViewModel() { Name = "Car", FMV = 25000 },
                                                                                            new ItemViewModel() { Name = "House", FMV = 25000 },
                                                                                            new ItemViewModel() { Name = "401K", FMV = 25000 },
                                                                                            new ItemViewModel() { Name = "Savings", FMV = 25000 },
                                                                                            new ItemViewModel() { Name = "Checking", FMV = 25000 },
                                                                                            new ItemViewModel() { Name = "Rental House", FMV = 400000, Category = CategoryEnum.REALESTATE.ToString() },
                                                                                        };
        public MockItemListViewModel()
        {
            // The base constructor has already loaded the model's items; they are cleared and
            // replaced with the fixed sample items.
            ItemViewModels.Clear();

            foreach (var item in MockItems)
            {
                ItemViewModels.Add(item);
            }
        }
    }
}
