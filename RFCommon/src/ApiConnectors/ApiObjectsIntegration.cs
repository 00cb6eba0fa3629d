/*
 * Turns an imported sheet, already loaded as a DataTable, into a list of RawObjectRow records held
 * on ApiObjectsIntegration.Rows. FillImportedRowsFromDataTable maps columns by position, parses
 * the row number and the balance price, and copies the other cells as text. RawObjectRow also
 * carries nullable IDs and other fields that this reader leaves at their defaults.
 */
using Newtonsoft.Json;
using RFCommon.ApiConnectors;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;

namespace RFCommon.ApiConnectors
{
    public class ApiObjectsIntegration
    {
        public List<RawObjectRow> Rows { get; set; }
        public int NumberOfHeaderRows { get; set; }
        public int NumberOfFooterRows { get; set; }
        /// <summary>
        /// Reads each DataRow by fixed column position, in the layout of the imported sheet (tag in
        /// 9, price in 10, IDRow in 11), so every row needs at least 12 columns or indexing throws.
        /// Replaces Rows entirely; an empty table gives an empty list.
        /// </summary>
        public void FillImportedRowsFromDataTable(DataTable importedtable)
        {
            // Each cell is turned to text before parsing, and a DBNull cell becomes an empty
            // string. An empty or non-numeric row number therefore yields -1, and an empty or
            // non-numeric price yields 0, rather than throwing. Parsing follows the current
            // culture, so "1,5" and "1.5" can read differently. Example: a row with "7" in column
            // 11 and "abc" in column 10 gets IDRow 7 and PriceBalanceExternal 0.
            Rows = importedtable.AsEnumerable().Select(m => new RawObjectRow
            {
                IDRow = Int32.TryParse(m[11]?.ToString(), out int w) ? w : -1,
                IDInventory = m[0]?.ToString(),
                IDCategoryExternal = m[1]?.ToString(),
                CategoryName = m[2]?.ToString(),
                IDObjectExternal = m[3]?.ToString(),
                ObjectName = m[4]?.ToString(),
                IDZoneExternal = m[5]?.ToString(),
                ZoneName = m[6]?.ToString(),
                IDResponsibleExternal = m[7]?.ToString(),
                ResponsibleName = m[8]?.ToString(),
                TagsExternal = m[9]?.ToString(),
                PriceBalanceExternal = Decimal.TryParse(m[10]?.ToString(), out decimal d) ? d : 0                
            }).ToList();
        }
    }

    /// <summary>
    /// The table reader sets only the external codes, names, tags, IDRow and balance price.
    /// IDObject, IDZone and the other int? fields stay null after it runs.
    /// </summary>
    public class RawObjectRow
    {
        public int IDRow { get; set; }
        public int? IDSerial { get; set; }
        public string IDInventory { get; set; }

        public int? IDObject { get; set; }
        public string IDObjectExternal { get; set; }
        public string ObjectName { get; set; }
        public string EName { get; set; }
        public int? IDCategory { get; set; }

        public string IDCategoryExternal { get; set; }
        public string CategoryName { get; set; }
        public int? IDZone { get; set; }
        public string IDZoneExternal { get; set; }
        public string ZoneName { get; set; }
        public int? IDResponsible { get; set; }
        public string IDResponsibleExternal { get; set; }
        public string ResponsibleName { get; set; }
        public string TagsExternal { get; set; }

        public decimal? PriceInitialExternal { get; set; }
        public decimal? PriceBalanceExternal { get; set; }
        public string Comment { get; set; }
        public string Status { get; set; }
        public bool Active { get; set; }
        public string SerialNumberExternal { get; set; }
        public string TechPass { get; set; }
        public string FAOwnTyp { get; set; }
        public int RelYear { get; set; }
        public string BrandMark { get; set; }
        public DateTime? InputDate { get; set; }
        public string FAssMark { get; set; }
        public string FALabel { get; set; }
        public string LifeCycle { get; set; }
        public string fISN { get; set; }


    }
}
