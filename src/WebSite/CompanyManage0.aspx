<%@ Page Language="C#" Inherits="WebSite.CompanyManage0" %>
<%@ Import Namespace="Model" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>MSPush管理页面</title><script src="site.js"></script></head>
<body>
    <p><a href="CompanyManage2.aspx">CompanyManage2</a> <a href="Login.aspx">退出</a></p>
    <table border="1">
        <tr><th>公司</th><th>域名</th><th>联系人</th><th>用户数</th><th>邮箱容量(MB)</th><th>状态</th><th>服务期</th><th>操作</th></tr>
        <asp:Repeater ID="CompanyList" runat="server">
            <ItemTemplate><%# GetCompanyItemHtml((CompanyInfo)Container.DataItem, Container.ItemIndex) %></ItemTemplate>
        </asp:Repeater>
    </table>
    <p>共 <%= Count %> 家公司
        <% if (PageIndex > 1) { %><a href="?PageIndex=<%= PageIndex - 1 %>&amp;PageSize=<%= PageSize %>">上一页</a>&nbsp;<% } %>
        <% if (PageIndex * PageSize < Count) { %><a href="?PageIndex=<%= PageIndex + 1 %>&amp;PageSize=<%= PageSize %>">下一页</a><% } %>
    </p>
    <p id="message"></p>
    <form id="editForm"></form>
    <script>
        // 修改返回整行HTML，放回原处；其他操作返回新状态，重新载入列表
        function done(id, data) {
            if (typeof data == 'string')
                document.getElementById(id).outerHTML = data;
            else
                location.reload();
        }
    </script>
</body>
</html>
