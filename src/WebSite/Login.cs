/*
 * Handles the login page. On GET it sets the return URL and shows one of two placeholders
 * depending on whether the user is logged in. On POST it logs in or out according to the action
 * parameter and answers with JSON.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utility;
using WebModel;

namespace ElvoLix
{
    public class Login : BasePage
    {
        protected PlaceHolder NotLoginedArea;
        protected PlaceHolder IsLoginedArea;
        protected string ReturnUrl;

        protected void Page_Load(object sender, EventArgs e)
        {
            string error;
            #region Get
            if (Request.HttpMethod == "GET")
            {
                // An absent or empty ReturnUrl falls back to the site root.
                ReturnUrl = string.IsNullOrEmpty(Request["ReturnUrl"]) ? "/" : Request["ReturnUrl"];
                NotLoginedArea.Visible = !this.IsLogined;
                IsLoginedArea.Visible = this.IsLogined;
            }
            #endregion

            #region POST
            if (Request.HttpMethod == "POST")
            {
                switch (Request["action"])
                {
                    case "Login":
                        string UserAccount = Request["UserAccount"];
                        string Password = Request["Password"];
                        if (this.UserLogin(UserAccount, Password, out error))
                            JsonResult.WriteSuccess(); 
                        else
                            JsonResult.WriteError(error);
                        break;
                    case "Logout":
                        this.UserLogout();
                        JsonResult.WriteSuccess();
                        break;
                }
                // An action other than Login or Logout writes nothing, and Response.End still
                // stops the page so a POST never renders HTML.
                Response.End();
            }
            #endregion
        }
    }
}
