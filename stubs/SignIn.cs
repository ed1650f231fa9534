// Stand-in for the trading site's sign-in, which is not part of this project: SignIn.ashx keeps a
// user with the query string's UserId in the session, with no password, and opens the report
// with the rest of the query string.
using System.Web;
using System.Web.SessionState;

namespace FT
{
    public class SignIn : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext objContext)
        {
            SessionManager.GetLoggedinUser = new TradingBL.User { UserId = objContext.Request.QueryString["UserId"] };
            var objQuery = HttpUtility.ParseQueryString(objContext.Request.Url.Query);
            objQuery.Remove("UserId");
            objContext.Response.Redirect("FundAllocationReport.aspx?" + objQuery);
        }
    }
}
