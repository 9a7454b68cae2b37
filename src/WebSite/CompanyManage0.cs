/*
 * Serves a company admin page that lists companies one page at a time and answers JSON POST
 * actions that change a company's provisioning. On GET it loads one page of CompanyInfo records
 * through CompanyDA, reads the row template file into ItemTemplate and binds the Repeater.
 * Page_Load registers the POST handlers in ActionDict under the CompanyAction member names. The
 * 开通, 删除, 暂停 and 恢复 handlers call the remote CompanyService and change the local status and
 * service term only when it replies "1000". ModifyCompany calls the service only for some statuses
 * and then writes the database. GetButtonDict and ShowButton decide which action buttons a row
 * offers for a given CompanyStatus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebModel;
using Utility;
using DAL;
using Model;
using System.IO;
using ElvoLix.CompanyService;
using CompanyInfo = Model.CompanyInfo;

namespace WebSite
{
    public class CompanyManage0 : BasePage
    {
        /// <summary>
        /// These member names are used both as ActionDict keys and as button-flag keys, so renaming
        /// a member changes both strings at once.
        /// </summary>
        public enum CompanyAction { 开通 = 1, 删除 = 2, 恢复 = 3, 暂停 = 4, 修改 = 5 }
        protected Repeater CompanyList;
        protected int PageIndex;
        protected int PageSize;
        /// <summary>
        /// Holds the row template text; only OnHttpGET and ModifyCompany set it.
        /// </summary>
        protected string ItemTemplate;
        /// <summary>
        /// One data-access object per page instance, shared by the GET path and every action
        /// handler.
        /// </summary>
        private CompanyDA companyDA = new CompanyDA();
        protected int Count = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            // The keys other than "GetCompanyByID" come from CompanyAction.ToString(), so they are
            // the member names, not the numbers 1–5.
            ActionDict.Add("GetCompanyByID", new BasePage.ActionHandler(GetCompanyByID));
            ActionDict.Add(CompanyAction.开通.ToString(), new BasePage.ActionHandler(CreateCompany));
            ActionDict.Add(CompanyAction.删除.ToString(), new BasePage.ActionHandler(DeleteCompany));
            ActionDict.Add(CompanyAction.恢复.ToString(), new BasePage.ActionHandler(ResumeCompany));
            ActionDict.Add(CompanyAction.暂停.ToString(), new BasePage.ActionHandler(SuspendCompany));
            ActionDict.Add(CompanyAction.修改.ToString(), new BasePage.ActionHandler(ModifyCompany));
        }

        protected override void OnHttpGET()
        {
            // Passes the page name and the current URL to CheckLogin before any data is read.
            this.CheckLogin("MSPush管理页面", Request.Url.ToString());
            string errorString = "";

            // A missing or non-numeric value leaves the field at 0, and the next two lines turn 0
            // into the defaults. With no query string this gives page 1 of size 15; a negative
            // value is kept as is.
            int.TryParse(Request["PageIndex"], out PageIndex);
            int.TryParse(Request["PageSize"], out PageSize);
            PageIndex = PageIndex == 0 ? 1 : PageIndex;
            PageSize = PageSize == 0 ? 15 : PageSize;
            // Count is passed by ref and set by the data layer. A null array is treated as a
            // failed query, with errorString holding the reason.
            CompanyInfo[] companys = this.companyDA.GetCompanyListByPage(PageIndex, PageSize, ref this.Count, ref errorString);
            if (companys == null)
            {
                // The message is HTML-encoded so it shows as text, and Response.End stops the page
                // so the Repeater is never bound to null.
                this.Response.Write(Server.HtmlEncode(errorString));
                this.Response.End();
            }

            // The template is read from disk on every GET and kept in ItemTemplate, which must be
            // set before GetCompanyItemHtml is called.
            ItemTemplate = System.IO.File.ReadAllText(MapPath("ItemTemplate/CompanyManage.ascx"));

            this.CompanyList.DataSource = companys;
            this.CompanyList.DataBind();
        }
        protected override void OnHttpPOST()
        {
            // A caller who is not logged in gets a JSON error message.
            if (!this.IsLogined)
            {
                JsonResult.WriteError("您登录超时或未登录，请重新登录。");
            }
            base.OnHttpPOST();
            // Ending the response after the base handler stops normal page rendering, so the body
            // holds only the JSON the action wrote.
            Response.End();
        }

        #region Action
        /// <summary>
        /// 按ID获取公司信息
        /// </summary>
        protected void GetCompanyByID()
        {
            Guid companyID = new Guid();
            // The Guid constructor throws for a missing or malformed value, and the catch turns
            // either case into a JSON error.
            try { companyID = new Guid(Request["CompanyID"]); }
            catch { JsonResult.WriteError("CompanyID无效。"); }
            string errorString;
            CompanyInfo company = this.companyDA.GetCompanyInfoByID(companyID, out errorString);
            // Uses the data layer's message when there is one, otherwise a fixed not-found text.
            if (company == null)
                JsonResult.WriteError(string.IsNullOrEmpty(errorString)?"公司不存在":errorString);
            JsonResult.WriteSuccess(company);
        }
        /// <summary>
        /// 创建公司
        /// </summary>
        protected void CreateCompany()
        {
            string errorString;
            Guid companyID = new Guid();
            try { companyID = new Guid(Request["CompanyID"]); }
            catch { JsonResult.WriteError("CompanyID无效。"); }
            // Every field sent to the remote service comes from this stored record; only the ID is
            // taken from the request.
            CompanyInfo company = this.companyDA.GetCompanyInfoByID(companyID, out errorString);//获取公司信息

            if (company == null) JsonResult.WriteError("公司不存在");

            //创建公司
            ElvoLix.CompanyService.CompanyInfo ci = new ElvoLix.CompanyService.CompanyInfo();
            ci.CompanyID = company.CompanyID.ToString();
            ci.CompanyName = company.CompanyName;
            ci.ContactName = company.ContactName;
            ci.ContactAddress = company.CompanyAddress;
            ci.ContactMobilePhone = company.ContactPhone;
            ci.ContactOfficePhone = company.ContactPhone2;
            // Province and zip code are fixed values here, not fields of the record.
            ci.ContactProvince = "";
            ci.ContactZipCode = "000000";

            // There are fifteen keys. The loop fills the first thirteen with the user count, and
            // the last two are set separately below.
            string[] service_key = {"POPCount","ImapCount","MailListCount","MapiCount","ActiveSyncCount",
                                    "OWACalendarCount","OWAContactCount","OWAPremiumClientCount","OWAReDeleteMailCount","OWATasksCount",
                                    "RuleCount","BlackListCount","AccpetDomainCount","MailSize","ContactNumber"};
            ServiceInfo[] si_ary = new ServiceInfo[service_key.Length];
            // The loop stops two short of the end so the MailSize and ContactNumber slots don't
            // get the user count. With NumberOfUsers 50 and TotalMailSize 2048, the array ends as
            // thirteen entries of 50, then MailSize 2048, then ContactNumber 100. The two hand-set
            // keys repeat the last two names, so any new key must go before them.
            for (int i = 0; i < si_ary.Length - 2; i++)
            {
                si_ary[i] = new ElvoLix.CompanyService.ServiceInfo();
                si_ary[i].key = service_key[i];
                si_ary[i].value = company.NumberOfUsers;
            }
            si_ary[si_ary.Length - 2] = new ElvoLix.CompanyService.ServiceInfo();
            si_ary[si_ary.Length - 2].key = "MailSize";
            si_ary[si_ary.Length - 2].value = company.TotalMailSize;
            si_ary[si_ary.Length - 1] = new ElvoLix.CompanyService.ServiceInfo();
            si_ary[si_ary.Length - 1].key = "ContactNumber";
            si_ary[si_ary.Length - 1].value = 100;


            CompanyService cs = new ElvoLix.CompanyService.CompanyService();
            DateTime nowTime = DateTime.Now;
            // The term starts now and runs ServiceMonth months. AddMonths clamps the day, so a
            // start on the 31st plus one month ends on the last day of a shorter month, and a
            // ServiceMonth of 0 makes start and end equal.
            DateTime toTime = nowTime.AddMonths(company.ServiceMonth);
            string retVal = cs.CreatCompany(ci, company.MainDomain, company.NumberOfUsers,
                                si_ary, nowTime, toTime, out errorString);
            // Only the reply "1000" leads to local changes. Any other code is returned together
            // with the service's message, and the database is left untouched.
            if (retVal == "1000")
            {
                // The local status becomes 开通, and the stored term uses the same start and end
                // sent to the service, so both sides agree.
                this.companyDA.UpdateCompanyStatus(companyID, CompanyStatus.开通, out errorString);
                this.companyDA.UpdateCompanyServiceTerm(companyID, nowTime, toTime, out errorString);
                JsonResult.WriteSuccess(CompanyStatus.开通);
            }
            else
            {
                JsonResult.WriteError("Error(" + retVal + "): " + errorString);
            }

        }
        /// <summary>
        /// 删除公司
        /// </summary>
        protected void DeleteCompany()
        {
            Guid companyID = new Guid();
            try { companyID = new Guid(Request["CompanyID"]); }
            catch { JsonResult.WriteError("CompanyID无效。"); }
            string errorString;
            CompanyService cs = new CompanyService();
            // The remote delete runs first; local records change only after it returns "1000".
            string retVal = cs.DeleteCompany(companyID.ToString(), out errorString);
            if (retVal == "1000")
            {
                this.companyDA.UpdateCompanyStatus(companyID, CompanyStatus.删除, out errorString);
                // The record is read after the status update to get its StartTime, so the term
                // keeps its original start and is closed at the current time.
                CompanyInfo company = this.companyDA.GetCompanyInfoByID(companyID, out errorString);//获取公司信息
                this.companyDA.UpdateCompanyServiceTerm(companyID, company.StartTime, DateTime.Now, out errorString);
                JsonResult.WriteSuccess(CompanyStatus.删除);
            }
            else
            {
                JsonResult.WriteError("Error(" + retVal + "): " + errorString);
            }
        }
        /// <summary>
        /// 暂停公司
        /// </summary>
        protected void SuspendCompany()
        {
            Guid companyID = new Guid();
            try { companyID = new Guid(Request["CompanyID"]); }
            catch { JsonResult.WriteError("CompanyID无效。"); }
            string errorString;
            CompanyService cs = new CompanyService();
            // Suspending changes only the status to 暂停 and leaves the service term as stored.
            string retVal = cs.Suspend(companyID.ToString(), out errorString);
            if (retVal == "1000")
            {
                this.companyDA.UpdateCompanyStatus(companyID, CompanyStatus.暂停, out errorString);
                JsonResult.WriteSuccess(CompanyStatus.暂停);
            }
            else
            {
                JsonResult.WriteError("Error(" + retVal + "): " + errorString);
            }
        }
        /// <summary>
        /// 恢复公司
        /// </summary>
        protected void ResumeCompany()
        {
            Guid companyID = new Guid();
            try { companyID = new Guid(Request["CompanyID"]); }
            catch { JsonResult.WriteError("CompanyID无效。"); }
            string errorString;
            CompanyService cs = new CompanyService();
            string retVal = cs.Resume(companyID.ToString(), out errorString);
            if (retVal == "1000")
            {
                // A resumed company goes back to 开通, the same status CreateCompany sets, so its
                // buttons match an active company.
                this.companyDA.UpdateCompanyStatus(companyID, CompanyStatus.开通, out errorString);
                JsonResult.WriteSuccess(CompanyStatus.开通);
            }
            else
            {
                JsonResult.WriteError("Error(" + retVal + "): " + errorString);
            }
        }
        /// <summary>
        /// 修改公司
        /// </summary>
        protected void ModifyCompany()
        {
            string errorString;
            Guid companyID = new Guid();
            try { companyID = new Guid(Request["CompanyID"]); }
            catch { JsonResult.WriteError("CompanyID无效。"); }
            // The new values come from the posted form. The stored record, found by the CompanyID
            // parameter, is read only for its current status, while the remote and database
            // updates use companyRequest.CompanyID.
            CompanyInfo companyRequest = CompanyInfo.FillWithHttpRequest();
            CompanyInfo company = this.companyDA.GetCompanyInfoByID(companyID, out errorString);
            // Only companies in 开通 or 暂停 are pushed to the remote service; in any other status
            // only the local database is changed below.
            if (company.Status == CompanyStatus.开通 || company.Status == CompanyStatus.暂停)
            {
                // These are the same keys as in CreateCompany minus ContactNumber: fourteen
                // entries, the first thirteen set to the new user count and MailSize set to
                // TotalMailSize.
                string[] service_key = {"POPCount","ImapCount","MailListCount","MapiCount","ActiveSyncCount",
                        "OWACalendarCount","OWAContactCount","OWAPremiumClientCount","OWAReDeleteMailCount","OWATasksCount",
                        "RuleCount","BlackListCount","AccpetDomainCount","MailSize"};
                ServiceInfo[] si_ary = new ServiceInfo[service_key.Length];
                for (int i = 0; i < si_ary.Length - 1; i++)
                {
                    si_ary[i] = new ElvoLix.CompanyService.ServiceInfo();
                    si_ary[i].key = service_key[i];
                    si_ary[i].value = companyRequest.NumberOfUsers;
                }
                si_ary[si_ary.Length - 1] = new ElvoLix.CompanyService.ServiceInfo();
                si_ary[si_ary.Length - 1].key = "MailSize";
                si_ary[si_ary.Length - 1].value = companyRequest.TotalMailSize;

                DateTime startTime = companyRequest.StartTime;
                DateTime endTime = companyRequest.EndTime;

                ElvoLix.CompanyService.CompanyInfo ci = new ElvoLix.CompanyService.CompanyInfo();
                ci.CompanyID = companyRequest.CompanyID.ToString();
                ci.CompanyName = companyRequest.CompanyName;
                ci.ContactName = companyRequest.ContactName;
                ci.ContactEmail = companyRequest.ContactEmail;
                ci.ContactMobilePhone = companyRequest.ContactPhone;
                ci.ContactOfficePhone = companyRequest.ContactPhone2;
                ci.ContactAddress = companyRequest.CompanyAddress;
                CompanyService cs = new ElvoLix.CompanyService.CompanyService();
                // The start and end sent here are the posted values, not recomputed from a month
                // count.
                string retVal = cs.Update(ci, companyRequest.NumberOfUsers, si_ary, startTime,
                                    endTime, out errorString);
                if (retVal != "1000")
                {
                    JsonResult.WriteError(errorString);
                }
            }
            int ItemIndex;
            // The && short-circuits: if UpdateCompany fails, the term is not written, and
            // errorString holds the message of whichever call failed.
            if (this.companyDA.UpdateCompany(companyRequest, out errorString)
                && this.companyDA.UpdateCompanyServiceTerm(
                                            companyRequest.CompanyID,companyRequest.StartTime,companyRequest.EndTime, out errorString))
            {
                // ItemIndex is the row position posted by the client; a missing value gives 0.
                int.TryParse(Request["ItemIndex"], out ItemIndex);


                // Only OnHttpGET sets ItemTemplate otherwise, so it is loaded here before
                // GetCompanyItemHtml uses it.
                ItemTemplate = File.ReadAllText(MapPath("ItemTemplate/CompanyManage.ascx"));

                // The record is read back after the updates so the returned row reflects what was
                // stored.
                company = this.companyDA.GetCompanyInfoByID(companyID, out errorString);
                JsonResult.WriteSuccess( GetCompanyItemHtml(company, ItemIndex));
            }
            else
            {
                JsonResult.WriteError(errorString);
            }
        }
        #endregion

        /// <summary>
        /// Passes the template, the company, its row index and the button flags for its status to
        /// StringHelper.TemplateReplace.
        /// </summary>
        protected string GetCompanyItemHtml(CompanyInfo company, int ItemIndex)
        {
            return StringHelper.TemplateReplace(ItemTemplate, company, ItemIndex, GetButtonDict(company.Status));
        }
        /// <summary>
        /// Builds one flag per action, keyed by the same names registered in ActionDict. For status
        /// 暂停 the flags are 开通 false, 删除 true, 暂停 false, 恢复 true and 修改 true.
        /// </summary>
        protected Dictionary<string, bool> GetButtonDict(CompanyStatus p_Status)
        {
            Dictionary<string, bool> dict = new Dictionary<string, bool>();

            dict.Add(CompanyAction.开通.ToString(), ShowButton(CompanyAction.开通, p_Status));
            dict.Add(CompanyAction.删除.ToString(), ShowButton(CompanyAction.删除, p_Status));
            dict.Add(CompanyAction.暂停.ToString(), ShowButton(CompanyAction.暂停, p_Status));
            dict.Add(CompanyAction.恢复.ToString(), ShowButton(CompanyAction.恢复, p_Status));
            dict.Add(CompanyAction.修改.ToString(), ShowButton(CompanyAction.修改, p_Status));

            return dict;
        }
        /// <summary>
        /// Decision table: 修改 is always shown. 开通 shows for 未开通 or 删除, 删除 for 开通 or 暂停, 恢复 only for
        /// 暂停, and 暂停 only for 开通.
        /// </summary>
        private bool ShowButton(CompanyAction p_Action, CompanyStatus p_Status)
        {
            switch (p_Action)
            {
                case CompanyAction.修改: return true;
                case CompanyAction.开通:
                    switch (p_Status)
                    {
                        case CompanyStatus.未开通: return true;
                        case CompanyStatus.删除: return true;
                        default: return false;
                    }
                case CompanyAction.删除:
                    switch (p_Status)
                    {
                        case CompanyStatus.开通: return true;
                        case CompanyStatus.暂停: return true;
                        default: return false;
                    }
                case CompanyAction.恢复:
                    switch (p_Status)
                    {
                        case CompanyStatus.暂停: return true;
                        default: return false;
                    }
                case CompanyAction.暂停:
                    switch (p_Status)
                    {
                        case CompanyStatus.开通: return true;
                        default: return false;
                    }
            }
            // This is reached only for an action value outside the five members, such as a cast
            // integer, and hides the button.
            return false;
        }


        protected void fun1()
        {
        }
    }
}
