/*
 * Extension that returns an enum value's DescriptionAttribute text, or its name when the field has
 * none.
 */
using System.ComponentModel;
using System.Reflection;
using System;

namespace RFCommon
{
    public static class EnumHelper
    {
        public static string GetDescription<T>(this T enumValue)
            where T : struct, IConvertible
        {
            if (!typeof(T).IsEnum)
            {
                return null;
            }

            var description = enumValue.ToString();
            // A combined flags value such as "A, B" matches no field, so fieldInfo is null and the
            // combined name is returned.
            FieldInfo fieldInfo = enumValue.GetType().GetField(enumValue.ToString());

            if (fieldInfo != null)
            {
                object[] attrs = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), true);

                if (attrs?.Length > 0)
                    description = ((DescriptionAttribute)attrs[0]).Description;
            }

            return description;
        }
    }
}
