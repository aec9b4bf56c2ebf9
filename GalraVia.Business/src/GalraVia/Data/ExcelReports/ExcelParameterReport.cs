/*
 * Writes a three-column Excel report of a device's parameters. It adds a title row, then for each
 * distinct parameter group a header row in that group's translation, followed by the group's
 * parameters ordered by Id, each with its translated name and formatted value. Rows are first
 * collected as XlsxRow objects and then written from row 1 down, with header rows merged across A
 * to C, and the file is saved to savePath.
 */
using GalraVia.Entities;
using SpreadsheetLight;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using LanriRen.QUALARO.Shared.Translation;

namespace GalraVia.Data.ExcelReports
{
    public class ExcelParameterReport
    {
        public void SaveReport(string deviceCode, IList<Parameter> parameters, IDictionary<string, object> ParameterValues, CultureInfo currentLanguage, FileInfo savePath)
        {
            var list = new List<XlsxRow>();
            ITranslationEngine translate = global::LanriRen.QUALARO.Shared.Translation.Translation.Engine;
            list.Add(new XlsxRow(translate.TranslateString("ReportForTheValve") + ": " + deviceCode, string.Empty, string.Empty));
            // Distinct compares group objects; a null group, if present, is kept once and gets the
            // "UnknownParameterGroup" header.
            foreach (var parameterGroup in parameters.Select(x => x.ParameterGroup).Distinct())
            {
                if (parameterGroup != null)
                {
                    // Languages other than de, fr, es and it fall back to the English text.
                    switch (currentLanguage.TwoLetterISOLanguageName)
                    {
                        case "de":
                            list.Add(new XlsxRow(parameterGroup.TranslationDE, string.Empty, string.Empty));
                            break;
                        case "fr":
                            list.Add(new XlsxRow(parameterGroup.TranslationFR, string.Empty, string.Empty));
                            break;
                        case "es":
                            list.Add(new XlsxRow(parameterGroup.TranslationES, string.Empty, string.Empty));
                            break;
                        case "it":
                            list.Add(new XlsxRow(parameterGroup.TranslationIT, string.Empty, string.Empty));
                            break;
                        // ReSharper disable once RedundantCaseLabel
                        case "en":
                        default:
                            list.Add(new XlsxRow(parameterGroup.TranslationEN, string.Empty, string.Empty));
                            break;
                    }
                }
                else
                {
                    list.Add(new XlsxRow(translate.TranslateString("UnknownParameterGroup"), string.Empty, string.Empty));
                }

                // Matches on the same group object, so the null group collects every parameter
                // without a group.
                foreach (var parameter in parameters.Where(x => x.ParameterGroup == parameterGroup).OrderBy(x => x.Id))
                {
                    string paraTranslation;
                    switch (currentLanguage.TwoLetterISOLanguageName)
                    {
                        case "de":
                            paraTranslation = parameter.TranslationDE;
                            break;
                        case "fr":
                            paraTranslation = parameter.TranslationFR;
                            break;
                        case "es":
                            paraTranslation = parameter.TranslationES;
                            break;
                        case "it":
                            paraTranslation = parameter.TranslationIT;
                            break;
                        // ReSharper disable once RedundantCaseLabel
                        case "en":
                        default:
                            paraTranslation = parameter.TranslationEN;
                            break;
                    }

                    // Looks the value up by parameter name; a name absent from ParameterValues
                    // leaves the value cell empty.
                    var value = ParameterValues.ContainsKey(parameter.Name) ? this.GetValveValueDescription(ParameterValues[parameter.Name], parameter.Unit, parameter.Multiplicator) : string.Empty;

                    list.Add(new XlsxRow(string.Empty, paraTranslation, value));
                }
            }

            using (var excelDoc = new SLDocument())
            {
                var rowNb = 1;
                foreach (var row in list)
                {
                    // Title and group rows are recognised by empty B and C columns; a parameter
                    // row whose name and value are both empty strings would be merged the same
                    // way.
                    if (row.B == string.Empty && row.C == string.Empty)
                    {
                        // For the third list entry this merges "A3" to "C3".
                        excelDoc.MergeWorksheetCells(string.Format("A{0}", rowNb), string.Format("C{0}", rowNb));
                    }

                    excelDoc.SetCellValue(string.Format("A{0}", rowNb), row.A);
                    excelDoc.SetCellValue(string.Format("B{0}", rowNb), row.B);
                    excelDoc.SetCellValue(string.Format("C{0}", rowNb), row.C);
                    rowNb++;
                }

                excelDoc.AutoFitColumn(1, 3);
                excelDoc.SaveAs(savePath.FullName);
            }
        }

        /// <summary>
        /// Parses the value's text as a float in the current culture and divides it by a nonzero
        /// multiplicator. For "1250" with multiplicator 100 and unit "bar" the result is "12.5bar",
        /// with the decimal separator set by the culture and no space before the unit.
        /// </summary>
        private string GetValveValueDescription(object parameterValue, string unit, int multiplicator)
        {
            float value;
            string description = string.Empty;
            if (parameterValue != null && float.TryParse(parameterValue.ToString(), out value))
            {
                if (multiplicator != 0)
                {
                    value = value / multiplicator;
                }

                description = value.ToString() + unit;
            }
            else
            {
                // Text that does not parse is returned unchanged, and a null value becomes the
                // translated "NotAvailable" text.
                var translate = global::LanriRen.QUALARO.Shared.Translation.Translation.Engine;
                description = (parameterValue == null) ? translate.TranslateString("NotAvailable") : parameterValue.ToString();
            }

            return description;
        }
    }

    /// <summary>
    /// One report row: A holds the title or group text, B the parameter name and C its value.
    /// </summary>
    public class XlsxRow
    {
        public string A;

        public string B;

        public string C;

        public XlsxRow(string A, string B, string C)
        {
            this.A = A;
            this.B = B;
            this.C = C;
        }
    }
}
