/*
 * Base for pages that render content on GET and run an action handler on POST. Subclasses fill
 * ActionDict and override OnHttpGET. OnLoad calls one of the two after the normal load. Login
 * state is only the account name kept in session: UserLogin sets it, UserLogout removes it, and
 * CheckLogin redirects when it is missing.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;

namespace WebModel
{
    /// <summary>
    /// 页面基类：按请求方法分派，按action执行操作，管理登录
    /// </summary>
    public class BasePage : System.Web.UI.Page
    {
        public delegate void ActionHandler();
        /// <summary>
        /// POST请求的action与其处理方法
        /// </summary>
        protected Dictionary<string, ActionHandler> ActionDict = new Dictionary<string, ActionHandler>();

        /// <summary>
        /// 是否已登录
        /// </summary>
        protected bool IsLogined
        {
            get { return this.Session["UserAccount"] != null; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Requests with other methods reach neither hook.
            if (this.Request.HttpMethod == "GET")
                this.OnHttpGET();
            else if (this.Request.HttpMethod == "POST")
                this.OnHttpPOST();
        }
        protected virtual void OnHttpGET()
        {
        }
        /// <summary>
        /// 执行ActionDict中Request["action"]对应的处理方法
        /// </summary>
        protected virtual void OnHttpPOST()
        {
            ActionHandler handler;
            // Keys must match the posted action exactly, and an unknown action makes the POST do
            // nothing. A missing action becomes the empty key, so no handler runs unless one is
            // registered under "".
            if (this.ActionDict.TryGetValue(this.Request["action"] ?? "", out handler))
                handler();
        }

        /// <summary>
        /// 未登录时转到登录页，登录后回到returnUrl
        /// </summary>
        protected void CheckLogin(string title, string returnUrl)
        {
            // ReturnUrl is URL-encoded so that its own query string survives. Response.Redirect
            // ends the current response.
            if (!this.IsLogined)
                this.Response.Redirect("~/Login.aspx?ReturnUrl=" + HttpUtility.UrlEncode(returnUrl));
        }
        /// <summary>
        /// 用web.config中的账号登录
        /// </summary>
        protected bool UserLogin(string account, string password, out string errorString)
        {
            errorString = "";
            // Empty input is rejected before Authenticate, which checks the pair against the
            // credentials in web.config's forms authentication section. Only a successful check
            // stores the account in session, which is what IsLogined tests.
            if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(password))
                errorString = "请输入账号和密码。";
            else if (!FormsAuthentication.Authenticate(account, password))
                errorString = "账号或密码错误。";
            else
                this.Session["UserAccount"] = account;
            return errorString == "";
        }
        protected void UserLogout()
        {
            this.Session.Remove("UserAccount");
        }
    }
}
