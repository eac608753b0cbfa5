using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Monitoring.WinForms.FoundEventsControls
{
    public class ExportToPdf
    {
        public ExportToPdf() { }

        public class MdbDataViewToPdf
        {
            private MdbDataView view1 = null;
            private string Path = string.Empty;
            public MdbDataViewToPdf(MdbDataView e)
            {
                view1 = e;
            }

            /// <summary>
            /// Builds a report of the grid's rows (its Temp table), one line of text a row inside a
            /// frame with a footer line and footer text on each page, saves it to the given path,
            /// then opens it; an existing file at that path is overwritten.
            /// </summary>
            public void GeneratePdf_Events(string Path)
            {
                this.Path = Path;
                if (GlobalFontSettings.FallbackFontResolver == null) GlobalFontSettings.FallbackFontResolver = new SystemFontResolver();
                PdfDocument document = new PdfDocument();
                // Unicode encoding lets the Czech diacritics in the title and footer render in the
                // PDF.
                XPdfFontOptions options = new XPdfFontOptions(PdfFontEncoding.Unicode, PdfFontEmbedding.Default);
                document.Info.Title = "Monitoring insolvenčního rejstříku";
                XFont font = new XFont("Calibri", 11, XFontStyleEx.Regular, options);
                XFont rowFont = new XFont("Calibri", 8, XFontStyleEx.Regular, options);

                // Measures the managed heap before and after the query and shows the difference in
                // kilobytes, so a message box appears on every export.
                long memory1 = GC.GetTotalMemory(false);
                var DataTable = MdbClient.Execute("SELECT * FROM Temp ORDER BY MdbDataViewTempID", view1.TempDB.Database.Path, view1.TempDB.Database.Password);
                long memory2 = GC.GetTotalMemory(false);
                MessageBox.Show(((memory2 - memory1)/1000).ToString() + "kB");
                if (DataTable.State != DatabaseResult.StateEnum.Ok) throw DataTable.Exception;
                System.Data.DataTable rows = (System.Data.DataTable)DataTable.Result;

                PdfPage page = null;
                XGraphics gfx = null;
                double y = 0;
                Action newPage = () =>
                {
                    page = document.AddPage();
                    gfx = XGraphics.FromPdfPage(page);
                    // The footer rule sits 42 points above the bottom edge, just above the footer
                    // text box that starts 40 points up; the frame above it holds the rows.
                    gfx.DrawLine(new XPen(XColor.FromKnownColor(XKnownColor.DimGray)), new XPoint(20, page.Height - 42), new XPoint(page.Width - 20, page.Height - 42));
                    gfx.DrawRectangle(new XPen(XColor.FromKnownColor(XKnownColor.Black)), new XSolidBrush(XColor.FromArgb(255, 255, 255, 255)), new XRect(20, 20, page.Width - 40, page.Height - 70));
                    gfx.DrawString("Tento dokument byl vygenerován softwarovou aplikací Monitoring insolvenčního rejstříku.", font, XBrushes.Black, new XRect(20, page.Height - 40, page.Width - 40, 20), XStringFormats.BottomCenter);
                    y = 25;
                };
                newPage();
                foreach (System.Data.DataRow row in rows.Rows)
                {
                    if (y > page.Height - 60) newPage();
                    // The paging key MdbDataViewTempID, the first column, is left out.
                    gfx.DrawString(string.Join("; ", Array.ConvertAll(row.ItemArray, v => v.ToString()), 1, rows.Columns.Count - 1), rowFont, XBrushes.Black, new XRect(25, y, page.Width - 50, 10), XStringFormats.TopLeft);
                    y += 10;
                }
                document.Save(this.Path);

                this.OpenPdf();
            }

            public void OpenPdf()
            {
                // Opens only after a path was set by a generation run and the file exists, so
                // calling this first does nothing.
                if (Path != string.Empty && File.Exists(Path))
                {
                    // Hands the file to the shell, which opens it with whatever program is
                    // associated with PDF files.
                    System.Diagnostics.Process.Start(Path);
                }
            }
        }
    }
}
