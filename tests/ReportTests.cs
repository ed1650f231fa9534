/*
 * Signs in through SignIn.ashx and checks the report's grid, filters, paging, Excel download and
 * error-log entries over HTTP. Open and PostBack both overwrite strPage, and PostBack replays that
 * page's hidden fields and form action, so the steps inside a test must run in order. LogLength is
 * taken before a step so that LogAfter returns only the log text written since.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

// Drives the running page (./start.sh) as a browser does, on the rows of data.sql.
public class ReportTests
{
    /// <summary>
    /// Climbs four folders from the test output folder into src, where ErrorLog.WriteLog appends
    /// when the site's root is src.
    /// </summary>
    static readonly string strLogFile = Path.Combine(AppContext.BaseDirectory, "../../../../src/App_Data/ErrorLog.txt");
    /// <summary>
    /// The default handler keeps cookies and follows redirects, so the session set by SignIn.ashx
    /// carries into later requests.
    /// </summary>
    readonly HttpClient objClient = new HttpClient { BaseAddress = new Uri("http://localhost:8080/") };
    string strPage = "";

    async Task Open(string strUrl) => strPage = await objClient.GetStringAsync(strUrl);

    // Posts the form back with its hidden fields, the search as given and the given event fields.
    async Task<HttpResponseMessage> PostBack(string strSearch, string strFrom, string strTo, string strType, params string[] arrFields)
    {
        // Hidden fields and event fields are written after these, so a name given twice keeps the
        // later value.
        var dicForm = new Dictionary<string, string> { ["rdoSearch"] = strSearch, ["txtFromDate"] = strFrom, ["txtToDate"] = strTo, ["ddlTrxnType"] = strType };
        foreach (Match objInput in Regex.Matches(strPage, "<input[^>]*type=\"hidden\"[^>]*>"))
            dicForm[Attribute(objInput.Value, "name")] = Attribute(objInput.Value, "value");
        // arrFields holds name, value pairs, and an odd count throws on the last name.
        for (int i = 0; i < arrFields.Length; i += 2) dicForm[arrFields[i]] = arrFields[i + 1];
        var objResponse = await objClient.PostAsync(Attribute(Regex.Match(strPage, "<form[^>]*>").Value, "action"), new FormUrlEncodedContent(dicForm));
        strPage = await objResponse.Content.ReadAsStringAsync();
        return objResponse;
    }

    /// <summary>
    /// Needs a space before the name and double quotes around the value; a missing attribute gives
    /// an empty string, and entities such as &amp;amp; are decoded.
    /// </summary>
    static string Attribute(string strTag, string strName) =>
        WebUtility.HtmlDecode(Regex.Match(strTag, " " + strName + "=\"([^\"]*)\"").Groups[1].Value);

    // The grid's data rows, cells joined by "|"; the pager's cells are left out.
    List<string> Rows() => Regex.Matches(strPage, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline)
        .Select(objRow => Regex.Matches(objRow.Groups[1].Value, "<td[^>]*>(.*?)</td>").Select(objCell => objCell.Groups[1].Value).ToArray())
        .Where(arrCells => arrCells.Length == 7).Select(arrCells => string.Join("|", arrCells)).ToList();

    /// <summary>
    /// The fourth cell is the amount, for example "-3.00".
    /// </summary>
    string Amounts() => string.Join(" ", Rows().Select(strRow => strRow.Split('|')[3]));

    static string LogAfter(long iLength) => File.ReadAllText(strLogFile).Substring((int)iLength);

    static long LogLength() => File.Exists(strLogFile) ? new FileInfo(strLogFile).Length : 0;

    [Fact]
    public async Task Open_ListsTheSignedInUsersRowsByTheRowRules()
    {
        long iLog = LogLength();
        await Open("FundAllocationReport.aspx");
        Assert.Empty(Rows());
        // Without a signed-in user the page logs a NullReferenceException and shows an empty grid.
        Assert.Contains("GenerateFundTransferReport | System.NullReferenceException", LogAfter(iLog));

        await Open("SignIn.ashx?UserId=tOpen");
        Assert.Equal(new[] {
            "&nbsp;AUTO ALLOCATION|&nbsp;Currency|Bonds|-3.00|SUCCESS&nbsp;|08-Mar-2026 12:00:00 AM|Bonds",
            "&nbsp;AUTO ALLOCATION|Mutual Fund|&nbsp;Currency|7.00|SUCCESS&nbsp;|07-Mar-2026 11:59:59 PM|Mutual Fund",
            "&nbsp;WITHDRAWAL|&nbsp;Commodity|&nbsp;-|50.00|SUCCESS&nbsp;|06-Mar-2026 09:00:00 AM|&nbsp;",
            "&nbsp;TRANSFER|&nbsp;Equity|&nbsp;Currency|123.45|SUCCESS&nbsp;|05-Mar-2026 02:30:15 PM|&nbsp;" }, Rows());
        Assert.Contains("Payment Gateway", strPage);

        // An id with an apostrophe still finds its one row, and AdvFundsView=Y drops the Payment
        // Gateway text.
        await Open("SignIn.ashx?UserId=O'Neil&AdvFundsView=Y");
        Assert.Equal("42.00", Amounts());
        Assert.DoesNotContain("Payment Gateway", strPage);
    }

    [Theory]
    [InlineData("", "-3.00 7.00 50.00 123.45")]
    [InlineData("1", "50.00 123.45")]
    [InlineData("2", "-3.00 7.00 123.45")]
    [InlineData("3", "-3.00 7.00 50.00")]
    public async Task ProductId_NarrowsTheRows(string strProductId, string strAmounts)
    {
        await Open("SignIn.ashx?UserId=tOpen&ProductId=" + strProductId);
        Assert.Equal(strAmounts, Amounts());
    }

    [Fact]
    public async Task Submit_SearchesByDatesAndType()
    {
        await Open("SignIn.ashx?UserId=tOpen");
        // Both day-first forms are read; the row late on the To day is kept and the next day's
        // midnight row is not, leaving 7.00 and 50.00.
        await PostBack("D", "06-03-2026", "7/3/2026", "", "btnSubmit", "Submit");
        Assert.Equal("7.00 50.00", Amounts());
        await PostBack("D", "6-3-2026", "07/03/2026", "AUTO ALLOCATION", "btnSubmit", "Submit");
        Assert.Equal("7.00", Amounts());
        // "A" ignores the dates, giving both AUTO ALLOCATION rows.
        await PostBack("A", "6-3-2026", "07/03/2026", "AUTO ALLOCATION", "btnSubmit", "Submit");
        Assert.Equal("-3.00 7.00", Amounts());

        long iLog = LogLength();
        await PostBack("D", "abc", "abc", "", "btnSubmit", "Submit");
        Assert.Empty(Rows());
        // An unreadable date logs an ArgumentOutOfRangeException and empties the grid.
        Assert.Contains("FormatDateTime | System.ArgumentOutOfRangeException", LogAfter(iLog));
    }

    [Fact]
    public async Task PagerLink_ShowsTheNextPageStillFiltered()
    {
        await Open("SignIn.ashx?UserId=tPage&ProductId=2");
        Assert.Equal("0.12 0.11 0.10 0.09 0.08 0.07 0.06 0.05 0.04 0.03", Amounts());
        // A pager link posts the grid's name with Page$2; at ten rows a page, the last two remain,
        // still limited to product 2.
        await PostBack("A", "", "", "", "__EVENTTARGET", "grdFundTransfer", "__EVENTARGUMENT", "Page$2");
        Assert.Equal("0.02 0.01", Amounts());
        await PostBack("A", "", "", "", "btnSubmit", "Submit");
        Assert.Equal(10, Rows().Count);
    }

    [Fact]
    public async Task ExcelButton_DownloadsEveryRowOfTheSearch()
    {
        await Open("SignIn.ashx?UserId=tPage");
        // An image button's click arrives as its .x and .y coordinates.
        var objResponse = await PostBack("A", "", "", "", "imgbtnExcel.x", "3", "imgbtnExcel.y", "4");
        Assert.Equal("application/excel", objResponse.Content.Headers.ContentType.MediaType);
        Assert.Equal("attachment; filename=FundsReport" + DateTime.Now.ToString("ddMMMyyyy") + ".xls",
            string.Join("", objResponse.Content.Headers.GetValues("content-disposition")));
        // The export holds all fifteen rows of the search, with no form or pager links.
        Assert.Equal("0.12 0.11 0.10 0.09 0.08 0.07 0.06 0.05 0.04 0.03 0.02 0.01 1.13 1.14 1.15", Amounts());
        Assert.DoesNotContain("<form", strPage);
        Assert.DoesNotContain("Page$", strPage);
    }
}
