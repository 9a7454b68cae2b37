/*
 * Calls a remote SOAP service that provisions, deletes, suspends, resumes and updates a company's
 * mail service. Each public method packs its arguments in order into an object array and passes
 * them with the operation name to Call. Call runs the web-service invocation and splits the reply
 * into a returned code and an out error text. The endpoint comes from appSettings when the proxy
 * is constructed. CompanyInfo and ServiceInfo here are plain field holders that are sent as
 * message content.
 */
using System;
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace ElvoLix.CompanyService
{
    /// <summary>
    /// 邮件开通服务的SOAP代理，服务地址取自web.config的appSettings["CompanyService.Url"]
    /// </summary>
    [WebServiceBinding(Name = "CompanyServiceSoap", Namespace = "http://tempuri.org/")]
    public class CompanyService : SoapHttpClientProtocol
    {
        public CompanyService()
        {
            // The address is copied into Url once, at construction, so a proxy keeps the address
            // it was created with.
            this.Url = ConfigurationManager.AppSettings["CompanyService.Url"];
        }

        [SoapDocumentMethod("http://tempuri.org/CreatCompany")]
        public string CreatCompany(CompanyInfo ci, string domain, int userCount, ServiceInfo[] services,
            DateTime startTime, DateTime endTime, out string errorString)
        {
            // The array order must match the parameter order of this method, because Invoke
            // serializes the values by position against this method's signature.
            return this.Call("CreatCompany", new object[] { ci, domain, userCount, services, startTime, endTime }, out errorString);
        }
        [SoapDocumentMethod("http://tempuri.org/DeleteCompany")]
        public string DeleteCompany(string companyID, out string errorString)
        {
            return this.Call("DeleteCompany", new object[] { companyID }, out errorString);
        }
        [SoapDocumentMethod("http://tempuri.org/Suspend")]
        public string Suspend(string companyID, out string errorString)
        {
            return this.Call("Suspend", new object[] { companyID }, out errorString);
        }
        [SoapDocumentMethod("http://tempuri.org/Resume")]
        public string Resume(string companyID, out string errorString)
        {
            return this.Call("Resume", new object[] { companyID }, out errorString);
        }
        [SoapDocumentMethod("http://tempuri.org/Update")]
        public string Update(CompanyInfo ci, int userCount, ServiceInfo[] services,
            DateTime startTime, DateTime endTime, out string errorString)
        {
            return this.Call("Update", new object[] { ci, userCount, services, startTime, endTime }, out errorString);
        }

        /// <summary>
        /// 调用服务方法：返回代码，errorString为服务给出的原因
        /// </summary>
        private string Call(string methodName, object[] parameters, out string errorString)
        {
            // Invoke takes the operation name, which must match the name of the calling proxy
            // method.
            object[] results = this.Invoke(methodName, parameters);
            // Invoke returns the return value first and the out parameters after it, so index 1
            // holds errorString and index 0 holds the code.
            errorString = (string)results[1];
            return (string)results[0];
        }
    }

    /// <summary>
    /// 开通服务中的公司资料
    /// </summary>
    public class CompanyInfo
    {
        /// <summary>
        /// These company fields travel in the request and are separate from Model.CompanyInfo,
        /// which the database layer uses.
        /// </summary>
        public string CompanyID;
        public string CompanyName;
        public string ContactName;
        public string ContactEmail;
        public string ContactAddress;
        public string ContactMobilePhone;
        public string ContactOfficePhone;
        public string ContactProvince;
        public string ContactZipCode;
    }

    /// <summary>
    /// 服务配额：key为服务名，value为数量
    /// </summary>
    public class ServiceInfo
    {
        public string key;
        public int value;
    }
}
