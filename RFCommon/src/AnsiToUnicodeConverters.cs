/*
 * Rewrites a string one character at a time through a fixed table of code pairs. The table text is
 * parsed once into ArmPairsDic when the class is first used. ConvertFromAnsiToArmUnicode replaces
 * each character whose code is a key with the paired value and keeps every other character
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RFCommon
{
    public static class AnsiToUnicodeConverters
    {

        /// <summary>
        /// Pairs are written as "key|value" and separated by commas. Every key must appear once,
        /// both numbers must fit in a short, and the text must not end with a comma; otherwise
        /// parsing throws during type initialization.
        /// </summary>
        private static string ansiToArmCollection = " 178|1329,\r\n" +
            "    179|1377,\r\n" +
            "    180|1330,\r\n" +
            "    181|1378,\r\n" +
            "    182|1331,\r\n" +
            "    183|1379,\r\n" +
            "    184|1332,\r\n" +
            "    185|1380,\r\n" +
            "    186|1333,\r\n" +
            "    187|1381,\r\n" +
            "    188|1334,\r\n" +
            "    189|1382,\r\n" +
            "    190|1335,\r\n" +
            "    191|1383,\r\n" +
            "    192|1336,\r\n" +
            "    193|1384,\r\n" +
            "    194|1337,\r\n" +
            "    195|1385,\r\n" +
            "    196|1338,\r\n" +
            "    197|1386,\r\n" +
            "    198|1339,\r\n" +
            "    199|1387,\r\n" +
            "    200|1340,\r\n" +
            "    201|1388,\r\n" +
            "    202|1341,\r\n" +
            "    203|1389,\r\n" +
            "    204|1342,\r\n" +
            "    205|1390,\r\n" +
            "    206|1343,\r\n" +
            "    207|1391,\r\n" +
            "    208|1344,\r\n" +
            "    209|1392,\r\n" +
            "    210|1345,\r\n" +
            "    211|1393,\r\n" +
            "    212|1346,\r\n" +
            "    213|1394,\r\n" +
            "    214|1347,\r\n" +
            "    215|1395,\r\n" +
            "    216|1348,\r\n" +
            "    217|1396,\r\n" +
            "    218|1349,\r\n" +
            "    219|1397,\r\n" +
            "    220|1350,\r\n" +
            "    221|1398,\r\n" +
            "    222|1351,\r\n" +
            "    223|1399,\r\n" +
            "    224|1352,\r\n" +
            "    225|1400,\r\n" +
            "    226|1353,\r\n" +
            "    227|1401,\r\n" +
            "    228|1354,\r\n" +
            "    229|1402,\r\n" +
            "    230|1355,\r\n" +
            "    231|1403,\r\n" +
            "    232|1356,\r\n" +
            "    233|1404,\r\n" +
            "    234|1357,\r\n" +
            "    235|1405,\r\n" +
            "    236|1358,\r\n" +
            "    237|1406,\r\n" +
            "    238|1359,\r\n" +
            "    239|1407,\r\n" +
            "    240|1360,\r\n" +
            "    241|1408,\r\n" +
            "    242|1361,\r\n" +
            "    243|1409,\r\n" +
            "    244|1362,\r\n" +
            "    245|1410,\r\n" +
            "    246|1363,\r\n" +
            "    247|1411,\r\n" +
            "    248|1364,\r\n" +
            "    249|1412,\r\n" +
            "    250|1365,\r\n" +
            "    251|1413,\r\n" +
            "    252|1366,\r\n" +
            "    253|1414,\r\n" +
            "    168|1415,\r\n" +
            "    8226|1379,\r\n" +
            "    39|1370,\r\n" +
            "    176|1371,\r\n" +
            "    175|1372,\r\n" +
            "    170|1373,\r\n" +
            "    177|1374,\r\n" +
            "    163|1417,\r\n" +
            "    173|1418,\r\n" +
            "    167|171,\r\n" +
            "    166|187,\r\n" +
            "    171|44,\r\n" +
            "    169|46,\r\n" +
            "    174|8230";

        public static Dictionary<short, short> GetArmPairs()
        {
            // Each comma piece, such as "\r\n    179|1377", is split on '|'. Trim removes the line
            // break and spaces, and Convert.ToInt16 turns the two halves into key 179 and value
            // 1377.
            return ansiToArmCollection.Split(',').ToArray()
                .ToDictionary(u => Convert.ToInt16(u.Split('|')[0].Trim()), u=> Convert.ToInt16(u.Split('|')[1].Trim()));
        }

        /// <summary>
        /// Static field initializers run in textual order, so ansiToArmCollection is already set
        /// when GetArmPairs runs here.
        /// </summary>
        public static Dictionary<short, short> ArmPairsDic = GetArmPairs();

        /// <summary>
        /// Returns null for null input and also for an empty string, because res starts as null and
        /// is only assigned inside the loop.
        /// </summary>
        public static string ConvertFromAnsiToArmUnicode(this string ansi)
        {
            if (ansi == null) return null;

            string res = null;

            foreach (var c in ansi)
            {
                short u = -1;
                // On a miss TryGetValue sets u to 0, overwriting the -1, so the original character
                // is kept. A character above 32767 casts to a negative short and never matches.
                // Example: code 178 is appended as (char)1329, while 'A' (65) has no key and stays
                // 'A'.
                ArmPairsDic.TryGetValue((short)c, out u);
                res += (u > 0 ? (char)u : c);
            }

            return res;
        }
    }
}
