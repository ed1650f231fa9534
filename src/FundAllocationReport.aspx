<%@ Page Language="C#" AutoEventWireup="true" Inherits="PaymentGateway_FundAllocationReport" %>
<%@ Register Src="~/UserControls/PopupHeader.ascx" TagPrefix="uc" TagName="PopupHeader" %>
<%@ Register Assembly="FT.PaymentGateway" Namespace="FTWebControl" TagPrefix="ft" %>
<!DOCTYPE html>
<html>
<head>
    <title>Fund Allocation Report</title>
    <script type="text/javascript">
        // Shows the date boxes only for Date Wise and fills an empty one with today.
        function rdoSelectionChanged() {
            var bDateWise = document.getElementById('rdoSearch_1').checked;
            document.getElementById('spnDates').style.display = bDateWise ? '' : 'none';
            var arrBoxes = [document.getElementById('txtFromDate'), document.getElementById('txtToDate')];
            for (var i = 0; i < arrBoxes.length; i++) {
                if (bDateWise && arrBoxes[i].value == '') arrBoxes[i].value = document.getElementById('hdDateTime').value;
            }
            return true;
        }
    </script>
</head>
<body>
    <form id="frmFundAllocationReport" runat="server">
        <input type="hidden" id="hdDateTime" runat="server" />
        <input type="hidden" id="hdProduct" runat="server" />
        <uc:PopupHeader ID="PopupHeader1" runat="server" />
        <asp:RadioButtonList ID="rdoSearch" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
            <asp:ListItem Value="A" Selected="True">All</asp:ListItem>
            <asp:ListItem Value="D">Date Wise</asp:ListItem>
        </asp:RadioButtonList>
        <span id="spnDates">
            <ft:FTWebLiteral ID="lblAMC" runat="server" Text="From Date" />
            <ft:DateTimePickerUC ID="txtFromDate" runat="server" />
            <ft:FTWebLiteral ID="FTWebLiteral1" runat="server" Text="To Date" />
            <ft:DateTimePickerUC ID="txtToDate" runat="server" />
        </span>
        <select id="ddlTrxnType" runat="server">
            <option value="">All</option>
            <option>TRANSFER</option>
            <option>WITHDRAWAL</option>
            <option>AUTO ALLOCATION</option>
        </select>
        <ft:FTWebButton ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
        <asp:ImageButton ID="imgbtnExcel" runat="server" AlternateText="Excel" OnClick="imgbtnExcel_Click" />
        <div id="dvProductReport" runat="server">
            <asp:GridView ID="grdFundTransfer" runat="server" AutoGenerateColumns="false" AllowPaging="true"
                OnRowDataBound="grdFundTransfer_RowDataBound" OnPageIndexChanging="grdFundTransfer_PageIndexChanging">
                <Columns>
                    <asp:BoundField DataField="sTrxnType" HeaderText="Transaction Type" />
                    <asp:BoundField DataField="sFromProduct" HeaderText="From" />
                    <asp:BoundField DataField="sToProduct" HeaderText="To" />
                    <asp:BoundField DataField="nAmount" HeaderText="Amount" />
                    <asp:BoundField DataField="sStatus" HeaderText="Status" />
                    <asp:BoundField DataField="dtTrxnDate" HeaderText="Date" />
                    <asp:BoundField DataField="sAutoProduct" />
                </Columns>
            </asp:GridView>
        </div>
        <script type="text/javascript">rdoSelectionChanged();</script>
    </form>
</body>
</html>
