-- Fund transfers between products; amounts are in hundredths.
CREATE TABLE IF NOT EXISTS tblFundTransfer (
    nId INT AUTO_INCREMENT PRIMARY KEY,
    sUserId VARCHAR(50) NOT NULL,
    sFTCode VARCHAR(20) NOT NULL DEFAULT '',
    sTrxnType VARCHAR(30) NOT NULL,
    nFromProductCode INT,
    sFromProduct VARCHAR(50),
    nToProductCode INT,
    sToProduct VARCHAR(50),
    nAmount BIGINT NOT NULL,
    sStatus VARCHAR(20),
    dtTrxnDate DATETIME NOT NULL,
    sAutoProduct VARCHAR(50)
);

-- The user's transfers, newest first. Report type 'D' keeps the rows from the from date through
-- the whole to date, given as m/dd/yyyy; an empty FT code or transaction type narrows nothing.
DROP PROCEDURE IF EXISTS stp_PGGetFundTransferReport;
CREATE PROCEDURE stp_PGGetFundTransferReport(pUserId VARCHAR(50), pReportType CHAR(1), pFromDate VARCHAR(10),
    pToDate VARCHAR(10), pFTCode VARCHAR(20), pTrxnType VARCHAR(30))
SELECT sTrxnType, sFromProduct, sToProduct, nAmount, sStatus, dtTrxnDate, sAutoProduct, nFromProductCode, nToProductCode
FROM tblFundTransfer
WHERE sUserId = pUserId
    AND (pReportType <> 'D' OR (dtTrxnDate >= STR_TO_DATE(pFromDate, '%c/%d/%Y')
        AND dtTrxnDate < STR_TO_DATE(pToDate, '%c/%d/%Y') + INTERVAL 1 DAY))
    AND (pFTCode = '' OR sFTCode = pFTCode)
    AND (pTrxnType = '' OR sTrxnType = pTrxnType)
ORDER BY dtTrxnDate DESC, nId DESC;
