<%@ WebService Language="C#" Class="CompanyService" %>
// 替身（stand-in）：真正的邮件开通服务在此无法获得，这里用同名的SOAP方法代替它。
// 开通过的公司（域名、用户数、配额、期限、状态）只保存在本进程的内存中，重启即清空。
// 操作完成时返回"1000"；无法完成时返回其他代码，并在errorString中说明原因。
using System;
using System.Collections.Generic;
using System.Web.Services;

public class CompanyInfo
{
    public string CompanyID;
    public string CompanyName;
}

public class ServiceInfo
{
    public string key;
    public int value;
}

[WebService(Namespace = "http://tempuri.org/")]
public class CompanyService : WebService
{
    class Company
    {
        public string Name, Domain, State;
        public int UserCount;
        public ServiceInfo[] Services;
        public DateTime StartTime, EndTime;
    }
    static readonly Dictionary<string, Company> companies = new Dictionary<string, Company>();

    [WebMethod]
    public string CreatCompany(CompanyInfo ci, string domain, int userCount, ServiceInfo[] services,
        DateTime startTime, DateTime endTime, out string errorString)
    {
        lock (companies)
        {
            Company company;
            if (companies.TryGetValue(ci.CompanyID, out company) && company.State != "删除")
            {
                errorString = "公司已开通。";
                return "1002";
            }
            companies[ci.CompanyID] = new Company { Domain = domain, State = "开通" };
            return Update(ci, userCount, services, startTime, endTime, out errorString);
        }
    }
    [WebMethod]
    public string DeleteCompany(string companyID, out string errorString)
    {
        return Change(companyID, "删除", out errorString, "开通", "暂停");
    }
    [WebMethod]
    public string Suspend(string companyID, out string errorString)
    {
        return Change(companyID, "暂停", out errorString, "开通");
    }
    [WebMethod]
    public string Resume(string companyID, out string errorString)
    {
        return Change(companyID, "开通", out errorString, "暂停");
    }
    [WebMethod]
    public string Update(CompanyInfo ci, int userCount, ServiceInfo[] services,
        DateTime startTime, DateTime endTime, out string errorString)
    {
        lock (companies)
        {
            Company company;
            string code = Find(ci.CompanyID, out company, out errorString, "开通", "暂停");
            if (code == "1000")
            {
                company.Name = ci.CompanyName;
                company.UserCount = userCount;
                company.Services = services;
                company.StartTime = startTime;
                company.EndTime = endTime;
            }
            return code;
        }
    }

    /// <summary>把处于fromStates之一的公司改为toState</summary>
    static string Change(string companyID, string toState, out string errorString, params string[] fromStates)
    {
        lock (companies)
        {
            Company company;
            string code = Find(companyID, out company, out errorString, fromStates);
            if (code == "1000")
                company.State = toState;
            return code;
        }
    }
    /// <summary>查找处于states之一的公司：1001 公司不存在，1003 状态不对</summary>
    static string Find(string companyID, out Company company, out string errorString, params string[] states)
    {
        errorString = "";
        if (companyID == null || !companies.TryGetValue(companyID, out company))
        {
            company = null;
            errorString = "公司不存在：" + companyID;
            return "1001";
        }
        if (Array.IndexOf(states, company.State) < 0)
        {
            errorString = "公司状态为" + company.State + "，不能进行此操作。";
            return "1003";
        }
        return "1000";
    }
}
