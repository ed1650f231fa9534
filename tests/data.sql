-- The tests' own rows, loaded afresh by test.sh.
DELETE FROM tblFundTransfer WHERE sUserId IN ('tOpen', 'tOther', 'O''Neil', 'tPage');
INSERT INTO tblFundTransfer (sUserId, sTrxnType, nFromProductCode, sFromProduct, nToProductCode, sToProduct, nAmount, sStatus, dtTrxnDate, sAutoProduct) VALUES
('tOpen', 'TRANSFER', 1, 'Equity', 8, 'Currency', 12345, 'SUCCESS', '2026-03-05 14:30:15', NULL),
('tOpen', 'WITHDRAWAL', 7, 'Commodity', 1, 'Equity', 5000, 'SUCCESS', '2026-03-06 09:00:00', NULL),
('tOpen', 'AUTO ALLOCATION', 7, 'Commodity', 8, 'Currency', 700, 'SUCCESS', '2026-03-07 23:59:59', 'Mutual Fund'),
('tOpen', 'AUTO ALLOCATION', 8, 'Currency', 7, 'Commodity', -300, 'SUCCESS', '2026-03-08 00:00:00', 'Bonds'),
('tOther', 'TRANSFER', 1, 'Equity', 8, 'Currency', 99999, 'SUCCESS', '2026-03-05 10:00:00', NULL),
('O''Neil', 'TRANSFER', 1, 'Equity', 7, 'Commodity', 4200, 'FAILED', '2026-03-05 10:00:00', NULL);
-- tPage: twelve transfers to product 8 (amounts 1 to 12 hundredths, newest largest), then three older ones without it.
INSERT INTO tblFundTransfer (sUserId, sTrxnType, nFromProductCode, sFromProduct, nToProductCode, sToProduct, nAmount, sStatus, dtTrxnDate)
SELECT 'tPage', 'TRANSFER', 1, 'Equity', IF(seq <= 12, 8, 7), 'Other', IF(seq <= 12, seq, 100 + seq), 'SUCCESS',
    '2026-02-01' + INTERVAL IF(seq <= 12, seq, -seq) HOUR
FROM seq_1_to_15;
