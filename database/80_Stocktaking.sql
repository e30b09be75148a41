-- Stocktaking: stocktakings and their types, the warehouses and items of a stocktaking, their counts (and the counts
-- imported from Excel), the serials counted; stock balancing documents and their types.
-- (The tables StoreWield, StoreWieldDetailInv, StoreWieldDetailKala, StoreWieldCounting and StoreWieldSerial, which the serials
-- read too, the ledger SanadKala/View_SanadKala, the online invoices StoreWieldOnlineFactor and DateMDToSHD2 are in 00_Shared.sql.)

-- Stocktaking types (StoreWieldTypeDAL)
CREATE TABLE StoreWieldType (
    StoreWieldTypeID int IDENTITY(1,1) NOT NULL,
    GStoreWieldTypeCode uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    StoreWieldTypeTitle nvarchar(200) NULL,
    GCompanyID uniqueidentifier NULL
)
GO

CREATE PROCEDURE usp_StoreWieldTypeInsert
    @StoreWieldTypeTitle nvarchar(200),
    @GCompanyID uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO StoreWieldType (GStoreWieldTypeCode, StoreWieldTypeTitle, GCompanyID) VALUES (@GID, @StoreWieldTypeTitle, @GCompanyID)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_StoreWieldTypeSelect
    @GStoreWieldTypeCode uniqueidentifier
AS
    SELECT * FROM StoreWieldType WHERE GStoreWieldTypeCode = @GStoreWieldTypeCode
GO

CREATE PROCEDURE usp_StoreWieldTypeSelectAll
AS
    SELECT * FROM StoreWieldType ORDER BY StoreWieldTypeID
GO

CREATE PROCEDURE usp_StoreWieldTypeUpdate
    @StoreWieldTypeTitle nvarchar(200),
    @GStoreWieldTypeCode uniqueidentifier,
    @GCompanyID uniqueidentifier
AS
    UPDATE StoreWieldType SET StoreWieldTypeTitle = @StoreWieldTypeTitle, GCompanyID = @GCompanyID
    WHERE GStoreWieldTypeCode = @GStoreWieldTypeCode
GO

CREATE PROCEDURE usp_StoreWieldTypeDelete
    @GStoreWieldTypeCode uniqueidentifier
AS
    DELETE FROM StoreWieldType WHERE GStoreWieldTypeCode = @GStoreWieldTypeCode
GO

-- How many times the items are counted
CREATE TABLE CountingType (
    CountingTypeCode tinyint NOT NULL PRIMARY KEY,
    CountingTypeTitle nvarchar(100) NULL
)
GO

INSERT INTO CountingType (CountingTypeCode, CountingTypeTitle) VALUES (1, N'یک شمارش'), (2, N'دو شمارش'), (3, N'سه شمارش')
GO

-- Stocktakings (StoreWieldDAL)
CREATE VIEW View_StoreWield
AS
SELECT Sw.*, T.StoreWieldTypeTitle, Ct.CountingTypeTitle
FROM StoreWield AS Sw LEFT OUTER JOIN StoreWieldType AS T ON Sw.GStoreWieldTypeCode = T.GStoreWieldTypeCode
    LEFT OUTER JOIN CountingType AS Ct ON Sw.CountingTypeCode = Ct.CountingTypeCode
GO

CREATE PROCEDURE usp_StoreWieldInsert
    @GStoreWieldID uniqueidentifier, @StoreWieldNo nvarchar(50), @Financialyear int, @DateRegister datetime, @StoreWieldNumber nvarchar(50),
    @GCompanyID uniqueidentifier, @GStoreWieldTypeCode uniqueidentifier, @GSanadID uniqueidentifier, @CountingTypeCode tinyint,
    @StoreWieldDesc nvarchar(500), @IsOffline bit
AS
BEGIN
    INSERT INTO StoreWield (GStoreWieldID, StoreWieldNo, FinancialYear, DateRegister, StoreWieldNumber, GCompanyID, GStoreWieldTypeCode,
        GSanadID, CountingTypeCode, StoreWieldDesc, IsOffline)
    VALUES (@GStoreWieldID, @StoreWieldNo, @Financialyear, @DateRegister, @StoreWieldNumber, @GCompanyID, @GStoreWieldTypeCode,
        @GSanadID, @CountingTypeCode, @StoreWieldDesc, @IsOffline)
    SELECT @GStoreWieldID
END
GO

CREATE PROCEDURE usp_StoreWieldSelect
    @GStoreWieldID uniqueidentifier
AS
    SELECT * FROM View_StoreWield WHERE GStoreWieldID = @GStoreWieldID
GO

CREATE PROCEDURE usp_StoreWieldSelectByGStoreWieldTypeCodeTop
    @GStoreWieldTypeCode uniqueidentifier
AS
    SELECT TOP 1 GStoreWieldID FROM StoreWield WHERE GStoreWieldTypeCode = @GStoreWieldTypeCode
GO

-- The stocktakings of a year none of whose warehouses the user is barred from
CREATE PROCEDURE usp_StoreWieldSelectAll
    @GuCode uniqueidentifier,
    @FinancialYear int
AS
    SELECT * FROM View_StoreWield AS Sw
    WHERE FinancialYear = @FinancialYear
        AND NOT EXISTS (SELECT 1 FROM StoreWieldDetailInv AS Si WHERE Si.GStoreWieldID = Sw.GStoreWieldID
                        AND NOT EXISTS (SELECT 1 FROM InvUser WHERE InvUser.GInvID = Si.GInvID AND InvUser.GuCode = @GuCode))
    ORDER BY StoreWieldNo
GO

CREATE PROCEDURE usp_StoreWieldUpdate
    @StoreWieldNo nvarchar(50), @DateRegister datetime, @StoreWieldNumber nvarchar(50), @GCompanyID uniqueidentifier,
    @GStoreWieldID uniqueidentifier, @GStoreWieldTypeCode uniqueidentifier, @GSanadID uniqueidentifier, @CountingTypeCode tinyint,
    @StoreWieldDesc nvarchar(500)
AS
    UPDATE StoreWield SET StoreWieldNo = @StoreWieldNo, DateRegister = @DateRegister, StoreWieldNumber = @StoreWieldNumber,
        GCompanyID = @GCompanyID, GStoreWieldTypeCode = @GStoreWieldTypeCode, GSanadID = @GSanadID,
        CountingTypeCode = @CountingTypeCode, StoreWieldDesc = @StoreWieldDesc
    WHERE GStoreWieldID = @GStoreWieldID
GO

CREATE PROCEDURE usp_StoreWieldDelete
    @GStoreWieldID uniqueidentifier
AS
    DELETE FROM StoreWield WHERE GStoreWieldID = @GStoreWieldID
GO

-- Warehouses of a stocktaking (StoreWieldDetailInvDAL)
CREATE VIEW View_StoreWieldDetailInv
AS
SELECT Si.*, Inv.InvCode, Inv.InvName
FROM StoreWieldDetailInv AS Si INNER JOIN tblInv AS Inv ON Si.GInvID = Inv.GInvID
GO

CREATE PROCEDURE usp_StoreWieldDetailInvInsert
    @GStoreWieldDetailInvID uniqueidentifier, @GCompanyID uniqueidentifier, @GStoreWieldID uniqueidentifier, @GInvID uniqueidentifier
AS
    INSERT INTO StoreWieldDetailInv (GStoreWieldDetailInvID, GCompanyID, GStoreWieldID, GInvID)
    VALUES (@GStoreWieldDetailInvID, @GCompanyID, @GStoreWieldID, @GInvID)
GO

CREATE PROCEDURE usp_StoreWieldDetailInvSelect
    @GStoreWieldDetailInvID uniqueidentifier
AS
    SELECT * FROM View_StoreWieldDetailInv WHERE GStoreWieldDetailInvID = @GStoreWieldDetailInvID
GO

CREATE PROCEDURE usp_StoreWieldDetailInvSelectByGStoreWieldID
    @GStoreWieldID uniqueidentifier
AS
    SELECT * FROM View_StoreWieldDetailInv WHERE GStoreWieldID = @GStoreWieldID ORDER BY StoreWieldDetailInvID
GO

CREATE PROCEDURE usp_StoreWieldDetailInvSelectByGInvID
    @GInvID uniqueidentifier
AS
    SELECT * FROM View_StoreWieldDetailInv WHERE GInvID = @GInvID ORDER BY StoreWieldDetailInvID
GO

CREATE PROCEDURE usp_StoreWieldDetailInvSelectByGStoreWieldIDTop
    @GStoreWieldID uniqueidentifier
AS
    SELECT TOP 1 GStoreWieldDetailInvID FROM StoreWieldDetailInv WHERE GStoreWieldID = @GStoreWieldID
GO

CREATE PROCEDURE usp_StoreWieldDetailInvSelectByGInvIDTop
    @GInvID uniqueidentifier
AS
    SELECT TOP 1 GStoreWieldDetailInvID FROM StoreWieldDetailInv WHERE GInvID = @GInvID
GO

CREATE PROCEDURE usp_StoreWieldDetailInvDeleteByGStoreWieldID
    @GStoreWieldID uniqueidentifier
AS
    DELETE FROM StoreWieldDetailInv WHERE GStoreWieldID = @GStoreWieldID
GO

-- Items of a stocktaking's warehouse (StoreWieldDetailKalaDAL)
CREATE VIEW View_StoreWieldDetailKala
AS
SELECT Sk.*, Kala.KalaName, Kala.KalaNo, Kala.barCode AS BarCode, Kala.vahed1, Su.SecUnitName
FROM StoreWieldDetailKala AS Sk INNER JOIN tblKala AS Kala ON Sk.GKalaID = Kala.GKalaID
    LEFT OUTER JOIN tblSecondaryUnits AS Su ON Sk.GKalaSecUnitID = Su.GSecUnitID
GO

CREATE PROCEDURE usp_StoreWieldDetailKalaInsert
    @GStoreWieldDetailKalaID uniqueidentifier, @GStoreWieldID uniqueidentifier, @GCompanyID uniqueidentifier,
    @GStoreWieldDetailInvID uniqueidentifier, @GKalaID uniqueidentifier, @GInvID uniqueidentifier, @GKalaSecUnitID uniqueidentifier,
    @SefareshNo nvarchar(50), @RadyabiNo nvarchar(50)
AS
    INSERT INTO StoreWieldDetailKala (GStoreWieldDetailKalaID, GStoreWieldID, GCompanyID, GStoreWieldDetailInvID, GKalaID, GInvID,
        GKalaSecUnitID, SefareshNo, RadyabiNo)
    VALUES (@GStoreWieldDetailKalaID, @GStoreWieldID, @GCompanyID, @GStoreWieldDetailInvID, @GKalaID, @GInvID,
        @GKalaSecUnitID, @SefareshNo, @RadyabiNo)
GO

CREATE PROCEDURE usp_StoreWieldDetailKalaSelectByGStoreWieldDetailInvID
    @GStoreWieldDetailInvID uniqueidentifier
AS
    SELECT * FROM View_StoreWieldDetailKala WHERE GStoreWieldDetailInvID = @GStoreWieldDetailInvID ORDER BY StoreWieldDetailKalaID
GO

CREATE PROCEDURE usp_StoreWieldDetailKalaSelectByGStoreWieldID
    @GStoreWieldID uniqueidentifier
AS
    SELECT * FROM View_StoreWieldDetailKala WHERE GStoreWieldID = @GStoreWieldID ORDER BY StoreWieldDetailKalaID
GO

CREATE PROCEDURE usp_StoreWieldDetailKalaSelectByGInvIDTop
    @GInvID uniqueidentifier
AS
    SELECT TOP 1 GStoreWieldDetailKalaID FROM StoreWieldDetailKala WHERE GInvID = @GInvID
GO

CREATE PROCEDURE usp_StoreWieldDetailKalaSelectByGKalaIDTop
    @GKalaID uniqueidentifier
AS
    SELECT TOP 1 GStoreWieldDetailKalaID FROM StoreWieldDetailKala WHERE GKalaID = @GKalaID
GO

CREATE PROCEDURE usp_StoreWieldDetailKalaSelectByGStoreWieldDetailInvIDTop
    @GStoreWieldDetailInvID uniqueidentifier
AS
    SELECT TOP 1 GStoreWieldDetailKalaID FROM StoreWieldDetailKala WHERE GStoreWieldDetailInvID = @GStoreWieldDetailInvID
GO

CREATE PROCEDURE usp_StoreWieldDetailKalaDeleteByGStoreWieldDetailInvID
    @GStoreWieldDetailInvID uniqueidentifier
AS
    DELETE FROM StoreWieldDetailKala WHERE GStoreWieldDetailInvID = @GStoreWieldDetailInvID
GO

-- Counts of the items of a stocktaking (StoreWieldCountingDAL)
CREATE PROCEDURE usp_StoreWieldCountingInsert
    @Counting1 decimal(18, 4), @Counting2 decimal(18, 4), @Counting3 decimal(18, 4), @AmountDisparity decimal(18, 4),
    @GStoreWieldID uniqueidentifier, @GCompanyID uniqueidentifier, @GStoreWieldDetailKalaID uniqueidentifier, @GKalaID uniqueidentifier,
    @GInvID uniqueidentifier, @GKalaSecUnitID uniqueidentifier, @SecUnitQuantity1 decimal(18, 4), @SecUnitQuantity2 decimal(18, 4),
    @SecUnitQuantity3 decimal(18, 4), @SefareshNo nvarchar(50), @RadyabiNo nvarchar(50)
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO StoreWieldCounting (GStoreWieldCountingID, Counting1, Counting2, Counting3, AmountDisparity, GStoreWieldID, GCompanyID,
        GStoreWieldDetailKalaID, GKalaID, GInvID, GKalaSecUnitID, SecUnitQuantity1, SecUnitQuantity2, SecUnitQuantity3, SefareshNo, RadyabiNo)
    VALUES (@GID, @Counting1, @Counting2, @Counting3, @AmountDisparity, @GStoreWieldID, @GCompanyID,
        @GStoreWieldDetailKalaID, @GKalaID, @GInvID, @GKalaSecUnitID, @SecUnitQuantity1, @SecUnitQuantity2, @SecUnitQuantity3, @SefareshNo, @RadyabiNo)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_StoreWieldCountingSelectByGKalaIDTop
    @GKalaID uniqueidentifier
AS
    SELECT TOP 1 GStoreWieldCountingID FROM StoreWieldCounting WHERE GKalaID = @GKalaID
GO

CREATE PROCEDURE usp_StoreWieldCountingSelectByGInvIDTop
    @GInvID uniqueidentifier
AS
    SELECT TOP 1 GStoreWieldCountingID FROM StoreWieldCounting WHERE GInvID = @GInvID
GO

CREATE PROCEDURE usp_StoreWieldCountingUpdate
    @GStoreWieldCountingID uniqueidentifier, @Counting1 decimal(18, 4), @Counting2 decimal(18, 4), @Counting3 decimal(18, 4),
    @AmountDisparity decimal(18, 4), @GCompanyID uniqueidentifier, @GStoreWieldDetailKalaID uniqueidentifier, @GKalaID uniqueidentifier,
    @GInvID uniqueidentifier, @GKalaSecUnitID uniqueidentifier, @SecUnitQuantity1 decimal(18, 4), @SecUnitQuantity2 decimal(18, 4),
    @SecUnitQuantity3 decimal(18, 4)
AS
    UPDATE StoreWieldCounting SET Counting1 = @Counting1, Counting2 = @Counting2, Counting3 = @Counting3, AmountDisparity = @AmountDisparity,
        GCompanyID = @GCompanyID, GStoreWieldDetailKalaID = @GStoreWieldDetailKalaID, GKalaID = @GKalaID, GInvID = @GInvID,
        GKalaSecUnitID = @GKalaSecUnitID, SecUnitQuantity1 = @SecUnitQuantity1, SecUnitQuantity2 = @SecUnitQuantity2, SecUnitQuantity3 = @SecUnitQuantity3
    WHERE GStoreWieldCountingID = @GStoreWieldCountingID
GO

-- Every item of a stocktaking's warehouse with its count, the stock the ledger holds on the stocktaking's date
-- (the stocktaking's own documents left out) and the value of the disparity at the stock's average price
CREATE PROCEDURE usp_StoreWieldCountingSelectByGStoreWieldDetailInvID
    @GInvID uniqueidentifier, @GOperID uniqueidentifier, @OperDate nvarchar(10), @FinancialYear int, @GStoreWieldDetailInvID uniqueidentifier
AS
    SELECT Swc.Counting1, Swc.Counting2, Swc.Counting3, Swc.AmountDisparity, ISNULL(Mojodi.Amount, 0) AS Amount, Swc.GStoreWieldCountingID,
        Sk.GStoreWieldID, Sk.GCompanyID, Sk.GStoreWieldDetailKalaID, Sk.GKalaID, Kala.KalaName, Kala.KalaNo, Kala.vahed1, Kala.barCode AS BarCode,
        Sk.GInvID, Inv.InvCode, Inv.InvName, Kala.FaniNo, ISNULL(Sk.SefareshNo, '') AS SefareshNo, ISNULL(Sk.RadyabiNo, '') AS RadyabiNo,
        Sk.GKalaSecUnitID, Su.SecUnitName, Su.MainUnitAmt, Su.SecUnitAmt, Swc.SecUnitQuantity1, Swc.SecUnitQuantity2, Swc.SecUnitQuantity3,
        CASE WHEN Mojodi.Amount <> 0 THEN ABS(Swc.AmountDisparity) * Mojodi.Price / Mojodi.Amount ELSE 0 END AS TotalPrice, Kala.SerialForce
    FROM StoreWieldDetailKala AS Sk INNER JOIN tblKala AS Kala ON Sk.GKalaID = Kala.GKalaID
        INNER JOIN tblInv AS Inv ON Sk.GInvID = Inv.GInvID
        LEFT OUTER JOIN StoreWieldCounting AS Swc ON Sk.GStoreWieldDetailKalaID = Swc.GStoreWieldDetailKalaID
        LEFT OUTER JOIN tblSecondaryUnits AS Su ON Sk.GKalaSecUnitID = Su.GSecUnitID
        LEFT OUTER JOIN (SELECT GKalaID, ISNULL(SefareshNo, '') AS SefareshNo, ISNULL(RadyabiNo, '') AS RadyabiNo,
                SUM(Varede - Sadere) AS Amount, SUM(VaredePrice - SaderePrice) AS Price
            FROM View_SanadKala
            WHERE GInvID = @GInvID AND OperDate <= @OperDate AND FinancialYear = @FinancialYear AND (OperKind <> 139 OR GOperID <> @GOperID)
            GROUP BY GKalaID, ISNULL(SefareshNo, ''), ISNULL(RadyabiNo, '')) AS Mojodi
            ON Sk.GKalaID = Mojodi.GKalaID AND ISNULL(Sk.SefareshNo, '') = Mojodi.SefareshNo AND ISNULL(Sk.RadyabiNo, '') = Mojodi.RadyabiNo
    WHERE Sk.GStoreWieldDetailInvID = @GStoreWieldDetailInvID
    ORDER BY Kala.KalaNo
GO

-- Counts staged from the Excel sheet of a stocktaking (StoreWieldDAL.SelectAllByInvForExcel gives the sheet;
-- StoreWieldCountingDAL.EmptyStoreWieldCountingExcel, FillDataFromStoreWieldCountingExcel): each staged row
-- sets the counts of its item row, or adds them when the item row has none
CREATE TABLE StoreWieldCountingExcel (
    GSTOREWIELDID uniqueidentifier NULL,
    GSTOREWIELDDETAILKALAID uniqueidentifier NULL,
    GINVID uniqueidentifier NULL,
    GKALAID uniqueidentifier NULL,
    [کد انبار] nvarchar(50) NULL,
    [نام انبار] nvarchar(200) NULL,
    [کد کالا] nvarchar(50) NULL,
    [نام کالا] nvarchar(200) NULL,
    [واحد] nvarchar(50) NULL,
    [شماره فنی] nvarchar(50) NULL,
    [شماره سفارش] nvarchar(50) NULL,
    [شماره ردیابی] nvarchar(50) NULL,
    [شمارش اول] decimal(18, 4) NULL,
    [شمارش دوم] decimal(18, 4) NULL,
    [شمارش سوم] decimal(18, 4) NULL
)
GO

CREATE PROCEDURE usp_StoreWieldCountingExcel
AS
BEGIN
    UPDATE StoreWieldCounting SET Counting1 = E.[شمارش اول], Counting2 = E.[شمارش دوم], Counting3 = E.[شمارش سوم]
    FROM StoreWieldCounting INNER JOIN StoreWieldCountingExcel AS E ON StoreWieldCounting.GStoreWieldDetailKalaID = E.GSTOREWIELDDETAILKALAID
    INSERT INTO StoreWieldCounting (Counting1, Counting2, Counting3, GStoreWieldID, GCompanyID, GStoreWieldDetailKalaID, GKalaID, GInvID,
        GKalaSecUnitID, SefareshNo, RadyabiNo)
    SELECT E.[شمارش اول], E.[شمارش دوم], E.[شمارش سوم], Sk.GStoreWieldID, Sk.GCompanyID, Sk.GStoreWieldDetailKalaID, Sk.GKalaID, Sk.GInvID,
        Sk.GKalaSecUnitID, ISNULL(Sk.SefareshNo, ''), ISNULL(Sk.RadyabiNo, '')
    FROM StoreWieldCountingExcel AS E INNER JOIN StoreWieldDetailKala AS Sk ON E.GSTOREWIELDDETAILKALAID = Sk.GStoreWieldDetailKalaID
    WHERE NOT EXISTS (SELECT 1 FROM StoreWieldCounting AS Swc WHERE Swc.GStoreWieldDetailKalaID = E.GSTOREWIELDDETAILKALAID)
END
GO

-- Serials counted in a stocktaking (StoreWieldSerialDAL)
-- Kinds of stock balancing (StockInventoryBalancingTypeDAL): 1 takes the difference out of stock, any other brings it in
CREATE TABLE StockInventoryBalancingType (
    GStockInventoryBalancingTypeCode uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    StockInventoryBalancingTypeCode tinyint NOT NULL,
    StockInventoryBalancingTypeTitle nvarchar(200) NULL,
    GCompanyID uniqueidentifier NULL
)
GO

CREATE PROCEDURE usp_StockInventoryBalancingTypeInsert
    @StockInventoryBalancingTypeTitle nvarchar(200),
    @GCompanyID uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO StockInventoryBalancingType (GStockInventoryBalancingTypeCode, StockInventoryBalancingTypeCode, StockInventoryBalancingTypeTitle, GCompanyID)
    SELECT @GID, ISNULL(MAX(StockInventoryBalancingTypeCode), 0) + 1, @StockInventoryBalancingTypeTitle, @GCompanyID FROM StockInventoryBalancingType
    SELECT @GID
END
GO

CREATE PROCEDURE usp_StockInventoryBalancingTypeUpdate
    @StockInventoryBalancingTypeTitle nvarchar(200),
    @GStockInventoryBalancingTypeCode uniqueidentifier,
    @GCompanyID uniqueidentifier
AS
    UPDATE StockInventoryBalancingType SET StockInventoryBalancingTypeTitle = @StockInventoryBalancingTypeTitle, GCompanyID = @GCompanyID
    WHERE GStockInventoryBalancingTypeCode = @GStockInventoryBalancingTypeCode
GO

CREATE PROCEDURE usp_StockInventoryBalancingTypeDelete
    @GStockInventoryBalancingTypeCode uniqueidentifier
AS
    DELETE FROM StockInventoryBalancingType WHERE GStockInventoryBalancingTypeCode = @GStockInventoryBalancingTypeCode
GO

-- Stock balancing documents (StockInventoryBalancingDAL): one item's difference in one warehouse, its ledger row and its voucher
CREATE TABLE StockInventoryBalancing (
    GStockInventoryBalancingID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    StockInventoryBalancingNo nvarchar(50) NULL,
    DateRegister datetime NULL,
    Amount decimal(18, 4) NOT NULL DEFAULT 0,
    Price decimal(18, 4) NOT NULL DEFAULT 0,
    Description nvarchar(500) NULL,
    RadyabiNo nvarchar(50) NULL,
    SefareshNo nvarchar(50) NULL,
    GCompanyID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    GSanadID uniqueidentifier NULL,
    GSanadKalaID uniqueidentifier NULL,
    StockInventoryBalancingTypeCode tinyint NOT NULL,
    GDebitMoinId uniqueidentifier NULL,
    GDebitTafzilId uniqueidentifier NULL,
    GDebitTafzil5Id uniqueidentifier NULL,
    GDebitTafzil6Id uniqueidentifier NULL,
    GCreditMoinId uniqueidentifier NULL,
    GCreditTafzilId uniqueidentifier NULL,
    GCreditTafzil5Id uniqueidentifier NULL,
    GCreditTafzil6Id uniqueidentifier NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(18, 4) NOT NULL DEFAULT 0,
    IsFromInd bit NOT NULL DEFAULT 0,
    CreatedName nvarchar(100) NULL
)
GO

CREATE VIEW View_StockInventoryBalancing
AS
SELECT B.*, Kala.KalaNo, Kala.KalaName, Kala.vahed1, Kala.FaniNo, Kala.SerialForce, Inv.InvCode, Inv.InvName,
    DAcc.AccCode AS DebitAccCode, DAcc.AccName AS DebitAccName, DT.SubDetailCode AS DebitSubDetailCode, DT.SubDetailName AS DebitSubDetailName,
    DT5.SubDetailCode AS DebitSubDetailCode5, DT5.SubDetailName AS DebitSubDetailName5, DT6.SubDetailCode AS DebitSubDetailCode6, DT6.SubDetailName AS DebitSubDetailName6,
    CAcc.AccCode AS CreditAccCode, CAcc.AccName AS CreditAccName, CT.SubDetailCode AS CreditSubDetailCode, CT.SubDetailName AS CreditSubDetailName,
    CT5.SubDetailCode AS CreditSubDetailCode5, CT5.SubDetailName AS CreditSubDetailName5, CT6.SubDetailCode AS CreditSubDetailCode6, CT6.SubDetailName AS CreditSubDetailName6,
    T.StockInventoryBalancingTypeTitle, Su.SecUnitName, S.SanadNo, U.uName AS SanadOkName
FROM StockInventoryBalancing AS B
    LEFT OUTER JOIN tblKala AS Kala ON B.GKalaID = Kala.GKalaID
    LEFT OUTER JOIN tblInv AS Inv ON B.GInvID = Inv.GInvID
    LEFT OUTER JOIN tblCoding AS DAcc ON B.GDebitMoinId = DAcc.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS DT ON B.GDebitTafzilId = DT.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS DT5 ON B.GDebitTafzil5Id = DT5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS DT6 ON B.GDebitTafzil6Id = DT6.GSubDetailID
    LEFT OUTER JOIN tblCoding AS CAcc ON B.GCreditMoinId = CAcc.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS CT ON B.GCreditTafzilId = CT.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS CT5 ON B.GCreditTafzil5Id = CT5.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS CT6 ON B.GCreditTafzil6Id = CT6.GSubDetailID
    LEFT OUTER JOIN StockInventoryBalancingType AS T ON B.StockInventoryBalancingTypeCode = T.StockInventoryBalancingTypeCode
    LEFT OUTER JOIN tblSecondaryUnits AS Su ON B.GKalaSecUnitID = Su.GSecUnitID
    LEFT OUTER JOIN tblSanad AS S ON B.GSanadID = S.GSanadID
    LEFT OUTER JOIN TUA_User AS U ON S.OkBy = U.GuCode
GO

CREATE PROCEDURE usp_StockInventoryBalancingInsert
    @GStockInventoryBalancingID uniqueidentifier, @StockInventoryBalancingNo nvarchar(50), @DateRegister datetime, @Amount decimal(18, 4),
    @Price decimal(18, 4), @Description nvarchar(500), @RadyabiNo nvarchar(50), @SefareshNo nvarchar(50), @GCompanyID uniqueidentifier,
    @GInvID uniqueidentifier, @GKalaID uniqueidentifier, @GSanadID uniqueidentifier, @GSanadKalaID uniqueidentifier, @InventoryBalancingTypeCode tinyint,
    @GDebitMoinId uniqueidentifier, @GDebitTafzilId uniqueidentifier, @GDebitTafzil5Id uniqueidentifier, @GDebitTafzil6Id uniqueidentifier,
    @GCreditMoinId uniqueidentifier, @GCreditTafzilId uniqueidentifier, @GCreditTafzil5Id uniqueidentifier, @GCreditTafzil6Id uniqueidentifier,
    @GkalaSecUnitID uniqueidentifier, @SecUnitQuantity decimal(18, 4), @IsFromInd bit, @CreatedName nvarchar(100)
AS
    INSERT INTO StockInventoryBalancing (GStockInventoryBalancingID, StockInventoryBalancingNo, DateRegister, Amount, Price, Description, RadyabiNo,
        SefareshNo, GCompanyID, GInvID, GKalaID, GSanadID, GSanadKalaID, StockInventoryBalancingTypeCode, GDebitMoinId, GDebitTafzilId, GDebitTafzil5Id,
        GDebitTafzil6Id, GCreditMoinId, GCreditTafzilId, GCreditTafzil5Id, GCreditTafzil6Id, GKalaSecUnitID, SecUnitQuantity, IsFromInd, CreatedName)
    VALUES (@GStockInventoryBalancingID, @StockInventoryBalancingNo, @DateRegister, @Amount, @Price, @Description, @RadyabiNo,
        @SefareshNo, @GCompanyID, @GInvID, @GKalaID, @GSanadID, @GSanadKalaID, @InventoryBalancingTypeCode, @GDebitMoinId, @GDebitTafzilId, @GDebitTafzil5Id,
        @GDebitTafzil6Id, @GCreditMoinId, @GCreditTafzilId, @GCreditTafzil5Id, @GCreditTafzil6Id, @GkalaSecUnitID, @SecUnitQuantity, @IsFromInd, @CreatedName)
GO

CREATE PROCEDURE usp_StockInventoryBalancingSelectByGKalaIDTop
    @GKalaID uniqueidentifier
AS
    SELECT TOP 1 GStockInventoryBalancingID FROM StockInventoryBalancing WHERE GKalaID = @GKalaID
GO

CREATE PROCEDURE usp_StockInventoryBalancingSelectByGInvIDTop
    @GInvID uniqueidentifier
AS
    SELECT TOP 1 GStockInventoryBalancingID FROM StockInventoryBalancing WHERE GInvID = @GInvID
GO

CREATE PROCEDURE usp_StockInventoryBalancingUpdate
    @StockInventoryBalancingNo nvarchar(50), @DateRegister datetime, @Amount decimal(18, 4), @Price decimal(18, 4), @Description nvarchar(500),
    @RadyabiNo nvarchar(50), @SefareshNo nvarchar(50), @GCompanyID uniqueidentifier, @GStockInventoryBalancingID uniqueidentifier,
    @GInvID uniqueidentifier, @GKalaID uniqueidentifier, @GSanadID uniqueidentifier, @GSanadKalaID uniqueidentifier, @InventoryBalancingTypeCode tinyint,
    @GDebitMoinId uniqueidentifier, @GDebitTafzilId uniqueidentifier, @GDebitTafzil5Id uniqueidentifier, @GDebitTafzil6Id uniqueidentifier,
    @GCreditMoinId uniqueidentifier, @GCreditTafzilId uniqueidentifier, @GCreditTafzil5Id uniqueidentifier, @GCreditTafzil6Id uniqueidentifier,
    @GkalaSecUnitID uniqueidentifier, @SecUnitQuantity decimal(18, 4), @CreatedName nvarchar(100)
AS
    UPDATE StockInventoryBalancing SET StockInventoryBalancingNo = @StockInventoryBalancingNo, DateRegister = @DateRegister, Amount = @Amount,
        Price = @Price, Description = @Description, RadyabiNo = @RadyabiNo, SefareshNo = @SefareshNo, GCompanyID = @GCompanyID, GInvID = @GInvID,
        GKalaID = @GKalaID, GSanadID = @GSanadID, GSanadKalaID = @GSanadKalaID, StockInventoryBalancingTypeCode = @InventoryBalancingTypeCode,
        GDebitMoinId = @GDebitMoinId, GDebitTafzilId = @GDebitTafzilId, GDebitTafzil5Id = @GDebitTafzil5Id, GDebitTafzil6Id = @GDebitTafzil6Id,
        GCreditMoinId = @GCreditMoinId, GCreditTafzilId = @GCreditTafzilId, GCreditTafzil5Id = @GCreditTafzil5Id, GCreditTafzil6Id = @GCreditTafzil6Id,
        GKalaSecUnitID = @GkalaSecUnitID, SecUnitQuantity = @SecUnitQuantity, CreatedName = @CreatedName
    WHERE GStockInventoryBalancingID = @GStockInventoryBalancingID
GO

CREATE PROCEDURE usp_StockInventoryBalancingDelete
    @GStockInventoryBalancingID uniqueidentifier
AS
    DELETE FROM StockInventoryBalancing WHERE GStockInventoryBalancingID = @GStockInventoryBalancingID
GO

-- The ledger row of a balancing document (@Kind: 1 a new document, 2 an edited one): written anew either way
CREATE PROCEDURE stp_SanadKalaBalancing
    @GSanadKalaID uniqueidentifier, @GOperID uniqueidentifier, @Kind int, @OperKind tinyint, @UnitPrice decimal(18, 4), @TotalPrice decimal(18, 4),
    @GKalaID uniqueidentifier, @GInvID uniqueidentifier, @Date nvarchar(10), @OtherCost decimal(18, 4), @FinancialYear int,
    @RadyabiNo nvarchar(50), @SefareshNo nvarchar(50), @GKalaSecUnitID uniqueidentifier, @IsAward bit, @Varedeh decimal(18, 4),
    @Sadere decimal(18, 4), @SecunitVarede decimal(18, 4), @SecunitSadere decimal(18, 4)
AS
BEGIN
    DELETE FROM SanadKala WHERE GOperID = @GOperID AND OperKind = @OperKind
    INSERT INTO SanadKala (GSanadKalaID, GOperID, OperKind, UnitPrice, TotalPrice, GKalaID, GInvID, OperDate, OtherCost, FinancialYear,
        RadyabiNo, SefareshNo, GKalaSecUnitID, IsAward, Varede, Sadere, SecUnitVarede, SecUnitSadere)
    VALUES (@GSanadKalaID, @GOperID, @OperKind, @UnitPrice, @TotalPrice, @GKalaID, @GInvID, @Date, @OtherCost, @FinancialYear,
        @RadyabiNo, @SefareshNo, @GKalaSecUnitID, @IsAward, @Varedeh, @Sadere, @SecunitVarede, @SecunitSadere)
END
GO
