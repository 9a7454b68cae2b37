/*
 * Test helper that talks to the running site over HTTP and reads or seeds the Company table
 * directly. One Site instance is one browser session: its cookie container keeps the session
 * cookie set at login. Automatic redirects are off, so tests see the redirect response itself.
 * Buttons extracts the action names of the visible buttons in a company's row, in page order.
 * Tests run one at a time because they share one site and one database, and emptying the Company
 * table would otherwise remove rows another test just added.
 */
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElvoLix.Tests
{
    /// <summary>
    /// 访问./start.sh启动的网站的浏览器（带Cookie，不跟随跳转），以及放入公司的数据库
    /// </summary>
    public class Site
    {
        /// <summary>
        /// Cookies persist across the requests of this instance, so Login affects every later Get
        /// and Post made through it.
        /// </summary>
        private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false })
        {
            BaseAddress = new Uri("http://127.0.0.1:8080/")
        };

        /// <summary>
        /// .Result blocks until the response arrives, which keeps the tests synchronous.
        /// </summary>
        public HttpResponseMessage Get(string path) => this.client.GetAsync(path).Result;

        public string GetText(string path) => this.Get(path).Content.ReadAsStringAsync().Result;

        public JsonElement Post(string page, params string[] nameValues)
        {
            // nameValues alternate names and values: ("action", "Logout") gives one field,
            // action=Logout.
            var fields = nameValues.Chunk(2).Select(p => new KeyValuePair<string, string>(p[0], p[1]));
            string json = this.client.PostAsync(page, new FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result;
            // Every POST is expected to answer JSON, as the pages' action handlers do.
            return JsonDocument.Parse(json).RootElement;
        }

        /// <summary>对公司执行action</summary>
        public JsonElement Act(string page, string action, object companyID) => this.Post(page, "action", action, "CompanyID", companyID.ToString());

        public Site Login()
        {
            // Fails the test unless the fixed admin login succeeds, then returns this so calls can
            // be chained.
            Assert.True(this.Post("Login.aspx", "action", "Login", "UserAccount", "admin", "Password", "elvolix").GetProperty("success").GetBoolean());
            return this;
        }

        /// <summary>行模板中显示的按钮（style为空的按钮）</summary>
        public static string[] Buttons(string html, Guid companyID) =>
            Regex.Matches(html, "<button style=\"\" onclick=\"act\\('" + companyID + "', '(\\w+)'").Select(m => m.Groups[1].Value).ToArray();

        public static Guid AddCompany(string name, int status)
        {
            Guid id = Guid.NewGuid();
            // A new Guid per call makes both the ID and the domain unique. Each company starts
            // with 10 users, size 1024 and three service months.
            Execute("INSERT INTO Company (CompanyID, CompanyName, ContactName, MainDomain, NumberOfUsers, TotalMailSize, ServiceMonth, Status) "
                + "VALUES (@id, @name, '联系人', @domain, 10, 1024, 3, @status)", "@id", id, "@name", name, "@domain", id.ToString("N") + ".com", "@status", status);
            return id;
        }

        public static object[] Select(Guid id, string columns)
        {
            using var connection = Open();
            // The column list and the ID are placed into the SQL text. The test fails if no row
            // has that ID.
            using var reader = new MySqlCommand($"SELECT {columns} FROM Company WHERE CompanyID = '{id}'", connection).ExecuteReader();
            Assert.True(reader.Read());
            object[] values = new object[reader.FieldCount];
            // Values come back in the order in which the columns were named.
            reader.GetValues(values);
            return values;
        }

        /// <summary>执行SQL，nameValues为参数名与值交替排列</summary>
        public static void Execute(string sql, params object[] nameValues)
        {
            using var connection = Open();
            var command = new MySqlCommand(sql, connection);
            // Each pair, such as ("@id", id), becomes one parameter.
            foreach (var pair in nameValues.Chunk(2))
                command.Parameters.AddWithValue((string)pair[0], pair[1]);
            command.ExecuteNonQuery();
        }

        private static MySqlConnection Open()
        {
            var connection = new MySqlConnection("Server=127.0.0.1;Database=elvolix;User ID=elvolix;Password=elvolix");
            connection.Open();
            return connection;
        }
    }
}
