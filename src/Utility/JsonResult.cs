/*
 * Writes a JSON object as the whole response body: a success flag, plus either data or an error
 * message. Write clears anything already buffered, serializes the anonymous object and ends the
 * response, so nothing else the page would render follows it.
 */
using System.Web;
using System.Web.Script.Serialization;

namespace Utility
{
    /// <summary>
    /// 以JSON输出操作结果，并结束当前响应
    /// </summary>
    public static class JsonResult
    {
        public static void WriteSuccess()
        {
            Write(new { success = true });
        }
        public static void WriteSuccess(object data)
        {
            Write(new { success = true, data = data });
        }
        public static void WriteError(string error)
        {
            Write(new { success = false, error = error });
        }

        private static void Write(object result)
        {
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = "application/json";
            response.Write(new JavaScriptSerializer().Serialize(result));
            // End stops request processing, so code after a WriteSuccess or WriteError call in a
            // handler does not run.
            response.End();
        }
    }
}
