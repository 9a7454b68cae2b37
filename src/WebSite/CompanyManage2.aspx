<%@ Page Language="C#" Inherits="WebSite.CompanyManage2" %>
<%@ Import Namespace="Model" %>
<%@ Register TagPrefix="uc" TagName="PaginationBottom" Src="~/Control/PaginationBottom.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>公司管理</title><script src="site.js"></script></head>
<body>
    <p><a href="CompanyManage0.aspx">CompanyManage0</a> <a href="Login.aspx">退出</a></p>
    <table border="1">
        <tr><th>公司</th><th>域名</th><th>联系人</th><th>用户数</th><th>邮箱容量(MB)</th><th>状态</th><th>服务期</th><th>操作</th></tr>
        <asp:Repeater ID="CompanyList" runat="server">
            <ItemTemplate><%# GetCompanyItemHtml((CompanyInfo)Container.DataItem) %></ItemTemplate>
        </asp:Repeater>
    </table>
    <uc:PaginationBottom ID="PaginationBottom" runat="server" />
    <p id="message"></p>
    <form id="editForm"></form>
    <script type="text/template" id="ItemTemplate"><%= ItemTemplate %></script>
    <script>
        var statusNames = ['未开通', '开通', '删除', '暂停'];
        // 操作返回[公司, 按钮是否显示]：用页面带的行模板重画这一行，与服务器的StringHelper.TemplateReplace一致
        function done(id, data) {
            var company = data[0], buttons = data[1], cell = document.createElement('div');
            document.getElementById(id).outerHTML = document.getElementById('ItemTemplate').innerHTML.replace(/\{([^{}]+)\}/g, function (all, key) {
                if (key in buttons)
                    return buttons[key] ? '' : 'display:none';
                cell.textContent = key == 'Status' ? statusNames[company.Status] : text(company[key]);
                return key in company ? cell.innerHTML : all;
            });
        }
    </script>
</body>
</html>
