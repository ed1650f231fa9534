/*
 * Shows the signed-in user's fund transfers in a grid and offers an Excel download of the same
 * grid. A stored procedure fetches the rows, a product filter trims them, and each row is
 * formatted as it binds. The first load, every submit, every page change and the export all go
 * through GenerateFundTransferReport. That method reads the radio list, the date pickers, the type
 * dropdown and the hidden product field, so those controls carry the report's criteria from one
 * request to the next. RowDataBound then reshapes each row's cells, and the export renders the
 * whole unpaged grid into the response.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using FT.GenericBL;

using System.Data;
using System.Security;
using System.IO;
using FTWebControl;
using GenericDBManipulation;
using FT;
using FT.PaymentGateway;

/// <summary>
/// Implementing IRequiresSessionState gives the page read-write session access, and the report
/// reads the logged-in user through SessionManager on every run.
/// </summary>
public class PaymentGateway_FundAllocationReport : FT.PaymentGateway.BasePage, System.Web.SessionState.IRequiresSessionState
{
    protected HtmlInputHidden hdDateTime;
    /// <summary>
    /// Holds the ProductId from the query string across postbacks; "1", "2" and "3" each pick a row
    /// filter in GenerateFundTransferReport, and any other value, empty included, leaves the rows
    /// unfiltered.
    /// </summary>
    protected HtmlInputHidden hdProduct;
    protected UserControls_PopupHeader PopupHeader1;
    /// <summary>
    /// The first item asks for the whole report (type 'A'); any other selection asks for the range
    /// between the two date pickers (type 'D').
    /// </summary>
    protected RadioButtonList rdoSearch;
    protected FTWebLiteral lblAMC;
    protected DateTimePickerUC txtFromDate;
    protected FTWebLiteral FTWebLiteral1;
    protected DateTimePickerUC txtToDate;
    /// <summary>
    /// Its trimmed value is passed as the last argument of the stored procedure.
    /// </summary>
    protected HtmlSelect ddlTrxnType;
    protected FTWebButton btnSubmit;
    protected ImageButton imgbtnExcel;
    protected GridView grdFundTransfer;
    protected HtmlGenericControl dvProductReport;
    protected HtmlForm frmFundAllocationReport;

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // ListItem attributes are not kept in view state, so the client handlers are attached
            // on every request, postbacks included, not only the first.
            rdoSearch.Items[0].Attributes.Add("OnClick", "javascript:return rdoSelectionChanged();");
            rdoSearch.Items[1].Attributes.Add("OnClick", "javascript:return rdoSelectionChanged();");

            if (!(this.Page.IsPostBack))
            {
                imgbtnExcel.ImageUrl = FT.BasePage.IMAGESFolder + "excel.gif";

                // Only the exact value Y hides the popup's top header; any other value, or none,
                // keeps it.
                if (Request.QueryString["AdvFundsView"] != null && Convert.ToString(Request.QueryString["AdvFundsView"]) == "Y")
                {
                    PopupHeader1.HideTopHeader();
                }

                if (Request.QueryString["ProductId"] != null)
                {
                    hdProduct.Value = Convert.ToString(Request.QueryString["ProductId"]);
                }

                // Set only on the first load, as today's date in dd-MM-yyyy form.
                hdDateTime.Value = DateTime.Now.ToString("dd-MM-yyyy");

                GenerateFundTransferReport();
            }

        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("FundAllocationReport.aspx", "Page_Load", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    private void GenerateFundTransferReport()
    {
        try
        {
            string strSQLStmt = "";
            int iErrorNo = 0;
            string strErrDesc = "";
            FT.TradingBL.User objLoggedinUser = FT.SessionManager.GetLoggedinUser;

            string strFromDate = "";
            string strToDate = "";

            char chReportType;

            string strFTCode = string.Empty;

            string strTrxnType = ddlTrxnType.Value.Trim();

            chReportType = 'A';

            if (rdoSearch.Items[0].Selected)
            {
                chReportType = 'A';
            }
            else
            {
                chReportType = 'D';
                // Dates are read and converted only for the range report; for type 'A' both go to
                // the procedure as empty strings.
                strFromDate = FormatDateTime(txtFromDate.Text.Trim());
                strToDate = FormatDateTime(txtToDate.Text.Trim());
            }

            // Each text value is quoted, with its single quotes doubled by EscapeSqlValue, so a
            // type of O'X is sent as 'O''X'; the FT code is always empty here.
            strSQLStmt = "Exec stp_PGGetFundTransferReport '" + EscapeSqlValue(Convert.ToString(objLoggedinUser.UserId)) + "', '" + chReportType + "', '" + EscapeSqlValue(strFromDate) + "', '" + EscapeSqlValue(strToDate) + "', '" + EscapeSqlValue(strFTCode) + "', '" + EscapeSqlValue(strTrxnType) + "' ";

            DataTable objOutputDT = new DataTable();

            var objDataFetcher = new DataFetcher(objLoggedinUser.UserInfo.PGWDBConString);
            objOutputDT = objDataFetcher.ExecuteTable(strSQLStmt, ref iErrorNo, ref strErrDesc, 0);
            objDataFetcher.CloseConnection();


            // On a nonzero error number the grid keeps whatever it was last bound to, and only the
            // error text is logged.
            if (iErrorNo == 0)
            {
                DataView dataview = objOutputDT.DefaultView;
                string rowfilter = "";
                // The two chains build one filter that keeps a row when either its source or its
                // target product matches. Product "2" gives "nFromProductCode = 8 or
                // nToProductCode = 8", and product "1" keeps rows where either side is outside 7
                // and 8.
                if (hdProduct.Value == "2")
                {
                    rowfilter = "nFromProductCode = 8";
                }
                else if (hdProduct.Value == "3")
                {
                    rowfilter = "nFromProductCode = 7";
                }
                else if (hdProduct.Value == "1")
                {
                    rowfilter = "nFromProductCode not in ('7','8')";
                }
                if (hdProduct.Value == "2")
                {
                    rowfilter += " or nToProductCode = 8";
                }
                else if (hdProduct.Value == "3")
                {
                    rowfilter += " or nToProductCode = 7";
                }
                else if (hdProduct.Value == "1")
                {
                    rowfilter += " or nToProductCode not in ('7','8')";
                }
                dataview.RowFilter = rowfilter;
                // ToTable copies only the rows that pass the filter, so the grid and its paging
                // work on the filtered set.
                grdFundTransfer.DataSource = dataview.ToTable();
                grdFundTransfer.DataBind();
            }
            else
            {
                ErrorLog.WriteLog("FundAllocationReport.aspx", "GenerateFundTransferReport", strErrDesc);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("FundAllocationReport.aspx", "GenerateFundTransferReport", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    private static string EscapeSqlValue(string strValue)
    {
        // Null becomes an empty string, and each single quote is doubled so the value cannot end
        // the quoted literal in the statement.
        return strValue == null ? "" : strValue.Replace("'", "''");
    }

    /// <summary>
    /// Tracing "7/11/YYYY": it becomes "7-11-YYYY", giving day "07", month "11" and the result
    /// "11/07/YYYY". The month is not padded, so "5-3-YYYY" gives "3/05/YYYY".
    /// </summary>
    private string FormatDateTime(string strDateTime)
    { //converts a date in the format dd-mm-yyyy to mm/dd/yyyy
        string strDate = "";
        try
        {
            strDateTime = strDateTime.Replace("/", "-");
            string strDay = "";
            string strMonth = "";
            string strYear = "";

            strDay = strDateTime.Substring(0, strDateTime.IndexOf("-")).PadLeft(2, '0');
            // The month is the text between the first and last dash. With a single dash this
            // length is -1 and Substring throws; with no dash the day's Substring throws. Either
            // way the catch supplies the default.
            int iMonthLength = (strDateTime.LastIndexOf("-") - (strDateTime.IndexOf("-") + 1));
            strMonth = strDateTime.Substring(strDateTime.IndexOf("-") + 1, iMonthLength).ToUpper().Trim();

            strYear = strDateTime.Substring(strDateTime.LastIndexOf("-") + 1);

            strDate = strMonth + "/" + strDay + "/" + strYear;
        }
        catch (Exception ex)
        {
            strDate = "01/01/1980"; // just Default val to be sent
            ErrorLog.WriteLog("FundAllocationReport.aspx", "FormatDateTime", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }

        return strDate;
    }



    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        try
        {
            // Going back to the first page means new criteria are always shown from their first
            // page.
            grdFundTransfer.PageIndex = 0;
            GenerateFundTransferReport();

        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("FundAllocationReport.aspx", "btnSubmit_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    protected void grdFundTransfer_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        try
        {
            // Column 6 is hidden in every row, header included, but its text is still read below
            // for auto allocations.
            e.Row.Cells[6].Style.Add("display", "none");
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The raw type is captured before the "&nbsp;" prefix is added, so the comparisons
                // below see the unprefixed value.
                string txnType = e.Row.Cells[0].Text;
                e.Row.Cells[0].Text = "&nbsp;" + e.Row.Cells[0].Text;
                e.Row.Cells[1].Text = "&nbsp;" + e.Row.Cells[1].Text;
                e.Row.Cells[2].Text = "&nbsp;" + e.Row.Cells[2].Text;

                if (txnType.Trim() == "WITHDRAWAL")
                {
                    e.Row.Cells[2].Text = "&nbsp;-";
                }

                double amount = 0;
                // A null value is bound as "&nbsp;", so it counts as empty here and for the date.
                if (e.Row.Cells[3].Text.Replace("&nbsp;", "").Trim() != "")
                {
                    // The bound value is divided by 100, so "12345" becomes 123.45 and is shown as
                    // "123.45"; an empty cell shows "0.00".
                    amount = Convert.ToDouble(e.Row.Cells[3].Text) / 100;
                }
                // For an auto allocation the hidden column's text replaces column 2 when the
                // amount is negative and column 1 when it is positive; a zero amount changes
                // neither.
                if (txnType.Trim() == "AUTO ALLOCATION" && amount < 0)
                {
                    e.Row.Cells[2].Text = e.Row.Cells[6].Text;
                }
                if (txnType.Trim() == "AUTO ALLOCATION" && amount > 0)
                {
                    e.Row.Cells[1].Text = e.Row.Cells[6].Text;
                }


                e.Row.Cells[3].Text = amount.ToString("0.00");
                e.Row.Cells[4].Text = e.Row.Cells[4].Text + "&nbsp;";
                if (e.Row.Cells[5].Text.Replace("&nbsp;", "").Trim() != "")
                {
                    // Shown as a two-digit day, abbreviated month name and four-digit year,
                    // followed by a 12-hour time with AM or PM.
                    e.Row.Cells[5].Text = Convert.ToDateTime(e.Row.Cells[5].Text).ToString("dd-MMM-yyyy hh:mm:ss tt");
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("FundAllocationReport.aspx", "grdFundTransfer_RowDataBound", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    protected void grdFundTransfer_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        try
        {
            // The grid holds no data between requests, so the new page is shown by running the
            // report again with the same posted controls.
            grdFundTransfer.PageIndex = e.NewPageIndex;
            GenerateFundTransferReport();

        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("FundAllocationReport.aspx", "grdFundTransfer_PageIndexChanging", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    protected void imgbtnExcel_Click(object sender, ImageClickEventArgs e)
    {
        StringWriter strWriter = new StringWriter();
        try
        {
            // Paging is off while rendering, so every filtered row goes into the file, not just
            // the current page.
            grdFundTransfer.AllowPaging = false;
            String fileName = "FundsReport" + DateTime.Now.ToString("ddMMMyyyy") + ".xls";
            string strStyle = "<style></style>";

            Response.ClearContent();
            Response.AddHeader("content-disposition", "attachment; filename=" + fileName);
            Response.ContentType = "application/excel";
            // The report runs again with the criteria still posted from the form, so the file
            // holds the same filtered rows as the screen, now unpaged.
            GenerateFundTransferReport();
            HtmlTextWriter htmlwriter = new HtmlTextWriter(strWriter);
            // Rendering the grid on its own, outside the form, works only because
            // VerifyRenderingInServerForm is overridden below.
            grdFundTransfer.RenderControl(htmlwriter);

            Response.Write(strStyle);
            Response.Write(strWriter.ToString());
            htmlwriter.Close();
            htmlwriter.Dispose();

            // Paging is restored before Response.End, because End throws and nothing after it
            // runs.
            grdFundTransfer.AllowPaging = true;
            Response.End();


        }

        catch (System.Threading.ThreadAbortException)
        {
            // Response.End ends the page by this abort, which Mono at times leaves pending so the
            // page goes on to render after the file. What follows the file is dropped.
            Response.Flush();
            Response.SuppressContent = true;
        }
        catch (Exception ex)
        {
            // A failed export is logged and paging is turned back on, and the page is shown again
            // in place of a broken file.
            Response.ClearHeaders();
            Response.ClearContent();
            grdFundTransfer.AllowPaging = true;
            ErrorLog.WriteLog("FundAllocationReport.aspx", "imgbtnExcel_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }

        finally
        {
            // The finally block runs in every outcome, including the abort that Response.End
            // raises, so the writer is always closed.
            strWriter.Close();
            strWriter.Dispose();
        }
    }

    /// <summary>
    /// The base method throws when a server control renders outside a form tag marked runat=server;
    /// this empty override lets the export render the grid alone.
    /// </summary>
    public override void VerifyRenderingInServerForm(Control control)
    {

    }

}
