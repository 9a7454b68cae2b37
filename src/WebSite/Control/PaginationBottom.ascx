<%@ Control Language="C#" Inherits="ElvoLix.Control.PaginationBottom" %>
<% int pageCount = Math.Max(1, (TotalCount + PageSize - 1) / PageSize); %>
<p>共 <%= TotalCount %> 条，第 <%= PageIndex %> / <%= pageCount %> 页
    <% if (PageIndex > 1) { %><a href="?PageIndex=<%= PageIndex - 1 %>&amp;PageSize=<%= PageSize %>">上一页</a>&nbsp;<% } %>
    <% if (PageIndex < pageCount) { %><a href="?PageIndex=<%= PageIndex + 1 %>&amp;PageSize=<%= PageSize %>">下一页</a><% } %>
</p>
