/*
 * Gives pages a shared images path, which the gateway BasePage inherits.
 */
namespace FT
{
    public class BasePage : System.Web.UI.Page
    {
        public static string IMAGESFolder = "~/Images/";
    }
}

namespace FT.PaymentGateway
{
    public class BasePage : FT.BasePage
    {
    }
}
