/*
 * Loads the first worksheet of an Excel file into a DataTable of display text using EPPlus, with
 * header row, data range and footer chosen by the caller. Failures during loading are returned as
 * a one-column "error" table rather than thrown.
 */
using OfficeOpenXml;
using System;
using System.Data;
using System.IO;
using System.Linq;

namespace RFCommon
{

    public class myXL_EPPlus
    {
        /// <summary>
        /// Row startRow supplies the column names (startRow 0: no header row, columns are named
        /// "Column N" after row 1's cells); data rows run from startRow + 1 to End.Row -
        /// footerRowQty. For example, startRow 1, footer 2 and 10 rows read rows 2 to 8.
        /// </summary>
        public static DataTable GetDataTableFromExcel(string path, int startRow, int footerRowQty)
        {
            using (var pck = new OfficeOpenXml.ExcelPackage())
            {
                try
                {
                    using (var stream = File.OpenRead(path))
                    {
                        pck.Load(stream);
                    }
                    var ws = pck.Workbook.Worksheets.First();
                    DataTable tbl = new DataTable();
                    // Math.Max makes startRow 0 read row 1 too, so the column count still follows
                    // the sheet width while names become "Column N".
                    foreach (var firstRowCell in ws.Cells[Math.Max(startRow, 1), 1, Math.Max(startRow, 1), ws.Dimension.End.Column])
                    {
                        tbl.Columns.Add(startRow > 0 ? firstRowCell.Text : $"Column {firstRowCell.Start.Column}");
                    }
                    // With startRow 0 the loop starts at row 1, so that row is loaded as data as
                    // well.
                    for (var rowNumber = startRow + 1; rowNumber <= ws.Dimension.End.Row - footerRowQty; rowNumber++)
                    {
                        var row = ws.Cells[rowNumber, 1, rowNumber, ws.Dimension.End.Column];
                        var newRow = tbl.Rows.Add();
                        foreach (var cell in row)
                        {
                            // Sheet column 1 fills table column 0.
                            newRow[cell.Start.Column - 1] = cell.Text;
                        }
                    }
                    return tbl;
                }
                catch (Exception ex)
                {

                    // An empty sheet has a null Dimension and also lands here. Callers tell
                    // failure apart by the single "error" column holding ex.Message.
                    System.Data.DataTable dtError = new System.Data.DataTable() { Columns = { "error" } };
                    var r = dtError.NewRow();
                    r[0] = ex.Message;
                    dtError.Rows.Add(r);
                    return dtError;
                }
            }
        }
    }


}
