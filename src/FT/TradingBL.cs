/*
 * User holds an id and a UserInfo, whose PGWDBConString reads the PGWDB connection string from
 * configuration on each access.
 */
using System.Configuration;

namespace FT.TradingBL
{
    public class User
    {
        public string UserId;
        public UserInfo UserInfo = new UserInfo();
    }

    public class UserInfo
    {
        public string PGWDBConString
        {
            get { return ConfigurationManager.ConnectionStrings["PGWDB"].ConnectionString; }
        }
    }
}
