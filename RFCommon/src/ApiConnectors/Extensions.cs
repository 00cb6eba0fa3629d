/*
 * String and object helpers for importing integration data. They normalize codes and names, check
 * whether an object's zone, responsible or tag has changed, and parse prices in either the current
 * or the invariant culture.
 */
using System.Globalization;
using System.Linq;

namespace RFCommon.ApiConnectors
{
    public static class Extensions
    {
        /// <summary>
        /// Blank, whitespace or null text becomes a placeholder for the given property, or null for
        /// IDInventory. Other text is returned untrimmed with apostrophes turned into backticks:
        /// O'Brien gives O`Brien, and "  " for ZoneCode gives -no zone id-.
        /// </summary>
        public static string GetNotEmptyString(this string text, RawProperty property)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                switch (property)
                {
                    case RawProperty.Zone:
                        return "-no zone name-";
                    case RawProperty.ZoneCode:
                        return "-no zone id-";
                    case RawProperty.Responsible:
                        return "-no resp name-";
                    case RawProperty.ResponsibleCode:
                        return "-no resp id-";
                    case RawProperty.Object:
                        return "-no object name -";
                    case RawProperty.ObjectCode:
                        return "-no object id-";
                    case RawProperty.Category:
                        return "-no cat name-";
                    case RawProperty.CategoryCode:
                        return "-no cat id-";
                    case RawProperty.LifeCycle:
                        return "-no lifecycle id-";
                    case RawProperty.IDInventory:
                        return null;
                    default:
                        return "-unknown-";
                }
            }

            return text.Replace("'", "`");
        }
        
        /// <summary>
        /// Returns false for a null object or when no zone, responsible or tag is supplied. Any
        /// zone or responsible that differs from the object's, even 0 against a set value, counts
        /// as a change. When both match, only a nonblank tag whose trimmed text is not among the
        /// TagsBox tag ids counts: zone 5, responsible 7 and tag " T1 " with T1 present returns
        /// false.
        /// </summary>
        public static bool HaveSomeChangesThatNeedToSaveInLog(this IndividualObject io, int iDZone, int iDResponsible,
            string tagstring)
        {
            if (io == null || (iDZone <= 0 && iDResponsible <= 0 && string.IsNullOrWhiteSpace(tagstring)))
            {
                return false;
            }

            if (io.IDZone == iDZone && io.IDResponsible == iDResponsible)
            {
                if (string.IsNullOrWhiteSpace(tagstring))
                {
                    return false;
                }

                return !io.TagsBox.Select(x => x.tagid).Contains(tagstring.Trim());
            }

            return true;
        }
    }

    public static class IntegrationExtensions
    {
        /// <summary>
        /// Price from sheet or service text: the current culture first (decimal.ToString() output),
        /// then the invariant one; blank or unreadable text gives 0.
        /// </summary>
        public static decimal GetPrice(string text)
        {
            // NumberStyles.Any also accepts currency symbols, group separators and parentheses, so
            // "(12)" parses as -12.
            if (decimal.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out decimal price))
                return price;
            return decimal.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out price) ? price : 0;
        }
    }
}
