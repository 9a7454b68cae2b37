/*
 * Reads and writes rows of the MySQL Company table as Model.CompanyInfo objects. Each public
 * method opens its own connection through Open, runs one parameterized statement and disposes the
 * connection. Failure is reported through an error string instead of an exception. Queries map
 * rows to objects in Read by matching column names to property names. Updates go through Execute,
 * which also treats zero affected rows as a missing company. UpdateCompany leaves Status,
 * StartTime and EndTime untouched; those change only through UpdateCompanyStatus and
 * UpdateCompanyServiceTerm.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using Model;
using MySqlConnector;

namespace DAL
{
    /// <summary>
    /// 公司数据访问
    /// </summary>
    public class CompanyDA
    {
        /// <summary>
        /// Read once, when the class is first used, from the connectionStrings entry named ElvoLix.
        /// </summary>
        private static readonly string connectionString = ConfigurationManager.ConnectionStrings["ElvoLix"].ConnectionString;

        /// <summary>
        /// 分页获取公司列表，出错时返回null
        /// </summary>
        public CompanyInfo[] GetCompanyListByPage(int pageIndex, int pageSize, ref int total, ref string errorString)
        {
            try
            {
                using (MySqlConnection connection = this.Open())
                {
                    // The total counts every company, not just the page, so callers can derive the
                    // number of pages. It is assigned before the page query runs, so it can
                    // already be set when a later step fails.
                    total = Convert.ToInt32(new MySqlCommand("SELECT COUNT(*) FROM Company", connection).ExecuteScalar());
                    // Ordering by name and then by ID makes the order total, so companies with
                    // equal names keep a stable position from page to page.
                    MySqlCommand command = new MySqlCommand("SELECT * FROM Company ORDER BY CompanyName, CompanyID LIMIT @Offset, @PageSize", connection);
                    // pageIndex is 1-based: page 3 of size 10 gives offset (3-1)*10 = 20, which
                    // returns rows 21 to 30.
                    command.Parameters.AddWithValue("@Offset", (pageIndex - 1) * pageSize);
                    command.Parameters.AddWithValue("@PageSize", pageSize);
                    return this.Read(command).ToArray();
                }
            }
            catch (Exception ex)
            {
                // On failure, errorString carries the exception message and null is returned. On
                // success, errorString is left as the caller passed it.
                errorString = ex.Message;
                return null;
            }
        }
        /// <summary>
        /// 按ID获取公司信息，不存在或出错时返回null
        /// </summary>
        public CompanyInfo GetCompanyInfoByID(Guid companyID, out string errorString)
        {
            // Cleared first so that an empty string means no failure. A missing company also
            // returns null but leaves errorString empty, which tells "not found" apart from an
            // error.
            errorString = "";
            try
            {
                using (MySqlConnection connection = this.Open())
                {
                    MySqlCommand command = new MySqlCommand("SELECT * FROM Company WHERE CompanyID = @CompanyID", connection);
                    command.Parameters.AddWithValue("@CompanyID", companyID);
                    List<CompanyInfo> companys = this.Read(command);
                    // Only the first matching row is used.
                    return companys.Count == 0 ? null : companys[0];
                }
            }
            catch (Exception ex)
            {
                errorString = ex.Message;
                return null;
            }
        }
        /// <summary>
        /// 更新公司状态
        /// </summary>
        public bool UpdateCompanyStatus(Guid companyID, CompanyStatus status, out string errorString)
        {
            // The enum is written as its number, e.g. 暂停 writes 3, and Read converts the number
            // back with Enum.ToObject.
            return this.Execute("UPDATE Company SET Status = @Status WHERE CompanyID = @CompanyID",
                new object[] { "@CompanyID", companyID, "@Status", (int)status }, out errorString);
        }
        /// <summary>
        /// 更新公司服务期限
        /// </summary>
        public bool UpdateCompanyServiceTerm(Guid companyID, DateTime startTime, DateTime endTime, out string errorString)
        {
            return this.Execute("UPDATE Company SET StartTime = @StartTime, EndTime = @EndTime WHERE CompanyID = @CompanyID",
                new object[] { "@CompanyID", companyID, "@StartTime", startTime, "@EndTime", endTime }, out errorString);
        }
        /// <summary>
        /// 保存公司资料（状态与服务期限另行更新）
        /// </summary>
        public bool UpdateCompany(CompanyInfo company, out string errorString)
        {
            // Every editable column is written at once, so a property left at its default is
            // stored too. Status and the term dates are not part of this statement.
            return this.Execute("UPDATE Company SET CompanyName = @CompanyName, ContactName = @ContactName, ContactEmail = @ContactEmail, "
                + "ContactPhone = @ContactPhone, ContactPhone2 = @ContactPhone2, CompanyAddress = @CompanyAddress, MainDomain = @MainDomain, "
                + "NumberOfUsers = @NumberOfUsers, TotalMailSize = @TotalMailSize, ServiceMonth = @ServiceMonth WHERE CompanyID = @CompanyID",
                new object[] { "@CompanyID", company.CompanyID, "@CompanyName", company.CompanyName, "@ContactName", company.ContactName,
                    "@ContactEmail", company.ContactEmail, "@ContactPhone", company.ContactPhone, "@ContactPhone2", company.ContactPhone2,
                    "@CompanyAddress", company.CompanyAddress, "@MainDomain", company.MainDomain, "@NumberOfUsers", company.NumberOfUsers,
                    "@TotalMailSize", company.TotalMailSize, "@ServiceMonth", company.ServiceMonth }, out errorString);
        }

        private MySqlConnection Open()
        {
            // Opened here and disposed by each caller's using block.
            MySqlConnection connection = new MySqlConnection(connectionString);
            connection.Open();
            return connection;
        }
        /// <summary>
        /// 执行更新语句，parameters为参数名与值交替排列，没有更新到公司时返回false
        /// </summary>
        private bool Execute(string sql, object[] parameters, out string errorString)
        {
            // Starts empty so that success can be judged at the end by errorString still being
            // empty.
            errorString = "";
            try
            {
                using (MySqlConnection connection = this.Open())
                {
                    MySqlCommand command = new MySqlCommand(sql, connection);
                    // parameters alternate name and value: { "@CompanyID", id, "@Status", 3 } adds
                    // two parameters. An odd length fails at i + 1, and that failure is reported
                    // through the catch below.
                    for (int i = 0; i < parameters.Length; i += 2)
                        command.Parameters.AddWithValue((string)parameters[i], parameters[i + 1]);
                    // A count of zero means no row had that CompanyID. It becomes the 公司不存在
                    // message, so the caller gets false without an exception.
                    if (command.ExecuteNonQuery() == 0)
                        errorString = "公司不存在";
                }
            }
            catch (Exception ex)
            {
                errorString = ex.Message;
            }
            // True only when neither the row check nor an exception set a message.
            return errorString == "";
        }
        /// <summary>
        /// 按属性名读取查询结果中的公司
        /// </summary>
        private List<CompanyInfo> Read(MySqlCommand command)
        {
            List<CompanyInfo> companys = new List<CompanyInfo>();
            // The reader is disposed before returning, while the connection is still open in the
            // caller's using block.
            using (MySqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    CompanyInfo company = new CompanyInfo();
                    // Every property of CompanyInfo is looked up as a column of the same name, so
                    // the query must return all of them, as SELECT * does.
                    foreach (PropertyInfo property in typeof(CompanyInfo).GetProperties())
                    {
                        object value = reader[property.Name];
                        // NULL columns are skipped and leave the property at its default, e.g.
                        // DateTime.MinValue for an unset StartTime. An integer status column is
                        // turned into the CompanyStatus enum before it is assigned.
                        if (value != DBNull.Value)
                            property.SetValue(company, property.PropertyType.IsEnum ? Enum.ToObject(property.PropertyType, value) : value, null);
                    }
                    companys.Add(company);
                }
            }
            return companys;
        }
    }
}
