using System.Web.UI.WebControls;

namespace FTWebControl
{
    public class FTWebLiteral : Literal
    {
    }

    public class FTWebButton : Button
    {
    }

    // A date box; dates are typed dd-mm-yyyy.
    public class DateTimePickerUC : TextBox
    {
    }
}
