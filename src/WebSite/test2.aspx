<%@ Page Language="C#" Inherits="ElvoLix.test2" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>test2</title></head>
<body></body>
</html>
