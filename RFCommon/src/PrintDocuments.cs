/*
 * Prints inventory reports, a transfer sheet, a campaign order and barcode labels with
 * System.Drawing.Printing, laying out each page from a stored template of named graphic elements.
 * Each public print method builds a PrintDocument, hooks one PrintPage handler plus onEndPrinting,
 * zeros currPageNo and shows a PrintPreviewDialog, then prints again if the user confirms. A page
 * handler walks the template's elements and draws each one through MakeElement. In its TABLE
 * RECTANGLE case it takes this page's rows by the static page counter and flags, then decides
 * whether another page follows. All paging state is static and shared, so two jobs must not
 * overlap. Labels skip the preview and print one page per printable tag.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Text.Json;
using TetrFramework;
using System.Data;
using Zen.Barcode;
using System.Windows.Forms;


namespace RFCommon
{
    /// <summary>
    /// The print entry points, the page handlers and MakeElement are all static. They pass state to
    /// each other only through the static fields below, so a page's layout depends on what the
    /// previous page or the previous job left in those fields.
    /// </summary>
    public class PrintDocuments
    {
        /// <summary>
        /// A new report is built on every get. It takes the objects whose IDZone equals the current
        /// process zone and that zone's name. If no zone has that ID, FirstOrDefault returns null
        /// and reading ZoneName throws.
        /// </summary>
        public static PrintAllZoneAttachReport current_AllZoneAttachReport
        {
            get
            {
                // Both the list and the zone name are read at the moment of the get. The zone
                // handler reads this property once for its rows and again for its title, so each
                // page queries GM.gm twice, and the two reads can disagree if the data changes in
                // between.
                PrintAllZoneAttachReport doc = new PrintAllZoneAttachReport() { ObjectsByZone = GM.gm.__OBJECTS_INDIVIDUAL.Where(o => o.IDZone == GM.gm.ProcessIDZone).ToList(), CurrentZoneName = GM.gm.__ZONES.FirstOrDefault(zone => zone.ID == GM.gm.ProcessIDZone).ZoneName };
                return doc;
            }
        }

        private DataTable dtTemplate;
        private int PaperHeight = 1100;
        /// <summary>
        /// Zero-based number of the page being drawn, shared by every table report. Each handler
        /// reads it before drawing to find its first row. The table case adds one after a page that
        /// has rows, and the no-rows branch or onEndPrinting puts it back to 0. The CURRENT PAGE
        /// element prints this raw value, so page 0 prints as 0 when that element comes before the
        /// table in the template.
        /// </summary>
        public static int currPageNo = 0;
        public static double D_ = 0.5;
        public int xQ = 0, yQ = 0;

        public DATA_TEMPLATE_CLASS selLABEL;

        /// <summary>
        /// Extra rows a middle page holds beyond rowsPerPage. The table case overwrites it on every
        /// page: 4 in the full and difference reports, 5 in the transfer, 0 in the zone and family
        /// reports. Each handler computes its starting index before the table runs, so that index
        /// uses the value left by the previous page. For page 1 that is the first page's 0, which
        /// gives 15, the row right after the first page.
        /// </summary>
        public static int addRowsForMiddlePage = 0;
        /// <summary>
        /// Running totals printed in the family report's totals line. They grow on every page of
        /// that report, including pages drawn only for the preview, and are cleared in
        /// onEndPrinting.
        /// </summary>
        public static int AllQuantity = 0;
        public static decimal AllSum = 0;
        /// <summary>
        /// Page-role flags that decide which template blocks appear. isFirstPage shows the header
        /// spots, isLastPage shows the signature and explanation spots, and isMiddlePage moves the
        /// table higher and turns on the extra rows. isOnePage, once set on page 1, forces first
        /// and last to true for the rest of that page. The initial values describe page 0 of a
        /// fresh job, and onEndPrinting restores them.
        /// </summary>
        public static bool isOnePage = false;
        public static bool isFirstPage = true;
        public static bool isLastPage = false;
        public static bool isMiddlePage = false;

        public double totali;
        public DataTable AttributesOfSelectedProducts;
        public int startingIndex;


        /// <summary>
        /// Rebuilt from GM.gm on every read (once per printed page), so the report lists the
        /// objects at print time. The second list keeps objects that were added manually or are
        /// marked Missing.
        /// </summary>
        static Document_AllReport current_AllReport => new() { IDCampaign = 1, Date = DateTime.Now, IndividualObjects = (GM.gm.__OBJECTS_INDIVIDUAL).ToList(), MissingAndAdditionalIndividualObjects = GM.gm.__OBJECTS_INDIVIDUAL.Where(o => o.ObjectCreationSource == ObjectCreationSource.Manual || o.Status == StatusOfInventory.Missing).ToList() };
        /// <summary>
        /// Families with ObjQuantity 0 are left out, so they never appear in the family totals
        /// report.
        /// </summary>
        static Document_AllByObjectFamilyReport currentAllByObjectFamily => new() { ObjectFamilis = (GM.gm.__OBJECT_FAMILIES.Where(of => of.ObjQuantity != 0)).ToList(), IndividualObjects = (GM.gm.__OBJECTS_INDIVIDUAL).ToList() };
        /// <summary>
        /// Default transfer used until printTransfer replaces it. The campaign order page also
        /// reads its responsible names.
        /// </summary>
        static Document_InventoryTransfer currentTransfer = new()
        {
            IDSenderResponsible = 1,
            IDReceiverResponsible = 2,
            IDCampaign = 1,
            IDZoneReceiver = 1,
            IDZoneSender = 1,
            CompanyName = "COMPANY NAME",
            Date = DateTime.Now,
            IndividualObjects = GM.gm.__OBJECTS_INDIVIDUAL.Where(o => o.IDSerial <= 279).ToList(),
        };

        /// <summary>
        /// Built once by the static initializer with only MainResponsibleID set, and no method here
        /// replaces it. The order page handler assigns it to doc but draws every element from
        /// template text.
        /// </summary>
        static Document_CampaignOrder currentOrder = new()
        {
            MainResponsibleID = 1

        };

        /// <summary>
        /// Full inventory report in landscape. Its eight columns add up to 980 units
        /// (50+150+200+150+100+100+80+150), and the table's own template X is added to that.
        /// </summary>
        public static void printAllReport()
        {
            PrintDocument pd = new PrintDocument();
            // When ShowDialog opens the preview, the preview calls the PrintPage handler for every
            // page. Print then calls it again for every page, so each handler must be able to
            // start from page 0 twice.
            PrintPreviewDialog ppd = new PrintPreviewDialog();
            ppd.Document = pd;
            pd.DefaultPageSettings.Landscape = true;
            pd.PrintPage += new PrintPageEventHandler(printDocument_AllReport_PrintPage);
            // Hooked on this document only. The reset therefore runs after each pass of this
            // document: once when the preview finishes rendering and once after Print.
            pd.EndPrint += onEndPrinting;
            // currPageNo is static and drives both the row index and the first/last-page flags, so
            // it must be zero before the preview renders page one.
            currPageNo = 0;
            // The preview renders every page once. Print then renders them again, relying on
            // onEndPrinting having reset the static state in between.
            if (ppd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Print reuses the same PrintDocument and handler, so the printed pages read GM.gm
                // again. They can differ from the preview if the data changed while the dialog was
                // open.
                pd.Print();
            }
        }

        /// <summary>
        /// Difference report. It pages like the full report but lists only objects that were added
        /// manually or are marked Missing, with marks under a grouped results header. Its seven
        /// columns add up to 980 units (50+150+200+145*4), also in landscape.
        /// </summary>
        public static void printAllDifProfReport()
        {
            PrintDocument pd = new PrintDocument();
            PrintPreviewDialog ppd = new PrintPreviewDialog();
            ppd.Document = pd;
            pd.DefaultPageSettings.Landscape = true;
            pd.PrintPage += new PrintPageEventHandler(printDocument_AllDifProfReport_PrintPage);
            pd.EndPrint += onEndPrinting;
            currPageNo = 0;
            if (ppd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                pd.Print();
            }
        }

        /// <summary>
        /// Transfer sheet from template 0. Orientation is not set, so the printer's default
        /// applies. The five columns add up to 750 units (50+150+300+125+125).
        /// </summary>
        public static void printTransfer(Document_InventoryTransfer transfer)
        {
            // Stored before the preview because the transfer handler and the campaign order page
            // both read the static currentTransfer rather than a parameter. The value stays after
            // the dialog closes, whether the user printed or cancelled.
            currentTransfer = transfer;
            PrintDocument pd = new PrintDocument();
            PrintPreviewDialog ppd = new PrintPreviewDialog();
            ppd.Document = pd;
            pd.PrintPage += new PrintPageEventHandler(printDocument_TransferReport_PrintPage);
            pd.EndPrint += onEndPrinting;
            currPageNo = 0;
            if (ppd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                pd.Print();
            }
        }
        /// <summary>
        /// Campaign order from template 2: a single page of template text plus two names taken from
        /// currentTransfer. It still hooks onEndPrinting, so printing it also clears any paging
        /// state left by another report.
        /// </summary>
        public static void PrintCampaignOrder()
        {
            PrintDocument pd = new PrintDocument();
            PrintPreviewDialog ppd = new PrintPreviewDialog();
            ppd.Document = pd;
            pd.PrintPage += new PrintPageEventHandler(printDocument_CampaignOrder_PrintPage);
            pd.EndPrint += onEndPrinting;
            currPageNo = 0;
            if (ppd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                pd.Print();
            }
        }

        /// <summary>
        /// Family totals report from template 6, in the printer's default orientation. The four
        /// columns add up to 750 units (50+400+80+220). Its totals are correct only because
        /// onEndPrinting clears AllSum and AllQuantity between the preview pass and the print pass.
        /// </summary>
        public static void printAllByObjectFamily()
        {
            PrintDocument pd = new PrintDocument();
            PrintPreviewDialog ppd = new PrintPreviewDialog();
            ppd.Document = pd;
            pd.PrintPage += new PrintPageEventHandler(printDocument_AllByObjectFamilyReport_PrintPage);
            pd.EndPrint += onEndPrinting;
            currPageNo = 0;
            if (ppd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                pd.Print();
            }
        }
        /// <summary>
        /// Zone report from template 3, explicitly portrait. It lists only objects whose IDZone
        /// equals GM.gm.ProcessIDZone, and its four columns add up to 750 units (50+150+300+250).
        /// </summary>
        public static void printAllZoneAttachReport()
        {
            PrintDocument pd = new PrintDocument();
            PrintPreviewDialog ppd = new PrintPreviewDialog();
            ppd.Document = pd;
            pd.DefaultPageSettings.Landscape = false;
            pd.PrintPage += new PrintPageEventHandler(printDocument_AllZoneAttachReport_PrintPage);
            pd.EndPrint += onEndPrinting;
            currPageNo = 0;
            if (ppd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                pd.Print();
            }
        }

        /// <summary>
        /// Returns currPageNo and rep_currPageNo to 0 and serialsprint to 1, the same values these
        /// fields start with.
        /// </summary>
        private static void Pd_BeginPrint(object sender, PrintEventArgs e)
        {
            currPageNo = 0;
            rep_currPageNo = 0;
            serialsprint = 1;
        }

        public static int rep_currPageNo = 0;
        public static int serialsprint = 1;

        private static IndividualObject product = null;
        /// <summary>
        /// Sets the static product that printBarCodes_PrintPage reads on every page. Because this
        /// state is static, only one label job can run at a time.
        /// </summary>
        public static void PrintBarCode(IIndividualObject io)
        {
            // The as cast gives null when io is some other IIndividualObject type. The
            // PrintableTags check that follows would then throw a NullReferenceException.
            product = io as IndividualObject;
            // With no printable tags nothing is printed at all. This also guarantees the page
            // handler never indexes into an empty list.
            if (product.PrintableTags.Count() == 0)
                return;
            
            PrintDocument pd = new PrintDocument();
            // Takes the first template whose LB_Name contains BARCODE; First throws
            // InvalidOperationException when there is none. printBarCodes_PrintPage repeats the
            // same lookup on every page, so it draws from this template as long as the repository
            // is unchanged.
            var template = PrintTemplates.PrintTemplatesRepository.First(x => x.LB_Name.Contains("BARCODE"));
            // The element whose name contains M A I N gives the label's dimensions. FirstOrDefault
            // returns null when no element matches, and reading its width for the PaperSize below
            // would then throw.
            var data = template.GraphicElements.FirstOrDefault(o => o.ELEMENTName.Contains("M A I N"));
            // The label paper size comes from the template's main element width and height.
            // PaperSize takes hundredths of an inch, so the template dimensions must be in that
            // unit.
            pd.DefaultPageSettings.PaperSize = new PaperSize(template.LB_Name, data.ElementWidth, data.ElementHeight);
            // Near-zero margins, so that template coordinates map almost directly onto the label.
            pd.DefaultPageSettings.Margins = new Margins(1, 1, 1, 1);
            pd.DefaultPageSettings.PrinterResolution = new PrinterResolution() { Kind = PrinterResolutionKind.High, X = 0, Y = 0 };
            // No EndPrint handler is hooked for labels. The page handler keeps its own
            // barcodeCounter and sets it back to 0 on the last page.
            pd.PrintPage += new PrintPageEventHandler(printBarCodes_PrintPage);
            System.Windows.Forms.PrintDialog pppd = new System.Windows.Forms.PrintDialog();
            pppd.Document = pd;
            // Prints straight to the default printer with the label settings above. The
            // PrintDialog is only attached to the document and is never shown here.
            pd.Print();
        }

        /// <summary>
        /// Index into product.PrintableTags of the label being printed. It is static, so it keeps
        /// its value between calls. Only the label page handler advances it or puts it back to 0.
        /// </summary>
        private static int barcodeCounter = 0;
        /// <summary>
        /// Runs after both the preview render and the real print. All the static paging state is
        /// shared by every document in this class. Without this reset, printing after a preview, or
        /// starting a second report, would continue from the old page number, flags and totals.
        /// </summary>
        private static void onEndPrinting(object sender, PrintEventArgs e)
        {
            // Back to the page-0 defaults: the next pass starts with the header blocks shown, the
            // table at its first-page position and no forced single page.
            isOnePage = false;
            isFirstPage = true;
            isLastPage = false;
            isMiddlePage = false;
            // The no-rows branch may already have set this to 0. A run that ended through the
            // last-page branch leaves it at the last page's number plus one, and this reset is
            // what clears that value.
            currPageNo = 0;
            // Otherwise the last page's value would carry into the next job's first index
            // calculation. With 4 left over, page 0 of the next full report would start at (15 +
            // 4) * 0 - 4 = -4.
            addRowsForMiddlePage = 0;
            AllQuantity = 0;
            // AllSum and AllQuantity are accumulated page by page in the family report. They must
            // be zeroed here, or totals from the preview would be added again when printing.
            AllSum = 00;
        }
        /// <summary>
        /// Draws one page of the full inventory report from template 1, listing every individual
        /// object. The PrintDocument calls it again while HasMorePages is true. The handler keeps
        /// no locals between calls, so everything that carries from page to page is held in
        /// currPageNo, addRowsForMiddlePage and the page flags.
        /// </summary>
        public static void printDocument_AllReport_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Chosen by its position in the repository, so reordering PrintTemplatesRepository
            // changes which layout this report uses. The difference report uses the same index 1.
            var template = PrintTemplates.PrintTemplatesRepository[1];
            // Rebuilt from GM.gm for each page. If objects are added or removed between pages,
            // later pages take their rows from a different list, and rows can shift or repeat.
            var doc = current_AllReport;
            int rowsPerPage = 15;
            // Index of the first data row on this page. It uses the middle-page extra rows left
            // over from the previous page. The first page holds 15 rows and each middle page holds
            // 15 + 4 = 19. For example, page 0 starts at 0, page 1 at 15*1 - 0 = 15, and page 2 at
            // 19*2 - 4 = 34 = 15 + 19.
            int index = (rowsPerPage + addRowsForMiddlePage) * currPageNo - addRowsForMiddlePage;
            // Read together with rectTitles through the column index j, which runs from 0 to 7, so
            // both arrays must keep eight entries.
            var rectWidths = new int[] { 50, 150, 200, 150, 100, 100, 80, 150 };
            string[] rectTitles =                {
                    "N", "Գույքի համար", "Հիմնական միջոցի անվանում",
                    "Սկզբն. արժեք","Կուտակված մաշվածք", "Հաշվեկշռային արժեք",
                    "Ոչ պիտան. վերաբերյալ նշում", "Հիմնական միջոցի գտնվելու վայրը"
                };
            // Starting value for each page. Only the TABLE RECTANGLE case can set it to true, so a
            // template whose table element is missing or hidden prints a single page.
            e.HasMorePages = false;
            Color rectColor = Color.LightGray;

            // Both offsets are 0, so elements are placed exactly at their template X and Y.
            int deltaY = 0;
            int deltaX = 0;
            // Both reads use First with the exact name, with two spaces between words, so a
            // template without that element throws before anything is drawn.
            int paperWidth = template.GraphicElements.First(o => o.ELEMENTName == "M A I N  B A C K G R O U N D").ElementWidth;
            int paperHeight = template.GraphicElements.First(o => o.ELEMENTName == "M A I N  B A C K G R O U N D").ElementHeight;
            // Elements are drawn in the order the template lists them. Each MakeElement call fills
            // its rectangle, so a later element paints over an earlier one where they overlap.
            foreach (var item in template.GraphicElements)
            {
                // The element's template size, captured before the table case reshapes this shared
                // object. It gives the header row's height and is written back once the rows are
                // drawn.
                int gelementHeight = item.ElementHeight;
                int gelementWidth = item.ElementWidth;
                // Invisible elements are skipped with no side effects. If TABLE RECTANGLE itself
                // is hidden, currPageNo and the flags never advance.
                if (item.IsVisible)
                {
                    // Math.Round with no mode given rounds halves to the even number, so an X of
                    // 12.5 is placed at 12 and 13.5 at 14.
                    int x = Convert.ToInt32(Math.Round(item.X * 1.0, 0)) + deltaX;
                    int y = Convert.ToInt32(Math.Round(item.Y * 1.0, 0)) + deltaY;

                    // The template's element order matters. The flags and currPageNo change inside
                    // the TABLE RECTANGLE case. So elements listed after the table in the template
                    // see the next page's state, and elements listed before it see this page's
                    // state.
                    switch (item.ELEMENTName)
                    {
                        // The background is drawn at 0,0 with no text, whatever its template
                        // position.
                        case "M A I N  B A C K G R O U N D":
                            MakeElement(item, "", 0, 0, sender, e);
                            break;
                        // Shown on every page with the template's sample text.
                        case "TITLE":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        // HAVELVAT and the spot elements after it appear only while isFirstPage is
                        // true. That holds on page 0, and on a later page for elements after the
                        // table once isOnePage has switched the flag back on.
                        case "HAVELVAT":
                            if (isFirstPage)
                            {
                                MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            }
                            break;
                        case "DATE SPOT":
                            if (isFirstPage)
                            {
                                MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            }

                            break;
                        case "RESPONSIBLE SPOT":
                            if (isFirstPage)
                            {
                                MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            }

                            break;
                        case "PROCESSING REASON SPOT":
                            if (isFirstPage)
                            {
                                MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            }

                            break;
                        case "START DATE SPOT":
                            if (isFirstPage)
                            {
                                MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            }

                            break;
                        case "END DATE SPOT":
                            if (isFirstPage)
                            {
                                MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            }

                            break;
                        // Unlike DATE SPOT, the DATE element is drawn on every page.
                        case "DATE":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        // isLastPage becomes true only inside the table case, and every job ends
                        // on the page where it is set. So this block and the other last-page
                        // blocks appear only when the template lists them after TABLE RECTANGLE.
                        case "EXPLANATION SPOT":
                            if (isLastPage)
                            {
                                MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            }

                            break;
                        case "COMMISSION CHAIRMAN SIGNATURE SPOT":
                            if (isLastPage)
                            {
                                MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            }

                            break;
                        case "COMMISSION MEMBERS SIGNATURE SPOT":
                            if (isLastPage)
                            {
                                MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            }

                            break;
                        case "RESPONSIBLE PERSON":
                            if (isLastPage)
                            {
                                MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            }

                            break;
                        // This prints currPageNo as it is when the element is reached. Whether the
                        // table has already incremented it depends on the element's position in
                        // the template.
                        case "CURRENT PAGE":
                            MakeElement(item, $"{currPageNo}", x, y, sender, e);
                            break;

                        // Draws this page's whole table, then advances the page state. The header
                        // row and all rowsPerPage + addRowsForMiddlePage data lines are always
                        // drawn, real objects first and blank ruled lines after. Then HasMorePages
                        // and the flags are set for the next call.
                        case "TABLE RECTANGLE":
                            int rowCounter = 0;
                            // The first page starts its table lower (y 220), leaving room for the
                            // header blocks drawn only on the first page. Middle pages start at y
                            // 105 and gain 4 extra rows in that space.
                            if (isMiddlePage)
                            {
                                y = 105;
                                addRowsForMiddlePage = 4;
                            }
                            else
                            {
                                y = 220;
                                addRowsForMiddlePage = 0;
                            }

                            // Rows still to print from this page on, using the same row counts as
                            // the index above. For example, with 40 objects on page 2: 40 - (2*19
                            // - 4) = 6.
                            int rowsLeft = doc.IndividualObjects.Count - (currPageNo * (rowsPerPage + addRowsForMiddlePage) - addRowsForMiddlePage);
                            // isOnePage is only ever set while currPageNo is 1, that is, on the
                            // second call of this handler. Once set, it forces the first-page and
                            // last-page blocks together and stops further pages.
                            if (rowsLeft <= rowsPerPage)
                            {
                                if (currPageNo == 1)
                                {
                                    isOnePage = true;
                                }
                            }

                            IndividualObject row;
                            // For example, with 20 objects page 0 draws rows 0 to 14 and leaves 20
                            // > 15, so page 1 follows. On page 1 rowsLeft is 20 - 15 = 5, which
                            // sets isOnePage. That page is then treated as first and last at once,
                            // and paging stops after rows 15 to 19.
                            if (isOnePage)
                            {
                                isFirstPage = true;
                                isLastPage = true;
                                e.HasMorePages = false;
                            }

                            var opEx = "";
                            int opX = x;

                            // With no rows left, not even the column titles are drawn. With an
                            // empty object list, page 0 shows no table at all, and the else branch
                            // below ends the job.
                            if (rowsLeft >= 1)
                            {
                                // One iteration more than the row count, because iteration 0 draws
                                // the column titles. Past the end of the list, each row is a blank
                                // IndividualObject, so the grid is always drawn full height.
                                for (int i = 0; i < rowsPerPage + addRowsForMiddlePage + 1; i++)
                                {
                                    if (index <= doc.IndividualObjects.Count - 1)
                                    {
                                        row = doc.IndividualObjects[index];
                                    }
                                    else
                                    {
                                        row = new IndividualObject();
                                    }

                                    // The header row keeps the template's own height, and data
                                    // rows are fixed at 30. Changing 30 changes how many rows fit
                                    // before the page bottom.
                                    if (i == 0)
                                    {
                                        item.ElementHeight = gelementHeight;
                                    }
                                    else
                                    {
                                        item.ElementHeight = 30;
                                    }

                                    // Eight cells per row, left to right, each as wide as its
                                    // rectWidths entry. x moves by that width after each cell and
                                    // goes back to opX before the next row.
                                    for (int j = 0; j < 8; j++)
                                    {
                                        if (i == 0)
                                        {
                                            opEx = rectTitles[j];
                                        }
                                        else
                                        {
                                            // A row whose IDSerial is not positive prints empty
                                            // cells. This is how padding rows past the end of the
                                            // list stay blank but still show as ruled cells.
                                            if (row.IDSerial > 0)
                                            {
                                                switch (j)
                                                {
                                                    case 0:
                                                        // The running number is 1-based and continues across
                                                        // pages, because index keeps counting across pages.
                                                        opEx = $"{index + 1}";
                                                        break;
                                                    case 1:
                                                        // A null inventory number, family name or zone name
                                                        // prints as an empty cell.
                                                        opEx = row.IDInventory ?? "";
                                                        break;
                                                    case 2:
                                                        opEx = row.ObjectFamilyName ?? "";
                                                        break;
                                                    case 7:
                                                        opEx = row.ZoneName ?? "";
                                                        break;
                                                    // Columns 3 to 6 have titles but no data source
                                                    // here, so they always print empty.
                                                    default:
                                                        opEx = "";
                                                        break;
                                                }
                                            }
                                            else
                                            {
                                                opEx = "";
                                            }
                                        }
                                        // The shared template element is resized for each cell and
                                        // passed to MakeElement, which builds the cell's rectangle
                                        // from its width and height.
                                        item.ElementWidth = rectWidths[j];
                                        MakeElement(item, opEx, x, y, sender, e);
                                        x += item.ElementWidth;
                                    }
                                    // The header row does not consume a list entry, so index only
                                    // advances on data rows.
                                    if (i != 0)
                                        index++;
                                    rowCounter++;
                                    opEx = "";
                                    x = opX;
                                    // Rows stack by the height just used: the header's template
                                    // height, then 30 for each data row. For example, with a
                                    // first-page header 40 high, the fifteenth data row ends at
                                    // 220 + 40 + 15*30 = 710.
                                    y += item.ElementHeight;
                                }

                                // ElementHeight and ElementWidth were changed on the shared
                                // template element to draw each cell. They must be restored here,
                                // otherwise the next page and the next document would see the last
                                // cell's size.
                                item.ElementHeight = gelementHeight;
                                item.ElementWidth = gelementWidth;
                            }


                            // Decides whether another page follows. The last page is the one whose
                            // remaining rows fit into the rows available on a middle page. That
                            // page turns on the last-page blocks (signatures, explanation) and
                            // stops paging.
                            if (rowsLeft > 0)
                            {
                                currPageNo++;
                                e.HasMorePages = true;
                                isFirstPage = false;
                                isMiddlePage = true;
                                // rowsLeft counts rows from this page's first row, so this asks
                                // whether the page just drawn held all of them. For example, with
                                // 34 objects page 0 holds 15 and leaves 34 > 15. Page 1 holds 19,
                                // and its rowsLeft of 19 makes it the last page.
                                if (rowsLeft <= rowsPerPage + addRowsForMiddlePage)
                                {
                                    isMiddlePage = false;
                                    isLastPage = true;
                                    e.HasMorePages = false;
                                }

                                // On page 1, isOnePage overrides the middle or last result above:
                                // both flags stay true and no page follows.
                                if (isOnePage)
                                {
                                    isFirstPage = true;
                                    isLastPage = true;
                                    e.HasMorePages = false;
                                }
                            }
                            else
                            {
                                // Reached only when this page started with no rows left, for
                                // example page 0 of an empty list. The job ends at once, and the
                                // counter and flags return to page-0 values even before
                                // onEndPrinting runs.
                                e.HasMorePages = false;
                                currPageNo = 0;
                                isFirstPage = true;
                                isMiddlePage = false;
                                isLastPage = false;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Draws one page of the difference report from the same template 1 as the full report.
        /// Rows come from MissingAndAdditionalIndividualObjects. Columns 3 to 6 sit under a
        /// three-tier header, and only columns 3 and 5 get values.
        /// </summary>
        public static void printDocument_AllDifProfReport_PrintPage(object sender, PrintPageEventArgs e)
        {
            var template = PrintTemplates.PrintTemplatesRepository[1];
            var doc = current_AllReport;
            int rowsPerPage = 15;
            // Same row arithmetic as the full report, but applied to
            // MissingAndAdditionalIndividualObjects. For example, page 1 starts at 15 and page 2
            // at 34.
            int index = (rowsPerPage + addRowsForMiddlePage) * currPageNo - addRowsForMiddlePage;
            // Seven column widths, while rectTitles has eight entries. Only titles 0 to 2 are
            // printed as plain headers, and column 3 opens the grouped block drawn below.
            var rectWidths = new int[] { 50, 150, 200, 145, 145, 145, 145 };
            string[] rectTitles =                {
                    "N", "Գույքի համար", "Հիմնական միջոցի անվանում",
                    "Սկզբն. արժեք","Կուտակված մաշվածք", "Հաշվեկշռային արժեք",
                    "Ոչ պիտան. վերաբերյալ նշում", "Հիմնական միջոցի գտնվելու վայրը"
                };
            // Three tiers of the grouped header over columns 3 to 6. Tier 0 has 1 cell, tier 1 has
            // 2 cells, and tier 2 has 4 cells, read as colRowStat[tier, cell].
            string[,] colRowStat = { { "Գույքագրման արդյունքներ", "", "", "" }, { "Ավելցուկ", "Պակասորդ", "", "" }, { "Քանակ", "Գումար", "Քանակ", "Գումար" } };
            e.HasMorePages = false;
            Color rectColor = Color.LightGray;
            int deltaY = 0;
            int deltaX = 0;
            int paperWidth = template.GraphicElements.First(o => o.ELEMENTName == "M A I N  B A C K G R O U N D").ElementWidth;
            int paperHeight = template.GraphicElements.First(o => o.ELEMENTName == "M A I N  B A C K G R O U N D").ElementHeight;
            foreach (var item in template.GraphicElements)
            {
                int gelementHeight = item.ElementHeight;
                int gelementWidth = item.ElementWidth;
                if (item.IsVisible)
                {
                    int x = Convert.ToInt32(Math.Round(item.X * 1.0, 0)) + deltaX;
                    int y = Convert.ToInt32(Math.Round(item.Y * 1.0, 0)) + deltaY;

                    // Handles the same header, signature and table elements as the full report
                    // except DATE. A DATE element in template 1 is therefore drawn on the full
                    // report but not here.
                    switch (item.ELEMENTName)
                    {
                        case "M A I N  B A C K G R O U N D":
                            MakeElement(item, "", 0, 0, sender, e);
                            break;
                        case "TITLE":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        case "HAVELVAT":
                            if (isFirstPage)
                            {
                                MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            }
                            break;
                        case "DATE SPOT":
                            if (isFirstPage)
                            {
                                MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            }

                            break;
                        case "RESPONSIBLE SPOT":
                            if (isFirstPage)
                            {
                                MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            }

                            break;
                        case "PROCESSING REASON SPOT":
                            if (isFirstPage)
                            {
                                MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            }

                            break;
                        case "START DATE SPOT":
                            if (isFirstPage)
                            {
                                MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            }

                            break;
                        case "END DATE SPOT":
                            if (isFirstPage)
                            {
                                MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            }

                            break;
                        case "EXPLANATION SPOT":
                            if (isLastPage)
                            {
                                MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            }

                            break;
                        case "COMMISSION CHAIRMAN SIGNATURE SPOT":
                            if (isLastPage)
                            {
                                MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            }

                            break;
                        case "COMMISSION MEMBERS SIGNATURE SPOT":
                            if (isLastPage)
                            {
                                MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            }

                            break;
                        case "RESPONSIBLE PERSON":
                            if (isLastPage)
                            {
                                MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            }

                            break;
                        case "CURRENT PAGE":
                            MakeElement(item, $"{currPageNo}", x, y, sender, e);
                            break;
                        case "TABLE RECTANGLE":
                            int rowCounter = 0;
                            if (isMiddlePage)
                            {
                                y = 105;
                                addRowsForMiddlePage = 4;
                            }
                            else
                            {
                                y = 220;
                                addRowsForMiddlePage = 0;
                            }
                            // Counts only the missing and additional objects, so the number of
                            // pages follows this shorter list.
                            int rowsLeft = doc.MissingAndAdditionalIndividualObjects.Count - (currPageNo * (rowsPerPage + addRowsForMiddlePage) - addRowsForMiddlePage);
                            if (rowsLeft <= rowsPerPage)
                            {
                                if (currPageNo == 1)
                                {
                                    isOnePage = true;
                                }
                            }

                            IndividualObject row;
                            if (isOnePage)
                            {
                                isFirstPage = true;
                                isLastPage = true;
                                e.HasMorePages = false;
                            }

                            var opEx = "";
                            int opX = x;

                            if (rowsLeft >= 1)
                            {
                                for (int i = 0; i < rowsPerPage + addRowsForMiddlePage + 1; i++)
                                {
                                    if (index <= doc.MissingAndAdditionalIndividualObjects.Count - 1)
                                    {
                                        row = doc.MissingAndAdditionalIndividualObjects[index];
                                    }
                                    else
                                    {
                                        row = new IndividualObject();
                                    }

                                    if (i == 0)
                                    {
                                        item.ElementHeight = gelementHeight;
                                    }
                                    else
                                    {
                                        item.ElementHeight = 30;
                                    }

                                    // Seven cells per data row. On the header row the loop stops
                                    // at j 3 after drawing the grouped block, so rectTitles
                                    // entries 3 to 7 never print.
                                    for (int j = 0; j < 7; j++)
                                    {
                                        if (i == 0)
                                        {
                                            int delta = 1;
                                            opEx = rectTitles[j];
                                            // Column 3 of the header row draws all of columns 3 to
                                            // 6 as a three-tier block. Each tier is a third of the
                                            // header height. The widths are 145*4 = 580, then 2 *
                                            // 290, then 4 * 145, all starting at the same x.
                                            if (j == 3)
                                            {
                                                int oldX = x;
                                                // Integer division: a header 50 high gives tiers of
                                                // 16, so the three tiers cover 48. The data rows
                                                // then begin 2 units above the bottom of the first
                                                // three title cells, which keep the full height.
                                                item.ElementHeight = gelementHeight / 3;
                                                for (int k = 0; k < 3; k++)
                                                {
                                                    switch (k)
                                                    {
                                                        case 0:
                                                            delta = 1;
                                                            // Tier 0 covers all four columns as one cell, 145 *
                                                            // 4 = 580 wide.
                                                            item.ElementWidth = rectWidths[j] * 4;
                                                            break;
                                                        case 1: delta = 2; item.ElementWidth = rectWidths[j] * 2; break;
                                                        case 2: delta = 4; item.ElementWidth = rectWidths[j]; break;
                                                    }
                                                    // Each tier starts again at the column-3 x, so the
                                                    // three tiers sit directly above one another.
                                                    x = oldX;
                                                    // delta is the number of cells in this tier, and
                                                    // colRowStat[k, r] gives their text. The empty
                                                    // entries at the end of tiers 0 and 1 are never
                                                    // read.
                                                    for (int r = 0; r < delta; r++)
                                                    {
                                                        MakeElement(item, colRowStat[k, r], x, y, sender, e);
                                                        x += item.ElementWidth;
                                                    }
                                                    // y moves down only between tiers. The third tier's
                                                    // height is added by the row step after the loop.
                                                    // Together the three thirds make up one full header
                                                    // height.
                                                    if (k != 2)
                                                    {
                                                        y += item.ElementHeight;
                                                    }
                                                }
                                                // This break leaves the column loop, so columns 4 to
                                                // 6 get no separate title cells. Their titles are
                                                // already covered by the grouped block.
                                                break;
                                            }
                                            else if (j > 3)
                                                break;
                                        }
                                        else
                                        {
                                            if (row.IDSerial > 0)
                                            {
                                                switch (j)
                                                {
                                                    case 0:
                                                        // Numbered by position in the filtered list, so
                                                        // these numbers do not match the full report's
                                                        // numbers for the same object.
                                                        opEx = $"{index + 1}";
                                                        break;
                                                    case 1:
                                                        opEx = row.IDInventory ?? "";
                                                        break;
                                                    case 2:
                                                        opEx = row.ObjectFamilyName ?? "";
                                                        break;
                                                    case 3:
                                                        // A 1 in the first quantity column marks an object
                                                        // added by hand.
                                                        if (row.ObjectCreationSource == ObjectCreationSource.Manual)
                                                        {
                                                            opEx = $"{1}";
                                                        }
                                                        else
                                                        {
                                                            opEx = "";
                                                        }
                                                        break;
                                                    case 5:
                                                        // A null InventoryStatus gives null, and null ==
                                                        // false is false. So objects without a status leave
                                                        // this column empty.
                                                        if (row.InventoryStatus?.IsConsideredFound == false)
                                                        {
                                                            opEx = $"{1}";
                                                        }
                                                        else
                                                        {
                                                            opEx = "";
                                                        }
                                                        break;
                                                    default:
                                                        opEx = "";
                                                        break;
                                                }
                                            }
                                            else
                                            {
                                                opEx = "";
                                            }
                                        }
                                        item.ElementWidth = rectWidths[j];
                                        MakeElement(item, opEx, x, y, sender, e);
                                        x += item.ElementWidth;
                                    }
                                    if (i != 0)
                                        index++;
                                    rowCounter++;
                                    opEx = "";
                                    x = opX;
                                    y += item.ElementHeight;
                                }

                                item.ElementHeight = gelementHeight;
                                item.ElementWidth = gelementWidth;
                            }

                            if (rowsLeft > 0)
                            {
                                currPageNo++;
                                e.HasMorePages = true;
                                isFirstPage = false;
                                isMiddlePage = true;
                                // Same last-page test as the full report, applied to the shorter
                                // list. With 12 such objects page 0 holds them all; with 20, page
                                // 1 takes the last 5 and also sets isOnePage.
                                if (rowsLeft <= rowsPerPage + addRowsForMiddlePage)
                                {
                                    isMiddlePage = false;
                                    isLastPage = true;
                                    e.HasMorePages = false;
                                }

                                if (isOnePage)
                                {
                                    isFirstPage = true;
                                    isLastPage = true;
                                    e.HasMorePages = false;
                                }
                            }
                            else
                            {
                                e.HasMorePages = false;
                                currPageNo = 0;
                                isFirstPage = true;
                                isMiddlePage = false;
                                isLastPage = false;
                            }
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Draws one page of the zone report from template 3. Every page has the same 28 data
        /// lines, because addRowsForMiddlePage is 0 on both branches; middle pages only move the
        /// table to y 150.
        /// </summary>
        public static void printDocument_AllZoneAttachReport_PrintPage(object sender, PrintPageEventArgs e)
        {
            var template = PrintTemplates.PrintTemplatesRepository[3];
            var doc = PrintDocuments.current_AllZoneAttachReport;
            // 28 rows per page with no middle-page extra rows. Each page therefore starts 28 rows
            // further: page 0 at 0, page 1 at 28.
            int rowsPerPage = 28;
            int index = (rowsPerPage + addRowsForMiddlePage) * currPageNo - addRowsForMiddlePage;
            var rectWidths = new int[] { 50, 150, 300, 250 };
            string[] rectTitles =
                {
                    "N", "Գույքի համար", "Անվանում",
                    "Պատասխանատու"
                };
            e.HasMorePages = false;
            Color rectColor = Color.LightGray;
            int deltaY = 0;
            int deltaX = 0;
            int paperWidth = template.GraphicElements.First(o => o.ELEMENTName == "M A I N  B A C K G R O U N D").ElementWidth;
            int paperHeight = template.GraphicElements.First(o => o.ELEMENTName == "M A I N  B A C K G R O U N D").ElementHeight;
            foreach (var item in template.GraphicElements)
            {
                int gelementHeight = item.ElementHeight;
                int gelementWidth = item.ElementWidth;
                if (item.IsVisible)
                {
                    int x = Convert.ToInt32(Math.Round(item.X * 1.0, 0)) + deltaX;
                    int y = Convert.ToInt32(Math.Round(item.Y * 1.0, 0)) + deltaY;

                    switch (item.ELEMENTName)
                    {
                        case "M A I N  B A C K G R O U N D":
                            MakeElement(item, "", 0, 0, sender, e);
                            break;
                        case "TITLE":
                            // The title is the zone name, not the template's sample text. The
                            // property getter rebuilds the report to read it.
                            MakeElement(item, current_AllZoneAttachReport.CurrentZoneName, x, y, sender, e);
                            break;
                        case "DATE":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        case "CURRENT PAGE":
                            MakeElement(item, $"{currPageNo}", x, y, sender, e);
                            break;
                        // DATETIME, like DATE, prints the template's sample text and not the
                        // current time.
                        case "DATETIME":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        case "TABLE RECTANGLE":
                            int rowCounter = 0;
                            if (isMiddlePage)
                            {
                                y = 150;
                                addRowsForMiddlePage = 0;
                            }
                            else
                            {
                                // A first page takes the table position from the template. A later
                                // page starts at y 150.
                                y = item.Y;
                                addRowsForMiddlePage = 0;
                            }

                            // For example, with 30 objects page 0 draws rows 0 to 27 and leaves 30
                            // > 28. Page 1 starts at 28 with rowsLeft 2, which sets isOnePage. It
                            // ends the job with rows 28 and 29 followed by 26 blank lines.
                            int rowsLeft = doc.ObjectsByZone.Count - (currPageNo * (rowsPerPage + addRowsForMiddlePage) - addRowsForMiddlePage);
                            if (rowsLeft <= rowsPerPage)
                            {
                                if (currPageNo == 1)
                                {
                                    isOnePage = true;
                                }
                            }

                            // Assigned up front so the variable has a value even when no rows are
                            // drawn. Each loop line replaces it.
                            IndividualObject row = new();
                            if (isOnePage)
                            {
                                isFirstPage = true;
                                isLastPage = true;
                                e.HasMorePages = false;
                            }

                            var opEx = "";
                            int opX = x;

                            // For an integer, rowsLeft > 0 is the same test as rowsLeft >= 1 in
                            // the first two reports.
                            if (rowsLeft > 0)
                            {
                                for (int i = 0; i < rowsPerPage + addRowsForMiddlePage + 1; i++)
                                {
                                    if (index <= doc.ObjectsByZone.Count - 1)
                                    {
                                        row = doc.ObjectsByZone[index];
                                    }
                                    else
                                    {
                                        row = new IndividualObject();
                                    }

                                    if (i == 0)
                                    {
                                        item.ElementHeight = gelementHeight;
                                    }
                                    else
                                    {
                                        item.ElementHeight = 30;
                                    }

                                    for (int j = 0; j < 4; j++)
                                    {
                                        if (i == 0)
                                        {
                                            opEx = rectTitles[j];
                                        }
                                        else
                                        {
                                            if (row.IDSerial > 0)
                                            {
                                                switch (j)
                                                {
                                                    case 0:
                                                        opEx = $"{index + 1}";
                                                        break;
                                                    case 1:
                                                        opEx = row.IDInventory ?? "";
                                                        break;
                                                    case 2:
                                                        opEx = row.ObjectFamilyName ?? "";
                                                        break;
                                                    case 3:
                                                        // Responsible is formatted through its ToString. A
                                                        // null value prints as empty text.
                                                        opEx = $"{row.Responsible}";
                                                        break;
                                                    default:
                                                        opEx = "";
                                                        break;
                                                }
                                            }
                                            else
                                            {
                                                opEx = "";
                                            }
                                        }
                                        item.ElementWidth = rectWidths[j];
                                        MakeElement(item, opEx, x, y, sender, e);
                                        x += item.ElementWidth;
                                    }
                                    if (i != 0)
                                        index++;
                                    rowCounter++;
                                    opEx = "";
                                    x = opX;
                                    y += item.ElementHeight;
                                }

                                item.ElementHeight = gelementHeight;
                                item.ElementWidth = gelementWidth;
                            }

                            if (rowsLeft > 0)
                            {
                                currPageNo++;
                                e.HasMorePages = true;
                                isFirstPage = false;
                                isMiddlePage = true;
                                // This report and the transfer and family reports use a strict "<"
                                // here, unlike the "<=" in the first two. With exactly 28 rows
                                // left, this counts as not yet the last page, so one more page is
                                // requested.
                                if (rowsLeft <= rowsPerPage + addRowsForMiddlePage)
                                {
                                    isMiddlePage = false;
                                    isLastPage = true;
                                    e.HasMorePages = false;
                                }

                                if (isOnePage)
                                {
                                    isFirstPage = true;
                                    isLastPage = true;
                                    e.HasMorePages = false;
                                }
                            }
                            else
                            {
                                e.HasMorePages = false;
                                currPageNo = 0;
                                isFirstPage = true;
                                isMiddlePage = false;
                                isLastPage = false;
                            }
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Draws one page of a transfer sheet from template 0. The first page holds 18 rows
        /// starting at the template's table Y, and middle pages hold 23 starting at y 150.
        /// Responsible names fill the header lines on the first page and the signature lines on the
        /// last.
        /// </summary>
        public static void printDocument_TransferReport_PrintPage(object sender, PrintPageEventArgs e)
        {
            var template = PrintTemplates.PrintTemplatesRepository[0];
            var doc = currentTransfer;
            int rowsPerPage = 18;
            // 18 rows on the first page and 23 on middle pages (18 + 5). For example, page 1
            // starts at 18 and page 2 at 23*2 - 5 = 41.
            int index = (rowsPerPage + addRowsForMiddlePage) * currPageNo - addRowsForMiddlePage;
            // Indexed by j from 0 to 4, together with rectTitles.
            var rectWidths = new int[] { 50, 150, 300, 125, 125 };
            string[] rectTitles =
                {
                    "N", "Գույքի համար", "Անվանում",
                    "Ուղարկող գոտի", "Ընդունող գոտի"
                };
            e.HasMorePages = false;
            Color rectColor = Color.LightGray;
            int deltaY = 0;
            int deltaX = 0;
            int paperWidth = template.GraphicElements.First(o => o.ELEMENTName == "M A I N  B A C K G R O U N D").ElementWidth;
            int paperHeight = template.GraphicElements.First(o => o.ELEMENTName == "M A I N  B A C K G R O U N D").ElementHeight;
            foreach (var item in template.GraphicElements)
            {
                int gelementHeight = item.ElementHeight;
                int gelementWidth = item.ElementWidth;
                if (item.IsVisible)
                {
                    int x = Convert.ToInt32(Math.Round(item.X * 1.0, 0)) + deltaX;
                    int y = Convert.ToInt32(Math.Round(item.Y * 1.0, 0)) + deltaY;

                    switch (item.ELEMENTName)
                    {
                        case "M A I N  B A C K G R O U N D":
                            MakeElement(item, "", 0, 0, sender, e);
                            break;
                        case "TITLE":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        // Both top spots need isFirstPage and read SenderResponsible and
                        // ReceiverResponsible from the stored transfer. If either responsible is
                        // null, reading Name throws.
                        case "TOP SENDER SPOT":
                            if (isFirstPage)
                            {
                                // The responsible name replaces a run of exactly 26 underscores in
                                // the template text. If the template's placeholder differs in
                                // length, the line prints unchanged.
                                MakeElement(item, item.SAMPLEData.Replace("__________________________", currentTransfer.SenderResponsible.Name), x, y, sender, e);
                            }

                            break;
                        case "TOP RESIVER SPOT":
                            if (isFirstPage)
                            {
                                MakeElement(item, item.SAMPLEData.Replace("__________________________", currentTransfer.ReceiverResponsible.Name), x, y, sender, e);
                            }

                            break;
                        // SENDER and RESIVER print fixed template text on every page.
                        case "SENDER":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;

                        case "RESIVER":

                            MakeElement(item, item.SAMPLEData, x, y, sender, e);

                            break;
                        case "DATE":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        case "TABLE RECTANGLE":
                            int rowCounter = 0;
                            if (isMiddlePage)
                            {
                                y = 150;
                                // Middle pages gain 5 rows: 18 + 5 = 23 data lines from y 150.
                                addRowsForMiddlePage = 5;
                            }
                            else
                            {
                                y = item.Y;
                                addRowsForMiddlePage = 0;
                            }

                            // For example, with 30 objects page 0 draws rows 0 to 17 and leaves 30
                            // > 18. On page 1, rowsLeft is 30 - (23 - 5) = 12, which sets
                            // isOnePage. The job ends after rows 18 to 29 and 11 blank lines.
                            int rowsLeft = doc.IndividualObjects.Count - (currPageNo * (rowsPerPage + addRowsForMiddlePage) - addRowsForMiddlePage);
                            if (rowsLeft <= rowsPerPage)
                            {
                                if (currPageNo == 1)
                                {
                                    isOnePage = true;
                                }
                            }

                            IndividualObject row = new IndividualObject();
                            Transaction transaction = new Transaction();
                            if (isOnePage)
                            {
                                isFirstPage = true;
                                isLastPage = true;
                                e.HasMorePages = false;
                            }

                            var opEx = "";
                            int opX = x;

                            if (rowsLeft > 0)
                            {
                                for (int i = 0; i < rowsPerPage + addRowsForMiddlePage + 1; i++)
                                {
                                    if (index <= doc.IndividualObjects.Count - 1)
                                    {
                                        row = doc.IndividualObjects[index];
                                        // Transactions is indexed in parallel with
                                        // IndividualObjects. It must have at least as many
                                        // entries, in the same order, or this throws or pairs a
                                        // row with the wrong zones.
                                        transaction = doc.Transactions[index];
                                    }
                                    else
                                    {
                                        row = new IndividualObject();
                                        transaction = new Transaction();
                                    }

                                    if (i == 0)
                                    {
                                        item.ElementHeight = gelementHeight;
                                    }
                                    else
                                    {
                                        item.ElementHeight = 30;
                                    }

                                    for (int j = 0; j < 5; j++)
                                    {
                                        if (i == 0)
                                        {
                                            opEx = rectTitles[j];
                                        }
                                        else
                                        {
                                            if (row.IDSerial > 0)
                                            {
                                                switch (j)
                                                {
                                                    case 0:
                                                        opEx = $"{index + 1}";
                                                        break;
                                                    case 1:
                                                        opEx = row.IDInventory ?? "";
                                                        break;
                                                    case 2:
                                                        opEx = row.ObjectFamilyName ?? "";
                                                        break;
                                                    // The zone columns come from the transaction at the
                                                    // same index, not from the object itself.
                                                    case 3: opEx = transaction.ZoneSenderName ?? ""; break;
                                                    case 4: opEx = transaction.ZoneReceiverName ?? ""; break;
                                                    default:
                                                        opEx = "";
                                                        break;
                                                }
                                            }
                                            else
                                            {
                                                opEx = "";
                                            }
                                        }
                                        item.ElementWidth = rectWidths[j];
                                        MakeElement(item, opEx, x, y, sender, e);
                                        x += item.ElementWidth;
                                    }
                                    if (i != 0)
                                        index++;
                                    rowCounter++;
                                    opEx = "";
                                    x = opX;
                                    y += item.ElementHeight;
                                }

                                item.ElementHeight = gelementHeight;
                                item.ElementWidth = gelementWidth;
                            }
                            if (rowsLeft > 0)
                            {
                                currPageNo++;
                                e.HasMorePages = true;
                                isFirstPage = false;
                                isMiddlePage = true;
                                if (rowsLeft <= rowsPerPage + addRowsForMiddlePage)
                                {
                                    isMiddlePage = false;
                                    isLastPage = true;
                                    e.HasMorePages = false;
                                }

                                if (isOnePage)
                                {
                                    isFirstPage = true;
                                    isLastPage = true;
                                    e.HasMorePages = false;
                                }
                            }
                            else
                            {
                                e.HasMorePages = false;
                                currPageNo = 0;
                                isFirstPage = true;
                                isMiddlePage = false;
                                isLastPage = false;
                            }
                            break;
                        // Like the other last-page blocks, the bottom signature names appear only
                        // when the template lists them after TABLE RECTANGLE, because only the
                        // table case sets isLastPage.
                        case "SENDER SPOT":
                            if (isLastPage)
                            {
                                // The bottom signature lines use a 31-underscore placeholder,
                                // unlike the 26 used at the top.
                                MakeElement(item, item.SAMPLEData.Replace("_______________________________", currentTransfer.SenderResponsible.Name), x, y, sender, e);
                            }

                            break;
                        case "RESIVER SPOT":
                            if (isLastPage)
                            {
                                MakeElement(item, item.SAMPLEData.Replace("_______________________________", currentTransfer.ReceiverResponsible.Name), x, y, sender, e);
                            }

                            break;
                        case "SPOT (LINE)":
                            if (isLastPage)
                            {
                                MakeElement(item, item.SAMPLEData, x, y, sender, e);
                                // The same element is drawn twice, 350 units apart, giving the
                                // sender and receiver their own signature line from one template
                                // entry.
                                MakeElement(item, item.SAMPLEData, x + 350, y, sender, e);
                            }

                            break;
                        // Doubled with the same 350 offset as SPOT (LINE), so each pair keeps the
                        // same horizontal spacing.
                        case "SUB STRING":
                            if (isLastPage)
                            {
                                MakeElement(item, item.SAMPLEData, x, y, sender, e);
                                MakeElement(item, item.SAMPLEData, x + 350, y, sender, e);
                            }

                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Draws the single-page campaign order from template 2. A fixed set of named elements
        /// print their sample text, and two of them have responsible names put in.
        /// </summary>
        public static void printDocument_CampaignOrder_PrintPage(object sender, PrintPageEventArgs e)
        {
            #region StatusOfInventoryReport


            var template = PrintTemplates.PrintTemplatesRepository[2];
            var doc = currentOrder;
            // This page has no table, so its row variables are unused. Nothing here sets
            // HasMorePages to true, so the order always prints on one page.
            int rowsPerPage = addRowsForMiddlePage;
            int index = (rowsPerPage + addRowsForMiddlePage) * currPageNo - addRowsForMiddlePage;
            var rectWidths = new int[] { 50, 150, 300, 250 };
            string[] rectTitles =
                {
                    "N", "Գույքի համար", "Անվանում",
                    "Գոտի"
                };
            e.HasMorePages = false;
            Color rectColor = Color.LightGray;
            int deltaY = 0;
            int deltaX = 0;
            int paperWidth = template.GraphicElements.First(o => o.ELEMENTName == "M A I N  B A C K G R O U N D").ElementWidth;
            int paperHeight = template.GraphicElements.First(o => o.ELEMENTName == "M A I N  B A C K G R O U N D").ElementHeight;
            foreach (var item in template.GraphicElements)
            {
                int gelementHeight = item.ElementHeight;
                int gelementWidth = item.ElementWidth;
                if (item.IsVisible)
                {
                    int x = Convert.ToInt32(Math.Round(item.X * 1.0, 0)) + deltaX;
                    int y = Convert.ToInt32(Math.Round(item.Y * 1.0, 0)) + deltaY;

                    // An element whose name has no case here is skipped, so a new element added to
                    // template 2 needs its own case before it prints.
                    switch (item.ELEMENTName)
                    {
                        case "M A I N  B A C K G R O U N D":
                            MakeElement(item, "", 0, 0, sender, e);
                            break;
                        case "TITLE":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        case "AKT TEXT 1":
                            // This single page sees isFirstPage as true as long as the previous
                            // job ended through onEndPrinting.
                            if (isFirstPage)
                            {
                                // The names come from currentTransfer, not from currentOrder. They
                                // show whichever transfer was printed last, or the default one.
                                MakeElement(item, item.SAMPLEData.Replace("__________________________", currentTransfer.SenderResponsible.Name), x, y, sender, e);
                            }

                            break;
                        case "AKT TEXT 2":
                            if (isFirstPage)
                            {
                                MakeElement(item, item.SAMPLEData.Replace("__________________________", currentTransfer.ReceiverResponsible.Name), x, y, sender, e);
                            }

                            break;
                        case "SENDER":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;

                        case "RESIVER":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        case "DATE":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        // Prints the template's sample text; the CompanyName stored on the
                        // transfer is not read here.
                        case "COMPANY NAME":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        case "KAZMAKERPUTYAN AKTIVNER":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        case "HAVELVAC":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        case "HASTATVAC":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        case "SPOT LINE":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        case "KAZMAKERPUTYAN ANVANUM":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        case "HRAMAN":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        case "DATETIME":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        case "GUYKAGRUM":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        case "HANDNAZOHOVI NAHAGAH":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        case "PASHTON":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        case "HANDNAZOHOVI ANDAMNER":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        case "KAZMAKERPUTYAN":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        case "STORAGRUTYUN":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                    }
                }
            }
            #endregion StatusOfInventoryReport
        }
        /// <summary>
        /// Draws one page of the family totals report from template 6. It prints one line per
        /// family with its quantity and total price, and on the final page a totals line as the
        /// last line of the table.
        /// </summary>
        public static void printDocument_AllByObjectFamilyReport_PrintPage(object sender, PrintPageEventArgs e)
        {
            var template = PrintTemplates.PrintTemplatesRepository[6];
            var doc = currentAllByObjectFamily;
            // 27 families per page, and no middle-page extra rows.
            int rowsPerPage = 27;
            int index = (rowsPerPage + addRowsForMiddlePage) * currPageNo - addRowsForMiddlePage;
            // Indexed by j from 0 to 3, together with rectTitles. The name column is the widest at
            // 400.
            var rectWidths = new int[] { 50, 400, 80, 220 };
            string[] rectTitles =
                {
                    "N", "Գույքի անվանում", "Քանակ",
                    "Գին"
                };
            e.HasMorePages = false;
            Color rectColor = Color.LightGray;
            int deltaY = 0;
            int deltaX = 0;
            int paperWidth = template.GraphicElements.First(o => o.ELEMENTName == "M A I N  B A C K G R O U N D").ElementWidth;
            int paperHeight = template.GraphicElements.First(o => o.ELEMENTName == "M A I N  B A C K G R O U N D").ElementHeight;
            foreach (var item in template.GraphicElements)
            {
                int gelementHeight = item.ElementHeight;
                int gelementWidth = item.ElementWidth;
                if (item.IsVisible)
                {
                    int x = Convert.ToInt32(Math.Round(item.X * 1.0, 0)) + deltaX;
                    int y = Convert.ToInt32(Math.Round(item.Y * 1.0, 0)) + deltaY;

                    switch (item.ELEMENTName)
                    {
                        case "M A I N  B A C K G R O U N D":
                            MakeElement(item, "", 0, 0, sender, e);
                            break;
                        case "TITLE":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        case "DATE":
                            MakeElement(item, item.SAMPLEData, x, y, sender, e);
                            break;
                        case "CURRENT PAGE":
                            MakeElement(item, $"{currPageNo}", x, y, sender, e);
                            break;
                        case "TABLE RECTANGLE":
                            int rowCounter = 0;
                            // Both branches set addRowsForMiddlePage to 0, so every page holds 27
                            // family lines and only the table's y changes.
                            if (isMiddlePage)
                            {
                                y = 150;
                                addRowsForMiddlePage = 0;
                            }
                            else
                            {
                                y = item.Y;
                                addRowsForMiddlePage = 0;
                            }

                            // The +1 reserves one line for the totals row. For example, with 27
                            // families one row is still left after the first page, so a second
                            // page is produced to hold the totals.
                            int rowsLeft = doc.ObjectFamilis.Count - (currPageNo * (rowsPerPage + addRowsForMiddlePage) - addRowsForMiddlePage) + 1;
                            if (rowsLeft <= rowsPerPage)
                            {
                                if (currPageNo == 1)
                                {
                                    isOnePage = true;
                                }
                            }

                            ObjectFamily row = new ObjectFamily();
                            if (isOnePage)
                            {
                                isFirstPage = true;
                                isLastPage = true;
                                e.HasMorePages = false;
                            }

                            var opEx = "";
                            int opX = x;

                            if (rowsLeft > 0)
                            {
                                for (int i = 0; i < rowsPerPage + addRowsForMiddlePage + 1; i++)
                                {
                                    if (index <= doc.ObjectFamilis.Count - 1)
                                    {
                                        row = doc.ObjectFamilis[index];
                                    }
                                    else
                                    {
                                        row = new ObjectFamily();
                                    }

                                    if (i == 0)
                                    {
                                        item.ElementHeight = gelementHeight;
                                    }
                                    else
                                    {
                                        item.ElementHeight = 30;
                                    }

                                    for (int j = 0; j < 4; j++)
                                    {
                                        if (i == 0)
                                        {
                                            opEx = rectTitles[j];
                                        }
                                        else
                                        {
                                            // A blank ObjectFamily stands in past the end of the
                                            // list. Lines whose ID is not positive go to the
                                            // totals branch below instead of the family columns.
                                            if (row.ID > 0)
                                            {
                                                switch (j)
                                                {
                                                    case 0:
                                                        opEx = $"{index + 1}";
                                                        break;
                                                    case 1:
                                                        opEx = row.ObjectFamilyName ?? "";
                                                        break;
                                                    case 2:
                                                        // Never 0 here, because the report leaves out
                                                        // families with ObjQuantity 0.
                                                        opEx = $"{row.ObjQuantity}";
                                                        break;
                                                    case 3:
                                                        // Special case on the final page: the last line of
                                                        // the loop gets other text in this column.
                                                        if (rowsLeft <= rowsPerPage + addRowsForMiddlePage)
                                                        {
                                                            if (i == rowsPerPage + addRowsForMiddlePage)
                                                            {
                                                                opEx = "aaaaaaaaaaaaaa";
                                                            }
                                                            else
                                                            {
                                                                opEx = $"{row.AllPrice}";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            opEx = $"{row.AllPrice}";
                                                        }
                                                        break;
                                                    default:
                                                        opEx = "";
                                                        break;
                                                }
                                            }
                                            else
                                            {
                                                // On the last page, the final loop line holds no
                                                // family and prints the totals row. It shows the
                                                // label, AllQuantity and AllSum accumulated over all
                                                // pages.
                                                if (rowsLeft <= rowsPerPage + addRowsForMiddlePage)
                                                {
                                                    // The totals line is always the loop's last line,
                                                    // where i equals 27. On a short final page it
                                                    // therefore sits at the bottom of the table after
                                                    // the blank lines, not right after the last family.
                                                    if (i == rowsPerPage + addRowsForMiddlePage)
                                                    {
                                                        switch (j)
                                                        {
                                                            case 0:
                                                                opEx = "";
                                                                break;
                                                            case 1:
                                                                opEx = "Ընդամենը";
                                                                break;
                                                            case 2:
                                                                opEx = $"{AllQuantity}";
                                                                break;
                                                            case 3:
                                                                opEx = $"{AllSum}";
                                                                break;
                                                            default:
                                                                opEx = "";
                                                                break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        opEx = "";
                                                    }
                                                }
                                                else
                                                {
                                                    opEx = "";
                                                }
                                            }
                                        }
                                        item.ElementWidth = rectWidths[j];
                                        MakeElement(item, opEx, x, y, sender, e);
                                        x += item.ElementWidth;
                                    }
                                    if (i != 0)
                                        index++;
                                    // A family is added to the totals only after it has been
                                    // drawn, and only for indexes inside the list. AllSum and
                                    // AllQuantity therefore sum every printed family exactly once
                                    // across pages, until onEndPrinting clears them.
                                    if (i != 0 && index <= doc.ObjectFamilis.Count)
                                    {
                                        AllSum += row.AllPrice;
                                        AllQuantity += row.ObjQuantity;
                                    }
                                    rowCounter++;
                                    opEx = "";
                                    x = opX;
                                    y += item.ElementHeight;
                                }

                                item.ElementHeight = gelementHeight;
                                item.ElementWidth = gelementWidth;
                            }

                            if (rowsLeft > 0)
                            {
                                currPageNo++;
                                e.HasMorePages = true;
                                isFirstPage = false;
                                isMiddlePage = true;
                                // For example, with 27 families page 0 has rowsLeft 28, more than
                                // 27, so page 1 follows. Page 1 starts at index 27 with rowsLeft
                                // 1, which sets isOnePage, and its last line shows the totals
                                // already summed on page 0.
                                if (rowsLeft <= rowsPerPage + addRowsForMiddlePage)
                                {
                                    isMiddlePage = false;
                                    isLastPage = true;
                                    e.HasMorePages = false;
                                }

                                if (isOnePage)
                                {
                                    isFirstPage = true;
                                    isLastPage = true;
                                    e.HasMorePages = false;
                                }
                            }
                            else
                            {
                                e.HasMorePages = false;
                                currPageNo = 0;
                                isFirstPage = true;
                                isMiddlePage = false;
                                isLastPage = false;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Prints one label per call and walks product.PrintableTags through the static
        /// barcodeCounter. Each page shows the tag at barcodeCounter, and HasMorePages stays true
        /// until the last tag. For example, with 3 tags the pages use indexes 0, 1 and 2, and the
        /// counter then returns to 0.
        /// </summary>
        public static void printBarCodes_PrintPage(object sender, PrintPageEventArgs e)
        {
            var template = PrintTemplates.PrintTemplatesRepository.First(x => x.LB_Name.Contains("BARCODE"));
            // Read on every page; qty - 1 is the index of the last label.
            int qty = product.PrintableTags.Count();

            Color rectColor = Color.LightGray;
            int deltaY = 0;
            int deltaX = 0;
            foreach (var item in template.GraphicElements)
            {
                if (item.IsVisible)
                {
                    int x = Convert.ToInt32(Math.Round(item.X * 1.0, 0)) + deltaX;
                    int y = Convert.ToInt32(Math.Round(item.Y * 1.0, 0)) + deltaY;
                    // This currency symbol is appended after the price, which is formatted with
                    // two decimals. For example, a price of 1500 prints as "1500.00Դ".
                    string curSym = "Դ";
                    switch (item.ELEMENTName)
                    {
                        // Drawn with empty text, so only the fill and any image stored on the
                        // template element appear.
                        case "COMPANY LOGO":
                            MakeElement(item, "", x, y, sender, e);
                            break;
                        case "COMPANY NAME":
                            // Picks the translation whose LangCodeXX equals GM.Lang wrapped in
                            // square brackets. First throws if the current language has no entry.
                            MakeElement(item,
                            GM.gm.__COMPANYINFO.CompanyName.First(o => o.LangCodeXX == "[" + GM.Lang + "]").Translated,
                            x, y, sender, e);
                            break;
                        case "TYPE+BRAND+MODEL":
                            // Reads ObjectFamily from the product. If it is null, this throws on
                            // every label.
                            MakeElement(item, product.ObjectFamily.ObjectFamilyName, x, y, sender, e);
                            break;
                        case "PRICE":
                            MakeElement(item, $"{product.Price:0.00}" + curSym, x, y, sender, e);
                            break;
                        case "2D BARCODE":
                            // The barcode image is drawn only when TagsBox holds at least one
                            // BarcodeUnique tag. When TagsBox is null, the count falls back to 0
                            // and the element is skipped. The encoded text still comes from
                            // PrintableTags, not from TagsBox.
                            if ((product.TagsBox?.Where(x => x.TagType == TagType.BarcodeUnique).Count() ?? 0) <= 0)
                            {
                                break;
                            }

                            // Code128 with checksum, drawn 200 wide by 50 high. The image is
                            // stored on the shared template element, so MakeElement draws it from
                            // ElementImage. It stays there for later pages until the next label
                            // overwrites it.
                            Image image = BarcodeDrawFactory.Code128WithChecksum.Draw(product.PrintableTags[barcodeCounter]?.tagid ?? "", 200, 50);

                            item.ElementImage = CONVERTER_BITMAP_BYTE.Image_To_ByteArray(image);
                            MakeElement(item, "", x, y, sender, e);
                            break;
                        case "BARCODE NUMBERS":
                            // This is the human-readable form of the same tag encoded in the
                            // barcode above, so both must use the same index.
                            MakeElement(item, product.PrintableTags[barcodeCounter]?.tagid ?? "", x, y, sender, e);
                            break;
                        case "ARTICLE":
                            // Unlike the barcode text, this shows the first BarcodeUnique tag in
                            // TagsBox, so it is the same on every label of this product.
                            MakeElement(item, product.TagsBox.FirstOrDefault(x => x.TagType == TagType.BarcodeUnique)?.tagid ?? "", x, y, sender, e);
                            break;
                    }
                }
            }

            // qty is at least 1 here because PrintBarCode returns early when there are no
            // printable tags. So qty - 1 is never negative, and a single tag gives exactly one
            // page.
            if (barcodeCounter < qty - 1)
            {
                barcodeCounter++;
                e.HasMorePages = true;
            }
            else
            {
                // Resetting to 0 on the last page lets the next PrintBarCode call start again at
                // the first tag. If this reset is removed, the next run would index past the list.
                barcodeCounter = 0;
                e.HasMorePages = false;
            }

        }

        /// <summary>
        /// Draws one template element as a rectangle: border, fill, optional image, then text in
        /// bold. The font size is the template size times 0.8, so a size of 10 prints at 8.
        /// </summary>
        public static void MakeElement(DATA_GRAPHIC_ELEMENT ge, string data, int x, int y, object sender, PrintPageEventArgs e)
        {
            int newx = Convert.ToInt32(Math.Round(x * 0.96, 0));
            StringAlignment horizontalAlignment = StringAlignment.Near;
            StringAlignment verticalAlignment = StringAlignment.Near;

            // Alignment is matched by enum name. Any other name keeps Near, which means left or
            // top.
            switch (ge.ElementAlignment.ToString())
            {
                case "Left":
                    horizontalAlignment = StringAlignment.Near;
                    break;
                case "Right":
                    horizontalAlignment = StringAlignment.Far;
                    break;
                case "Center":
                    horizontalAlignment = StringAlignment.Center;
                    break;
            }
            // Vertical alignment is matched the same way. An unmatched name stays Near, which is
            // the top of the rectangle.
            switch (ge.ElementVerticalAlignment.ToString())
            {
                case "Top":
                    verticalAlignment = StringAlignment.Near;
                    break;
                case "Bottom":
                    verticalAlignment = StringAlignment.Far;
                    break;
                case "Center":
                    verticalAlignment = StringAlignment.Center;
                    break;
            }
            // Alignment places the text across the rectangle's width, and LineAlignment places it
            // down the rectangle's height.
            StringFormat sf = new StringFormat() { Alignment = horizontalAlignment, LineAlignment = verticalAlignment };

            // The rectangle uses x as given, so template X coordinates are used unscaled.
            Rectangle rec = new Rectangle(new Point(x, y), new Size(ge.ElementWidth, ge.ElementHeight));
            float fontSize = (float)(ge.Font.FontSize * 0.8);

            // Border, fill, image and text are drawn in that order, each over the one before. The
            // fill colour therefore sits under the image and the text.
            e.Graphics.DrawRectangle(new Pen(new SolidBrush(ge.ElementRectangle.RBorderColor.MediaColor_to_DrawingColor())), rec);
            e.Graphics.FillRectangle(new SolidBrush(ge.ElementRectangle.RFillColor.MediaColor_to_DrawingColor()), rec);
            // Only images longer than one byte are drawn. The image is stretched to the element's
            // full width and height.
            if (ge.ElementImage != null && ge.ElementImage.Length > 1)
            {
                // The decoded bitmap is disposed as soon as it has been drawn.
                using (var img = CONVERTER_BITMAP_BYTE.ByteArray_to_Bitmap(ge.ElementImage))
                {
                    e.Graphics.DrawImage(img, x, y, ge.ElementWidth, ge.ElementHeight);
                }
            }
            // DrawString with a layout rectangle wraps the text at the element's width and clips
            // whatever runs past its edges. The font is rebuilt from the element's font name on
            // every call.
            e.Graphics.DrawString(data,
                new System.Drawing.Font(ge.Font.FontName.ToString(), fontSize, FontStyle.Bold),
                new SolidBrush(ge.GraphicColor.MediaColor_to_DrawingColor()),
                rec, sf);
        }

    }
}
