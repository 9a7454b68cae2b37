/*
 * Tests of the second company management page. Its list shows a page counter and carries a row
 * template with its placeholders unfilled, and its actions answer JSON data. Each action's data is
 * a two-element array: the company after the change, and a map from button names to whether that
 * button is allowed.
 */
using Xunit;

namespace ElvoLix.Tests
{
    public class CompanyManage2Tests
    {
        private const string Page = "CompanyManage2.aspx";

        [Fact]
        public void SecondPageShowsItsRowsThePaginationControlAndTheTemplate()
        {
            Site.Execute("DELETE FROM Company");
            Guid[] ids = new[] { "A", "B", "C", "D", "E" }.Select(name => Site.AddCompany(name, 0)).ToArray();
            var site = new Site().Login();
            string page = site.GetText(Page + "?PageIndex=2&PageSize=2");
            // Five companies sorted by name, two per page, so page 2 skips (2-1)*2 = 2 rows and
            // holds C and D.
            Assert.Equal(new[] { false, false, true, true, false }, ids.Select(id => page.Contains(id.ToString())));
            Assert.Equal(new[] { "开通", "修改" }, Site.Buttons(page, ids[2]));
            // Five rows at two per page give three pages, 5/2 rounded up.
            Assert.Contains("共 5 条，第 2 / 3 页", page);
            Assert.Contains("?PageIndex=1&amp;PageSize=2\">上一页", page);
            Assert.Contains("?PageIndex=3&amp;PageSize=2\">下一页", page);
            Assert.Contains("id=\"ItemTemplate\"><tr id=\"{CompanyID}\">", page);

            string last = site.GetText(Page + "?PageIndex=3&PageSize=2");
            Assert.Contains("第 3 / 3 页", last);
            Assert.DoesNotContain("下一页", last);
        }

        [Fact]
        public void ActionAnswersTheCompanyAndTheButtonsItAllows()
        {
            Guid id = Site.AddCompany("Open2", 0);
            var data = new Site().Login().Act(Page, "开通", id).GetProperty("data");
            Assert.Equal(id.ToString(), data[0].GetProperty("CompanyID").GetString());
            Assert.Equal(1, data[0].GetProperty("Status").GetInt32());
            // After opening, the allowed buttons are 删除, 暂停 and 修改, in the order the reply lists
            // them.
            Assert.Equal(new[] { "删除", "暂停", "修改" }, data[1].EnumerateObject().Where(p => p.Value.GetBoolean()).Select(p => p.Name));
        }

        [Fact]
        public void ModifyAnswersTheSavedCompany()
        {
            Guid id = Site.AddCompany("Modify2", 0);
            var data = new Site().Login().Post(Page, "action", "修改", "CompanyID", id.ToString(), "CompanyName", "Saved", "MainDomain", "s.com", "NumberOfUsers", "8")
                .GetProperty("data");
            Assert.Equal("Saved", data[0].GetProperty("CompanyName").GetString());
            Assert.Equal(8, data[0].GetProperty("NumberOfUsers").GetInt32());
            // Modifying does not open the company, so 开通 is still allowed.
            Assert.True(data[1].GetProperty("开通").GetBoolean());
            Assert.Equal("Saved", Site.Select(id, "CompanyName")[0]);
        }
    }
}
