/*
 * Tests the login page. They check the content it shows before and after login, logout, the
 * ReturnUrl hand-off, and the replies to wrong or empty credentials.
 */
using Xunit;

namespace ElvoLix.Tests
{
    public class LoginTests
    {
        [Fact]
        public void LoginShowsLoggedInAreaAndLogoutShowsTheFormAgain()
        {
            var site = new Site();
            Assert.Contains("<form", site.GetText("Login.aspx"));
            site.Login();
            string page = site.GetText("Login.aspx");
            // Once logged in, the page shows a script that posts the Logout action, in place of
            // the form.
            Assert.Contains("action: 'Logout'", page);
            Assert.DoesNotContain("<form", page);

            Assert.True(site.Post("Login.aspx", "action", "Logout").GetProperty("success").GetBoolean());
            string form = site.GetText("Login.aspx?ReturnUrl=%2FCompanyManage0.aspx");
            Assert.Contains("<form", form);
            // The encoded ReturnUrl comes back decoded as the page's target after login.
            Assert.Contains("location.href = \"/CompanyManage0.aspx\"", form);
        }

        [Fact]
        public void LoginRefusesWrongOrEmptyPassword()
        {
            var site = new Site();
            var wrong = site.Post("Login.aspx", "action", "Login", "UserAccount", "admin", "Password", "wrong");
            Assert.False(wrong.GetProperty("success").GetBoolean());
            Assert.Equal("账号或密码错误。", wrong.GetProperty("error").GetString());
            var empty = site.Post("Login.aspx", "action", "Login", "UserAccount", "admin", "Password", "");
            Assert.Equal("请输入账号和密码。", empty.GetProperty("error").GetString());
            // Failed attempts leave the session logged out, so the form is shown again.
            Assert.Contains("<form", site.GetText("Login.aspx"));
        }

        [Fact]
        public void Test2PageOpens()
        {
            // test2.aspx answers 200 without a login.
            Assert.Equal(200, (int)new Site().Get("test2.aspx").StatusCode);
        }
    }
}
