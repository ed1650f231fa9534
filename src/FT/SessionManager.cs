using System.Web;

namespace FT
{
    public static class SessionManager
    {
        // The signed-in user, null when nobody has signed in.
        public static TradingBL.User GetLoggedinUser
        {
            get { return (TradingBL.User)HttpContext.Current.Session["LoggedinUser"]; }
            set { HttpContext.Current.Session["LoggedinUser"] = value; }
        }
    }
}
