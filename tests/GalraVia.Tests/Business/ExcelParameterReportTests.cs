/*
 * Saves a report for three parameters, two in one group and one with no group, to a temporary
 * .xlsx file. It then reopens the file with ClosedXML and checks the first three columns row by
 * row.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ClosedXML.Excel;
using GalraVia.Data.ExcelReports;
using GalraVia.Entities;
using Xunit;

namespace GalraVia.Tests.Business
{
    public class ExcelParameterReportTests
    {
        [Fact]
        public void WritesATitleThenEachGroupWithItsParametersAndScaledValues()
        {
            var ramps = new ParameterGroup { TranslationDE = "Rampen", TranslationEN = "Ramps" };
            var parameters = new List<Parameter>
            {
                new Parameter { Id = 2, Name = "R2", TranslationDE = "Rampe ab", ParameterGroup = ramps, Unit = "ms" },
                new Parameter { Id = 1, Name = "R1", TranslationDE = "Rampe auf", ParameterGroup = ramps, Unit = "ms", Multiplicator = 100 },
                new Parameter { Id = 3, Name = "X9", TranslationDE = "Ohne Gruppe" }
            };
            // R2 gets no value, so its value cell is expected to stay empty; X9's text value is
            // expected to be written as it stands.
            var values = new Dictionary<string, object> { ["R1"] = "1500", ["X9"] = "aus" };
            string path = Path.Combine(Path.GetTempPath(), "GalraVia.Report." + System.Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                new ExcelParameterReport().SaveReport("DFPD", parameters, values, new CultureInfo("de-DE"), new FileInfo(path));

                using (var workbook = new XLWorkbook(path))
                {
                    var sheet = workbook.Worksheet(1);
                    // Joins columns A to C with '|'. For example, "|Rampe auf|15ms" means an empty
                    // A, the German name in B and the value in C.
                    string Row(int row) => sheet.Cell(row, 1).GetString() + "|" + sheet.Cell(row, 2).GetString() + "|" + sheet.Cell(row, 3).GetString();
                    Assert.EndsWith(": DFPD||", Row(1));
                    Assert.Equal("Rampen||", Row(2));
                    Assert.True(sheet.Cell(2, 1).IsMerged());
                    // R1 is expected before R2 although the list holds R2 first. Its value 1500
                    // divided by the Multiplicator 100 gives 15, followed by the unit ms.
                    Assert.Equal("|Rampe auf|15ms", Row(3));
                    Assert.Equal("|Rampe ab|", Row(4));
                    Assert.Equal("|Ohne Gruppe|aus", Row(6));
                    // Row 5, just before the ungrouped parameter, is expected to be merged over A
                    // to C like the group title row; its text is not checked.
                    Assert.True(sheet.Range("A5:C5").IsMerged());
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
