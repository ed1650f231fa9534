<%@ Control Language="C#" AutoEventWireup="true" Inherits="UserControls_PopupHeader" %>
<div id="dvTopHeader" runat="server"><h2>Payment Gateway</h2></div>
<h3>Fund Allocation Report</h3>
