using System;
using System.Collections.Generic;
using System.IO;
using OfficeOpenXml;
using RFCommon;
using TetrFramework;
using Xunit;

// The program's model (GM.gm) is one static instance, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RFCore.Tests
{
    static class TestSupport
    {
        /// <summary>Writes the rows (null = empty cell) into the first sheet of a new xlsx in the temp folder.</summary>
        public static string Xlsx(params object[][] rows)
        {
            var path = Path.Combine(Path.GetTempPath(), "rfcore-" + Guid.NewGuid() + ".xlsx");
            using (var package = new ExcelPackage())
            {
                var sheet = package.Workbook.Worksheets.Add("Sheet1");
                for (int r = 0; r < rows.Length; r++)
                    for (int c = 0; c < rows[r].Length; c++)
                        if (rows[r][c] != null) sheet.Cells[r + 1, c + 1].Value = rows[r][c];
                package.SaveAs(new FileInfo(path));
            }
            return path;
        }

        /// <summary>A fresh program model whose toasts are collected.</summary>
        public static List<RFAlert> NewModelCollectingToasts()
        {
            var toasts = new List<RFAlert>();
            GM.gm = new GM();
            GM.gm.OnToastEvent += (s, a) => { lock (toasts) toasts.Add((RFAlert)a); };
            return toasts;
        }
    }
}
