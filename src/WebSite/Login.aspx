<%@ Page Language="C#" Inherits="ElvoLix.Login" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>登录</title><script src="site.js"></script></head>
<body>
    <asp:PlaceHolder ID="NotLoginedArea" runat="server">
        <form onsubmit="return login()">
            账号 <input id="UserAccount" />
            密码 <input id="Password" type="password" />
            <button type="submit">登录</button>
        </form>
        <script>
            function login() {
                return post({ action: 'Login', UserAccount: UserAccount.value, Password: Password.value },
                    function () { location.href = <%= HttpUtility.JavaScriptStringEncode(ReturnUrl, true) %>; });
            }
        </script>
    </asp:PlaceHolder>
    <asp:PlaceHolder ID="IsLoginedArea" runat="server">
        您已登录。<button onclick="post({ action: 'Logout' }, function () { location.reload(); })">退出</button>
    </asp:PlaceHolder>
    <p id="message"></p>
</body>
</html>
