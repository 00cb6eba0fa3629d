/*
 * Holds a static list of ready-made print layouts: full-page forms plus a barcode sticker and a
 * serial sticker. Each layout is a DATA_TEMPLATE_CLASS with an ordered collection of
 * DATA_GRAPHIC_ELEMENT entries placed by X and Y, with sample text, font, color, visibility and an
 * element type of IMAGE, STRING, TABLE, RECTANGLE or BARCODE. The company name and address in
 * those layouts come from a round trip through the helpers below.
 * CONVERT_LANGXML_LIST_TO_STRING_APP folds a list of language strings into one XML string by
 * calling WriteValueToXML and then WriteIconToXML for each entry, passing each result in as the
 * next input. GetValueFromXML then takes the text stored for GM.Lang out of that string. Every
 * reader of PrintTemplatesRepository gets the same list instance and the same element objects
 * unless it copies them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;

namespace RFCommon
{
    /// <summary>
    /// Holds the built-in print layouts and the helpers that store and read multi-language text as
    /// XML under an R root element.
    /// </summary>
    public class PrintTemplates
    {
        /// <summary>
        /// Must stay declared above PrintTemplatesRepository. Static field initializers run in
        /// textual order, so moving it below would make the stock report background read it as 0.
        /// </summary>
        static int PaperHeight = 1100;

        /// <summary>
        /// Built once, when the class is first used. Company name, address, phones, logo and every
        /// DateTime.Now sample value are read at that moment. They stay frozen for the life of the
        /// process, even if company info changes later.
        /// </summary>
        public static List<DATA_TEMPLATE_CLASS> PrintTemplatesRepository = new List<DATA_TEMPLATE_CLASS>()
        {
        #region INNER_ORDER_TRANSFER

                new DATA_TEMPLATE_CLASS()
                {
                    // Shared with the later CampaignOrder and AllByObjectFamilyReport entries, so
                    // this value alone does not pick out one layout.
                    IDLabelType=21,
                    LabelTypeName="TRANSFER",
                    LB_Name="TEST_TRANSFER_ORDER_TEMPLATE",
                    GraphicElements = new System.Collections.ObjectModel.ObservableCollection<DATA_GRAPHIC_ELEMENT>()
                    {
                        //--------MAIN BACKGROUND---------------
                         new DATA_GRAPHIC_ELEMENT
                         {
                            // Each layout starts with this full-size white IMAGE element that sets
                            // the canvas size, here 800 by 600. Other elements are placed by X and
                            // Y inside it.
                            ELEMENTName="M A I N  B A C K G R O U N D",
                            Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R', FontName= "Segoe UI Light" },
                            ElementHeight = 600,
                            ElementWidth= 800,
                            SAMPLEData="",
                            GraphicColor= Colors.White,
                            IsVisible= true,
                            X=0,
                            Y=0,
                            ElementAlignment= System.Windows.Media.AlignmentX.Left,
                            ElementType= "IMAGE",
                            IsImportant=true
                        },
                        //--------COMPANY LOGO---------------
                         new DATA_GRAPHIC_ELEMENT
                         {
                            ELEMENTName = "COMPANY LOGO",
                            ElementHeight = 40,
                            ElementWidth= 120,
                            SAMPLEData="",
                            IsVisible=true,
                            X=60,
                            Y=60,
                            ElementType="IMAGE",
                            ElementImageSource = TetrFramework.CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(GM.gm.__COMPANYINFO.CompanyLogoBytes),
                            IsImportant=true
                        },
                        //--------COMPANY NAME---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName="COMPANY NAME",
                            Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R', FontName= "Segoe UI Light" },
                            ElementHeight = 30,
                            ElementWidth= 56,
                            SAMPLEData = PrintTemplates.GetValueFromXML(PrintTemplates.CONVERT_LANGXML_LIST_TO_STRING_APP(GM.gm.__COMPANYINFO.CompanyName),GM.Lang),
                            GraphicColor= Colors.Black,
                            IsVisible= true,
                            X=0,
                            Y=2,
                            ElementAlignment= System.Windows.Media.AlignmentX.Center,
                            ElementType= "STRING",
                            IsImportant=true
                        },
                        //--------COMPANY DETAILS---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName="COMPANY DETAILS",
                            ElementHeight = 30,
                            ElementWidth= 150,
                            SAMPLEData=PrintTemplates.GetValueFromXML( PrintTemplates.CONVERT_LANGXML_LIST_TO_STRING_APP(GM.gm.__COMPANYINFO.CompanyAddress),GM.Lang),
                            GraphicColor=Colors.Gray,
                            IsVisible=true,
                            X=200,
                            Y=75,
                            ElementType="STRING",
                            IsImportant=true
                        },
                        //--------COMPANY PHONE---------------
                         new DATA_GRAPHIC_ELEMENT
                         {
                            ELEMENTName="COMPANY PHONE",
                            ElementHeight = 30,
                            ElementWidth= 150,
                            SAMPLEData=GM.gm.__COMPANYINFO.CompanyPhone1+ " | "+ GM.gm.__COMPANYINFO.CompanyPhone2,
                            GraphicColor=Colors.Gray,
                            IsVisible=true,
                            X=200,
                            Y=90,
                            ElementType="STRING",
                            IsImportant=true
                        },
                        //--------PARTY NAME---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName="PARTY NAME",
                            ElementHeight = 30,
                            ElementWidth= 150,
                            SAMPLEData="THE COUNTER PARTY",
                            GraphicColor=Colors.Black,
                            IsVisible=true,
                            X=100,
                            Y=190,
                            ElementType="STRING",
                            IsImportant=true
                        },
                        //--------DATE---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName = "DATE",
                            ElementHeight = 20,
                            ElementWidth= 100,
                            Font= new FONT_CLASS() { FontSize= 12, FontStyle= 'R',FontName= "Segoe UI Light" },
                            SAMPLEData= DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)
                                                    .Substring(0, 10),
                            ElementAlignment= System.Windows.Media.AlignmentX.Left,
                            GraphicColor= Colors.Black,
                            IsVisible= true,
                            X= 650,
                            Y=110,
                            ElementType= "STRING",
                            IsImportant=true
                        },
                        //--------DELIVERY ORDER ROWS---------------
                         new DATA_GRAPHIC_ELEMENT
                         {
                            ELEMENTName = "DELIVERY ORDER ROWS",
                            ElementHeight = 300,
                            ElementWidth= 650,
                            SAMPLEData="DELIVERY ORDER PRODUCT DATA",
                            GraphicColor=Colors.Black,
                            IsVisible=true,
                            X=100,
                            Y=200,
                            ElementType="TABLE",
                            IsImportant=true
                        },
                        //--------NOTES---------------
                         new DATA_GRAPHIC_ELEMENT
                         {
                            ELEMENTName = "NOTES",
                            ElementHeight = 100,
                            ElementWidth= 150,
                            SAMPLEData="RECEIVED GOODS IN SOUND CONDITION ACCORDING TO THE LIST ABOVE",
                            GraphicColor=Colors.Black,
                            IsVisible=true,
                            X=100,
                            Y=400,
                            ElementType="STRING",
                            IsImportant=true
                        },
                        //--------VERTICAL COLOR GRID---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName = "VERTICAL COLOR GRID",
                            ElementHeight = 600,
                            ElementWidth= 20,
                            SAMPLEData="",
                            GraphicColor=Colors.Black,
                            ElementRectangle = new DATA_RECTANGLE{
                                RFillColor= Colors.Orange
                            },
                            IsVisible=true,
                            X=0,
                            Y=0,
                            ElementType="RECTANGLE",
                            IsImportant=true
                        },
                        //--------TITLE---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName = "TITLE",
                            ElementHeight = 30,
                            ElementWidth= 300,
                            Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R',FontName= "Segoe UI Light" },
                            SAMPLEData="ՀԱՆՁՄԱՆ-ԸՆԴՈԻՆՄԱՆ ԱԿՏ",
                            ElementAlignment= System.Windows.Media.AlignmentX.Center,
                            GraphicColor= Colors.Black,
                            IsVisible= true,
                            X=300,
                            Y=100,
                            ElementType= "STRING",
                            IsImportant=true
                        },
                         //--------TOP SENDER SPOT---------------
                         new DATA_GRAPHIC_ELEMENT
                         {
                            ELEMENTName = "TOP SENDER SPOT",
                            ElementHeight = 50,
                            ElementWidth= 700,
                            Font=new FONT_CLASS() { FontSize= 16, FontStyle= 'R',FontName= "Segoe UI Light" },
                            SAMPLEData="Սույնով արձանագրվում է, որ __________________________ - ը հանձնեց,",
                            GraphicColor= Colors.Black,
                            IsVisible= true,
                            ElementAlignment= System.Windows.Media.AlignmentX.Left,
                            X= 100,
                            Y=200,
                            ElementType="STRING",
                            IsImportant=true
                        },
                         //--------TOP RESIVER SPOT---------------
                         new DATA_GRAPHIC_ELEMENT
                         {
                            ELEMENTName = "TOP RESIVER SPOT",
                            ElementHeight = 50,
                            ElementWidth= 700,
                            Font=new FONT_CLASS() { FontSize= 16, FontStyle= 'R',FontName= "Segoe UI Light" },
                            SAMPLEData=" իսկ __________________________ - ը ընդունեց, ստորև նշված գույքերը",
                            GraphicColor= Colors.Black,
                            IsVisible= true,
                            ElementAlignment= System.Windows.Media.AlignmentX.Left,
                            X= 100,
                            Y=230,
                            ElementType="STRING",
                            IsImportant=true
                        },
                        //--------SENDER NAME---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName="SENDER NAME",
                            ElementHeight = 30,
                            ElementWidth= 150,
                            SAMPLEData="John Smith",
                            GraphicColor=Colors.Black,
                            IsVisible=true,
                            X=700,
                            Y=45,
                            ElementType="STRING",
                            IsImportant=true
                        },
                        //--------RECEIVER NAME---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName="RECEIVER NAME",
                            ElementHeight = 30,
                            ElementWidth= 150,
                            SAMPLEData="John Smith",
                            GraphicColor=Colors.Black,
                            IsVisible=true,
                            X=50,
                            Y=45,
                            ElementType="STRING",
                            IsImportant=true
                        },
                        //--------LOCATION (FROM)---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName="LOCATION (FROM)",
                            ElementHeight = 30,
                            ElementWidth= 150,
                            SAMPLEData="Warehouse One",
                            GraphicColor=Colors.Black,
                            IsVisible=true,
                            X=700,
                            Y=60,
                            ElementType="STRING",
                            IsImportant=true
                        },
                        //--------LOCATION (TO)---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName="LOCATION (TO)",
                            ElementHeight = 30,
                            ElementWidth= 150,
                            SAMPLEData="Warehouse Second",
                            GraphicColor=Colors.Black,
                            IsVisible=true,
                            X=700,
                            Y=75,
                            ElementType="STRING",
                            IsImportant=true
                        },
                        //--------TABLE RECTANGLE---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName = "TABLE RECTANGLE",
                            Font=new FONT_CLASS() { FontSize= 10, FontStyle= 'R',FontName= "Segoe UI Light" },
                            ElementHeight = 50,
                            ElementWidth= 50,
                            SAMPLEData="",
                            GraphicColor=Colors.Black,
                            ElementRectangle = new DATA_RECTANGLE{
                                RBorderColor= Colors.Black,
                                RBorderThickness=1
                            },
                            ElementAlignment=System.Windows.Media.AlignmentX.Center,
                            ElementVerticalAlignment=System.Windows.Media.AlignmentY.Center,
                            IsVisible=true,
                            X=50,
                            Y=300,
                            ElementType="RECTANGLE",
                            IsImportant=true
                        },
                        //--------SENDER SPOT---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName="SENDER SPOT",
                            ElementHeight = 50,
                            ElementWidth= 300,
                            Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                            SAMPLEData="Հանձնեց ՝  _______________________________",
                            GraphicColor=Colors.Black,
                            IsVisible=true,
                            ElementAlignment=System.Windows.Media.AlignmentX.Left,
                            X=100,
                            Y=950,
                            ElementType="STRING",
                            IsImportant=true
                        },
                        //--------RESIVER SPOT---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName = "RESIVER SPOT",
                            ElementHeight = 50,
                            ElementWidth= 300,
                            Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                            SAMPLEData="Ընդունեց ՝  _______________________________",
                            GraphicColor=Colors.Black,
                            IsVisible=true,
                            ElementAlignment=System.Windows.Media.AlignmentX.Left,
                            X=450,
                            Y=950,
                            ElementType="STRING",
                            IsImportant=true
                        },
                        //--------SPOT (LINE)---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName = "SPOT (LINE)",
                            ElementHeight = 50,
                            ElementWidth= 300,
                            Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                            SAMPLEData="__________________________",
                            GraphicColor=Colors.Black,
                            IsVisible=true,
                            ElementAlignment=System.Windows.Media.AlignmentX.Left,
                            X=200,
                            Y=1000,
                            ElementType="STRING",
                            IsImportant=true
                        },
                        //--------SUB STRING---------------
                         new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName = "SUB STRING",
                            ElementHeight = 50,
                            ElementWidth= 300,
                            Font=new FONT_CLASS() { FontSize= 6, FontStyle= 'R',FontName= "Segoe UI Light" },
                            SAMPLEData="Ստորագրություն",
                            GraphicColor=Colors.Black,
                            IsVisible=true,
                            ElementAlignment=System.Windows.Media.AlignmentX.Left,
                            X=260,
                            Y=1030,
                            ElementType="STRING",
                            IsImportant=true
                        }
                    }
                },
        #endregion

        #region INVENTORY ORDER

                    new DATA_TEMPLATE_CLASS()
                    {
                        IDLabelType=30,
                        LabelTypeName="STOCK REPORT",
                        LB_Name="STOCK_TRANSFER_TEMPLATE",
                        GraphicElements = new System.Collections.ObjectModel.ObservableCollection<DATA_GRAPHIC_ELEMENT>()
                        {
                            //--------MAIN BACKGROUND---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                // Height comes from PaperHeight (1100), unlike the 600 and 700
                                // backgrounds of the other page layouts. The signature rows here
                                // sit near Y 1000 and need that height.
                                ELEMENTName="M A I N  B A C K G R O U N D",
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R', FontName= "Segoe UI Light" },
                                ElementHeight = PaperHeight,
                                ElementWidth= 800,
                                SAMPLEData="",
                                GraphicColor= Colors.White,
                                IsVisible= true,
                                X=0,
                                Y=0,
                                ElementAlignment= System.Windows.Media.AlignmentX.Left,
                                ElementType= "IMAGE",
                                IsImportant=true
                            },
                            //--------COMPANY LOGO---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName = "COMPANY LOGO",
                                ElementHeight = 26,
                                ElementWidth= 120,
                                SAMPLEData="",
                                IsVisible=true,
                                X=30,
                                Y=30,
                                ElementType="IMAGE",
                                ElementImageSourceClass=new CLASS_IMAGE_EDITABLE() {
                                    ImageBin= GM.gm.__COMPANYINFO.CompanyLogoBytes,
                                    ImageBinSource= TetrFramework.CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(GM.gm.__COMPANYINFO.CompanyLogoBytes),
                                    ExHeight=150,
                                    ExWidth=150,
                                    
                                } ,
                                IsImportant=true
                            },
                            //--------COMPANY NAME---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName="COMPANY NAME",
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R', FontName= "Segoe UI Light" },
                                ElementHeight = 30,
                                ElementWidth= 500,
                                SAMPLEData = PrintTemplates.GetValueFromXML(PrintTemplates.CONVERT_LANGXML_LIST_TO_STRING_APP(GM.gm.__COMPANYINFO.CompanyName),GM.Lang),
                                GraphicColor= Colors.Black,
                                IsVisible= true,
                                X=10,
                                Y=30,
                                ElementAlignment= System.Windows.Media.AlignmentX.Left,
                                ElementType= "STRING",
                                IsImportant=true
                            },
                            //--------COMPANY DETAILS---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName="COMPANY DETAILS",
                                ElementHeight = 30,
                                ElementWidth= 150,
                                SAMPLEData=PrintTemplates.GetValueFromXML( PrintTemplates.CONVERT_LANGXML_LIST_TO_STRING_APP(GM.gm.__COMPANYINFO.CompanyAddress),GM.Lang),
                                GraphicColor=Colors.Gray,
                                IsVisible=true,
                                X=200,
                                Y=75,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------COMPANY PHONE---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName="COMPANY PHONE",
                                ElementHeight = 30,
                                ElementWidth= 150,
                                SAMPLEData=GM.gm.__COMPANYINFO.CompanyPhone1+ " | "+ GM.gm.__COMPANYINFO.CompanyPhone2,
                                GraphicColor=Colors.Gray,
                                IsVisible=true,
                                X=200,
                                Y=90,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------HAVELVAT---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName="HAVELVAT",
                                ElementHeight = 30,
                                ElementWidth= 200,
                                SAMPLEData="Հավելված 1",
                                ElementAlignment= System.Windows.Media.AlignmentX.Left,
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=1000,
                                Y=30,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------DATE SPOT---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName="DATE SPOT",
                                ElementHeight = 30,
                                ElementWidth= 200,
                                SAMPLEData="Ամսաթիվ ____________________",
                                ElementAlignment= System.Windows.Media.AlignmentX.Left,
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=220,
                                Y=130,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------DATE---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "DATE",
                                ElementHeight = 20,
                                ElementWidth= 70,
                                SAMPLEData= DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)
                                                    .Substring(0, 10),
                                ElementAlignment= System.Windows.Media.AlignmentX.Left,
                                GraphicColor= Colors.Black,
                                IsVisible= true,
                                X= 290,
                                Y=130,
                                ElementType= "STRING",
                                IsImportant=true
                            },
                            //--------RESPONSIBLE SPOT---------------
                           new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName="RESPONSIBLE SPOT",
                                ElementHeight = 30,
                                ElementWidth= 600,
                                SAMPLEData="Պատասխանատու անձի անուն, ազգանուն ___________________________________",
                                ElementAlignment= System.Windows.Media.AlignmentX.Center,
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=430,
                                Y=130,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------PROCESSING REASON SPOT---------------
                           new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName="PROCESSING REASON SPOT",
                                ElementHeight = 30,
                                ElementWidth= 600,
                                SAMPLEData="Գույքագրման անցկացման հիմքը ___________________________________",
                                ElementAlignment= System.Windows.Media.AlignmentX.Left,
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=230,
                                Y=150,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------START DATE SPOT---------------
                           new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName="START DATE SPOT",
                                ElementHeight = 30,
                                ElementWidth= 600,
                                SAMPLEData="Գույքագրումն սկսելու ամսաթիվը ___________________________________",
                                ElementAlignment= System.Windows.Media.AlignmentX.Left,
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=230,
                                Y=170,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------END DATE SPOT---------------
                           new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName="END DATE SPOT",
                                ElementHeight = 30,
                                ElementWidth= 600,
                                SAMPLEData="Գույքագրումն ավարտոլու ամսաթիվը ___________________________________",
                                ElementAlignment= System.Windows.Media.AlignmentX.Left,
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=230,
                                Y=190,
                                ElementType="STRING",
                                IsImportant=true
                            },
                             //--------SENDER NAME---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName="SENDER NAME",
                                ElementHeight = 30,
                                ElementWidth= 150,
                                SAMPLEData="John Smith",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=700,
                                Y=45,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------RECEIVER NAME---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName="RECEIVER NAME",
                                ElementHeight = 30,
                                ElementWidth= 150,
                                SAMPLEData="John Smith",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=50,
                                Y=45,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------LOCATION (FROM)---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName="LOCATION (FROM)",
                                ElementHeight = 30,
                                ElementWidth= 150,
                                SAMPLEData="Warehouse One",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=700,
                                Y=60,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------LOCATION (TO)---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName="LOCATION (TO)",
                                ElementHeight = 30,
                                ElementWidth= 150,
                                SAMPLEData="Warehouse Second",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=700,
                                Y=75,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------STOCK TRANSFER ROWS---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName = "STOCK TRANSFER ROWS",
                                ElementHeight = 350,
                                ElementWidth= 700,
                                SAMPLEData= new System.Text.StringBuilder("STOCK TRANSFER ORDER PRODUCT DATA ".Length * 3)
                                                    .Insert(0,"STOCK TRANSFER ORDER PRODUCT DATA ",25).ToString(),
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=50,
                                Y=230,
                                ElementType="TABLE",
                                IsImportant=true
                            },
                            //--------NOTES---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName = "NOTES",
                                ElementHeight = 100,
                                ElementWidth= 150,
                                SAMPLEData="RECEIVED GOODS IN SOUND CONDITION ACCORDING TO THE LIST ABOVE",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=50,
                                Y=550,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------MAIN TEXT---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName = "MAIN TEXT",
                                ElementHeight = 100,
                                ElementWidth= 150,
                                SAMPLEData="RECEIVED GOODS IN SOUND CONDITION ACCORDING TO THE LIST ABOVE",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=50,
                                Y=100,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------TABLE RECTANGLE---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "TABLE RECTANGLE",
                                Font=new FONT_CLASS() { FontSize= 10, FontStyle= 'R',FontName= "Segoe UI Light" },
                                ElementHeight = 60,
                                ElementWidth= 50,
                                SAMPLEData="",
                                GraphicColor=Colors.Black,
                                ElementRectangle = new DATA_RECTANGLE{
                                    RBorderColor= Colors.Black,
                                    RBorderThickness=1
                                },
                                ElementAlignment=System.Windows.Media.AlignmentX.Center,
                                ElementVerticalAlignment=System.Windows.Media.AlignmentY.Center,
                                IsVisible=true,
                                X=50,
                                Y=220,
                                ElementType="RECTANGLE",
                                IsImportant=true
                            },
                            //--------SECONDARY TEXT---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName = "SECONDARY TEXT",
                                ElementHeight = 100,
                                ElementWidth= 700,
                                SAMPLEData="Ստորագրություններ ___________________________________     ____________________________________   ",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=50,
                                Y=1000,
                                ElementType="STRING",                                
                                IsImportant=true
                            },
                            //--------TITLE---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "TITLE",
                                Font = new FONT_CLASS() { FontSize = 12 },
                                ElementHeight = 80,
                                ElementWidth = 400,
                                SAMPLEData="Հիմնական միջոցների գույքագրման ցուցակ N",
                                ElementAlignment= System.Windows.Media.AlignmentX.Left,
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=421,
                                Y=70,
                                ElementType="STRING",                                
                                IsImportant=true
                            },
                            //--------EXPLANATION SPOT---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "EXPLANATION SPOT",
                                Font = new FONT_CLASS() { FontSize = 10,FontStyle= 'R',FontName= "Segoe UI Light" },
                                ElementHeight = 30,
                                ElementWidth = 800,
                                SAMPLEData="Պակասորդների և ավելցուկների պատճառների բացատրություն (առկայության դեպքում)_____________________________________________",
                                ElementAlignment= System.Windows.Media.AlignmentX.Left,
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=20,
                                Y=740,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------RESPONSIBLE PERSON---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "RESPONSIBLE PERSON",
                                Font = new FONT_CLASS() { FontSize = 10,FontStyle= 'R',FontName= "Segoe UI Light" },
                                ElementHeight = 30,
                                ElementWidth = 800,
                                SAMPLEData="Նյութական պատասխանատու անձ    ____________________     ____________________     ____________________",
                                ElementAlignment= System.Windows.Media.AlignmentX.Left,
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=20,
                                Y=760,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------COMMISSION CHAIRMAN SIGNATURE SPOT---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "COMMISSION CHAIRMAN SIGNATURE SPOT",
                                Font = new FONT_CLASS() { FontSize = 10,FontStyle= 'R',FontName= "Segoe UI Light" },
                                ElementHeight = 30,
                                ElementWidth = 400,
                                SAMPLEData="Հանձնաժողովի նախագահ   ..................................................",
                                ElementAlignment= System.Windows.Media.AlignmentX.Left,
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=250,
                                Y=780,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------COMMISSION MEMBERS SIGNATURE SPOT---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "COMMISSION MEMBERS SIGNATURE SPOT",
                                Font = new FONT_CLASS() { FontSize = 10,FontStyle= 'R',FontName= "Segoe UI Light" },
                                ElementHeight = 80,
                                ElementWidth = 400,
                                SAMPLEData="Հանձնաժողովի անդամներ   ..................................................",
                                ElementAlignment= System.Windows.Media.AlignmentX.Left,
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=250,
                                Y=800,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------CURRENT PAGE---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "CURRENT PAGE",
                                Font=new FONT_CLASS() { FontSize= 10, FontStyle= 'R',FontName= "Segoe UI Light" },
                                ElementHeight = 80,
                                ElementWidth = 400,
                                SAMPLEData="",
                                ElementAlignment= System.Windows.Media.AlignmentX.Left,
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=1060,
                                Y=820,
                                ElementType="STRING",
                                IsImportant=true
                            },
                        }
                    },
        #endregion
        #region Campaign_ORDER
                    new DATA_TEMPLATE_CLASS()
                    {
                        IDLabelType=21,
                        LabelTypeName="CampaignOrder",
                        LB_Name="Campaign_ORDER_TEMPLATE",
                        GraphicElements = new System.Collections.ObjectModel.ObservableCollection<DATA_GRAPHIC_ELEMENT>()
                        {
                            //--------MAIN BACKGROUND---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                // This layout and the next share IDLabelType 21, LabelTypeName and
                                // LB_Name. Only their element lists differ.
                                ELEMENTName="M A I N  B A C K G R O U N D",
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R', FontName= "Segoe UI Light" },
                                ElementHeight = 600,
                                ElementWidth= 800,
                                SAMPLEData="",
                                GraphicColor= Colors.White,
                                IsVisible= true,
                                X=0,
                                Y=0,
                                ElementAlignment= System.Windows.Media.AlignmentX.Left,
                                ElementType= "IMAGE",
                                IsImportant=true
                            },
                            //--------COMPANY LOGO---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName = "COMPANY LOGO",
                                ElementHeight = 40,
                                ElementWidth= 120,
                                SAMPLEData="",
                                IsVisible=true,
                                X=60,
                                Y=60,
                                ElementType="IMAGE",
                                ElementImageSource = TetrFramework.CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(GM.gm.__COMPANYINFO.CompanyLogoBytes),
                                IsImportant=true
                            },
                            //--------COMPANY NAME---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName="COMPANY NAME",
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R', FontName= "Segoe UI Light" },
                                ElementHeight = 30,
                                ElementWidth= 300,
                                SAMPLEData = PrintTemplates.GetValueFromXML(PrintTemplates.CONVERT_LANGXML_LIST_TO_STRING_APP(GM.gm.__COMPANYINFO.CompanyName),GM.Lang),
                                GraphicColor= Colors.Black,
                                IsVisible= true,
                                X=220,
                                Y=290,
                                ElementAlignment= System.Windows.Media.AlignmentX.Left,
                                ElementType= "STRING",
                                IsImportant=true
                            },
                            //--------COMPANY DETAILS---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName="COMPANY DETAILS",
                                ElementHeight = 30,
                                ElementWidth= 150,
                                SAMPLEData=PrintTemplates.GetValueFromXML( PrintTemplates.CONVERT_LANGXML_LIST_TO_STRING_APP(GM.gm.__COMPANYINFO.CompanyAddress),GM.Lang),
                                GraphicColor=Colors.Gray,
                                IsVisible=true,
                                X=200,
                                Y=75,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------COMPANY PHONE---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName="COMPANY PHONE",
                                ElementHeight = 30,
                                ElementWidth= 150,
                                SAMPLEData=GM.gm.__COMPANYINFO.CompanyPhone1+ " | "+ GM.gm.__COMPANYINFO.CompanyPhone2,
                                GraphicColor=Colors.Gray,
                                IsVisible=true,
                                X=200,
                                Y=90,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            
                            //--------PARTY NAME---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName="PARTY NAME",
                                ElementHeight = 30,
                                ElementWidth= 150,
                                SAMPLEData="THE COUNTER PARTY",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=100,
                                Y=190,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            
                            //--------DELIVERY ORDER ROWS---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName = "DELIVERY ORDER ROWS",
                                ElementHeight = 300,
                                ElementWidth= 650,
                                SAMPLEData="DELIVERY ORDER PRODUCT DATA",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=100,
                                Y=200,
                                ElementType="TABLE",
                                IsImportant=true
                            },
                            //--------NOTES---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName = "NOTES",
                                ElementHeight = 100,
                                ElementWidth= 150,
                                SAMPLEData="RECEIVED GOODS IN SOUND CONDITION ACCORDING TO THE LIST ABOVE",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=100,
                                Y=400,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------VERTICAL COLOR GRID---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "VERTICAL COLOR GRID",
                                ElementHeight = 600,
                                ElementWidth= 20,
                                SAMPLEData="",
                                GraphicColor=Colors.Black,
                                ElementRectangle = new DATA_RECTANGLE{
                                    RFillColor= Colors.Orange
                                },
                                IsVisible=true,
                                X=0,
                                Y=0,
                                ElementType="RECTANGLE",
                                IsImportant=true
                            },
                            //--------TITLE---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "TITLE",
                                ElementHeight = 30,
                                ElementWidth= 300,
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="",
                                ElementAlignment= System.Windows.Media.AlignmentX.Center,
                                GraphicColor= Colors.Black,
                                IsVisible= true,
                                X=300,
                                Y=100,
                                ElementType= "STRING",
                                IsImportant=true
                            },
                            
                             //--------SENDER NAME---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName="SENDER NAME",
                                ElementHeight = 30,
                                ElementWidth= 150,
                                SAMPLEData="John Smith",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=700,
                                Y=45,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------RECEIVER NAME---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName="RECEIVER NAME",
                                ElementHeight = 30,
                                ElementWidth= 150,
                                SAMPLEData="John Smith",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=50,
                                Y=45,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------LOCATION (FROM)---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName="LOCATION (FROM)",
                                ElementHeight = 30,
                                ElementWidth= 150,
                                SAMPLEData="Warehouse One",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=700,
                                Y=60,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------LOCATION (TO)---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName="LOCATION (TO)",
                                ElementHeight = 30,
                                ElementWidth= 150,
                                SAMPLEData="Warehouse Second",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=700,
                                Y=75,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------TABLE RECTANGLE---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "TABLE RECTANGLE",
                                Font=new FONT_CLASS() { FontSize= 10, FontStyle= 'R',FontName= "Segoe UI Light" },
                                ElementHeight = 50,
                                ElementWidth= 50,
                                SAMPLEData="",
                                GraphicColor=Colors.Black,
                                ElementRectangle = new DATA_RECTANGLE{
                                    RBorderColor= Colors.Black,
                                    RBorderThickness=1
                                },
                                ElementAlignment=System.Windows.Media.AlignmentX.Center,
                                ElementVerticalAlignment=System.Windows.Media.AlignmentY.Center,
                                IsVisible=true,
                                X=50,
                                Y=300,
                                ElementType="RECTANGLE",
                                IsImportant=true
                            },
                            //--------SENDER SPOT---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName="SENDER SPOT",
                                ElementHeight = 50,
                                ElementWidth= 300,
                                Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="Հանձնեց ՝  _______________________________",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Left,
                                X=100,
                                Y=950,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------RESIVER SPOT---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "RESIVER SPOT",
                                ElementHeight = 50,
                                ElementWidth= 300,
                                Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="Ընդունեց ՝  _______________________________",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Left,
                                X=450,
                                Y=950,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------SPOT (LINE)---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "SPOT (LINE)",
                                ElementHeight = 50,
                                ElementWidth= 300,
                                Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="__________________________",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Left,
                                X=200,
                                Y=1000,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------KAZMAKERPUTYAN AKTIVNER---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "KAZMAKERPUTYAN AKTIVNER",
                                ElementHeight = 60,
                                ElementWidth= 450,
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="Կազմակերպության ակտիվների և պարտավորությունների գույքագրման կարգի",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Left,
                                X=370,
                                Y=20,
                                ElementType="STRING",                                
                                IsImportant=true
                            },
                            //--------HAVELVAC---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "HAVELVAC",
                                ElementHeight = 60,
                                ElementWidth= 450,
                                Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="Հավելված\u00A0N 1",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Left,
                                X=590,
                                Y=100,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------HASTATVAC---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "HASTATVAC",
                                ElementHeight = 140,
                                ElementWidth= 450,
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="Հաստատված է ՀՀ ֆինանսների և էկոնոմիկայի\u00A0 նախարարության 2000 թ. _________ ____\u00A0N ____ հրամանով որպես օրինակելի ձև",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Right,
                                X=290,
                                Y=150,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------SPOT LINE---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "SPOT LINE",
                                ElementHeight = 140,
                                ElementWidth= 450,
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="______________________________",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Left,
                                X=120,
                                Y=290,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------KAZMAKERPUTYAN ANVANUM---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "KAZMAKERPUTYAN ANVANUM",
                                ElementHeight = 140,
                                ElementWidth= 450,
                                Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="(կազմակերպության անվանումը)",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Left,
                                X=180,
                                Y=320,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------HRAMAN---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "HRAMAN",
                                ElementHeight = 140,
                                ElementWidth= 450,
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="Հ Ր Ա Մ Ա Ն \u00A0N",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Center,
                                X=200,
                                Y=380,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------DATETIME---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "DATETIME",
                                ElementHeight = 140,
                                ElementWidth= 450,
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData=DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)
                                                    .Substring(0, 10),
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Right,
                                X=320,
                                Y=380,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------GUYKAGRUM---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "GUYKAGRUM",
                                ElementHeight = 140,
                                ElementWidth= 650,
                                Font=new FONT_CLASS() { FontSize= 16, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="Գույքագրում անցկացնելու համար ստեղծել գույքագրման հանձնաժողով հետևյալ կազմով.",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Left,
                                X=100,
                                Y=430,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------HANDNAZOHOVI NAHAGAH---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "HANDNAZOHOVI NAHAGAH",
                                ElementHeight = 140,
                                ElementWidth= 650,
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="1. Հանձնաժողովի նախագահ _____________________________",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Left,
                                X=100,
                                Y=500,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------PASHTON---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "PASHTON",
                                ElementHeight = 140,
                                ElementWidth= 650,
                                Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="(պաշտոնը, ա. ա.)",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Center,
                                X=220,
                                Y=530,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------HANDNAZOHOVI ANDAMNER---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "HANDNAZOHOVI ANDAMNER",
                                ElementHeight = 140,
                                ElementWidth= 650,
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="2.  Հանձնաժողովի անդամներ _____________________________",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Left,
                                X=100,
                                Y=580,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------PASHTON---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "PASHTON",
                                ElementHeight = 140,
                                ElementWidth= 650,
                                Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="(պաշտոնը, ա. ա.)",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Center,
                                X=220,
                                Y=610,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------SPOT LINE---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "SPOT LINE",
                                ElementHeight = 140,
                                ElementWidth= 650,
                                Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="___________________________________",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Center,
                                X=180,
                                Y=680,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------PASHTON---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "PASHTON",
                                ElementHeight = 140,
                                ElementWidth= 650,
                                Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="(պաշտոնը, ա. ա.)",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Center,
                                X=220,
                                Y=700,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------SPOT LINE---------------
                             new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "SPOT LINE",
                                ElementHeight = 140,
                                ElementWidth= 650,
                                Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="___________________________________",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Center,
                                X=180,
                                Y=780,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------PASHTON---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "PASHTON",
                                ElementHeight = 140,
                                ElementWidth= 650,
                                Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="(պաշտոնը, ա. ա.)",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Center,
                                X=220,
                                Y=800,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------SPOT LINE---------------
                             new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "SPOT LINE",
                                ElementHeight = 140,
                                ElementWidth= 650,
                                Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="___________________________________",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Center,
                                X=180,
                                Y=880,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------PASHTON---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "PASHTON",
                                ElementHeight = 140,
                                ElementWidth= 650,
                                Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="(պաշտոնը, ա. ա.)",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Center,
                                X=220,
                                Y=900,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------KAZMAKERPUTYAN---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "KAZMAKERPUTYAN",
                                ElementHeight = 170,
                                ElementWidth= 190,
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="Կազմակերպության ղեկավար",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Left,
                                X=100,
                                Y=960,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------SPOT LINE---------------
                             new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "SPOT LINE",
                                ElementHeight = 140,
                                ElementWidth= 650,
                                Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="_____________________________",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Center,
                                X=140,
                                Y=970,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------STORAGRUTYUN---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "STORAGRUTYUN",
                                ElementHeight = 140,
                                ElementWidth= 650,
                                Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="(ստորագրություն)",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Center,
                                X=140,
                                Y=990,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------SPOT LINE---------------
                             new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "SPOT LINE",
                                ElementHeight = 140,
                                ElementWidth= 650,
                                Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="_____________________________",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Right,
                                X=160,
                                Y=970,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------STORAGRUTYUN---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "STORAGRUTYUN",
                                ElementHeight = 140,
                                ElementWidth= 650,
                                Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="(ա. ա.)",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Right,
                                X=100,
                                Y=990,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------SUB STRING---------------
                             new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "SUB STRING",
                                ElementHeight = 50,
                                ElementWidth= 300,
                                Font=new FONT_CLASS() { FontSize= 6, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="Ստորագրություն",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Left,
                                X=260,
                                Y=1030,
                                ElementType="STRING",
                                IsImportant=true
                            }

                        }
                    },
        #endregion

        #region Campaign_ORDER
                    new DATA_TEMPLATE_CLASS()
                    {
                        IDLabelType=21,
                        LabelTypeName="CampaignOrder",
                        LB_Name="Campaign_ORDER_TEMPLATE",
                        GraphicElements = new System.Collections.ObjectModel.ObservableCollection<DATA_GRAPHIC_ELEMENT>()
                        {
                            //--------MAIN BACKGROUND---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                // Second layout named Campaign_ORDER_TEMPLATE. It has a 700-high
                                // background and only a title, table rectangle, line, date and
                                // page element.
                                ELEMENTName="M A I N  B A C K G R O U N D",
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R', FontName= "Segoe UI Light" },
                                ElementHeight = 700,
                                ElementWidth= 800,
                                SAMPLEData="",
                                GraphicColor= Colors.White,
                                IsVisible= true,
                                X=0,
                                Y=0,
                                ElementAlignment= System.Windows.Media.AlignmentX.Left,
                                ElementType= "IMAGE",
                                IsImportant=true
                            },
                            //--------TITLE---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "TITLE",
                                ElementHeight = 30,
                                ElementWidth= 300,
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="",
                                ElementAlignment= System.Windows.Media.AlignmentX.Center,
                                GraphicColor= Colors.Black,
                                IsVisible= true,
                                X=260,
                                Y=90,
                                ElementType= "STRING",
                                IsImportant=true
                            },
                            //--------TABLE RECTANGLE---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "TABLE RECTANGLE",
                                Font=new FONT_CLASS() { FontSize= 10, FontStyle= 'R',FontName= "Segoe UI Light" },
                                ElementHeight = 50,
                                ElementWidth= 50,
                                SAMPLEData="",
                                GraphicColor=Colors.Black,
                                ElementRectangle = new DATA_RECTANGLE{
                                    RBorderColor= Colors.Black,
                                    RBorderThickness=1
                                },
                                ElementAlignment=System.Windows.Media.AlignmentX.Center,
                                ElementVerticalAlignment=System.Windows.Media.AlignmentY.Center,
                                IsVisible=true,
                                X=50,
                                Y=150,
                                ElementType="RECTANGLE",
                                IsImportant=true
                            },
                            //--------SPOT (LINE)---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "SPOT (LINE)",
                                ElementHeight = 50,
                                ElementWidth= 300,
                                Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData="__________________________",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Left,
                                X=200,
                                Y=1000,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------DATETIME---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "DATETIME",
                                ElementHeight = 140,
                                ElementWidth= 450,
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R',FontName= "Segoe UI Light" },
                                SAMPLEData=DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)
                                                    .Substring(0, 10),
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                ElementAlignment=System.Windows.Media.AlignmentX.Right,
                                X=310,
                                Y=70,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------CURRENT PAGE---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "CURRENT PAGE",
                                ElementHeight = 80,
                                ElementWidth = 400,
                                SAMPLEData="",
                                ElementAlignment= System.Windows.Media.AlignmentX.Left,
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=820,
                                Y=1070,
                                ElementType="STRING",
                                IsImportant=true
                            }
                           
                        }
                    },
        #endregion

        #region BARCODE labels
                    new DATA_TEMPLATE_CLASS()
                    {
                        IDLabelType=99,
                        LabelTypeName="BARCODE",
                        LB_Name="BARCODE_STICKER",
                        GraphicElements = new System.Collections.ObjectModel.ObservableCollection<DATA_GRAPHIC_ELEMENT>()
                        {
                            //--------MAIN BACKGROUND---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                // Sticker canvas of 232 by 120. Element coordinates here are
                                // relative to that small area, not to a page.
                                ELEMENTName="M A I N  B A C K G R O U N D",
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R', FontName= "Segoe UI Light" },
                                ElementHeight = 120,
                                ElementWidth= 232,
                                SAMPLEData="",
                                GraphicColor= Colors.White,
                                IsVisible= true,
                                X=0,
                                Y=0,
                                ElementAlignment= System.Windows.Media.AlignmentX.Left,
                                ElementType= "IMAGE",
                                IsImportant=true
                            },
                            //--------SKU---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName = "SKU",
                                ElementHeight = 50,
                                ElementWidth= 120,
                                SAMPLEData="0865",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=20,
                                Y=70,
                                ElementAlignment=System.Windows.Media.AlignmentX.Left,
                                Font = new FONT_CLASS() { FontName="Consolas",FontSize=10,FontStyle= 'R'},
                                ElementType="STRING",
                                ElementImageSource = TetrFramework.CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(GM.gm.__COMPANYINFO.CompanyLogoBytes),
                                IsImportant=true
                            },
                            //--------TYPE+BRAND+MODEL---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName = "TYPE+BRAND+MODEL",
                                ElementHeight = 50,
                                ElementWidth= 200,
                                SAMPLEData="SCANNER ZEBRA NFN7777",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                Font = new FONT_CLASS() { FontName="Consolas",FontSize=8,FontStyle= 'R'},
                                X=18,
                                Y=98,
                                ElementAlignment=System.Windows.Media.AlignmentX.Center,
                                ElementType="STRING",
                                ElementImageSource = TetrFramework.CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(GM.gm.__COMPANYINFO.CompanyLogoBytes),
                                IsImportant=true
                            },
                            //--------MODEL---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName = "MODEL",
                                ElementHeight = 40,
                                ElementWidth= 120,
                                SAMPLEData="NFN7777",
                                GraphicColor=Colors.Black,
                                IsVisible=false,
                                X=30,
                                Y=110,
                                ElementType="STRING",
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R',FontName= "Segoe UI Light" },
                                IsImportant=true
                            },
                            //--------2D BARCODE---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "2D BARCODE",
                                ElementHeight = 60,
                                ElementWidth= 200,
                                SAMPLEData="1234567890123",
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R',FontName= "Segoe UI Light" },
                                ElementAlignment=System.Windows.Media.AlignmentX.Center,
                                GraphicColor= Colors.Black,
                                IsVisible= true,
                                X=18,
                                Y=22,
                                ElementType= "BARCODE",
                            },
                            //--------BARCODE NUMBERS---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "BARCODE NUMBERS",
                                ElementHeight = 20,
                                ElementWidth= 130,
                                SAMPLEData="1234567890123",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=50,
                                Y=85,
                                ElementAlignment=System.Windows.Media.AlignmentX.Center,
                                ElementType="STRING",
                            },
                            //--------COMPANY NAME---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName = "COMPANY NAME",
                                ElementHeight = 20,
                                ElementWidth= 220,
                                SAMPLEData=PrintTemplates.GetValueFromXML(PrintTemplates.CONVERT_LANGXML_LIST_TO_STRING_APP(GM.gm.__COMPANYINFO.CompanyName),GM.Lang),
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=00,
                                Y=4,
                                ElementAlignment=System.Windows.Media.AlignmentX.Center,
                                ElementVerticalAlignment=System.Windows.Media.AlignmentY.Top,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------DATE---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "DATE",
                                ElementHeight = 40,
                                Font= new FONT_CLASS() { FontSize= 10, FontStyle= 'R',FontName= "Consolas" },
                                ElementWidth= 150,
                                SAMPLEData= DateTime.Now.ToString(CultureInfo.InvariantCulture)
                                                    .Substring(0, 10),
                                ElementAlignment= System.Windows.Media.AlignmentX.Left,
                                GraphicColor= Colors.Black,
                                IsVisible= true,
                                X= 15,
                                Y=95,
                                ElementType= "STRING",
                                IsImportant=true
                            }
                        }
                    },
        #endregion

        #region BARCODE labels
                    new DATA_TEMPLATE_CLASS()
                    {
                        IDLabelType=98,
                        LabelTypeName="SERIAL",
                        LB_Name="SERIAL_STICKER",
                        GraphicElements = new System.Collections.ObjectModel.ObservableCollection<DATA_GRAPHIC_ELEMENT>()
                        {
                            //--------MAIN BACKGROUND---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                // Serial sticker canvas of 408 by 204. Elements with IsVisible
                                // false keep their data but are not meant to show by default.
                                ELEMENTName="M A I N  B A C K G R O U N D",
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R', FontName= "Segoe UI Light" },
                                ElementHeight = 204,
                                ElementWidth= 408,
                                SAMPLEData="",
                                GraphicColor= Colors.White,
                                IsVisible= true,
                                X=0,
                                Y=0,
                                ElementAlignment= System.Windows.Media.AlignmentX.Left,
                                ElementType= "IMAGE",
                                IsImportant=true
                            },
                            //--------SKU_EXT---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName = "SKU_EXT",
                                ElementHeight = 40,
                                ElementWidth= 120,
                                SAMPLEData="00-000022256",
                                GraphicColor=Colors.Black,
                                IsVisible=false,
                                X=30,
                                Y=90,
                                Font = new FONT_CLASS() { FontName="Segoe UI Light",FontSize=18,FontStyle= 'R'},
                                ElementType="STRING",
                                ElementImageSource = TetrFramework.CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(GM.gm.__COMPANYINFO.CompanyLogoBytes),
                                IsImportant=true
                            },
                            //--------SKU---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName = "SKU",
                                ElementHeight = 40,
                                ElementWidth= 120,
                                SAMPLEData="0865",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=267,
                                Y=13,
                                ElementAlignment=System.Windows.Media.AlignmentX.Right,
                                Font = new FONT_CLASS() { FontName="Segoe UI Light",FontSize=18,FontStyle= 'R'},
                                ElementType="STRING",
                                ElementImageSource = TetrFramework.CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(GM.gm.__COMPANYINFO.CompanyLogoBytes),
                                IsImportant=true
                            },
                            //--------TYPE+BRAND+MODEL---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName = "TYPE+BRAND+MODEL",
                                ElementHeight = 40,
                                ElementWidth= 280,
                                SAMPLEData="SCANNER ZEBRA NFN7777",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                Font = new FONT_CLASS() { FontName="Segoe UI Light",FontSize=18,FontStyle= 'R'},
                                X=19,
                                Y=13,
                                ElementAlignment=System.Windows.Media.AlignmentX.Left,
                                ElementType="STRING",
                                ElementImageSource = TetrFramework.CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(GM.gm.__COMPANYINFO.CompanyLogoBytes),
                                IsImportant=true
                            },
                            //--------TYPE---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName = "TYPE",
                                ElementHeight = 30,
                                ElementWidth= 300,
                                SAMPLEData="SCANNER",
                                GraphicColor=Colors.Black,
                                IsVisible=false,
                                X=30,
                                Y=50,
                                ElementAlignment=System.Windows.Media.AlignmentX.Left,
                                ElementType="STRING",
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R',FontName= "Segoe UI Light" },
                                IsImportant=true
                            },
                            //--------BRAND---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName = "BRAND",
                                ElementHeight = 30,
                                ElementWidth= 150,
                                SAMPLEData="ZEBRA",
                                GraphicColor=Colors.Gray,
                                IsVisible=false,
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R',FontName= "Segoe UI Light" },
                                X=30,
                                Y=75,
                                ElementType="STRING",
                                IsImportant=true
                            },
                            //--------MODEL---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName = "MODEL",
                                ElementHeight = 40,
                                ElementWidth= 120,
                                SAMPLEData="NFN7777",
                                GraphicColor=Colors.Black,
                                IsVisible=false,
                                X=30,
                                Y=90,
                                ElementType="STRING",
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R',FontName= "Segoe UI Light" },
                                IsImportant=true
                            },
                            //--------PRICE---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName = "PRICE",
                                ElementHeight = 30,
                                ElementWidth= 150,
                                SAMPLEData="7950",
                                GraphicColor=Colors.Gray,
                                IsVisible=false,
                                X=30,
                                Y=75,
                                ElementType="STRING",
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R',FontName= "Segoe UI Light" },
                                IsImportant=true
                            },
                            //--------2D BARCODE---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "2D BARCODE",
                                ElementHeight = 100,
                                ElementWidth= 330,
                                SAMPLEData="1234567890123",
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R',FontName= "Segoe UI Light" },
                                ElementAlignment=System.Windows.Media.AlignmentX.Center,
                                GraphicColor= Colors.Black,
                                IsVisible=false,
                                X=41,
                                Y=45,
                                ElementType= "BARCODE",
                            },
                            //--------BARCODE NUMBERS---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "BARCODE NUMBERS",
                                ElementHeight = 53,
                                ElementWidth= 360,
                                SAMPLEData="1234567890123",
                                GraphicColor=Colors.Black,
                                IsVisible=false,
                                X=18,
                                Y=141,
                                ElementAlignment=System.Windows.Media.AlignmentX.Left,
                                ElementType="STRING",
                            },
                            //--------2D BARCODE SERIAL---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "2D BARCODE SERIAL",
                                ElementHeight = 50,
                                ElementWidth= 330,
                                SAMPLEData="00000011115",
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R',FontName= "Segoe UI Light" },
                                ElementAlignment=System.Windows.Media.AlignmentX.Center,
                                GraphicColor= Colors.Black,
                                IsVisible=true,
                                X=41,
                                Y=90,
                                ElementType= "BARCODE",
                            },
                            //--------SERIAL NUMBERS---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "SERIAL NUMBERS",
                                ElementHeight = 53,
                                ElementWidth= 360,
                                SAMPLEData="00000011115",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=35,
                                Y=160,
                                ElementAlignment=System.Windows.Media.AlignmentX.Left,
                                Font=new FONT_CLASS() { FontName="Bahnschrift",FontSize=22,FontStyle= 'R'},
                                ElementType="STRING",
                            },
                            //--------LOCATION (FROM)---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName="LOCATION (FROM)",
                                ElementHeight = 30,
                                ElementWidth= 150,
                                SAMPLEData="Warehouse One",
                                GraphicColor=Colors.Black,
                                IsVisible=true,
                                X=700,
                                Y=60,
                                ElementType="STRING",
                                IsImportant=true
                            },
                             //--------COMPANY LOGO---------------
                             new DATA_GRAPHIC_ELEMENT
                             {
                                ELEMENTName = "COMPANY LOGO",
                                ElementHeight = 40,
                                ElementWidth= 120,
                                SAMPLEData="",
                                IsVisible=true,
                                X=60,
                                Y=60,
                                ElementType="IMAGE",
                                ElementImageSource = TetrFramework.CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(GM.gm.__COMPANYINFO.CompanyLogoBytes),
                                IsImportant=true
                            },
                            //--------COMPANY NAME---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName="COMPANY NAME",
                                Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R', FontName= "Segoe UI Light" },
                                ElementHeight = 30,
                                ElementWidth= 300,
                                SAMPLEData = PrintTemplates.GetValueFromXML(PrintTemplates.CONVERT_LANGXML_LIST_TO_STRING_APP(GM.gm.__COMPANYINFO.CompanyName),GM.Lang),
                                GraphicColor= Colors.Black,
                                IsVisible= false,
                                X=30,
                                Y=190,
                                ElementAlignment= System.Windows.Media.AlignmentX.Left,
                                ElementType= "STRING",
                                IsImportant=true
                            },
                            //--------DATE---------------
                            new DATA_GRAPHIC_ELEMENT
                            {
                                ELEMENTName = "DATE",
                                ElementHeight = 30,
                                Font= new FONT_CLASS() { FontSize= 18, FontStyle= 'R',FontName= "Segoe UI Light" },
                                ElementWidth= 150,
                                SAMPLEData= DateTime.Now.ToString(CultureInfo.InvariantCulture)
                                                    .Substring(0, 10),
                                ElementAlignment= System.Windows.Media.AlignmentX.Right,
                                GraphicColor= Colors.Black,
                                IsVisible= true,
                                X= 238,
                                Y=160,
                                ElementType= "STRING",
                                IsImportant=true
                            }
                        }
                    },
        #endregion

        #region InnerOrderTransferReport
                new DATA_TEMPLATE_CLASS()
                {
                    IDLabelType=21,
                    LabelTypeName="AllByObjectFamilyReport",
                    LB_Name="AllByObjectFamilyReport_TEMPLATE",
                    GraphicElements = new System.Collections.ObjectModel.ObservableCollection<DATA_GRAPHIC_ELEMENT>()
                    {
                        //--------MAIN BACKGROUND---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            // Page layout with a 600-high background. As in the transfer layout,
                            // the signature rows sit at Y 950 to 1030 and the page number at Y
                            // 1065.
                            ELEMENTName="M A I N  B A C K G R O U N D",
                            Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R', FontName= "Segoe UI Light" },
                            ElementHeight = 600,
                            ElementWidth= 800,
                            SAMPLEData="",
                            GraphicColor= Colors.White,
                            IsVisible= true,
                            X=0,
                            Y=0,
                            ElementAlignment= System.Windows.Media.AlignmentX.Left,
                            ElementType= "IMAGE",
                            IsImportant=true
                        },
                        //--------COMPANY LOGO---------------
                         new DATA_GRAPHIC_ELEMENT
                         {
                             ELEMENTName = "COMPANY LOGO",
                             ElementHeight = 40,
                             ElementWidth= 120,
                             SAMPLEData="",
                             IsVisible=true,
                             X=60,
                             Y=60,
                             ElementType="IMAGE",
                             ElementImageSource = TetrFramework.CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(GM.gm.__COMPANYINFO.CompanyLogoBytes),
                             IsImportant=true
                         },
                         //--------COMPANY NAME---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName="COMPANY NAME",
                            Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R', FontName= "Segoe UI Light" },
                            ElementHeight = 30,
                            ElementWidth= 300,
                            SAMPLEData = PrintTemplates.GetValueFromXML(PrintTemplates.CONVERT_LANGXML_LIST_TO_STRING_APP(GM.gm.__COMPANYINFO.CompanyName),GM.Lang),
                            GraphicColor= Colors.Black,
                            IsVisible= true,
                            X=200,
                            Y=50,
                            ElementAlignment= System.Windows.Media.AlignmentX.Left,
                            ElementType= "STRING",
                            IsImportant=true
                        },
                        //--------COMPANY DETAILS---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName="COMPANY DETAILS",
                            ElementHeight = 30,
                            ElementWidth= 150,
                            SAMPLEData=PrintTemplates.GetValueFromXML( PrintTemplates.CONVERT_LANGXML_LIST_TO_STRING_APP(GM.gm.__COMPANYINFO.CompanyAddress),GM.Lang),
                            GraphicColor=Colors.Gray,
                            IsVisible=true,
                            X=200,
                            Y=75,
                            ElementType="STRING",
                            IsImportant=true
                        },
                        //--------COMPANY PHONE---------------
                         new DATA_GRAPHIC_ELEMENT
                         {
                            ELEMENTName="COMPANY PHONE",
                            ElementHeight = 30,
                            ElementWidth= 150,
                            SAMPLEData=GM.gm.__COMPANYINFO.CompanyPhone1+ " | "+ GM.gm.__COMPANYINFO.CompanyPhone2,
                            GraphicColor=Colors.Gray,
                            IsVisible=true,
                            X=200,
                            Y=90,
                            ElementType="STRING",
                            IsImportant=true
                        },
                        //--------DATE---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName = "DATE",
                            ElementHeight = 20,
                            ElementWidth= 100,
                            Font= new FONT_CLASS() { FontSize= 12, FontStyle= 'R',FontName= "Segoe UI Light" },
                            SAMPLEData= DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)
                                                .Substring(0, 10),
                            ElementAlignment= System.Windows.Media.AlignmentX.Left,
                            GraphicColor= Colors.Black,
                            IsVisible= true,
                            X= 680,
                            Y=90,
                            ElementType= "STRING",
                            IsImportant=true
                        },
                        //--------TITLE---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName = "TITLE",
                            ElementHeight = 30,
                            ElementWidth= 300,
                            Font=new FONT_CLASS() { FontSize= 18, FontStyle= 'R',FontName= "Segoe UI Light" },
                            SAMPLEData="ՀԱՇՎԱՌՄԱՆ ԱԿՏ",
                            ElementAlignment= System.Windows.Media.AlignmentX.Center,
                            GraphicColor= Colors.Black,
                            IsVisible= true,
                            X=300,
                            Y=100,
                            ElementType= "STRING",
                            IsImportant=true
                        },
                        //--------AKT TEXT 1---------------
                         new DATA_GRAPHIC_ELEMENT
                         {
                            ELEMENTName = "AKT TEXT 1",
                            ElementHeight = 50,
                            ElementWidth= 600,
                            Font=new FONT_CLASS() { FontSize= 16, FontStyle= 'R',FontName= "Segoe UI Light" },
                            SAMPLEData="Սույնով արձանագրվում է, որ __________________________ - ը հանձնեց, իսկ",
                            GraphicColor= Colors.Black,
                            IsVisible= true,
                            ElementAlignment= System.Windows.Media.AlignmentX.Left,
                            X= 100,
                            Y=200,
                            ElementType="STRING",
                            IsImportant=true
                        },
                         //--------AKT TEXT 2---------------
                         new DATA_GRAPHIC_ELEMENT
                         {
                            ELEMENTName = "AKT TEXT 2",
                            ElementHeight = 50,
                            ElementWidth= 500,
                            Font=new FONT_CLASS() { FontSize= 16, FontStyle= 'R',FontName= "Segoe UI Light" },
                            SAMPLEData="__________________________ - ը ընդունեց, ստորև նշված գույքերը",
                            GraphicColor= Colors.Black,
                            IsVisible= true,
                            ElementAlignment= System.Windows.Media.AlignmentX.Left,
                            X= 100,
                            Y=230,
                            ElementType="STRING",
                            IsImportant=true
                        },
                        //--------TABLE RECTANGLE---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName = "TABLE RECTANGLE",
                            Font=new FONT_CLASS() { FontSize= 10, FontStyle= 'R',FontName= "Segoe UI Light" },
                            ElementHeight = 50,
                            ElementWidth= 50,
                            SAMPLEData="",
                            GraphicColor=Colors.Black,
                            ElementRectangle = new DATA_RECTANGLE{
                                RBorderColor= Colors.Black,
                                RBorderThickness=1
                            },
                            ElementAlignment=System.Windows.Media.AlignmentX.Center,
                            ElementVerticalAlignment=System.Windows.Media.AlignmentY.Center,
                            IsVisible=true,
                            X=50,
                            Y=150,
                            ElementType="RECTANGLE",
                            IsImportant=true
                        },
                        //--------SENDER SPOT---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName="SENDER SPOT",
                            ElementHeight = 50,
                            ElementWidth= 300,
                            Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                            SAMPLEData="Հանձնեց ՝  _______________________________",
                            GraphicColor=Colors.Black,
                            IsVisible=true,
                            ElementAlignment=System.Windows.Media.AlignmentX.Left,
                            X=100,
                            Y=950,
                            ElementType="STRING",
                            IsImportant=true
                        },
                        //--------RESIVER SPOT---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName = "RESIVER SPOT",
                            ElementHeight = 50,
                            ElementWidth= 300,
                            Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                            SAMPLEData="Ընդունեց ՝  _______________________________",
                            GraphicColor=Colors.Black,
                            IsVisible=true,
                            ElementAlignment=System.Windows.Media.AlignmentX.Left,
                            X=450,
                            Y=950,
                            ElementType="STRING",
                            IsImportant=true
                        },
                        //--------SPOT (LINE)---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName = "SPOT (LINE)",
                            ElementHeight = 50,
                            ElementWidth= 300,
                            Font=new FONT_CLASS() { FontSize= 14, FontStyle= 'R',FontName= "Segoe UI Light" },
                            SAMPLEData="__________________________",
                            GraphicColor=Colors.Black,
                            IsVisible=true,
                            ElementAlignment=System.Windows.Media.AlignmentX.Left,
                            X=200,
                            Y=1000,
                            ElementType="STRING",
                            IsImportant=true
                        },
                        //--------SUB STRING---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName = "SUB STRING",
                            ElementHeight = 50,
                            ElementWidth= 300,
                            Font=new FONT_CLASS() { FontSize= 6, FontStyle= 'R',FontName= "Segoe UI Light" },
                            SAMPLEData="Ստորագրություն",
                            GraphicColor=Colors.Black,
                            IsVisible=true,
                            ElementAlignment=System.Windows.Media.AlignmentX.Left,
                            X=260,
                            Y=1030,
                            ElementType="STRING",
                            IsImportant=true
                        },
                        //--------CURRENT PAGE---------------
                        new DATA_GRAPHIC_ELEMENT
                        {
                            ELEMENTName = "CURRENT PAGE",
                            Font=new FONT_CLASS() { FontSize= 10, FontStyle= 'R',FontName= "Segoe UI Light" },
                            ElementHeight = 80,
                            ElementWidth = 400,
                            SAMPLEData="",
                            ElementAlignment= System.Windows.Media.AlignmentX.Left,
                            GraphicColor=Colors.Black,
                            IsVisible=true,
                            X=820,
                            Y=1065,
                            ElementType="STRING",
                            IsImportant=true
                        }
                    }
                },
                 #endregion
        };
        /// <summary>
        /// Returns the text of the element named LANG inside an XML string built by
        /// CONVERT_LANGXML_LIST_TO_STRING_APP. It returns "" when val is empty or null, has no
        /// closing tag, fails to parse, or has no such element.
        /// </summary>
        public static string GetValueFromXML(string val,string LANG)
        {
            // XML element names are case-sensitive. The lower-case form is mapped to the
            // capitalised name so that it matches the stored element.
            if (LANG == "русский")
            {
                // Only this exact all-lower-case spelling is remapped. Any other casing or
                // language name passes through unchanged and matches only an element stored under
                // that exact name. The assignment changes the local parameter only, so the
                // caller's variable keeps its value.
                LANG = "Русский";
            }
            // Stays "" on every path that finds nothing, so callers never receive null.
            string result = "";
            // A null val passes this test, because null is not equal to "", and goes on to the
            // inner check, which guards it. An empty string skips all parsing and falls straight
            // to the return of "".
            if (val != "")
            {
                // The catch below is empty and catches every exception, so a caller cannot tell a
                // malformed string from a language that simply has no entry. Both come back as "".
                try
                {
                    // Plain text without any closing tag is not treated as XML, so plain text
                    // gives "" rather than being returned as is.
                    if (val!=null&&val.Contains("</")) {
                        System.Xml.Linq.XDocument xmlDocument = new System.Xml.Linq.XDocument();
                        // A malformed string throws here. The empty catch below turns that into
                        // "".
                        System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Parse(val);
                        // Searches at any depth. If several elements match, the last one found
                        // wins. Value joins the text of all nested nodes.
                        foreach (var element in doc.Descendants(LANG))
                        {
                            // Example: val "<R><XX>a</XX><iXX>QUJD</iXX></R>" with LANG "XX"
                            // matches only the XX element, because iXX is a different name, and
                            // gives "a". The icon text is never returned for a language code. An
                            // element that exists but holds no text also gives "", the same as no
                            // element at all. Descendants on the document includes the root, so
                            // LANG "R" would return all stored texts and base64 icons joined
                            // together.
                            result = element.Value.ToString();
                        }
                    }
                }
                catch
                {

                }
            }
            // In the template list above, this value goes straight into SAMPLEData. A language
            // with no stored entry therefore yields an empty text element, and no other language
            // is tried in its place.
            return result;
        }
        /// <summary>
        /// Builds one XML string of the form &lt;R&gt;&lt;CODE&gt;text&lt;/CODE&gt;...&lt;/R&gt;
        /// from the list. The text is stored under each language code, and an optional base64 icon
        /// goes under "i" plus that code.
        /// </summary>
        public static string CONVERT_LANGXML_LIST_TO_STRING_APP(System.Collections.Generic.List<TetrFramework.XMLLangString> _XMLLIST)
        {
            // A null list gives "", which GetValueFromXML then reads back as "".
            if (_XMLLIST == null)
            {
                // Returning "" rather than an empty R element makes a null list and an empty list
                // produce the same output.
                return "";
            }
            // An empty list also returns "", because WriteValueToXML is never called.
            string txt = "";
            // Entries are processed in list order, and each call receives the XML built so far and
            // returns a new string. Example: entries ("[EN]", "Hi", no icon) and ("RU", "Privet",
            // a 10-byte icon) give R with EN "Hi", then RU "Privet", then iRU holding the
            // 16-character base64 form of the icon. Only the list itself is null-checked. A null
            // entry, or a null LangCodeXX, throws NullReferenceException at the Replace call, and
            // nothing here catches it. A later entry whose stripped code repeats an earlier one
            // updates that element where it already sits, so element order follows the first time
            // each code appears.
            foreach (var XMLLangString in _XMLLIST)
            {

                // Square brackets are stripped from the code before use, so "[XX]" and "XX" both
                // write to the element XX. A repeated code overwrites the earlier text. Codes that
                // are not valid XML names, including an empty one, throw from XElement.
                txt = WriteValueToXML(txt, XMLLangString.LangCodeXX.Replace("[", "").Replace("]", ""), XMLLangString.Translated);

                // Icons of 5 bytes or fewer, or null, are skipped.
                if (XMLLangString.Icon != null && XMLLangString.Icon.Length > 5)
                {
                    // The "i" prefix keeps the icon element apart from the text element of the
                    // same language. For code XX, the text goes under XX and the icon under iXX.
                    txt = WriteIconToXML(txt, "i" + XMLLangString.LangCodeXX.Replace("[", "").Replace("]", ""), Convert.ToBase64String(XMLLangString.Icon));
                }
            }
            // Each write parses and reserialises everything written so far, so the work grows with
            // the square of the number of entries. The returned text is indented XML with no
            // declaration, and it holds "</R>" whenever at least one entry was written.
            // GetValueFromXML needs a closing tag to parse the string at all.
            return txt;
        }
        /// <summary>
        /// Inserts or replaces the child xElement under the R root of xOld and returns the whole
        /// document as indented XML without a declaration. Example: xOld "", xElement "XX",
        /// newValue "a" gives "&lt;R&gt;\n  &lt;XX&gt;a&lt;/XX&gt;\n&lt;/R&gt;".
        /// </summary>
        public static string WriteValueToXML(string xOld, string xElement, string newValue)
        {
            // The XElement constructor escapes newValue, so markup inside it is stored as text.
            System.Xml.Linq.XElement elementX = new System.Xml.Linq.XElement(xElement, newValue);
            // The empty document is only used by the else branch below, which adds the R root to
            // it. The first branch replaces it with the parsed form of xOld.
            System.Xml.Linq.XDocument xmlDocument = new System.Xml.Linq.XDocument();
            // xOld must not be null. Contains is called on it before the null test in the else
            // branch is reached.
            if (xOld != "" && xOld.Contains("</R>"))
            {
                // Parse throws on malformed input that still contains "</R>". No exception is
                // caught here.
                xmlDocument = System.Xml.Linq.XDocument.Parse(xOld);
                // Looks only at direct children of the root, and only at the first one with that
                // name.
                var existingElement = xmlDocument.Root.Element(xElement);
                // Element matches names exactly and does not descend, so an element of the same
                // name nested deeper is not found, and a new child is added under the root
                // instead.
                if (existingElement == null)
                {
                    // New children are appended after the existing ones, so each language code
                    // keeps the position it got on its first write.
                    xmlDocument.Root.Add(elementX);
                }
                else
                {
                    // Setting Value replaces all content of the existing element, including any
                    // nested elements.
                    existingElement.Value = newValue;
                }
            }
            else if (xOld == "" | !xOld.Contains("</R>") | xOld == null)
            {
                // The | operators evaluate every operand. For any non-null xOld that failed the
                // first test this branch always runs, so a new document holds only R and this
                // element.
                xmlDocument.Add(new System.Xml.Linq.XElement("R", ""));
                // Example: xOld "plain text" contains no "</R>", so it is dropped entirely.
                // xElement "XX" with newValue "a" then yields R holding only the XX element with
                // "a", as in the summary example. The earlier content cannot be recovered from the
                // return value.
                xmlDocument.Root.Add(elementX);
            }

            // The output always contains "</R>" when an element was written, so feeding it back as
            // xOld on the next call updates the same document.
            return xmlDocument.ToString();
        }
        /// <summary>
        /// Same steps as WriteValueToXML. It is kept separate for icon entries, whose value is a
        /// base64 string.
        /// </summary>
        public static string WriteIconToXML(string xOld, string xElement, string newValue)
        {
            // Base64 text uses only letters, digits, "+", "/" and "=", so nothing in it needs
            // escaping, and the stored text is the same string that was passed in.
            System.Xml.Linq.XElement elementX = new System.Xml.Linq.XElement(xElement, newValue);
            // As in WriteValueToXML, this empty document is kept only by the branch that starts a
            // new R root. The parsing branch replaces it.
            System.Xml.Linq.XDocument xmlDocument = new System.Xml.Linq.XDocument();
            // xOld must not be null, for the same reason as in WriteValueToXML. Only a literal
            // "</R>" keeps the existing content.
            if (xOld != "" && xOld.Contains("</R>"))
            {
                // An exception from Parse is not caught here or in
                // CONVERT_LANGXML_LIST_TO_STRING_APP, so it reaches that method's caller. On that
                // call path, xOld is always the output of the WriteValueToXML call just before it.
                // That output always contains "</R>" and parses, so the icon always takes this
                // branch there.
                xmlDocument = System.Xml.Linq.XDocument.Parse(xOld);
                // Direct children only. An existing icon element is overwritten rather than
                // duplicated.
                var existingElement = xmlDocument.Root.Element(xElement);
                // When the icon element is new, it is appended after the text element written just
                // before it for the same code. Text and icon for one language therefore sit next
                // to each other on the first write.
                if (existingElement == null)
                {
                    // The new icon becomes the last child of the root.
                    xmlDocument.Root.Add(elementX);
                }
                else
                {
                    // A second icon for the same stripped code replaces the earlier base64 text in
                    // place, so at most one icon element exists per code.
                    existingElement.Value = newValue;
                }
            }
            else if (xOld == "" | !xOld.Contains("</R>") | xOld == null)
            {
                // Any xOld without "</R>" is discarded, and a new R root is started with only the
                // icon element.
                xmlDocument.Add(new System.Xml.Linq.XElement("R", ""));
                // CONVERT_LANGXML_LIST_TO_STRING_APP never reaches this branch, because its xOld
                // always holds "</R>". The branch runs only when WriteIconToXML is called directly
                // with a string that lacks the closing root tag.
                xmlDocument.Root.Add(elementX);
            }

            // The result contains "</R>", so it can be passed back in as xOld to keep building the
            // same document. GetValueFromXML also accepts it for parsing, and it finds the icon
            // under "i" plus the code, never under the bare code.
            return xmlDocument.ToString();
        }
    }
}
