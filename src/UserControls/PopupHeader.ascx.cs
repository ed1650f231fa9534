/*
 * HideTopHeader sets dvTopHeader invisible, so that element isn't rendered.
 */
using System.Web.UI.HtmlControls;

public class UserControls_PopupHeader : System.Web.UI.UserControl
{
    protected HtmlGenericControl dvTopHeader;

    public void HideTopHeader()
    {
        dvTopHeader.Visible = false;
    }
}
