-- Goods receipts: receive kinds, the receipt documents (tblReceiptStock and tblReceiptStockItem are in
-- 00_Shared.sql, since the stock ledger's view reads them), their view, the year's VAT settings and the
-- link of a receipt to its accounting voucher.

-- Receive kinds (StockReciveKindDAL)
CREATE TABLE StockReciveKind (
    ReciveKindCode int IDENTITY(1,1) NOT NULL,
    GReciveKindCode uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    ReciveKindName nvarchar(100) NULL,
    GCompanyID uniqueidentifier NULL
)
GO

-- Kind 1 is the purchase receipt (the code names it so: SelectAllBuy labels kind 1 N'خرید')
INSERT INTO StockReciveKind (ReciveKindName) VALUES (N'خرید')
GO

CREATE PROCEDURE usp_StockReciveKindInsert
    @ReciveKindName nvarchar(100),
    @GCompanyID uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO StockReciveKind (GReciveKindCode, ReciveKindName, GCompanyID) VALUES (@GID, @ReciveKindName, @GCompanyID)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_StockReciveKindSelect
    @GReciveKindCode uniqueidentifier
AS
    SELECT ReciveKindCode, GReciveKindCode, ReciveKindName, GCompanyID FROM StockReciveKind WHERE GReciveKindCode = @GReciveKindCode
GO

CREATE PROCEDURE usp_StockReciveKindSelectAll
AS
    SELECT ReciveKindCode, GReciveKindCode, ReciveKindName, GCompanyID FROM StockReciveKind ORDER BY ReciveKindCode
GO

CREATE PROCEDURE usp_StockReciveKindUpdate
    @ReciveKindName nvarchar(100),
    @GReciveKindCode uniqueidentifier,
    @GCompanyID uniqueidentifier
AS
    UPDATE StockReciveKind SET ReciveKindName = @ReciveKindName, GCompanyID = @GCompanyID WHERE GReciveKindCode = @GReciveKindCode
GO

CREATE PROCEDURE usp_StockReciveKindDelete
    @GReciveKindCode uniqueidentifier
AS
    DELETE FROM StockReciveKind WHERE GReciveKindCode = @GReciveKindCode
GO

-- The order kinds ('ord') and receive kinds ('rec') and the detail groups and accounts each allows (StockRecOrd2DetailDAL)
CREATE TABLE StockRecOrd2Detail (
    StockRecOrd2DetailID int IDENTITY(1,1) NOT NULL,
    GStockRecOrd2DetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    GDetailID uniqueidentifier NULL,
    GOrderKindCode uniqueidentifier NULL,
    GReciveKindCode uniqueidentifier NULL,
    GAccID uniqueidentifier NULL,
    RecOrdKind nvarchar(10) NULL,
    OrderKindCode int NOT NULL DEFAULT 0,
    ReciveKindCode int NOT NULL DEFAULT 0
)
GO

CREATE PROCEDURE usp_StockRecOrd2DetailInsert
    @GCompanyID uniqueidentifier,
    @GDetailID uniqueidentifier,
    @GOrderKindCode uniqueidentifier,
    @GReciveKindCode uniqueidentifier,
    @GAccID uniqueidentifier,
    @RecOrdKind nvarchar(10),
    @OrderKindCode int,
    @ReciveKindCode int
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO StockRecOrd2Detail (GStockRecOrd2DetailID, GCompanyID, GDetailID, GOrderKindCode, GReciveKindCode, GAccID, RecOrdKind,
        OrderKindCode, ReciveKindCode)
    VALUES (@GID, @GCompanyID, @GDetailID, @GOrderKindCode, @GReciveKindCode, @GAccID, @RecOrdKind, @OrderKindCode, @ReciveKindCode)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_StockRecOrd2DetailSelect
    @GStockRecOrd2DetailID uniqueidentifier
AS
    SELECT * FROM StockRecOrd2Detail WHERE GStockRecOrd2DetailID = @GStockRecOrd2DetailID
GO

CREATE PROCEDURE usp_StockRecOrd2DetailSelectByGOrderKindCode
    @GOrderKindCode uniqueidentifier
AS
    SELECT * FROM StockRecOrd2Detail WHERE GOrderKindCode = @GOrderKindCode ORDER BY StockRecOrd2DetailID
GO

CREATE PROCEDURE usp_StockRecOrd2DetailSelectByGOrderKindCodeTop
    @OrderKindCode int
AS
    SELECT TOP 1 GStockRecOrd2DetailID FROM StockRecOrd2Detail WHERE OrderKindCode = @OrderKindCode
GO

CREATE PROCEDURE usp_StockRecOrd2DetailSelectAll
AS
    SELECT * FROM StockRecOrd2Detail ORDER BY StockRecOrd2DetailID
GO

CREATE PROCEDURE usp_StockRecOrd2DetailUpdate
    @GStockRecOrd2DetailID uniqueidentifier,
    @GCompanyID uniqueidentifier,
    @GDetailID uniqueidentifier,
    @GOrderKindCode uniqueidentifier,
    @GReciveKindCode uniqueidentifier,
    @GAccID uniqueidentifier,
    @RecOrdKind nvarchar(10),
    @OrderKindCode int,
    @ReciveKindCode int
AS
    UPDATE StockRecOrd2Detail SET GCompanyID = @GCompanyID, GDetailID = @GDetailID, GOrderKindCode = @GOrderKindCode,
        GReciveKindCode = @GReciveKindCode, GAccID = @GAccID, RecOrdKind = @RecOrdKind, OrderKindCode = @OrderKindCode, ReciveKindCode = @ReciveKindCode
    WHERE GStockRecOrd2DetailID = @GStockRecOrd2DetailID
GO

CREATE PROCEDURE usp_StockRecOrd2DetailDelete
    @GStockRecOrd2DetailID uniqueidentifier
AS
    DELETE FROM StockRecOrd2Detail WHERE GStockRecOrd2DetailID = @GStockRecOrd2DetailID
GO

CREATE PROCEDURE usp_StockRecOrd2DetailDeleteByGOrderKindCode
    @GOrderKindCode uniqueidentifier
AS
    DELETE FROM StockRecOrd2Detail WHERE GOrderKindCode = @GOrderKindCode
GO

-- A receipt with the names of what it refers to. Purchase requests and cost centres/projects have no table in
-- this database yet: their numbers and names are NULL.
CREATE VIEW View_ReceiptStock AS
SELECT r.*, cu.uName, lu.uName AS LastUpdatedByName, ok.uName AS OkByName, tx.uName AS TaxIdUserName,
    mo.AccCode AS MoinCode, mo.AccName AS MoinName, inv.InvCode, inv.InvName,
    cs.SubDetailCode AS CustomerNo, cs.SubDetailName AS CustName, rk.ReciveKindName, fs.Title AS FinalStatusName,
    sn.SanadNo, t5.SubDetailCode AS Tafzil5Code, t5.SubDetailName AS Tafzil5Name,
    t6.SubDetailCode AS Tafzil6Code, t6.SubDetailName AS Tafzil6Name,
    ct.CurrencyTypeName, ct.CurrencyTypeEName, os.OrderStockNo, br.BranchCode, br.BranchName, br.GSubDetailID AS GBranchSubDetailId,
    pa.AccCode AS PishPardakhtAccCode, pa.AccName AS PishPardakhtAccName,
    p4.SubDetailCode AS PishPardakhtTafzilCode, p4.SubDetailName AS PishPardakhtTafzilName,
    p5.SubDetailCode AS PishPardakhtTafzilCode5, p5.SubDetailName AS PishPardakhtTafzilName5,
    p6.SubDetailCode AS PishPardakhtTafzilCode6, p6.SubDetailName AS PishPardakhtTafzilName6,
    mu.MasrafUnitCode, mu.MasrafUnitName, sr.SaleRequestNo, src.CustName AS SaleReqCustName,
    CAST(NULL AS nvarchar(50)) AS RequestNumber,
    CAST(NULL AS nvarchar(50)) AS VcpCode1, CAST(NULL AS nvarchar(200)) AS VcpName1,
    CAST(NULL AS nvarchar(50)) AS VcpCode2, CAST(NULL AS nvarchar(200)) AS VcpName2
FROM tblReceiptStock AS r
    LEFT OUTER JOIN TUA_User AS cu ON cu.GuCode = r.GCreatedBy
    LEFT OUTER JOIN TUA_User AS lu ON lu.GuCode = r.GLastUpdatedBy
    LEFT OUTER JOIN TUA_User AS ok ON ok.GuCode = r.GOkBy
    LEFT OUTER JOIN TUA_User AS tx ON tx.GuCode = r.TaxIdUserId
    LEFT OUTER JOIN tblCoding AS mo ON mo.GAccID = r.GMoinId
    LEFT OUTER JOIN tblInv AS inv ON inv.GInvID = r.GInvID
    LEFT OUTER JOIN tblSubDetailGroup AS cs ON cs.GSubDetailID = r.GCustID
    LEFT OUTER JOIN StockReciveKind AS rk ON rk.ReciveKindCode = r.ReciveKindCode
    LEFT OUTER JOIN FinalStatus AS fs ON fs.Code = r.FinalStatusCode
    LEFT OUTER JOIN tblSanad AS sn ON sn.GSanadID = r.GSanadID
    LEFT OUTER JOIN tblSubDetailGroup AS t5 ON t5.GSubDetailID = r.GTafzil5Id
    LEFT OUTER JOIN tblSubDetailGroup AS t6 ON t6.GSubDetailID = r.GTafzil6Id
    LEFT OUTER JOIN CurrencyType AS ct ON ct.GCurrencyTypeID = r.GCurrencyTypeID
    LEFT OUTER JOIN tblOrderStock AS os ON os.GOrderStockID = r.GOrderStockID
    LEFT OUTER JOIN Branches AS br ON br.GBranchId = r.GBranchId
    LEFT OUTER JOIN tblCoding AS pa ON pa.GAccID = r.GPishPardakhtAccId
    LEFT OUTER JOIN tblSubDetailGroup AS p4 ON p4.GSubDetailID = r.GPishPardakhtTafzilId
    LEFT OUTER JOIN tblSubDetailGroup AS p5 ON p5.GSubDetailID = r.GPishPardakhtTafzilId5
    LEFT OUTER JOIN tblSubDetailGroup AS p6 ON p6.GSubDetailID = r.GPishPardakhtTafzilId6
    LEFT OUTER JOIN MasrafUnit AS mu ON mu.MasrafUnitId = r.MasrafUnitId
    LEFT OUTER JOIN SaleRequestMaster AS sr ON sr.GSaleRequestMasterID = r.GSaleRequestID
    LEFT OUTER JOIN tblCustomer AS src ON src.GCustomerID = sr.GCustomerID
GO

-- Receipt documents (ReceiptStockDAL)
CREATE PROCEDURE usp_tblReceiptStockInsert
    @GReceiptStockID uniqueidentifier,
    @CreateBySaleRetFactor bit,
    @ReceiptStockNo nvarchar(50),
    @ReceiptStockDate nvarchar(10),
    @ReceiptStockTime nvarchar(10),
    @SetHandiOtherCost bit,
    @ReceiptStockDesc nvarchar(500),
    @TahvilDahande nvarchar(200),
    @TahvilGirande nvarchar(200),
    @ReciveKindCode tinyint,
    @RegDate nvarchar(10),
    @FinancialYear int,
    @FinalStatusCode tinyint,
    @CreatedDate nvarchar(20),
    @LastUpdatedDate nvarchar(20),
    @OkDate nvarchar(20),
    @AtfNo nvarchar(50),
    @OtherCost decimal(18, 4),
    @Discount decimal(18, 4),
    @DiscountPercent decimal(18, 4),
    @Tax decimal(18, 4),
    @GCompanyID uniqueidentifier,
    @GInvID uniqueidentifier,
    @GCustID uniqueidentifier,
    @GCreatedBy uniqueidentifier,
    @GLastUpdatedBy uniqueidentifier,
    @GOkBy uniqueidentifier,
    @GFinalStatusCode uniqueidentifier,
    @GTransferId uniqueidentifier,
    @GMoinId uniqueidentifier,
    @GTafzil5Id uniqueidentifier,
    @GTafzil6Id uniqueidentifier,
    @GAccId uniqueidentifier,
    @GInvTafzilId uniqueidentifier,
    @GInvTafzilId5 uniqueidentifier,
    @GInvTafzilId6 uniqueidentifier,
    @GBillStockID uniqueidentifier,
    @GReciveKindCode uniqueidentifier,
    @GSanadID uniqueidentifier,
    @GCurrencyTypeID uniqueidentifier,
    @CurrencyRate decimal(18, 4),
    @ReceiptStockDesc1 nvarchar(500),
    @ReceiptStockDesc2 nvarchar(500),
    @ReceiptStockDesc3 nvarchar(500),
    @ReceiptStockDesc4 nvarchar(500),
    @ReceiptStockDesc5 nvarchar(500),
    @GOrderStockID uniqueidentifier,
    @IsLegal bit,
    @MashmolKindCode int,
    @GBranchId uniqueidentifier,
    @PishPardakhtPrice decimal(18, 4),
    @GPishPardakhtAccId uniqueidentifier,
    @GPishPardakhtTafzilId uniqueidentifier,
    @GPishPardakhtTafzilId5 uniqueidentifier,
    @GPishPardakhtTafzilId6 uniqueidentifier,
    @GSaleRequestID uniqueidentifier,
    @GBuyRequestId uniqueidentifier,
    @CenterProjectId1 uniqueidentifier,
    @CenterProjectId2 uniqueidentifier,
    @MasrafUnitId uniqueidentifier,
    @IsOffline bit
AS
BEGIN
    INSERT INTO tblReceiptStock (GReceiptStockID, CreateBySaleRetFactor, ReceiptStockNo, ReceiptStockDate,
        ReceiptStockTime, SetHandiOtherCost, ReceiptStockDesc, TahvilDahande, TahvilGirande, ReciveKindCode,
        RegDate, FinancialYear, FinalStatusCode, CreatedDate, LastUpdatedDate, OkDate, AtfNo, OtherCost, Discount,
        DiscountPercent, Tax, GCompanyID, GInvID, GCustID, GCreatedBy, GLastUpdatedBy, GOkBy, GTransferId,
        GMoinId, GTafzil5Id, GTafzil6Id, GAccId, GInvTafzilId, GInvTafzilId5, GInvTafzilId6, GBillStockID,
        GSanadID, GCurrencyTypeID, CurrencyRate, ReceiptStockDesc1, ReceiptStockDesc2, ReceiptStockDesc3,
        ReceiptStockDesc4, ReceiptStockDesc5, GOrderStockID, IsLegal, MashmolKindCode, GBranchId,
        PishPardakhtPrice, GPishPardakhtAccId, GPishPardakhtTafzilId, GPishPardakhtTafzilId5,
        GPishPardakhtTafzilId6, GSaleRequestID, GBuyRequestId, CenterProjectId1, CenterProjectId2, MasrafUnitId,
        IsOffline)
    VALUES (@GReceiptStockID, @CreateBySaleRetFactor, @ReceiptStockNo, @ReceiptStockDate, @ReceiptStockTime,
        @SetHandiOtherCost, @ReceiptStockDesc, @TahvilDahande, @TahvilGirande, @ReciveKindCode, @RegDate,
        @FinancialYear, @FinalStatusCode, @CreatedDate, @LastUpdatedDate, @OkDate, @AtfNo, @OtherCost, @Discount,
        @DiscountPercent, @Tax, @GCompanyID, @GInvID, @GCustID, @GCreatedBy, @GLastUpdatedBy, @GOkBy,
        @GTransferId, @GMoinId, @GTafzil5Id, @GTafzil6Id, @GAccId, @GInvTafzilId, @GInvTafzilId5, @GInvTafzilId6,
        @GBillStockID, @GSanadID, @GCurrencyTypeID, @CurrencyRate, @ReceiptStockDesc1, @ReceiptStockDesc2,
        @ReceiptStockDesc3, @ReceiptStockDesc4, @ReceiptStockDesc5, @GOrderStockID, @IsLegal, @MashmolKindCode,
        @GBranchId, @PishPardakhtPrice, @GPishPardakhtAccId, @GPishPardakhtTafzilId, @GPishPardakhtTafzilId5,
        @GPishPardakhtTafzilId6, @GSaleRequestID, @GBuyRequestId, @CenterProjectId1, @CenterProjectId2,
        @MasrafUnitId, @IsOffline)
    SELECT @GReceiptStockID
END
GO

CREATE PROCEDURE usp_ReceiptStockInsertWithId
    @GReceiptStockID uniqueidentifier,
    @CreateBySaleRetFactor bit,
    @ReceiptStockNo nvarchar(50),
    @ReceiptStockDate nvarchar(10),
    @ReceiptStockTime nvarchar(10),
    @SetHandiOtherCost bit,
    @ReceiptStockDesc nvarchar(500),
    @TahvilDahande nvarchar(200),
    @TahvilGirande nvarchar(200),
    @ReciveKindCode tinyint,
    @RegDate nvarchar(10),
    @FinancialYear int,
    @FinalStatusCode tinyint,
    @CreatedDate nvarchar(20),
    @LastUpdatedDate nvarchar(20),
    @OkDate nvarchar(20),
    @AtfNo nvarchar(50),
    @OtherCost decimal(18, 4),
    @Discount decimal(18, 4),
    @DiscountPercent decimal(18, 4),
    @Tax decimal(18, 4),
    @GCompanyID uniqueidentifier,
    @GInvID uniqueidentifier,
    @GCustID uniqueidentifier,
    @GCreatedBy uniqueidentifier,
    @GLastUpdatedBy uniqueidentifier,
    @GOkBy uniqueidentifier,
    @GFinalStatusCode uniqueidentifier,
    @GTransferId uniqueidentifier,
    @GMoinId uniqueidentifier,
    @GTafzil5Id uniqueidentifier,
    @GTafzil6Id uniqueidentifier,
    @GAccId uniqueidentifier,
    @GInvTafzilId uniqueidentifier,
    @GInvTafzilId5 uniqueidentifier,
    @GInvTafzilId6 uniqueidentifier,
    @GBillStockID uniqueidentifier,
    @GSanadID uniqueidentifier,
    @GCurrencyTypeID uniqueidentifier,
    @CurrencyRate decimal(18, 4),
    @ReceiptStockDesc1 nvarchar(500),
    @ReceiptStockDesc2 nvarchar(500),
    @ReceiptStockDesc3 nvarchar(500),
    @ReceiptStockDesc4 nvarchar(500),
    @ReceiptStockDesc5 nvarchar(500),
    @GOrderStockID uniqueidentifier,
    @IsLegal bit,
    @IsOffline bit,
    @MashmolKindCode int,
    @GBranchId uniqueidentifier,
    @PishPardakhtPrice decimal(18, 4),
    @GPishPardakhtAccId uniqueidentifier,
    @GPishPardakhtTafzilId uniqueidentifier,
    @GPishPardakhtTafzilId5 uniqueidentifier,
    @GPishPardakhtTafzilId6 uniqueidentifier,
    @GSaleRequestID uniqueidentifier,
    @GBuyRequestId uniqueidentifier,
    @CenterProjectId1 uniqueidentifier,
    @CenterProjectId2 uniqueidentifier,
    @MasrafUnitId uniqueidentifier
AS
    INSERT INTO tblReceiptStock (GReceiptStockID, CreateBySaleRetFactor, ReceiptStockNo, ReceiptStockDate,
        ReceiptStockTime, SetHandiOtherCost, ReceiptStockDesc, TahvilDahande, TahvilGirande, ReciveKindCode,
        RegDate, FinancialYear, FinalStatusCode, CreatedDate, LastUpdatedDate, OkDate, AtfNo, OtherCost, Discount,
        DiscountPercent, Tax, GCompanyID, GInvID, GCustID, GCreatedBy, GLastUpdatedBy, GOkBy, GTransferId,
        GMoinId, GTafzil5Id, GTafzil6Id, GAccId, GInvTafzilId, GInvTafzilId5, GInvTafzilId6, GBillStockID,
        GSanadID, GCurrencyTypeID, CurrencyRate, ReceiptStockDesc1, ReceiptStockDesc2, ReceiptStockDesc3,
        ReceiptStockDesc4, ReceiptStockDesc5, GOrderStockID, IsLegal, IsOffline, MashmolKindCode, GBranchId,
        PishPardakhtPrice, GPishPardakhtAccId, GPishPardakhtTafzilId, GPishPardakhtTafzilId5,
        GPishPardakhtTafzilId6, GSaleRequestID, GBuyRequestId, CenterProjectId1, CenterProjectId2, MasrafUnitId)
    VALUES (@GReceiptStockID, @CreateBySaleRetFactor, @ReceiptStockNo, @ReceiptStockDate, @ReceiptStockTime,
        @SetHandiOtherCost, @ReceiptStockDesc, @TahvilDahande, @TahvilGirande, @ReciveKindCode, @RegDate,
        @FinancialYear, @FinalStatusCode, @CreatedDate, @LastUpdatedDate, @OkDate, @AtfNo, @OtherCost, @Discount,
        @DiscountPercent, @Tax, @GCompanyID, @GInvID, @GCustID, @GCreatedBy, @GLastUpdatedBy, @GOkBy,
        @GTransferId, @GMoinId, @GTafzil5Id, @GTafzil6Id, @GAccId, @GInvTafzilId, @GInvTafzilId5, @GInvTafzilId6,
        @GBillStockID, @GSanadID, @GCurrencyTypeID, @CurrencyRate, @ReceiptStockDesc1, @ReceiptStockDesc2,
        @ReceiptStockDesc3, @ReceiptStockDesc4, @ReceiptStockDesc5, @GOrderStockID, @IsLegal, @IsOffline,
        @MashmolKindCode, @GBranchId, @PishPardakhtPrice, @GPishPardakhtAccId, @GPishPardakhtTafzilId,
        @GPishPardakhtTafzilId5, @GPishPardakhtTafzilId6, @GSaleRequestID, @GBuyRequestId, @CenterProjectId1,
        @CenterProjectId2, @MasrafUnitId)
GO

CREATE PROCEDURE usp_tblReceiptStockUpdate
    @ReceiptStockNo nvarchar(50),
    @ReceiptStockDate nvarchar(10),
    @ReceiptStockTime nvarchar(10),
    @SetHandiOtherCost bit,
    @ReceiptStockDesc nvarchar(500),
    @TahvilDahande nvarchar(200),
    @TahvilGirande nvarchar(200),
    @ReciveKindCode tinyint,
    @RegDate nvarchar(10),
    @FinancialYear int,
    @FinalStatusCode tinyint,
    @CreatedDate nvarchar(20),
    @LastUpdatedDate nvarchar(20),
    @OkDate nvarchar(20),
    @AtfNo nvarchar(50),
    @OtherCost decimal(18, 4),
    @Discount decimal(18, 4),
    @DiscountPercent decimal(18, 4),
    @Tax decimal(18, 4),
    @GReceiptStockID uniqueidentifier,
    @GCompanyID uniqueidentifier,
    @GInvID uniqueidentifier,
    @GCustID uniqueidentifier,
    @GCreatedBy uniqueidentifier,
    @GLastUpdatedBy uniqueidentifier,
    @GOkBy uniqueidentifier,
    @GFinalStatusCode uniqueidentifier,
    @GTransferId uniqueidentifier,
    @GMoinId uniqueidentifier,
    @GTafzil5Id uniqueidentifier,
    @GTafzil6Id uniqueidentifier,
    @GAccId uniqueidentifier,
    @GInvTafzilId uniqueidentifier,
    @GInvTafzilId5 uniqueidentifier,
    @GInvTafzilId6 uniqueidentifier,
    @GBillStockID uniqueidentifier,
    @GReciveKindCode uniqueidentifier,
    @GSanadID uniqueidentifier,
    @GCurrencyTypeID uniqueidentifier,
    @CurrencyRate decimal(18, 4),
    @ReceiptStockDesc1 nvarchar(500),
    @ReceiptStockDesc2 nvarchar(500),
    @ReceiptStockDesc3 nvarchar(500),
    @ReceiptStockDesc4 nvarchar(500),
    @ReceiptStockDesc5 nvarchar(500),
    @GOrderStockID uniqueidentifier,
    @GSaleRequestID uniqueidentifier,
    @GBuyRequestId uniqueidentifier,
    @CenterProjectId1 uniqueidentifier,
    @CenterProjectId2 uniqueidentifier,
    @MasrafUnitId uniqueidentifier,
    @IsLegal bit,
    @MashmolKindCode int,
    @GBranchId uniqueidentifier,
    @PishPardakhtPrice decimal(18, 4),
    @GPishPardakhtAccId uniqueidentifier,
    @GPishPardakhtTafzilId uniqueidentifier,
    @GPishPardakhtTafzilId5 uniqueidentifier,
    @GPishPardakhtTafzilId6 uniqueidentifier
AS
    UPDATE tblReceiptStock SET ReceiptStockNo = @ReceiptStockNo, ReceiptStockDate = @ReceiptStockDate,
        ReceiptStockTime = @ReceiptStockTime, SetHandiOtherCost = @SetHandiOtherCost, ReceiptStockDesc =
        @ReceiptStockDesc, TahvilDahande = @TahvilDahande, TahvilGirande = @TahvilGirande, ReciveKindCode =
        @ReciveKindCode, RegDate = @RegDate, FinancialYear = @FinancialYear, FinalStatusCode = @FinalStatusCode,
        CreatedDate = @CreatedDate, LastUpdatedDate = @LastUpdatedDate, OkDate = @OkDate, AtfNo = @AtfNo,
        OtherCost = @OtherCost, Discount = @Discount, DiscountPercent = @DiscountPercent, Tax = @Tax, GCompanyID =
        @GCompanyID, GInvID = @GInvID, GCustID = @GCustID, GCreatedBy = @GCreatedBy, GLastUpdatedBy =
        @GLastUpdatedBy, GOkBy = @GOkBy, GTransferId = @GTransferId, GMoinId = @GMoinId, GTafzil5Id = @GTafzil5Id,
        GTafzil6Id = @GTafzil6Id, GAccId = @GAccId, GInvTafzilId = @GInvTafzilId, GInvTafzilId5 = @GInvTafzilId5,
        GInvTafzilId6 = @GInvTafzilId6, GBillStockID = @GBillStockID, GSanadID = @GSanadID, GCurrencyTypeID =
        @GCurrencyTypeID, CurrencyRate = @CurrencyRate, ReceiptStockDesc1 = @ReceiptStockDesc1, ReceiptStockDesc2
        = @ReceiptStockDesc2, ReceiptStockDesc3 = @ReceiptStockDesc3, ReceiptStockDesc4 = @ReceiptStockDesc4,
        ReceiptStockDesc5 = @ReceiptStockDesc5, GOrderStockID = @GOrderStockID, GSaleRequestID = @GSaleRequestID,
        GBuyRequestId = @GBuyRequestId, CenterProjectId1 = @CenterProjectId1, CenterProjectId2 =
        @CenterProjectId2, MasrafUnitId = @MasrafUnitId, IsLegal = @IsLegal, MashmolKindCode = @MashmolKindCode,
        GBranchId = @GBranchId, PishPardakhtPrice = @PishPardakhtPrice, GPishPardakhtAccId = @GPishPardakhtAccId,
        GPishPardakhtTafzilId = @GPishPardakhtTafzilId, GPishPardakhtTafzilId5 = @GPishPardakhtTafzilId5,
        GPishPardakhtTafzilId6 = @GPishPardakhtTafzilId6
    WHERE GReceiptStockID = @GReceiptStockID
GO

CREATE PROCEDURE usp_tblReceiptStockSelect
    @GReceiptStockID uniqueidentifier
AS
    SELECT * FROM View_ReceiptStock WHERE GReceiptStockID = @GReceiptStockID
GO

CREATE PROCEDURE usp_tblReceiptStockSelectByGBillStockIDTop
    @GBillStockID uniqueidentifier
AS
    SELECT TOP 1 GReceiptStockID FROM tblReceiptStock WHERE GBillStockID = @GBillStockID
GO

CREATE PROCEDURE usp_tblReceiptStockSelectByGInvIDTop
    @GInvID uniqueidentifier
AS
    SELECT TOP 1 GReceiptStockID FROM tblReceiptStock WHERE GInvID = @GInvID
GO

-- The year's receipts of the user's warehouses with their VAT, payable total and the supplier's national id
CREATE PROCEDURE usp_BuyFactorListReport
    @FinancialYear int,
    @GuCode uniqueidentifier
AS
    SELECT v.*, ISNULL(it.VatPrice, 0) AS VatPrice, ISNULL(it.QFPrice, 0) AS QFPrice, CAST(NULL AS nvarchar(20)) AS NationalId
    FROM View_ReceiptStock AS v
        INNER JOIN InvUser AS iu ON iu.GInvID = v.GInvID
        LEFT OUTER JOIN (SELECT GReceiptStockID, SUM(VATPrice) AS VatPrice,
                SUM(UnitPrice * Quantityv1 - DiscountPrice + RowCostPrice + VATPrice + OtherCost) AS QFPrice
            FROM tblReceiptStockItem GROUP BY GReceiptStockID) AS it ON it.GReceiptStockID = v.GReceiptStockID
    WHERE v.FinancialYear = @FinancialYear AND iu.GuCode = @GuCode
    ORDER BY v.ReceiptStockNo DESC
GO

-- The accounting voucher of a receipt
CREATE TABLE RecieveSanad (
    GRecieveSanadID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GRecieveID uniqueidentifier NOT NULL,
    GSanadID uniqueidentifier NOT NULL
)
GO

-- The year's VAT and duty accounts, domestic (VAT, Avarez) and foreign (FoVAT, FoAvarez), and the accounts of the
-- cost of sales (Earned, Cost; AccYear: the year, as the costing reads it)
CREATE TABLE tblGlobalValue (
    FinancialYear int NOT NULL PRIMARY KEY,
    GBuyServiceAccID uniqueidentifier NULL,
    GVATAccId uniqueidentifier NULL,
    VATSubDetail4 int NULL,
    VATSubDetail5 int NULL,
    VATSubDetail6 int NULL,
    GVATSubDetailID4 uniqueidentifier NULL,
    GVATSubDetailID5 uniqueidentifier NULL,
    GVATSubDetailID6 uniqueidentifier NULL,
    GAvarezAccId uniqueidentifier NULL,
    AvarezSubDetail4 int NULL,
    AvarezSubDetail5 int NULL,
    AvarezSubDetail6 int NULL,
    GAvarezSubDetailID4 uniqueidentifier NULL,
    GAvarezSubDetailID5 uniqueidentifier NULL,
    GAvarezSubDetailID6 uniqueidentifier NULL,
    GFoVATAccId uniqueidentifier NULL,
    FoVATSubDetail4 int NULL,
    FoVATSubDetail5 int NULL,
    FoVATSubDetail6 int NULL,
    GFoVATSubDetailID4 uniqueidentifier NULL,
    GFoVATSubDetailID5 uniqueidentifier NULL,
    GFoVATSubDetailID6 uniqueidentifier NULL,
    GFoAvarezAccId uniqueidentifier NULL,
    FoAvarezSubDetail4 int NULL,
    FoAvarezSubDetail5 int NULL,
    FoAvarezSubDetail6 int NULL,
    GFoAvarezSubDetailID4 uniqueidentifier NULL,
    GFoAvarezSubDetailID5 uniqueidentifier NULL,
    GFoAvarezSubDetailID6 uniqueidentifier NULL,
    AccYear int NULL,
    GEarnedAccID uniqueidentifier NULL,
    EarnedSubDetail4 int NULL,
    EarnedSubDetail5 int NULL,
    EarnedSubDetail6 int NULL,
    GEarnedSubDetailId uniqueidentifier NULL,
    GEarnedSubDetailId5 uniqueidentifier NULL,
    GEarnedSubDetailId6 uniqueidentifier NULL,
    GCostAccID uniqueidentifier NULL,
    CostSubDetail4 int NULL,
    CostSubDetail5 int NULL,
    CostSubDetail6 int NULL,
    GCostSubDetailId uniqueidentifier NULL,
    GCostSubDetailId5 uniqueidentifier NULL,
    GCostSubDetailId6 uniqueidentifier NULL
)
GO

-- Receipt items (ReceiptStockItemDAL)
CREATE PROCEDURE usp_tblReceiptStockItemInsert
    @GReceiptStockID uniqueidentifier,
    @GInvId uniqueidentifier,
    @GKalaID uniqueidentifier,
    @GSaleRequestID uniqueidentifier,
    @CenterProjectId1 uniqueidentifier,
    @CenterProjectId2 uniqueidentifier,
    @MasrafUnitId uniqueidentifier,
    @GAttachFileId uniqueidentifier,
    @QualityCode tinyint,
    @Quantityv1 decimal(18, 4),
    @BrokenAmount decimal(18, 4),
    @SumBroken decimal(18, 4),
    @BrokenDate nvarchar(10),
    @UnitPrice decimal(18, 4),
    @VATOption int,
    @RowCostPrice decimal(18, 4),
    @RowCostPercent decimal(18, 4),
    @OtherCost decimal(18, 4),
    @OtherCostVAT decimal(18, 4),
    @RadyabiNo nvarchar(50),
    @SefareshNo nvarchar(50),
    @SaleRetReasonName nvarchar(200),
    @GCompanyID uniqueidentifier,
    @GkalaSecUnitID uniqueidentifier,
    @SecUnitQuantity decimal(18, 4),
    @CurrencyPrice decimal(18, 4),
    @VATPrice decimal(18, 4),
    @Descript nvarchar(500),
    @DiscountPercent decimal(18, 4),
    @DiscountPrice decimal(18, 4),
    @GAttributeDetailID uniqueidentifier,
    @GAccID uniqueidentifier,
    @GSubDetailID uniqueidentifier,
    @GSubDetailID5 uniqueidentifier,
    @GSubDetailID6 uniqueidentifier,
    @GFOPayKalaID uniqueidentifier,
    @GFOPayMahmolehID uniqueidentifier,
    @GKalaOrderID uniqueidentifier,
    @GMuPayKalaID uniqueidentifier,
    @GMuPayMahmooleID uniqueidentifier,
    @GMuOrderID uniqueidentifier,
    @BuyContractId uniqueidentifier,
    @IsAward bit,
    @FromSerial nvarchar(50),
    @ToSerial nvarchar(50)
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO tblReceiptStockItem (GReceiptStockItemID, GReceiptStockID, GInvId, GKalaID, GSaleRequestID, CenterProjectId1, CenterProjectId2, MasrafUnitId,
        GAttachFileId, QualityCode, Quantityv1, BrokenAmount, SumBroken, BrokenDate, UnitPrice, VATOption,
        RowCostPrice, RowCostPercent, OtherCost, OtherCostVAT, RadyabiNo, SefareshNo, SaleRetReasonName,
        GCompanyID, GKalaSecUnitID, SecUnitQuantity, CurrencyPrice, VATPrice, Descript, DiscountPercent,
        DiscountPrice, GAttributeDetailID, GAccID, GSubDetailID, GSubDetailID5, GSubDetailID6, GFOPayKalaID,
        GFOPayMahmolehID, GKalaOrderID, GMuPayKalaID, GMuPayMahmooleID, GMuOrderID, BuyContractId, IsAward,
        FromSerial, ToSerial)
    VALUES (@GID, @GReceiptStockID, @GInvId, @GKalaID, @GSaleRequestID, @CenterProjectId1, @CenterProjectId2,
        @MasrafUnitId, @GAttachFileId, @QualityCode, @Quantityv1, @BrokenAmount, @SumBroken, @BrokenDate,
        @UnitPrice, @VATOption, @RowCostPrice, @RowCostPercent, @OtherCost, @OtherCostVAT, @RadyabiNo,
        @SefareshNo, @SaleRetReasonName, @GCompanyID, @GkalaSecUnitID, @SecUnitQuantity, @CurrencyPrice,
        @VATPrice, @Descript, @DiscountPercent, @DiscountPrice, @GAttributeDetailID, @GAccID, @GSubDetailID,
        @GSubDetailID5, @GSubDetailID6, @GFOPayKalaID, @GFOPayMahmolehID, @GKalaOrderID, @GMuPayKalaID,
        @GMuPayMahmooleID, @GMuOrderID, @BuyContractId, @IsAward, @FromSerial, @ToSerial)
    SELECT @GID
END
GO

-- An item of a receipt with the names of what it refers to (the warehouse's accounts, the item, its second unit,
-- the quality, the account of the row, the domestic shipment, the consumption unit, the attribute value, the sale request).
-- Purchase contracts and cost centres/projects have no table in this database yet: NULL.
CREATE VIEW View_ReceiptStockItem AS
SELECT i.*, inv.GAccID AS GInvAccId, inv.GTafzilID AS GInvTafzilId4, inv.GTafzilID5 AS GInvTafzilId5,
    inv.GTafzilID6 AS GInvTafzilId6, inv.InvCode, inv.InvName, k.KalaName, k.KalaNo, k.Vahed1, k.FaniNo, k.GroupID,
    k.InvKalaTypeID, k.SerialForce, qr.QualityResultTitle AS QualityDesc, su.SecUnitName,
    acc.AccCode, acc.AccName, s4.SubDetailCode, s4.SubDetailName, s5.SubDetailCode AS SubDetailCode5,
    s5.SubDetailName AS SubDetailName5, s6.SubDetailCode AS SubDetailCode6, s6.SubDetailName AS SubDetailName6,
    mm.MahmooleNo AS MuMahmooleNo, mu.MasrafUnitCode, mu.MasrafUnitName, ad.AttributeDetailCode, ad.AttributeDetailValue,
    ad.AttributeDetailDesc1, ad.AttributeDetailDesc2, ad.AttributeDetailDesc3, ad.AttributeDetailDesc4,
    sr.SaleRequestNo, src.CustName AS SaleReqCustName, CAST(NULL AS nvarchar(50)) AS BuyContractNo,
    CAST(NULL AS nvarchar(50)) AS VcpCode1, CAST(NULL AS nvarchar(200)) AS VcpName1,
    CAST(NULL AS nvarchar(50)) AS VcpCode2, CAST(NULL AS nvarchar(200)) AS VcpName2
FROM tblReceiptStockItem AS i
    LEFT OUTER JOIN tblInv AS inv ON inv.GInvID = i.GInvId
    LEFT OUTER JOIN View_KalaService AS k ON k.GKalaID = i.GKalaID
    LEFT OUTER JOIN QualityResultType AS qr ON qr.QualityResultCode = i.QualityCode
    LEFT OUTER JOIN tblSecondaryUnits AS su ON su.GSecUnitID = i.GKalaSecUnitID
    LEFT OUTER JOIN tblCoding AS acc ON acc.GAccID = i.GAccID
    LEFT OUTER JOIN tblSubDetailGroup AS s4 ON s4.GSubDetailID = i.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS s5 ON s5.GSubDetailID = i.GSubDetailID5
    LEFT OUTER JOIN tblSubDetailGroup AS s6 ON s6.GSubDetailID = i.GSubDetailID6
    LEFT OUTER JOIN MuPayMahmoole AS mm ON mm.MuPayMahmooleID = i.GMuPayMahmooleID
    LEFT OUTER JOIN MasrafUnit AS mu ON mu.MasrafUnitId = i.MasrafUnitId
    LEFT OUTER JOIN AttributeDetail AS ad ON ad.GAttributeDetailID = i.GAttributeDetailID
    LEFT OUTER JOIN SaleRequestMaster AS sr ON sr.GSaleRequestMasterID = i.GSaleRequestID
    LEFT OUTER JOIN tblCustomer AS src ON src.GCustomerID = sr.GCustomerID
GO

CREATE PROCEDURE usp_tblReceiptStockItemSelectByGReceiptStockID
    @GReceiptStockID uniqueidentifier
AS
    SELECT * FROM View_ReceiptStockItem WHERE GReceiptStockID = @GReceiptStockID ORDER BY ReceiptStockItemID
GO

CREATE PROCEDURE usp_tblReceiptStockItemSelectByGKalaIDTop
    @GKalaID uniqueidentifier
AS
    SELECT TOP 1 GReceiptStockItemID FROM tblReceiptStockItem WHERE GKalaID = @GKalaID
GO

CREATE PROCEDURE usp_tblReceiptStockItemDeleteByGReceiptStockID
    @GReceiptStockID uniqueidentifier
AS
    DELETE FROM tblReceiptStockItem WHERE GReceiptStockID = @GReceiptStockID
GO

-- Kinds of other costs (OtherCostStockTypeDAL)
CREATE TABLE OtherCostStockType (
    OtherCostStockTypeID int IDENTITY(1,1) NOT NULL,
    GOtherCostStockTypeID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    OtherCostStockTypeCode nvarchar(50) NULL,
    OtherCostStockTypeName nvarchar(200) NULL
)
GO

-- Other costs of a receipt (OtherCostStockDAL): freight, duties... with their account, VAT and payment kind
CREATE TABLE OtherCostStock (
    Id bigint IDENTITY(1,1) NOT NULL,
    GId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GRecieptStockId uniqueidentifier NULL,
    OtherCostTypeCode tinyint NOT NULL DEFAULT 0,
    GMoinId uniqueidentifier NULL,
    GTafzilId uniqueidentifier NULL,
    GTafzil5Id uniqueidentifier NULL,
    GTafzil6Id uniqueidentifier NULL,
    Description nvarchar(500) NULL,
    Price decimal(18, 4) NOT NULL DEFAULT 0,
    VATPrice decimal(18, 4) NOT NULL DEFAULT 0,
    GOtherCostStockTypeID uniqueidentifier NULL,
    PardakhtTypeCode tinyint NULL,
    GCurrencyTypeID uniqueidentifier NULL,
    CurrencyPrice decimal(18, 4) NOT NULL DEFAULT 0,
    CurrencyRate decimal(18, 4) NOT NULL DEFAULT 0,
    TaxId nvarchar(100) NULL,
    GAttachFileId uniqueidentifier NULL,
    SupplierPayment bit NOT NULL DEFAULT 0,
    GCompanyID uniqueidentifier NULL
)
GO

CREATE PROCEDURE usp_OtherCostStockInsert
    @TaxId nvarchar(100),
    @Description nvarchar(500),
    @Price decimal(18, 4),
    @VATPrice decimal(18, 4),
    @SupplierPayment bit,
    @GAttachFileId uniqueidentifier,
    @GCompanyID uniqueidentifier,
    @GRecieptStockId uniqueidentifier,
    @OtherCostTypeCode tinyint,
    @GMoinId uniqueidentifier,
    @GTafzilId uniqueidentifier,
    @GTafzil5Id uniqueidentifier,
    @GTafzil6Id uniqueidentifier,
    @GOtherCostStockTypeID uniqueidentifier,
    @PardakhtTypeCode tinyint,
    @GCurrencyTypeID uniqueidentifier,
    @CurrencyPrice decimal(18, 4),
    @CurrencyRate decimal(18, 4)
AS
BEGIN
    DECLARE @GId uniqueidentifier = NEWID()
    INSERT INTO OtherCostStock (GId, TaxId, Description, Price, VATPrice, SupplierPayment, GAttachFileId, GCompanyID, GRecieptStockId,
        OtherCostTypeCode, GMoinId, GTafzilId, GTafzil5Id, GTafzil6Id, GOtherCostStockTypeID, PardakhtTypeCode, GCurrencyTypeID,
        CurrencyPrice, CurrencyRate)
    VALUES (@GId, @TaxId, @Description, @Price, @VATPrice, @SupplierPayment, @GAttachFileId, @GCompanyID, @GRecieptStockId,
        @OtherCostTypeCode, @GMoinId, @GTafzilId, @GTafzil5Id, @GTafzil6Id, @GOtherCostStockTypeID, @PardakhtTypeCode, @GCurrencyTypeID,
        @CurrencyPrice, @CurrencyRate)
    SELECT @GId
END
GO

CREATE PROCEDURE usp_OtherCostStockDeleteByGRecieptStockId
    @GRecieptStockId uniqueidentifier
AS
    DELETE FROM OtherCostStock WHERE GRecieptStockId = @GRecieptStockId
GO

-- Receipt reports. A receipt is taken when it is of the year, dated within the range, of the supplier, of the
-- warehouse and holds the item asked for (a NULL filter takes all).
CREATE FUNCTION dbo.fun_ReceiptsOfReport (@FromDate nvarchar(10), @ToDate nvarchar(10), @GCustId uniqueidentifier,
    @GKalaId uniqueidentifier, @GInvId uniqueidentifier, @FinancialYear int)
RETURNS TABLE
AS
RETURN (SELECT GReceiptStockID, ReceiptStockNo, ReceiptStockDate, GCustID FROM tblReceiptStock AS r
    WHERE r.FinancialYear = @FinancialYear AND r.ReceiptStockDate BETWEEN @FromDate AND @ToDate
        AND (r.GCustID = @GCustId OR @GCustId IS NULL) AND (r.GInvID = @GInvId OR @GInvId IS NULL)
        AND (@GKalaId IS NULL OR EXISTS (SELECT 1 FROM tblReceiptStockItem AS i WHERE i.GReceiptStockID = r.GReceiptStockID AND i.GKalaID = @GKalaId)))
GO

-- The other costs of the receipts with their accounts. No table names the payment kinds: PardakhtTypeName is NULL.
CREATE VIEW View_OtherCostStockReport AS
SELECT o.GRecieptStockId, o.Description, o.GMoinId, cd.AccCode AS MoinCode, CAST(NULL AS nvarchar(100)) AS PardakhtTypeName,
    t.OtherCostStockTypeName AS BuyFactureOtherCostTypeName, o.Price, o.VATPrice, o.GTafzilId, s4.SubDetailCode AS TafzilCode,
    o.GTafzil5Id, s5.SubDetailCode AS Tafzil5Code, o.GTafzil6Id, s6.SubDetailCode AS Tafzil6Code
FROM OtherCostStock AS o
    LEFT OUTER JOIN tblCoding AS cd ON cd.GAccID = o.GMoinId
    LEFT OUTER JOIN OtherCostStockType AS t ON t.GOtherCostStockTypeID = o.GOtherCostStockTypeID
    LEFT OUTER JOIN tblSubDetailGroup AS s4 ON s4.GSubDetailID = o.GTafzilId
    LEFT OUTER JOIN tblSubDetailGroup AS s5 ON s5.GSubDetailID = o.GTafzil5Id
    LEFT OUTER JOIN tblSubDetailGroup AS s6 ON s6.GSubDetailID = o.GTafzil6Id
GO

CREATE PROCEDURE usp_OtherCostStock_SelectRecieptKoliReport
    @FromDate nvarchar(10), @ToDate nvarchar(10), @GCustId uniqueidentifier, @GKalaId uniqueidentifier, @GInvId uniqueidentifier, @FinancialYear int
AS
    SELECT o.*, o.Price AS OtherCost, r.GReceiptStockID AS GReceiptStockId, r.ReceiptStockNo, r.ReceiptStockDate
    FROM dbo.fun_ReceiptsOfReport(@FromDate, @ToDate, @GCustId, @GKalaId, @GInvId, @FinancialYear) AS r
        INNER JOIN View_OtherCostStockReport AS o ON o.GRecieptStockId = r.GReceiptStockID
    ORDER BY r.ReceiptStockDate, r.ReceiptStockNo
GO

CREATE PROCEDURE usp_OtherCostStock_SelectKalaKoliReport
    @FromDate nvarchar(10), @ToDate nvarchar(10), @GCustId uniqueidentifier, @GKalaId uniqueidentifier, @GInvId uniqueidentifier, @FinancialYear int
AS
    SELECT o.Description, o.GMoinId, o.MoinCode, o.PardakhtTypeName, o.BuyFactureOtherCostTypeName, SUM(o.Price) AS SumOtherCost,
        o.GTafzilId, o.TafzilCode, o.GTafzil5Id, o.Tafzil5Code, o.GTafzil6Id, o.Tafzil6Code
    FROM dbo.fun_ReceiptsOfReport(@FromDate, @ToDate, @GCustId, @GKalaId, @GInvId, @FinancialYear) AS r
        INNER JOIN View_OtherCostStockReport AS o ON o.GRecieptStockId = r.GReceiptStockID
    GROUP BY o.Description, o.GMoinId, o.MoinCode, o.PardakhtTypeName, o.BuyFactureOtherCostTypeName,
        o.GTafzilId, o.TafzilCode, o.GTafzil5Id, o.Tafzil5Code, o.GTafzil6Id, o.Tafzil6Code
GO

-- The share of the other costs each item of the receipts took
CREATE PROCEDURE usp_OtherCostStock_SelectRecieptTafkikReport
    @FromDate nvarchar(10), @ToDate nvarchar(10), @GCustId uniqueidentifier, @GKalaId uniqueidentifier, @GInvId uniqueidentifier, @FinancialYear int
AS
    SELECT i.GKalaID, k.KalaNo, k.KalaName, k.Vahed1, r.GReceiptStockID AS GReceiptStockId, r.ReceiptStockDate, r.ReceiptStockNo,
        c.SubDetailName AS CustomerName, i.Quantityv1 AS Amount, i.UnitPrice, i.OtherCost, i.Quantityv1 * i.UnitPrice AS SumPrice
    FROM dbo.fun_ReceiptsOfReport(@FromDate, @ToDate, @GCustId, @GKalaId, @GInvId, @FinancialYear) AS r
        INNER JOIN tblReceiptStockItem AS i ON i.GReceiptStockID = r.GReceiptStockID
        INNER JOIN tblKala AS k ON k.GKalaID = i.GKalaID
        LEFT OUTER JOIN tblSubDetailGroup AS c ON c.GSubDetailID = r.GCustID
    WHERE i.GKalaID = @GKalaId OR @GKalaId IS NULL
    ORDER BY r.ReceiptStockDate, r.ReceiptStockNo
GO

CREATE PROCEDURE usp_OtherCostStock_SelectKalaTafkikReport
    @FromDate nvarchar(10), @ToDate nvarchar(10), @GCustId uniqueidentifier, @GKalaId uniqueidentifier, @GInvId uniqueidentifier, @FinancialYear int
AS
    SELECT i.GKalaID, k.KalaNo, k.KalaName, k.Vahed1, SUM(i.Quantityv1) AS SumAmount, SUM(i.OtherCost) AS SumOtherCost,
        SUM(i.Quantityv1 * i.UnitPrice) AS SumPrice
    FROM dbo.fun_ReceiptsOfReport(@FromDate, @ToDate, @GCustId, @GKalaId, @GInvId, @FinancialYear) AS r
        INNER JOIN tblReceiptStockItem AS i ON i.GReceiptStockID = r.GReceiptStockID
        INNER JOIN tblKala AS k ON k.GKalaID = i.GKalaID
    WHERE i.GKalaID = @GKalaId OR @GKalaId IS NULL
    GROUP BY i.GKalaID, k.KalaNo, k.KalaName, k.Vahed1
GO

-- The VAT of the other costs of the receipts
CREATE PROCEDURE usp_VATStock_SelectRecieptKoliReport
    @FromDate nvarchar(10), @ToDate nvarchar(10), @GKalaId uniqueidentifier, @GInvId uniqueidentifier, @FinancialYear int
AS
    SELECT o.*, o.VATPrice AS VAT, r.GReceiptStockID AS GReceiptStockId, r.ReceiptStockNo, r.ReceiptStockDate
    FROM dbo.fun_ReceiptsOfReport(@FromDate, @ToDate, NULL, @GKalaId, @GInvId, @FinancialYear) AS r
        INNER JOIN View_OtherCostStockReport AS o ON o.GRecieptStockId = r.GReceiptStockID
    WHERE o.VATPrice <> 0
    ORDER BY r.ReceiptStockDate, r.ReceiptStockNo
GO

CREATE PROCEDURE usp_VATStock_SelectKalaKoliReport
    @FromDate nvarchar(10), @ToDate nvarchar(10), @GKalaId uniqueidentifier, @GInvId uniqueidentifier, @FinancialYear int
AS
    SELECT o.Description, o.GMoinId, o.MoinCode, SUM(o.VATPrice) AS SumVAT,
        o.GTafzilId, o.TafzilCode, o.GTafzil5Id, o.Tafzil5Code, o.GTafzil6Id, o.Tafzil6Code
    FROM dbo.fun_ReceiptsOfReport(@FromDate, @ToDate, NULL, @GKalaId, @GInvId, @FinancialYear) AS r
        INNER JOIN View_OtherCostStockReport AS o ON o.GRecieptStockId = r.GReceiptStockID
    WHERE o.VATPrice <> 0
    GROUP BY o.Description, o.GMoinId, o.MoinCode, o.GTafzilId, o.TafzilCode, o.GTafzil5Id, o.Tafzil5Code, o.GTafzil6Id, o.Tafzil6Code
GO

-- VAT credit: each receipt's items (SanadType 1) and each of its other costs (SanadType 2), with the supplier.
-- No column holds the supplier's national id: CustNationalId is NULL.
CREATE PROCEDURE usp_VATEtebarSelectReport
    @FinancialYear int,
    @FromDate nvarchar(10),
    @ToDate nvarchar(10)
AS
    SELECT v.SanadType, r.ReceiptStockNo, r.ReceiptStockDate, inv.InvCode, inv.InvName, c.SubDetailCode AS CustNo, c.SubDetailName AS CustName,
        CAST(NULL AS nvarchar(20)) AS CustNationalId, ISNULL(v.TaxId, r.TaxId) AS TaxId, ISNULL(s.SubDetailCode, c.SubDetailCode) AS SubDetailCode,
        ISNULL(s.SubDetailName, c.SubDetailName) AS SubDetailName, v.KalaPrice, v.VATPrice, CAST(CASE WHEN v.VATPrice <> 0 THEN 1 ELSE 0 END AS bit) AS VATOption
    FROM tblReceiptStock AS r
        INNER JOIN (SELECT 1 AS SanadType, GReceiptStockID, CAST(NULL AS nvarchar(100)) AS TaxId, CAST(NULL AS uniqueidentifier) AS GTafzilId,
                SUM(UnitPrice * Quantityv1 - DiscountPrice) AS KalaPrice, SUM(VATPrice) AS VATPrice
            FROM tblReceiptStockItem GROUP BY GReceiptStockID
            UNION ALL
            SELECT 2, GRecieptStockId, TaxId, GTafzilId, Price, VATPrice FROM OtherCostStock) AS v ON v.GReceiptStockID = r.GReceiptStockID
        LEFT OUTER JOIN tblInv AS inv ON inv.GInvID = r.GInvID
        LEFT OUTER JOIN tblSubDetailGroup AS c ON c.GSubDetailID = r.GCustID
        LEFT OUTER JOIN tblSubDetailGroup AS s ON s.GSubDetailID = v.GTafzilId
    WHERE r.FinancialYear = @FinancialYear AND r.ReceiptStockDate BETWEEN @FromDate AND @ToDate
    ORDER BY r.ReceiptStockDate, r.ReceiptStockNo, v.SanadType
GO

-- How a receipt is to be paid, in instalments, and what was paid of each (ReceiptNahvePardakhtDAL)
CREATE TABLE ReceiptNahvePardakht (
    GReceiptNahvePardakhtId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GReceiptStockID uniqueidentifier NOT NULL,
    Radif int NOT NULL DEFAULT 0,
    NahvePardakhtDate nvarchar(10) NULL,
    NahvePardakhtPrice decimal(18, 4) NOT NULL DEFAULT 0,
    NahvePardakhtDesc nvarchar(500) NULL,
    PardakhtDate nvarchar(10) NULL,
    PardakhtPrice decimal(18, 4) NOT NULL DEFAULT 0,
    PardakhtDesc nvarchar(500) NULL
)
GO

-- Receipts imported from Excel: the sheet's rows as the importing application stores them (the columns of
-- SelectForExcel, one row per item; a receipt's own columns repeat on each of its rows), its other costs and
-- its supplementary fields. usp_ReceiptStockExcel makes the receipts that don't exist yet.
CREATE TABLE ReceiptStockExcel (
    GReceiptStockID uniqueidentifier NULL,
    [شماره] nvarchar(200) NULL,
    [عطف] nvarchar(200) NULL,
    [تاریخ] nvarchar(200) NULL,
    [شرح] nvarchar(200) NULL,
    [ساعت] nvarchar(200) NULL,
    [کد مشتری] nvarchar(200) NULL,
    [نام مشتری] nvarchar(200) NULL,
    [کد معین طرف حساب] nvarchar(200) NULL,
    [عنوان معین] nvarchar(200) NULL,
    [کد سطح پنجم] nvarchar(200) NULL,
    [عنوان سطح پنجم] nvarchar(200) NULL,
    [کد سطح ششم] nvarchar(200) NULL,
    [عنوان سطح ششم] nvarchar(200) NULL,
    [کد انبار] nvarchar(200) NULL,
    [نام انبار] nvarchar(200) NULL,
    [کد نوع رسید انبار] nvarchar(200) NULL,
    [عنوان نوع رسید] nvarchar(200) NULL,
    [شرح 1] nvarchar(200) NULL,
    [شرح 2] nvarchar(200) NULL,
    [شرح 3] nvarchar(200) NULL,
    [شرح 4] nvarchar(200) NULL,
    [شرح 5] nvarchar(200) NULL,
    [تحویل گیرنده] nvarchar(200) NULL,
    [تحویل دهنده] nvarchar(200) NULL,
    [نوع ارز] nvarchar(200) NULL,
    [نرخ ارز] nvarchar(200) NULL,
    [کد مشمول مالیات] nvarchar(200) NULL,
    [کد انبار کالا] nvarchar(200) NULL,
    [نام انبار کالا] nvarchar(200) NULL,
    [کد کالا] nvarchar(200) NULL,
    [نام کالا] nvarchar(200) NULL,
    [واحد شمارش] nvarchar(200) NULL,
    [مقدار] nvarchar(200) NULL,
    [مبلغ واحد] nvarchar(200) NULL,
    [شماره ردیابی] nvarchar(200) NULL,
    [شماره سفارش] nvarchar(200) NULL,
    [مبلغ ارز] nvarchar(200) NULL,
    [کیفیت محصول] nvarchar(200) NULL,
    [درصد تخفیف] nvarchar(200) NULL,
    [مبلغ تخفیف] nvarchar(200) NULL,
    [واحد دوم] nvarchar(200) NULL,
    [مقدار واحد 2] nvarchar(200) NULL,
    [درصد اضافات] nvarchar(200) NULL,
    [مبلغ اضافات] nvarchar(200) NULL,
    [VATOPTION] nvarchar(200) NULL,
    [مبلغ VAT] nvarchar(200) NULL,
    [شرح کالا] nvarchar(200) NULL
)
GO

CREATE TABLE ReceiptStockExcelOtherCost (
    [شماره رسید] nvarchar(200) NULL,
    [کد معین] nvarchar(200) NULL,
    [کد تفصیل] nvarchar(200) NULL,
    [کد سطح 5] nvarchar(200) NULL,
    [کد سطح 6] nvarchar(200) NULL,
    [توضیحات] nvarchar(500) NULL,
    [مبلغ] decimal(18, 4) NULL,
    [ارزش افزوده] decimal(18, 4) NULL,
    [کد نوع پرداخت] tinyint NULL,
    [کد نوع هزینه] nvarchar(50) NULL
)
GO

CREATE TABLE ReceiptStockExcelTakmil (
    [شماره فاکتور] nvarchar(200) NULL,
    C0001 nvarchar(200) NULL,
    C0002 nvarchar(200) NULL,
    C0003 nvarchar(200) NULL,
    C0004 nvarchar(200) NULL,
    C0005 nvarchar(200) NULL,
    C0006 nvarchar(200) NULL,
    C0007 nvarchar(200) NULL,
    C0008 nvarchar(200) NULL,
    C0009 nvarchar(200) NULL,
    C0010 nvarchar(200) NULL,
    C0011 nvarchar(200) NULL,
    C0012 nvarchar(200) NULL,
    C0013 nvarchar(200) NULL,
    C0014 nvarchar(200) NULL,
    C0015 nvarchar(200) NULL,
    C0016 nvarchar(200) NULL,
    C0017 nvarchar(200) NULL,
    C0018 nvarchar(200) NULL,
    C0019 nvarchar(200) NULL,
    C0020 nvarchar(200) NULL,
    C0021 nvarchar(200) NULL,
    C0022 nvarchar(200) NULL,
    C0023 nvarchar(200) NULL,
    C0024 nvarchar(200) NULL,
    C0025 nvarchar(200) NULL,
    C0026 nvarchar(200) NULL
)
GO

CREATE PROCEDURE usp_ReceiptStockExcel
    @FinancialYear int,
    @GuCode uniqueidentifier
AS
BEGIN
    SELECT d.No, NEWID() AS GReceiptStockID INTO #NewReceipt
    FROM (SELECT DISTINCT [شماره] AS No FROM ReceiptStockExcel
          WHERE ISNULL(GReceiptStockID, '00000000-0000-0000-0000-000000000000') NOT IN (SELECT GReceiptStockID FROM tblReceiptStock)) AS d

    INSERT INTO tblReceiptStock (GReceiptStockID, ReceiptStockNo, AtfNo, ReceiptStockDate, RegDate, ReceiptStockTime, ReceiptStockDesc,
        ReceiptStockDesc1, ReceiptStockDesc2, ReceiptStockDesc3, ReceiptStockDesc4, ReceiptStockDesc5, TahvilGirande, TahvilDahande,
        ReciveKindCode, CurrencyRate, MashmolKindCode, GInvID, GCustID, GMoinId, GTafzil5Id, GTafzil6Id, FinancialYear, FinalStatusCode, GCreatedBy)
    SELECT h.GReceiptStockID, h.No, h.AtfNo, h.Date, h.Date, h.Time, h.Descr, h.Desc1, h.Desc2, h.Desc3, h.Desc4, h.Desc5, h.Girande, h.Dahande,
        CAST(h.Kind AS int), ISNULL(CAST(NULLIF(h.Rate, '') AS decimal(18, 4)), 0), ISNULL(CAST(NULLIF(h.Mashmol, '') AS int), 0),
        inv.GInvID, cust.GSubDetailID, moin.GAccID, t5.GSubDetailID, t6.GSubDetailID, @FinancialYear, 1, @GuCode
    FROM (SELECT n.GReceiptStockID, n.No, MAX(e.[عطف]) AS AtfNo, MAX(e.[تاریخ]) AS Date, MAX(e.[ساعت]) AS Time, MAX(e.[شرح]) AS Descr,
              MAX(e.[شرح 1]) AS Desc1, MAX(e.[شرح 2]) AS Desc2, MAX(e.[شرح 3]) AS Desc3, MAX(e.[شرح 4]) AS Desc4, MAX(e.[شرح 5]) AS Desc5,
              MAX(e.[تحویل گیرنده]) AS Girande, MAX(e.[تحویل دهنده]) AS Dahande, MAX(e.[کد نوع رسید انبار]) AS Kind, MAX(e.[نرخ ارز]) AS Rate,
              MAX(e.[کد مشمول مالیات]) AS Mashmol, MAX(e.[کد انبار]) AS InvCode, MAX(e.[کد مشتری]) AS CustCode,
              MAX(e.[کد معین طرف حساب]) AS MoinCode, MAX(e.[کد سطح پنجم]) AS Code5, MAX(e.[کد سطح ششم]) AS Code6
          FROM #NewReceipt AS n INNER JOIN ReceiptStockExcel AS e ON e.[شماره] = n.No
          GROUP BY n.GReceiptStockID, n.No) AS h
        LEFT OUTER JOIN tblInv AS inv ON inv.InvCode = h.InvCode
        LEFT OUTER JOIN tblSubDetailGroup AS cust ON cust.SubDetailCode = h.CustCode
        LEFT OUTER JOIN tblCoding AS moin ON moin.AccCode = h.MoinCode
        LEFT OUTER JOIN tblSubDetailGroup AS t5 ON t5.SubDetailCode = h.Code5
        LEFT OUTER JOIN tblSubDetailGroup AS t6 ON t6.SubDetailCode = h.Code6

    INSERT INTO tblReceiptStockItem (GReceiptStockID, GInvId, GKalaID, Quantityv1, UnitPrice, CurrencyPrice, DiscountPercent, DiscountPrice,
        RowCostPercent, RowCostPrice, VATOption, VATPrice, SecUnitQuantity, RadyabiNo, SefareshNo, Descript)
    SELECT n.GReceiptStockID, inv.GInvID, k.GKalaID, ISNULL(CAST(NULLIF(e.[مقدار], '') AS decimal(18, 4)), 0),
        ISNULL(CAST(NULLIF(e.[مبلغ واحد], '') AS decimal(18, 4)), 0), ISNULL(CAST(NULLIF(e.[مبلغ ارز], '') AS decimal(18, 4)), 0),
        ISNULL(CAST(NULLIF(e.[درصد تخفیف], '') AS decimal(18, 4)), 0), ISNULL(CAST(NULLIF(e.[مبلغ تخفیف], '') AS decimal(18, 4)), 0),
        ISNULL(CAST(NULLIF(e.[درصد اضافات], '') AS decimal(18, 4)), 0), ISNULL(CAST(NULLIF(e.[مبلغ اضافات], '') AS decimal(18, 4)), 0),
        ISNULL(CAST(NULLIF(e.VATOPTION, '') AS int), 0), ISNULL(CAST(NULLIF(e.[مبلغ VAT], '') AS decimal(18, 4)), 0),
        ISNULL(CAST(NULLIF(e.[مقدار واحد 2], '') AS decimal(18, 4)), 0), e.[شماره ردیابی], e.[شماره سفارش], e.[شرح کالا]
    FROM #NewReceipt AS n INNER JOIN ReceiptStockExcel AS e ON e.[شماره] = n.No
        INNER JOIN tblKala AS k ON k.KalaNo = e.[کد کالا]
        INNER JOIN tblInv AS inv ON inv.InvCode = e.[کد انبار کالا]

    INSERT INTO OtherCostStock (GRecieptStockId, OtherCostTypeCode, GMoinId, GTafzilId, GTafzil5Id, GTafzil6Id, Description, Price, VATPrice,
        PardakhtTypeCode, GOtherCostStockTypeID)
    SELECT n.GReceiptStockID, 1, moin.GAccID, t4.GSubDetailID, t5.GSubDetailID, t6.GSubDetailID, o.[توضیحات], ISNULL(o.[مبلغ], 0),
        ISNULL(o.[ارزش افزوده], 0), o.[کد نوع پرداخت], t.GOtherCostStockTypeID
    FROM #NewReceipt AS n INNER JOIN ReceiptStockExcelOtherCost AS o ON o.[شماره رسید] = n.No
        INNER JOIN tblCoding AS moin ON moin.AccCode = o.[کد معین]
        LEFT OUTER JOIN tblSubDetailGroup AS t4 ON t4.SubDetailCode = o.[کد تفصیل]
        LEFT OUTER JOIN tblSubDetailGroup AS t5 ON t5.SubDetailCode = o.[کد سطح 5]
        LEFT OUTER JOIN tblSubDetailGroup AS t6 ON t6.SubDetailCode = o.[کد سطح 6]
        LEFT OUTER JOIN OtherCostStockType AS t ON t.OtherCostStockTypeCode = o.[کد نوع هزینه]

    INSERT INTO TakmilDetail (GOperID, OPERKINDCODE, C0001, C0002, C0003, C0004, C0005, C0006, C0007, C0008, C0009, C0010, C0011, C0012, C0013,
        C0014, C0015, C0016, C0017, C0018, C0019, C0020, C0021, C0022, C0023, C0024, C0025, C0026)
    SELECT n.GReceiptStockID, 133, C0001, C0002, C0003, C0004, C0005, C0006, C0007, C0008, C0009, C0010, C0011, C0012, C0013,
        C0014, C0015, C0016, C0017, C0018, C0019, C0020, C0021, C0022, C0023, C0024, C0025, C0026
    FROM #NewReceipt AS n INNER JOIN ReceiptStockExcelTakmil AS t ON t.[شماره فاکتور] = n.No

    UPDATE ReceiptStockExcel SET GReceiptStockID = n.GReceiptStockID
    FROM ReceiptStockExcel INNER JOIN #NewReceipt AS n ON ReceiptStockExcel.[شماره] = n.No

    DROP TABLE #NewReceipt
END
GO
