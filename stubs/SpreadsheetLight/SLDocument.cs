// Stand-in for SpreadsheetLight's SLDocument: one worksheet "Sheet1" with cell values, merged
// cells and column auto-fit, saved as a real .xlsx through ClosedXML.
using System;
using ClosedXML.Excel;

namespace SpreadsheetLight
{
    public class SLDocument : IDisposable
    {
        private readonly XLWorkbook _workbook;
        private readonly IXLWorksheet _worksheet;

        public SLDocument()
        {
            _workbook = new XLWorkbook();
            _worksheet = _workbook.AddWorksheet("Sheet1");
        }

        /// <summary>
        /// Merges the range from the top-left to the bottom-right cell reference, e.g. "A1", "C1".
        /// </summary>
        public bool MergeWorksheetCells(string startCellReference, string endCellReference)
        {
            _worksheet.Range(startCellReference + ":" + endCellReference).Merge();
            return true;
        }

        public bool SetCellValue(string cellReference, string data)
        {
            _worksheet.Cell(cellReference).SetValue(data);
            return true;
        }

        /// <summary>
        /// Fits the widths of the columns from startColumnIndex to endColumnIndex (1-based) to
        /// their content.
        /// </summary>
        public void AutoFitColumn(int startColumnIndex, int endColumnIndex)
        {
            _worksheet.Columns(startColumnIndex, endColumnIndex).AdjustToContents();
        }

        public void SaveAs(string fileName)
        {
            _workbook.SaveAs(fileName);
        }

        public void Dispose()
        {
            _workbook.Dispose();
        }
    }
}
