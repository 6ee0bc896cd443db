/*
 * Lays out one landscape report page of property items in the PropertyItems grid and keeps track
 * of the items that did not fit. The constructor copies the items into a print queue and renders
 * at once: either a plain list of names when PrintItemNamesOnly is set, or the full detail grid.
 * In the full grid, each category header and item row is added, the page is laid out, and
 * RowFitsInGrid checks that the grid still fits between Header and Footer; an overflowing row is
 * removed and rendering stops. Items placed on the page move from mItemsToPrint to mItemsOnPage,
 * so ItemsToPrint afterwards holds only what is left. ShowTotals can then append the totals rows
 * if they fit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Propertizer.Domain;
using Propertizer.Applications.ViewModels;
using Propertizer.Presentation.Controls;

namespace Propertizer.Presentation.ReportTemplates
{
    /// <summary>
    /// Interaction logic for ItemDetailReport.xaml
    /// </summary>
    public partial class ItemDetailReportPage : FamilyLawFormBase
    {
        /// <summary>
        /// Standard .NET format strings: "n0" groups digits and drops decimals, so 1234567.8 prints
        /// as 1,234,568 in an English culture; "p0" multiplies by 100, so 0.25 prints as 25%.
        /// </summary>
        private const string commaFormat = "n0";
        private const string percentFormat = "p0";

        /// <summary>
        /// Grid column indexes shared by item rows, category header rows and totals rows.
        /// </summary>
        private const int NUMBER = 0;
        private const int NAME = 1;
        private const int JOINT_FMV = 2;
        private const int JOINT_DEBT = 3;
        private const int JOINT_EQUITY = 4;
        private const int PRETAX_PARTY_ONE = 5;
        private const int PRETAX_PARTY_TWO = 6;
        private const int GAINS_BASIS = 7;
        private const int POST_TAX_PARTY_ONE = 8;
        private const int POST_TAX_PARTY_TWO = 9;
        private const int CAPITAL_GAIN_ADJUSTED = 10;

        /// <summary>
        /// Column spans passed to Grid.SetColumnSpan: labels span the NUMBER and NAME columns, and
        /// payment cells start in the party-one column and span both party columns.
        /// </summary>
        private const int ONE_PARTY_COLUMN = 1;
        private const int ALL_PARTY_COLUMN = 1;
        private const int ITEM_LABELS = 2;
        private const int PRETAX_COLUMN = 2;
        private const int POSTTAX_COLUMN = 2;

        /// <summary>
        /// Builds the page from the model's items without rotation.
        /// </summary>
        public ItemDetailReportPage()
            : this(ReportGenerator.GetItems( PropertizerModel.Instance.items, true), false)
        {
        }

        /// <summary>
        /// Grid row index for the next item or header row; it starts at 2 and is post-incremented
        /// for each row placed.
        /// </summary>
        private int newRow = 2;
        /// <summary>
        /// Queue of items still waiting for a page; placed items are removed from it.
        /// </summary>
        private List<PropertyItem> mItemsToPrint = new List<PropertyItem>();
        /// <summary>
        /// Items already placed on this page; an empty list lets a single oversized item stay on
        /// the page.
        /// </summary>
        private List<PropertyItem> mItemsOnPage = new List<PropertyItem>();

        public ItemDetailReportPage(IEnumerable<PropertyItem> items,bool rotateLandscapePages = false)
        {
            InitializeComponent();
            // RowFitsInGrid and FixGridHeight measure against this landscape size.
            this.Width = LANDSCAPE.Width;
            this.Height = LANDSCAPE.Height;

            if (rotateLandscapePages)
            {
                // A LayoutTransform, unlike a RenderTransform, also changes the size the page
                // occupies during layout, so the rotated page is laid out in portrait shape.
                LayoutTransform = new RotateTransform(-90);
            }

            DataContext = ShellViewModel.Instance;
            // ToList makes a private copy, so removing placed items never changes the caller's
            // sequence.
            mItemsToPrint = items.ToList<PropertyItem>();
            // Rendering happens only here, so the page reflects the settings as they were when it
            // was constructed.
            Render();
        }

        public List<PropertyItem> ItemsToPrint
        {
            // Returns a copy of the remaining queue, so callers cannot alter the page's
            // bookkeeping.
            get { return mItemsToPrint.ToList<PropertyItem>();}
        }

        /// <summary>
        /// Chooses the layout from the PrintItemNamesOnly setting and fills the page.
        /// </summary>
        protected ItemDetailReportPage Render()
        {
            if (Properties.Settings.Default.PrintItemNamesOnly)
            {
                printItemNamesOnly();
            }
            else
            {
                printFullDetailReport();
            }
            return this;
        }

        
        /// <summary>
        /// Appends two totals rows, or four when separate payments are checked or non-zero. Returns
        /// false and removes those rows and their cells when they overflow the page, leaving the
        /// grid as it was before the call.
        /// </summary>
        public bool ShowTotals()
        {
            var vmodel = ShellViewModel.Instance;
            var showPayments = vmodel.SeparatePaymentsIschecked || vmodel.SeparatePaymentsAreNonZero;
            var rowTotals = showPayments?4:2; //total, equalizing payments, and if there are payments...separate payment  and net result
            AddRowsToGrid(rowTotals);
            // The totals occupy the last rowTotals row definitions; with 20 rows after adding 4,
            // for example, startrow is 16 and the totals fill rows 16 to 19.
            var startrow = PropertyItems.RowDefinitions.Count() - rowTotals;

            PropertyItems.Children.Add(CreateTextBlock("Totals:", startrow, NUMBER, FindResource("RowHeader") as Style, ITEM_LABELS, false));
            
            PropertyItems.Children.Add(CreateTextBlock(vmodel.PropertyItemList.TotalJointFMV, startrow, JOINT_FMV, FindResource("Numbers") as Style, ALL_PARTY_COLUMN, false));
            PropertyItems.Children.Add(CreateTextBlock(vmodel.PropertyItemList.TotalJointDebt, startrow, JOINT_DEBT, FindResource("Numbers") as Style, ALL_PARTY_COLUMN, false));
            PropertyItems.Children.Add(CreateTextBlock(vmodel.PropertyItemList.TotalJointEquity, startrow, JOINT_EQUITY, FindResource("Numbers") as Style, ALL_PARTY_COLUMN, false));
            PropertyItems.Children.Add(CreateTextBlock(vmodel.PropertyItemList.TotalPartyOnePreTax, startrow, PRETAX_PARTY_ONE, FindResource("Numbers") as Style, ALL_PARTY_COLUMN, false));
            PropertyItems.Children.Add(CreateTextBlock(vmodel.PropertyItemList.TotalPartyTwoPreTax, startrow, PRETAX_PARTY_TWO, FindResource("Numbers") as Style, ALL_PARTY_COLUMN, false));
            PropertyItems.Children.Add(CreateTextBlock(vmodel.PropertyItemList.TotalPartyOnePostTax, startrow, POST_TAX_PARTY_ONE, FindResource("Numbers") as Style,ALL_PARTY_COLUMN, false));
            PropertyItems.Children.Add(CreateTextBlock(vmodel.PropertyItemList.TotalPartyTwoPostTax, startrow, POST_TAX_PARTY_TWO, FindResource("Numbers") as Style, ALL_PARTY_COLUMN, false));

            PropertyItems.Children.Add(CreateTextBlock("Equalizing Payments:", startrow + 1, NUMBER, FindResource("RowHeader") as Style, ITEM_LABELS, false));
            // Payment cells start in the party-one column and span both party columns.
            PropertyItems.Children.Add(CreateTextBlock(vmodel.PropertyItemList.EqualizingPayment, startrow + 1, PRETAX_PARTY_ONE, FindResource("PaymentStyle") as Style, PRETAX_COLUMN, false));
            PropertyItems.Children.Add(CreateTextBlock(vmodel.PropertyItemList.PostTaxEqualizingPayment, startrow + 1, POST_TAX_PARTY_ONE, FindResource("PaymentStyle") as Style, POSTTAX_COLUMN, false));
            if (showPayments)
            {
                PropertyItems.Children.Add(CreateTextBlock("Separate Payments:", startrow + 2, NUMBER, FindResource("RowHeader") as Style, ITEM_LABELS, false));
                PropertyItems.Children.Add(CreateTextBlock(vmodel.PropertyItemList.PartyOneSeparatePayment.ToString(commaFormat), startrow + 2, PRETAX_PARTY_ONE, FindResource("PaymentStyle") as Style, ONE_PARTY_COLUMN, false));
                PropertyItems.Children.Add(CreateTextBlock(vmodel.PropertyItemList.PartyTwoSeparatePayment.ToString(commaFormat), startrow + 2, PRETAX_PARTY_TWO, FindResource("PaymentStyle") as Style, ONE_PARTY_COLUMN, false));
                PropertyItems.Children.Add(CreateTextBlock("Net Result:", startrow+3, NUMBER, FindResource("RowHeader") as Style, ITEM_LABELS,false));
                PropertyItems.Children.Add(CreateTextBlock(vmodel.PropertyItemList.PreTaxNetResult, startrow + 3, PRETAX_PARTY_ONE, FindResource("PaymentStyle") as Style, PRETAX_COLUMN, false));
                 PropertyItems.Children.Add(CreateTextBlock(vmodel.PropertyItemList.PostTaxNetResult, startrow + 3, POST_TAX_PARTY_ONE, FindResource("PaymentStyle") as Style, POSTTAX_COLUMN, false));
            }

            // Lays the page out first so that RowFitsInGrid sees the height including the new
            // rows.
            LayoutPage();

            if (!RowFitsInGrid)
            {
                var grid = PropertyItems;
                FamilyLawFormBase.RemoveRowFromGrid(grid, startrow, rowTotals);
                FamilyLawFormBase.RemoveChildrenFromGrid(grid, startrow, rowTotals);
                return false;
            }
            return true;
        }

        private void AddRowsToGrid(int rowsToAdd)
        {
            for (var i = 0; i < rowsToAdd; i++)
            {
                AddNewRow();
            }
        }

        /// <summary>
        /// Sorts the queue in place and returns a copy, so callers can remove items from the queue
        /// while enumerating the result.
        /// </summary>
        IList<PropertyItem> SortedItems()
        { 
            mItemsToPrint.Sort(ByNumber);
            return mItemsToPrint.ToList<PropertyItem>();
        }

        private Comparison<PropertyItem> ByNumber
        {
            // Orders items by ascending Number.
            get { return (x, y) => x.Number.CompareTo(y.Number); }
        }


        /// <summary>
        /// Does no fit check: every queued item is moved onto this page.
        /// </summary>
        private void printItemNamesOnly()
        {
            var namesStyle = FindResource("ItemList") as Style;
            DockPanel.SetDock(ItemsOnlyPanel,Dock.Top);
            foreach (var pi in SortedItems())
            {
                var linePanel = new StackPanel(){Orientation = Orientation.Horizontal};
                if (!Properties.Settings.Default.SuppressLineNumbers)
                {
                    linePanel.Children.Add(new TextBlock() { Style = namesStyle, Text = pi.Number.ToString()});
                }

                linePanel.Children.Add(new TextBlock() {Style = namesStyle, Text = pi.Name});
                ItemsOnlyPanel.Children.Add(linePanel);
                // Removing here is allowed because the loop enumerates the copy returned by
                // SortedItems.
                RemoveItemFromPrintQue(pi);
            }

        }

        /// <summary>
        /// Groups appear in category order, and each group keeps the number order produced by
        /// SortedItems.
        /// </summary>
        IEnumerable<IGrouping<CategoryEnum, PropertyItem>> GetItemsGroupedByCategory()
        {

            return from item in SortedItems()
                                 orderby item.Category
                                 group item by item.Category;
        } 


        private bool RowFitsInGrid
        {
            // Compares the grid's measured height with the space left between Header and Footer;
            // it is only meaningful right after LayoutPage has run for the newest row.
            get { return PropertyItems.ActualHeight < (ActualHeight - Header.ActualHeight - Footer.ActualHeight); }
        }


        private int LastRowAdded
        {
            // newRow has already been post-incremented, so one less is the index of the row just
            // placed.
            get { return newRow - 1; }
        }

        /// <summary>
        /// Removes both the row definition and the cells in it.
        /// </summary>
        private void RemoveLastRow()
        {
            var grid = PropertyItems;
            FamilyLawFormBase.RemoveRowFromGrid(grid, LastRowAdded, 1);
            FamilyLawFormBase.RemoveChildrenFromGrid(grid, LastRowAdded, 1);
        }

        private void printFullDetailReport()
        {
             var categoryGroups = GetItemsGroupedByCategory();
            if (Properties.Settings.Default.SuppressLineNumbers)
            {
                // Blanks the number header to match item rows that carry no number cell.
                NumberHeader.Text = "";
            }
            foreach (var category in categoryGroups)
            {
                IList<PropertyItem> items;
                if (Properties.Settings.Default.SortByCategories)
                {
                    items = category.ToList<PropertyItem>().OrderBy(x => x.Number).ToList();
                    // When a header row alone overflows, it is removed and the page ends, leaving
                    // the whole category queued.
                    addPropertyGroupRow(category.Key, items, newRow++);
                    LayoutPage();
                    if (!RowFitsInGrid)
                    {
                        RemoveLastRow();
                        return;
                    }
                }
                else
                {
                    // Each pass takes every item still queued, so the first pass places them all
                    // in number order and later category passes get only what is left over.
                    items = SortedItems();
                }
                foreach (var item in items)
                {
                    AddPropertyItemRowToGrid(item, newRow++);
                    LayoutPage();
                    if (!RowFitsInGrid)
                    {
                        // When the first item on an empty page is too tall, the grid height is
                        // capped and the item is kept, so the page is never left without items.
                        if (mItemsOnPage.Count() == 0)
                        {
                            FixGridHeight(PropertyItems);
                        }
                        else
                        {
                            // The item stays queued because the return skips
                            // RemoveItemFromPrintQue.
                            RemoveLastRow();
                            return;
                        }
                    }
                    RemoveItemFromPrintQue(item);
                }
            }
            
        }

        /// <summary>
        /// Inserts a header row at the given index that shows the category name and per-column sums
        /// over the category's items.
        /// </summary>
        private void addPropertyGroupRow(CategoryEnum category, IList<PropertyItem> items, int row)
        {

            // The sum is divided by the category's total equity; a category whose equity sums to
            // zero prints 0%. For example, 30,000 of 120,000 equity prints as 25% under "p0".
            Action<int, Func<PropertyItem, decimal>> addPercentGroupRow = (col, selector) =>
                PropertyItems.Children.Add(CreateHeaderTextBlock((items.Sum(x => x.Equity) == 0 ? 0m : items.Sum(selector) / items.Sum(x => x.Equity)
                                    ).ToString(percentFormat), row, col, HorizontalAlignment.Right));

            Action<int, Func<PropertyItem, decimal>> addAmountGroupRow = (col, selector) =>
                PropertyItems.Children.Add(CreateHeaderTextBlock(items.Sum(selector).ToString(commaFormat), 
                            row, col, HorizontalAlignment.Right));

            // In percent view, only the two pre-tax party columns switch from amounts to shares of
            // equity.
            Action<int, Func<PropertyItem, decimal>> addDollarGroupRow = PropertizerModel.Instance.InPercentView
                                                                     ? addPercentGroupRow
                                                                     : addAmountGroupRow;

            // Fills a cell with an empty string so the header style also covers columns that have
            // no sum.
            Action<int> addEmptyGroupRow = (col) =>
                                              PropertyItems.Children.Add(CreateHeaderTextBlock(string.Empty, row, col,
                                                                                    HorizontalAlignment.Left));

            // The header's cells share this one row definition.
            PropertyItems.RowDefinitions.Insert(row, new RowDefinition());
            addEmptyGroupRow(NUMBER);
            PropertyItems.Children.Add(CreateHeaderTextBlock(category.ToString(), row, NAME, HorizontalAlignment.Left));
            addAmountGroupRow(JOINT_FMV, x => x.FMV);
            addAmountGroupRow(JOINT_DEBT, x => x.Debt);
            addAmountGroupRow(JOINT_EQUITY, x => x.Equity);
            addDollarGroupRow(PRETAX_PARTY_ONE, x => x.getPreTaxEquity(PartyNumber.One));
            addDollarGroupRow(PRETAX_PARTY_TWO, x => x.getPreTaxEquity(PartyNumber.Two));
            addAmountGroupRow(GAINS_BASIS, x => x.TaxibleGainsBasis);
            addAmountGroupRow(POST_TAX_PARTY_ONE, x => x.getPostTaxEquity(PartyNumber.One));
            addAmountGroupRow(POST_TAX_PARTY_TWO, x => x.getPostTaxEquity(PartyNumber.Two));
            addEmptyGroupRow(CAPITAL_GAIN_ADJUSTED);
        }

        /// <summary>
        /// Uses Height, which the constructor set from LANDSCAPE, so the grid takes up exactly the
        /// space between Header and Footer.
        /// </summary>
        private void FixGridHeight(Grid grid)
        {
            grid.Height = Height - Header.ActualHeight - Footer.ActualHeight;
        }

        /// <summary>
        /// Moves an item from the queue to this page; List.Remove drops only the first equal entry.
        /// </summary>
        private void RemoveItemFromPrintQue(PropertyItem pi)
        {
            mItemsToPrint.Remove(pi);
            mItemsOnPage.Add(pi);
        }


        /// <summary>
        /// Auto height lets each item row grow with wrapped names and notes.
        /// </summary>
        private void AddNewRow()
        {
            PropertyItems.RowDefinitions.Add(new RowDefinition() {Height = GridLength.Auto});
        }


        /// <summary>
        /// The newRow parameter shadows the field of the same name; a row definition is appended
        /// and every cell is placed at the given index.
        /// </summary>
        private void AddPropertyItemRowToGrid(PropertyItem pi, int newRow)
        {
            var suppressLineNumbers = Properties.Settings.Default.SuppressLineNumbers;
            var useStrikeThrough = Properties.Settings.Default.IsUsingStrikeThrough;
            AddNewRow();

            if (!suppressLineNumbers)
            {
                PropertyItems.Children.Add(CreatePropertyItem(pi.Number.ToString(commaFormat), newRow, NUMBER));
            }
            PropertyItems.Children.Add(CreateNameNotesText(pi,newRow));
         
            // An excluded item shows only its number and name unless strikethrough is enabled.
            if (pi.IsExcludedFromSettlement && !useStrikeThrough)
            {
                return;
            }
            // With strikethrough enabled, every value cell of an excluded item is struck through.
            PropertyItems.Children.Add(CreatePropertyItem(pi.FMV.ToString(commaFormat), newRow, JOINT_FMV, pi.IsExcludedFromSettlement));
            PropertyItems.Children.Add(CreatePropertyItem(pi.Debt.ToString(commaFormat), newRow, JOINT_DEBT, pi.IsExcludedFromSettlement));
            PropertyItems.Children.Add(CreatePropertyItem(pi.Equity.ToString(commaFormat), newRow, JOINT_EQUITY, pi.IsExcludedFromSettlement));
            PropertyItems.Children.Add(CreatePropertyItem(pi.GetPretaxString(PartyNumber.One), newRow, PRETAX_PARTY_ONE,pi.IsExcludedFromSettlement));
            PropertyItems.Children.Add(CreatePropertyItem(pi.GetPretaxString(PartyNumber.Two), newRow, PRETAX_PARTY_TWO, pi.IsExcludedFromSettlement));
            PropertyItems.Children.Add(CreatePropertyItem(pi.TaxibleGainsBasis.ToString(commaFormat), newRow, GAINS_BASIS, pi.IsExcludedFromSettlement));
            PropertyItems.Children.Add(CreatePropertyItem(pi.getPostTaxEquity(PartyNumber.One).ToString(commaFormat), newRow, POST_TAX_PARTY_ONE, pi.IsExcludedFromSettlement));
            PropertyItems.Children.Add(CreatePropertyItem(pi.getPostTaxEquity(PartyNumber.Two).ToString(commaFormat), newRow, POST_TAX_PARTY_TWO, pi.IsExcludedFromSettlement));
            PropertyItems.Children.Add(CreatePropertyItem(ConvertBoolToX(pi.IsAdjustedForCapitalGain), newRow, CAPITAL_GAIN_ADJUSTED, pi.IsExcludedFromSettlement));
        }

        private TextBlock CreateNameNotesText(PropertyItem pi, int row)
        {
            // A non-community item named Boat that is excluded from settlement prints as "Boat
            // [IGNORED][SEPARATE]".
            var name = pi.Name + (pi.IsExcludedFromSettlement ? " [IGNORED]" : "")+
                       ((pi.SeparateProperty !=SeparatePropertyItemDeclaration.Community)?"[SEPARATE]":string.Empty);
                

            // Created with no text; the style is replaced and the content is added as inlines, so
            // the note can follow on its own line.
            var tb = CreatePropertyItem(null,row,NAME);
            tb.Style = FindResource("PropertyName") as Style;
            tb.Inlines.Add(new Run(name) );

            if (!Properties.Settings.Default.SuppressNotes && !string.IsNullOrEmpty(pi.Note))
            {
                    // The note starts on a new line beneath the name.
                    tb.Inlines.Add(new LineBreak());
                    tb.Inlines.Add(new Run(pi.Note));
                
            }
           

           
            tb.TextWrapping = TextWrapping.Wrap;
            return tb;
        }
    

        /// <summary>
        /// Marks true with an X and leaves false blank.
        /// </summary>
        private static string ConvertBoolToX(bool b)
        {
            return b ? "X" : "";
        }


        /// <summary>
        /// Builds a one-column category header cell using GroupHeaderStyle and the given alignment.
        /// </summary>
        private TextBlock CreateHeaderTextBlock(string s, int row, int col, HorizontalAlignment alignment = HorizontalAlignment.Left)
        {
            const int colspan = ALL_PARTY_COLUMN;
            var st = FindResource("GroupHeaderStyle") as Style;
            var tb = CreateTextBlock(s, row, col, st, colspan, false);
            tb.HorizontalAlignment = alignment;
            return tb;
        }


        /// <summary>
        /// Builds a one-column cell in the Numbers style.
        /// </summary>
        private TextBlock CreatePropertyItem(string s, int row, int col, bool strikeThrough = false)
        {
            return CreateTextBlock(s, row, col, FindResource("Numbers") as Style, ONE_PARTY_COLUMN, strikeThrough);
        }

        /// <summary>
        /// Sets only the grid's attached row, column and span; the caller must add the block to
        /// PropertyItems.Children.
        /// </summary>
        private TextBlock CreateTextBlock(string s, int row, int col, Style st, int colspan = ONE_PARTY_COLUMN, bool strikeThrough = false)
        {
            var tb = new TextBlock() {Text = s, Style = st};
            if (strikeThrough)
            {
                tb.TextDecorations = TextDecorations.Strikethrough;
            }
            Grid.SetRow(tb,row);
            Grid.SetColumn(tb, col);
            Grid.SetColumnSpan(tb, colspan);
           
          
            return tb;
        }

    }
}
