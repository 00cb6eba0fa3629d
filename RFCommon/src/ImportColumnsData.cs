using TetrFramework;

namespace RFCommon
{ 
    /// <summary>
    /// Column number and column header for the ID and description columns of one imported list.
    /// </summary>
    public class ImportColumnsData
    {

        public int IDColNo { get; set; }

        public string IDColName { get; set; }

        public int DescriptionColNo { get; set; }

        public string DescriptionColName { get; set; }

    }

    /// <summary>
    /// One column mapping per imported list.
    /// </summary>
    public class MinimalImportColumns
    {
        public ImportColumnsData InventoryIDs { get; set; }

        public ImportColumnsData Categories { get; set; }

        public ImportColumnsData ObjectFamilies { get; set; }
        public ImportColumnsData Responsibles { get; set; }
        public ImportColumnsData Zones { get; set; }
    }


}
