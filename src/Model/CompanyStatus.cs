namespace Model
{
    /// <summary>
    /// 公司邮件服务状态
    /// </summary>
    public enum CompanyStatus { 未开通 = 0, 开通 = 1, 删除 = 2, 暂停 = 3 }
}
