/*
 * Fills an HTML template with an object's property values and with button visibility. The overload
 * that takes an index substitutes {ItemIndex} first and then delegates to the general overload.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Web;

namespace Utility
{
    public static class StringHelper
    {
        /// <summary>
        /// 填充模板：{属性名}换成item的属性值（日期为yyyy-MM-dd，DateTime.MinValue即没有日期），{ItemIndex}换成行号，{按钮名}在按钮不显示时换成display:none
        /// </summary>
        public static string TemplateReplace(string template, object item, int itemIndex, Dictionary<string, bool> buttonDict)
        {
            // {ItemIndex} is replaced before the property pass, so it works for objects that have
            // no such property.
            return TemplateReplace(template.Replace("{ItemIndex}", itemIndex.ToString()), item, buttonDict);
        }
        /// <summary>
        /// 填充模板：{属性名}换成item的属性值（日期同上），{按钮名}在按钮不显示时换成display:none
        /// </summary>
        public static string TemplateReplace(string template, object item, Dictionary<string, bool> buttonDict)
        {
            StringBuilder result = new StringBuilder(template);
            foreach (PropertyInfo property in item.GetType().GetProperties())
            {
                object value = property.GetValue(item, null);
                // Null becomes an empty string through Convert.ToString. DateTime.MinValue, the
                // default for an unset date, also becomes empty. Other dates keep only the day.
                string text = !(value is DateTime) ? Convert.ToString(value)
                    : (DateTime)value == DateTime.MinValue ? "" : ((DateTime)value).ToString("yyyy-MM-dd");
                // Values are HTML-encoded, so characters such as < or & in a name cannot break the
                // markup. The button replacements below are not encoded.
                result.Replace("{" + property.Name + "}", HttpUtility.HtmlEncode(text));
            }
            // A visible button gets an empty style value and a hidden one gets display:none, meant
            // to sit inside a style attribute.
            foreach (KeyValuePair<string, bool> button in buttonDict)
                result.Replace("{" + button.Key + "}", button.Value ? "" : "display:none");
            return result.ToString();
        }
    }
}
