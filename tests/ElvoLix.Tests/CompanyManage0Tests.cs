/*
 * End-to-end tests of the company management page through the Site client. They cover the login
 * redirect, the list with its per-status buttons and paging, the effect of each lifecycle action
 * on the stored row, saving edits, lookup by ID and error replies. Each test adds its own
 * companies with Site.AddCompany and checks both the JSON reply and the row read back with
 * Site.Select. Status numbers follow CompanyStatus: 0 未开通, 1 开通, 2 删除, 3 暂停.
 */
using System.Net;
using System.Text.Json;
using Xunit;

namespace ElvoLix.Tests
{
    public class CompanyManage0Tests
    {
        private const string Page = "CompanyManage0.aspx";

        [Fact]
        public void GetWithoutLoginGoesToTheLoginPageWithReturnUrl()
        {
            var response = new Site().Get(Page);
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            // The Location value is URL-encoded, so it is unescaped before comparison. ReturnUrl
            // is the absolute address of the requested page.
            Assert.Equal("/Login.aspx?ReturnUrl=http://127.0.0.1:8080/CompanyManage0.aspx", Uri.UnescapeDataString(response.Headers.Location.OriginalString));
        }

        [Fact]
        public void ListShowsTheAllowedButtonsPerStatusAPageAtATime()
        {
            // The table is emptied first so that the count and the page contents depend only on
            // the four companies added here.
            Site.Execute("DELETE FROM Company");
            Guid a = Site.AddCompany("A", 0), b = Site.AddCompany("B", 1), c = Site.AddCompany("C", 3), d = Site.AddCompany("D", 2);
            var site = new Site().Login();
            string page = site.GetText(Page);
            Assert.Contains("共 4 家公司", page);
            // An unopened company and a deleted one both offer only 开通 and 修改. An opened company
            // offers 暂停, 删除 and 修改, and a suspended one offers 恢复 in place of 暂停.
            Assert.Equal(new[] { "开通", "修改" }, Site.Buttons(page, a));
            Assert.Equal(new[] { "暂停", "删除", "修改" }, Site.Buttons(page, b));
            Assert.Equal(new[] { "恢复", "删除", "修改" }, Site.Buttons(page, c));
            Assert.Equal(new[] { "开通", "修改" }, Site.Buttons(page, d));

            // Rows sort by company name, so with one row per page A is on page 1 and B on page 2.
            // Page 1 has only a next link and page 2 a previous link, with & written as &amp; in
            // the HTML.
            string first = site.GetText(Page + "?PageSize=1"), second = site.GetText(Page + "?PageIndex=2&PageSize=1");
            Assert.Contains(a.ToString(), first);
            Assert.DoesNotContain(b.ToString(), first);
            Assert.Contains("?PageIndex=2&amp;PageSize=1\">下一页", first);
            Assert.DoesNotContain("上一页", first);
            Assert.Contains(b.ToString(), second);
            Assert.DoesNotContain(a.ToString(), second);
            Assert.Contains("?PageIndex=1&amp;PageSize=1\">上一页", second);
        }

        [Fact]
        public void OpenSuspendResumeDeleteChangeStatusAndTerm()
        {
            Guid id = Site.AddCompany("Lifecycle", 0);
            var site = new Site().Login();
            // Each action answers the new status number in data: 1 after 开通, 3 after 暂停, 1 after
            // 恢复 and 2 after 删除.
            Assert.Equal(1, site.Act(Page, "开通", id).GetProperty("data").GetInt32());
            object[] opened = Site.Select(id, "Status, StartTime, EndTime");
            Assert.Equal(1, opened[0]);
            Assert.Equal(DateTime.Today, ((DateTime)opened[1]).Date);
            // The seeded ServiceMonth is 3, so opening sets EndTime to exactly three months after
            // StartTime, which is today.
            Assert.Equal(((DateTime)opened[1]).AddMonths(3), opened[2]);

            Assert.Equal(3, site.Act(Page, "暂停", id).GetProperty("data").GetInt32());
            Assert.Equal(3, Site.Select(id, "Status")[0]);
            Assert.Equal(1, site.Act(Page, "恢复", id).GetProperty("data").GetInt32());
            Assert.Equal(1, Site.Select(id, "Status")[0]);

            Assert.Equal(2, site.Act(Page, "删除", id).GetProperty("data").GetInt32());
            object[] deleted = Site.Select(id, "Status, StartTime, EndTime");
            // Deleting keeps the StartTime set at opening but moves EndTime to today.
            Assert.Equal(new object[] { 2, opened[1], DateTime.Today }, new[] { deleted[0], deleted[1], ((DateTime)deleted[2]).Date });
        }

        [Fact]
        public void ModifySavesTheFieldsSendsThemAndAnswersTheRow()
        {
            Guid id = Site.AddCompany("Modify", 0);
            var site = new Site().Login();
            site.Act(Page, "开通", id);
            // ItemIndex 7 is posted so that the returned row HTML carries it into the act call.
            var result = site.Post(Page, "action", "修改", "CompanyID", id.ToString(), "CompanyName", "Modified", "MainDomain", "m.com",
                "NumberOfUsers", "25", "TotalMailSize", "500", "ServiceMonth", "6", "StartTime", "2026-01-01", "EndTime", "2026-07-01", "ItemIndex", "7");
            string row = result.GetProperty("data").GetString();
            Assert.Contains("<td>Modified</td>", row);
            Assert.Contains("<td>2026-01-01 ~ 2026-07-01</td>", row);
            Assert.Contains("act('" + id + "', '修改', 7)", row);
            // Status stays 1 although it is not posted, and EndTime takes the posted value.
            Assert.Equal(new object[] { "Modified", 25, 1, new DateTime(2026, 7, 1) }, Site.Select(id, "CompanyName, NumberOfUsers, Status, EndTime"));
        }

        [Fact]
        public void GetCompanyByIDAnswersTheCompany()
        {
            Guid id = Site.AddCompany("ByID", 3);
            var company = new Site().Login().Act(Page, "GetCompanyByID", id).GetProperty("data");
            Assert.Equal("ByID", company.GetProperty("CompanyName").GetString());
            Assert.Equal(3, company.GetProperty("Status").GetInt32());
        }

        [Fact]
        public void ErrorsAnswerTheirMessageAndLeaveTheCompany()
        {
            Guid id = Site.AddCompany("NeverOpened", 3);
            var site = new Site();
            // Without a login, the reply is the timeout message.
            Assert.Equal("您登录超时或未登录，请重新登录。", Error(site.Act(Page, "恢复", id)));
            site.Login();
            Assert.Equal("CompanyID无效。", Error(site.Act(Page, "暂停", "bad")));
            Assert.Equal("公司不存在", Error(site.Act(Page, "GetCompanyByID", Guid.NewGuid())));
            // The company was seeded as suspended without ever being opened. The reply carries an
            // error text with a code and the company ID, and the check after it shows the row was
            // left at 3.
            Assert.Equal("Error(1001): 公司不存在：" + id, Error(site.Act(Page, "恢复", id)));
            Assert.Equal(3, Site.Select(id, "Status")[0]);
        }

        private static string Error(JsonElement result)
        {
            // Every error reply must have success false; the error text is returned for
            // comparison.
            Assert.False(result.GetProperty("success").GetBoolean());
            return result.GetProperty("error").GetString();
        }
    }
}
