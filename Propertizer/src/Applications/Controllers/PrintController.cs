/*
 * Builds the report with ReportGenerator and either previews it in a modal window after a report
 * selection dialog, or sends it to a chosen printer through an XPS writer. When printing, each
 * page gets its own ticket whose orientation comes from comparing the page's height with the
 * landscape page size.
 */
using System;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Documents.Serialization;
using System.Windows.Xps;
using Propertizer.Presentation.Views;
using Propertizer.Presentation.ReportTemplates;
using System.Windows.Xps.Serialization;
using System.Windows.Xps.Packaging;
using System.IO;

namespace Propertizer.Applications.Controllers
{
    public class PrintController
    {
        public PrintController()
        {
        }

        /// <summary>
        /// The report is built only when the selection window, owned by the main window, returns
        /// true. A report with no pages shows an error instead of an empty preview.
        /// </summary>
        public static void PrintPreview()
        {            
            ReportSelectionWindow reportSelector = new ReportSelectionWindow() {Owner=Application.Current.MainWindow};
            bool? result = reportSelector.ShowDialog();
            if (result == true)
            {
                ReportGenerator formBuilder = new ReportGenerator(false);        
                FixedDocument doc = formBuilder.CreateReport();
                if (doc.Pages.Count == 0) {
                    MessageBox.Show("The report bundle must include at least one page.", "Reporting Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                PrintPreviewWindow win = new PrintPreviewWindow(doc);
                win.ShowDialog();                    
            }

        }
        
        public static void PrintReport()
        {
            // The report is built before the print dialog opens, so it is generated even when the
            // dialog is cancelled.
            ReportGenerator formBuilder = new ReportGenerator(false);
            PrintDialog dlg = new PrintDialog();           
            FixedDocument doc = formBuilder.CreateReport();
            
            if (dlg.ShowDialog() == true) {
                PrintQueue queue = dlg.PrintQueue;
                // The dialog's ticket is copied for every page, and only the copy's orientation
                // is changed per page.
                PrintTicket ticket = dlg.PrintTicket;
                // Sets the job description shown for this job in the print queue.
                queue.CurrentJobSettings.Description = "Propertizer Report";  

                XpsDocumentWriter writer = PrintQueue.CreateXpsDocumentWriter(queue);

                // Open to Change for print jobs with pages mixed with portrait and landscape sizes.
                writer.WritingPrintTicketRequired += delegate(object s, WritingPrintTicketRequiredEventArgs e) {
                    try {
                        // Sequence is treated as a 1-based page number, so Sequence 3 reads
                        // doc.Pages[2]. A page whose height equals the landscape height prints
                        // landscape; any other height prints portrait.
                        PageContent page = doc.Pages[e.Sequence - 1];
                        e.CurrentPrintTicket = ticket.Clone();
                        e.CurrentPrintTicket.PageOrientation = (page.Height == FamilyLawFormBase.LANDSCAPE.Height) ?
                            PageOrientation.Landscape : PageOrientation.Portrait;
                    }
                    catch (System.ArgumentOutOfRangeException ex) {
                        // For an index outside the pages, the message is shown and the handler
                        // returns without setting a ticket.
                        MessageBox.Show(ex.Message, "Printing Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }

                };
                // Write runs synchronously and raises the ticket event above while the document is
                // written.
                writer.Write(doc);       

            }

        }

        private static XpsDocumentWriter CreateMemoryXpsWriter() {
            MemoryStream stream = new MemoryStream();
            System.IO.Packaging.Package package = System.IO.Packaging.Package.Open(stream, FileMode.Create);
            XpsDocument doc = new XpsDocument(package);
            return XpsDocument.CreateXpsDocumentWriter(doc);
        }


        private static String WriteXpsToFile(FixedDocument doc) {
            String filename = Path.GetTempPath() + "PZ-Report.xps";            
            File.Delete(filename);
            XpsDocument xpsd = new XpsDocument(filename, FileAccess.ReadWrite);
            System.Windows.Xps.XpsDocumentWriter xw = System.Windows.Xps.Packaging.XpsDocument.CreateXpsDocumentWriter(xpsd);                                    
            xw.Write(doc);
            xpsd.Close();
            return filename;
        }
    }  
}
