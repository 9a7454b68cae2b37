/*
 * Holds one company's data and can build an instance from the current HTTP request. Each public
 * property name is matched to a request field, and the value is converted by the property's type.
 * The same property names serve as database columns in the data layer and as template placeholders
 * in StringHelper.
 */
using System;
using System.Reflection;
using System.Web;

namespace Model
{
    /// <summary>
    /// 公司信息
    /// </summary>
    public class CompanyInfo
    {
        public Guid CompanyID { get; set; }
        public string CompanyName { get; set; }
        public string ContactName { get; set; }
        public string ContactEmail { get; set; }
        public string ContactPhone { get; set; }
        public string ContactPhone2 { get; set; }
        public string CompanyAddress { get; set; }
        public string MainDomain { get; set; }
        public int NumberOfUsers { get; set; }
        public int TotalMailSize { get; set; }
        public int ServiceMonth { get; set; }
        public CompanyStatus Status { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 从当前请求中同名的字段读取公司信息
        /// </summary>
        public static CompanyInfo FillWithHttpRequest()
        {
            HttpRequest request = HttpContext.Current.Request;
            CompanyInfo company = new CompanyInfo();
            foreach (PropertyInfo property in typeof(CompanyInfo).GetProperties())
            {
                // The HttpRequest indexer searches the query string, form, cookies and server
                // variables, so a field can come from the URL or from the posted form.
                string value = request[property.Name];
                // Missing or empty fields are skipped, which leaves defaults such as Guid.Empty, 0
                // or DateTime.MinValue.
                if (string.IsNullOrEmpty(value))
                    continue;
                // Guid and enum values need their own parsing because Convert.ChangeType handles
                // neither. Enum.Parse accepts a name or a number, so "1" and "开通" both give 开通.
                // Other types go through ChangeType with the current culture, e.g. "25" becomes
                // 25. Text that does not parse throws.
                if (property.PropertyType == typeof(Guid))
                    property.SetValue(company, new Guid(value), null);
                else if (property.PropertyType.IsEnum)
                    property.SetValue(company, Enum.Parse(property.PropertyType, value), null);
                else
                    property.SetValue(company, Convert.ChangeType(value, property.PropertyType), null);
            }
            return company;
        }
    }
}
