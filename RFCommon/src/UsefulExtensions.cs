/*
 * Static extension helpers: enum descriptions, WPF resource and language lookups, Excel import
 * into a DataTable with toast feedback through GM.gm, hashing, and string and XML utilities. XML
 * deserialization runs from Tetr_DeserializeFromString through Tetr_GetXmlElementFromString to
 * Tetr_DeserializeFromXmlElement. Multilingual lists come from Tetr_XMLToListFromString(App),
 * which calls GetValueFromXML once per application language; Xlate then picks one entry from such
 * a list by its bracketed code. The language and resource helpers need GM.AppLanguagesCollection,
 * Settings and Application.Current to be set up first.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using RFCommon;
using TetrFramework;
using RFCommon.Properties;
using System.Text.RegularExpressions;
using System.Windows;
using System.ComponentModel;
using System.Diagnostics;

namespace RFCommon
{
    public static class UsefulExtensions
    {


        /// <summary>
        /// Builds "#rrggbb". Masking with 0x7F7F7F clears the top bit of each byte, so every
        /// channel stays at or below 0x7F: for example, 0xFFAA33 becomes 0x7F2A33, giving
        /// "#7f2a33".
        /// </summary>
        public static string GetRandomDarkColor()
        {

   
                Random _random = new Random();
                return String.Format("#{0:x6}", _random.Next(0x1000000) & 0x7F7F7F);
       }


        /// <summary>
        /// Returns the Translated text whose LangCodeXX equals the bracketed code; a null list
        /// gives "" and a missing code gives null. When no language is passed, Settings.Default.Lng
        /// is upper-cased and "HY" becomes "AM", so "hy" looks up "[AM]".
        /// </summary>
        public static string Xlate(this List<XMLLangString> list, string language = null)
        {
            if (list == null) return "";
            if (language == null) language = Settings.Default.Lng.ToUpper().Replace("HY", "AM");
            return list.FirstOrDefault(o => o.LangCodeXX == "[" + language + "]")?.Translated;
            

        }
        /// <summary>
        /// A combined flags value finds no member and falls back to ToString. The description text
        /// is first tried as an application resource key, so a string resource with that key
        /// replaces it.
        /// </summary>
        public static string GetDescription(this System.Enum en)
        {
            Type type = en.GetType();
            MemberInfo[] memInfo = type.GetMember(en.ToString());

            if (memInfo != null && memInfo.Length > 0)
            {
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (attrs != null && attrs.Length > 0)
                    return (attrs[0] as DescriptionAttribute).Description.GetResourceAsString() ?? (attrs[0] as DescriptionAttribute).Description;
            }

            return en.ToString();
        }
        /// <summary>
        /// Needs a running WPF Application.Current. A missing key, or a resource that is not a
        /// string, yields the tag itself.
        /// </summary>
        public static string GetResourceAsString(this string resource_tag)
        {
            return Application.Current.TryFindResource(resource_tag) as string ?? resource_tag;
        }

        public static string EncodeNonAsciiCharacters(this string value, int distance)
        {
            return Regex.Replace(value, @"[^\x00-\x7F]", m => "\\u" + ((int)m.Value[0] + distance).ToString("X4"));
        }
        public static string asciiexample = "¶áõÛù³Ñ³Ù³ñ";
        public static string ToUnicode(this object _asciiString)
        {
            string _unicodeString = null;

            var _ascii = (_asciiString as string);
            if (_ascii == null) return _unicodeString;
            
            _unicodeString = _ascii.EncodeNonAsciiCharacters(500);
            if (Debugger.IsAttached) Debugger.Break();

            System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
            byte[] bytes = asciiEncoding.GetBytes(_ascii);
            if (Debugger.IsAttached) Debugger.Break();

            if (_asciiString == null) return _unicodeString;
            Encoding _asciiEncoding = Encoding.ASCII;
            Encoding _unicodeEncoding = Encoding.Unicode;
            var _utf32Bytes = new byte[0];
            var _unicodeBytes = Encoding.Convert(_asciiEncoding, _unicodeEncoding, _utf32Bytes);
            _unicodeString = new string(new Char[_unicodeEncoding.GetCharCount(_unicodeBytes, 0, _unicodeBytes.Length)]);
            if (Debugger.IsAttached) Debugger.Break();
            return _unicodeString;
        }

        /// <summary>
        /// Reads the worksheet at index 1 into a DataTable with one column per used-range column.
        /// On success it raises a green C_UPLOADED toast; on any exception it raises a red toast
        /// with the message and returns null.
        /// </summary>
        public static System.Data.DataTable ToExcelToDataTableByEPPlus(this string xlFile, bool hasHeaderRow)
        {
            try
            {
                System.Data.DataTable dataTable = new System.Data.DataTable();
                String ErrorList = "";


                using (var package = new OfficeOpenXml.ExcelPackage(new FileInfo(xlFile), true))
                {
                    var worksheet = package.Workbook.Worksheets[1];
                    // An empty sheet has no Dimension, so the empty table is returned without the
                    // success toast.
                    if (worksheet.Dimension == null)
                        return dataTable;
                   {

                        for (int i = worksheet.Dimension.Start.Column; i <= worksheet.Dimension.End.Column; i++)
                        {
                            string colName = "Column " + i.ToString();
                            var firstRowCellValue = worksheet.Cells[1, i].Value;
                            if (firstRowCellValue != null)
                            {
                                var colValue = firstRowCellValue;
                                // With a header, row 1 names the column and row 2 decides its
                                // type. A repeated name gets "_" plus the column number, so two
                                // "Name" headers in columns 1 and 3 become "Name" and "Name_3".
                                if (hasHeaderRow)
                                {
                                    colValue = worksheet.Cells[2, i].Value;
                                    colName = firstRowCellValue.ToString();
                                    if (dataTable.Columns.Contains(colName))
                                        colName = colName + "_" + i.ToString();
                                }
                                // Only DateTime and Boolean sample values give typed columns;
                                // every other branch, doubles included, adds a string column.
                                if (colValue is DateTime)
                                {
                                    dataTable.Columns.Add(colName, typeof(DateTime));
                                }
                                else if (colValue is Boolean)
                                {
                                    dataTable.Columns.Add(colName, typeof(Boolean));
                                }
                                else if (colValue is Double)
                                {
                                    if (colValue.ToString().Contains(".") || colValue.ToString().Contains(","))
                                        dataTable.Columns.Add(colName, typeof(string));
                                    else
                                        dataTable.Columns.Add(colName, typeof(string));
                                }
                                else
                                {
                                    dataTable.Columns.Add(colName, typeof(string));
                                }
                            }
                            else
                            {
                                dataTable.Columns.Add(colName, typeof(string));
                            }
                        }
                        // Convert.ToInt32(true) is 1, so the header row is skipped when
                        // hasHeaderRow is set.
                        for (int row = worksheet.Dimension.Start.Row + Convert.ToInt32(hasHeaderRow); row <= worksheet.Dimension.End.Row; row++)
                        {

                            System.Data.DataRow dataRow = dataTable.NewRow();
                            for (int column = worksheet.Dimension.Start.Column; column <= worksheet.Dimension.End.Column; column++)
                            {

                                var cellVal = worksheet.Cells[row, column].Value?.ToString();
                                if(cellVal!=null)
                                    try
                                    {
                                        // Table columns start at the used range's first column.
                                        dataRow[column - worksheet.Dimension.Start.Column] = cellVal;
                                    }
                                    catch
                                    {
                                        // A value the typed column cannot take, such as "abc" in a
                                        // DateTime column, leaves that cell empty, and the row is
                                        // still added.
                                        ErrorList = ErrorList + "Row " + (row - 1).ToString() + ", Column " + column.ToString() + ". Invalid " + dataTable.Columns[column - worksheet.Dimension.Start.Column].DataType.ToString().Replace("System.", "") + " value:  " + cellVal.ToString() + "<br>";
                                    }
                            }
                            dataTable.Rows.Add(dataRow);
                        }
                    }
                }
                // The success toast is raised only when GM.gm exists; the table is returned either
                // way.
                if (GM.gm != null)
                    GM.gm.OnToast(new RFAlert() { MessageResource = "C_UPLOADED", Color = ColorEnum.Green });
                return dataTable;
            }
            catch (Exception ex)
            {
                GM.gm?.OnToast(new RFAlert() { Message = ex.Message, Color = ColorEnum.Red });

               
                return null;
            }
        }
        public static string ReverseString(this string s)
        {
            char[] charArray = s.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }
        /// <summary>
        /// Hashes the UTF-8 bytes with SHA-256 and returns 64 lowercase hex characters, two per
        /// byte from "x2".
        /// </summary>
        public static string ToSHA256_hash(this string value)
        {
            StringBuilder sb = new StringBuilder();

            using (var hash = System.Security.Cryptography.SHA256.Create())
            {
                Encoding enc = Encoding.UTF8;
                Byte[] result = hash.ComputeHash(enc.GetBytes(value));

                foreach (Byte b in result)
                    sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
        /// <summary>
        /// Multiplies the char codes in int arithmetic. Null and "" both give 1, and "AB" gives 65
        /// × 66 = 4290; long strings overflow and wrap unless compiled checked.
        /// </summary>
        public static int GetCharCodeProduct(this string str)
        {
            if (str == null) return 1;
            int product = 1;
            for (int a = 0; a < str.Length; a++)
            {
                product = product * str[a];
            }
            return product;
        }
        /// <summary>
        /// Lazily yields the first element for each key in source order and drops later elements
        /// whose key is already in the set.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            HashSet<TKey> seenKeys = new HashSet<TKey>();
            foreach (TSource element in source)
                if (seenKeys.Add(keySelector(element)))
                    yield return element;
        }

        /// <summary>
        /// Null or empty input gives the "/nophoto.png" path. Anything else becomes a data URI
        /// labelled image/png, whatever the bytes hold.
        /// </summary>
        public static string ConvertToBase64String( this byte[] bytes)
        {
            if (bytes == null || (bytes != null && bytes.Length == 0))
                return @"/nophoto.png";


            return "data:image/png;base64," + Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Builds one entry per application language, with the code wrapped in brackets to match
        /// Xlate's lookup. Translated comes from the XML element named by that code, or "" when xml
        /// is null or empty.
        /// </summary>
        public static List<XMLLangString> Tetr_XMLToListFromStringApp(this string xml)
        {
            var array = new List<XMLLangString>();
            foreach (var lang in GM.AppLanguagesCollection)
            {
                var xml_lang = new XMLLangString()
                {
                    LangCodeXX = "[" + lang.LangCodeXX + "]",
                    LangNative = lang.LangNative,
                    Translated =!string.IsNullOrEmpty(xml) ? xml.GetValueFromXML(lang.LangCodeXX) : ""
                };
                array.Add(xml_lang);
            }
            return array;
        }
        public static string GetValueFromXML(this string val, string LANG)
        {
            // This lower-case name is mapped to its capitalised form before it is used as an
            // element name.
            if (LANG == "русский") LANG = "Русский";
            string rv = "";
            if (val != "")
                try
                {
                    // Only text containing a closing tag is parsed; plain text, null and
                    // unparsable XML all leave rv as "". With several matches the last wins, so
                    // "<r><EN>a</EN><EN>b</EN></r>" with "EN" gives "b".
                    if (val != null && val.Contains("</"))
                    {
                        var _doc = new XDocument();
                        foreach (var _node in XDocument.Parse(val).Descendants(LANG))
                            rv = _node.Value.ToString();
                    }
                }
                catch { }


            return rv;
        }

        /// <summary>
        /// Builds the same list as Tetr_XMLToListFromStringApp, from the same language collection.
        /// </summary>
        public static List<XMLLangString> Tetr_XMLToListFromString(this string xml)
        {
            var array = new List<XMLLangString>();
            foreach (var lang in GM.AppLanguagesCollection)
            {
                var xml_lang = new XMLLangString() { LangCodeXX = "[" + lang.LangCodeXX + "]", LangNative = lang.LangNative, Translated =!string.IsNullOrEmpty(xml) ? xml.GetValueFromXML(lang.LangCodeXX) : "" };
                array.Add(xml_lang);
            }
            return array;
        }

        /// <summary>
        /// Deserializes the specified XML string and converts to specified type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        public static T Tetr_DeserializeFromString<T>(this string t)
        {
            return t.Tetr_GetXmlElementFromString().Tetr_DeserializeFromXmlElement<T>();
        }

        /// <summary>
        /// Returns the root element of an XML string
        /// </summary>
        /// <param name="xml">XML string to read</param>
        /// <returns></returns>
        public static XmlElement Tetr_GetXmlElementFromString(this string xml)
        {
            // Null or empty input returns null, which Tetr_DeserializeFromXmlElement turns into
            // default(T). Malformed XML throws from LoadXml to the caller.
            if (xml == null || xml.Length == 0)
                return null;

            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(xml);
            return xDoc.DocumentElement;
        }

        /// <summary>
        /// Deserialize a given XmlElement to the specified type
        /// </summary>
        /// <typeparam name="T">Type to create</typeparam>
        /// <param name="element">XmlElement to deserializa</param>
        /// <returns></returns>
        public static T Tetr_DeserializeFromXmlElement<T>(this XmlElement element)
        {
            // Any failure, including a null element or XML that does not match T, is swallowed and
            // gives default(T).
            XmlSerializer ser = new XmlSerializer(typeof(T));
            T result;
            try
            { result = (T)ser.Deserialize(new XmlNodeReader(element)); }
            catch { result = default(T); }
            return result;
        }
    }
}
