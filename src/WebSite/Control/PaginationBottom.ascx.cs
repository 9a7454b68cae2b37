/*
 * Carries the page number, page size and total count set by the hosting page; its load handler is
 * empty.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ElvoLix.Control
{
    public class PaginationBottom : System.Web.UI.UserControl
    {
        public int PageIndex;
        public int PageSize;
        public int TotalCount;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
