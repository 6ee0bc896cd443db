/*
 * Builds the item detail report as a list of pages. Items come from the model, with ignored ones
 * left out when the SuppressIgnoredItems setting is on. Each new page is given the items still
 * waiting, and whatever it does not print (its ItemsToPrint) is passed on to the next page. Totals
 * go on the last page, or on an extra empty page if that one declines them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

using Propertizer.Domain;
using Propertizer.Properties;
using Propertizer.Presentation.ReportTemplates;

namespace Propertizer.Presentation.ReportTemplates
{
    public class ItemDetailReport
    {
        public ItemDetailReport(bool rotateLandscapePages)
        {
            Pages = new List<ItemDetailReportPage>();
            IList<PropertyItem> remainingItems = ReportGenerator.GetItems(PropertizerModel.Instance.items, Settings.Default.SuppressIgnoredItems);

            // The loop stops only when a page's ItemsToPrint comes back empty.
            while (remainingItems.Count() > 0)
            {
                ItemDetailReportPage page = new ItemDetailReportPage(remainingItems, rotateLandscapePages);
                Pages.Add(page);
                remainingItems = page.ItemsToPrint;
            }

            // With no items there are no pages, so no totals page is made either.
            if (Pages.Count > 0)
            {
                // ShowTotals returning false means the last page did not take the totals.
                if (!Pages.Last().ShowTotals())
                {
                    ItemDetailReportPage totalsPage = new ItemDetailReportPage(new List<PropertyItem>(), rotateLandscapePages);
                    totalsPage.ShowTotals();
                    Pages.Add(totalsPage);
                }
            }
        }

        public List<ItemDetailReportPage> Pages { get; set; }
    }
}
