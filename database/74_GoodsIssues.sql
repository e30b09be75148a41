-- Goods issues (orders): the issue documents and their items (tblOrderStock and tblOrderStockItems are in
-- 00_Shared.sql, since the ledger and the receipts read them), their views, other costs of an issue, order kinds,
-- the issue reports, internal sales between warehouses, transport of issued and of received goods (Transfers and
-- TransfersDetail are in 00_Shared.sql too) and the links of an issue to its voucher articles.

-- An issue with the names of what it refers to. Cost centres/projects have no table in this database yet:
-- their codes and names are NULL.
CREATE VIEW View_OrderStock AS
SELECT o.*, t5.SubDetailCode AS SubDetailCode5, t5.SubDetailName AS SubDetailName5, t6.SubDetailCode AS SubDetailCode6,
    t6.SubDetailName AS SubDetailName6, cu.uName, lu.uName AS LastUpdatedByName, ok.uName AS OkByName, ok2.OrderKindName,
    inv.InvName, inv.InvCode, sd.SubDetailCode, sd.SubDetailName, fs.Title AS FinalStatusName, rb.AccCode AS ReturnBuyAccCode,
    ia.AccCode, ia.AccName, sr.SaleRequestNo, src.SubDetailName AS SaleRequestCustName, mu.MasrafUnitCode, mu.MasrafUnitName,
    rs.uName AS ReasonByName,
    CAST(NULL AS nvarchar(50)) AS VcpCode1, CAST(NULL AS nvarchar(200)) AS VcpName1,
    CAST(NULL AS nvarchar(50)) AS VcpCode2, CAST(NULL AS nvarchar(200)) AS VcpName2
FROM tblOrderStock AS o
    LEFT OUTER JOIN tblSubDetailGroup AS t5 ON t5.GSubDetailID = o.GTafzilID5
    LEFT OUTER JOIN tblSubDetailGroup AS t6 ON t6.GSubDetailID = o.GTafzilID6
    LEFT OUTER JOIN tblSubDetailGroup AS sd ON sd.GSubDetailID = o.GTafzilID
    LEFT OUTER JOIN TUA_User AS cu ON cu.GuCode = o.GCreatedBy
    LEFT OUTER JOIN TUA_User AS lu ON lu.GuCode = o.GLastUpdatedBy
    LEFT OUTER JOIN TUA_User AS ok ON ok.GuCode = o.GOkBy
    LEFT OUTER JOIN TUA_User AS rs ON rs.GuCode = o.GReasonBy
    LEFT OUTER JOIN StockOrderKind AS ok2 ON ok2.OrderKindCode = o.OrderKindCode
    LEFT OUTER JOIN tblInv AS inv ON inv.GInvID = o.GInvID
    LEFT OUTER JOIN FinalStatus AS fs ON fs.Code = o.FinalStatusCode
    LEFT OUTER JOIN tblCoding AS rb ON rb.GAccID = o.GReturnBuyAccID
    LEFT OUTER JOIN tblCoding AS ia ON ia.GAccID = o.GInvAccId
    LEFT OUTER JOIN SaleRequestMaster AS sr ON sr.GSaleRequestMasterID = o.GSaleRequestID
    LEFT OUTER JOIN tblSubDetailGroup AS src ON src.GSubDetailID = sr.GCustomerID
    LEFT OUTER JOIN MasrafUnit AS mu ON mu.MasrafUnitId = o.MasrafUnitId
GO

-- Issue documents (OrderStockDAL)
CREATE PROCEDURE usp_tblOrderStockInsert
    @GOrderStockID uniqueidentifier, @OrderStockNo nvarchar(50), @AtfNo nvarchar(50), @OrderStockDate nvarchar(10),
    @OrderStockTime nvarchar(10), @OrderStockDesc nvarchar(500), @TahvilDahande nvarchar(200), @TahvilGirande nvarchar(200),
    @RegDate nvarchar(10), @FinancialYear int, @CreatedDate nvarchar(20), @LastUpdatedDate nvarchar(20), @OkDate nvarchar(20),
    @GPreFactorID uniqueidentifier, @GSaleRequestID uniqueidentifier, @GTafzilID5 uniqueidentifier, @GTafzilID6 uniqueidentifier,
    @GTafzilID uniqueidentifier, @GInvID uniqueidentifier, @GSanadID uniqueidentifier, @GBillStockId uniqueidentifier,
    @GInvAccId uniqueidentifier, @GInvTafzil4ID uniqueidentifier, @GInvTafzil5ID uniqueidentifier, @GInvTafzil6ID uniqueidentifier,
    @OrderKindCode int, @GCreatedBy uniqueidentifier, @GLastUpdatedBy uniqueidentifier, @GOkBy uniqueidentifier,
    @FinalStatusCode tinyint, @OrderStockDesc1 nvarchar(500), @OrderStockDesc2 nvarchar(500), @OrderStockDesc3 nvarchar(500),
    @OrderStockDesc4 nvarchar(500), @OrderStockDesc5 nvarchar(500), @GReturnBuyAccID uniqueidentifier, @SendSMSCheck bit,
    @GSaleFactorMasterID uniqueidentifier, @CreateBySaleFactor bit, @MashmolKindCode int, @IsLegal bit,
    @CenterProjectId1 uniqueidentifier, @CenterProjectId2 uniqueidentifier, @MasrafUnitId uniqueidentifier, @IsOffline bit
AS
BEGIN
    INSERT INTO tblOrderStock (GOrderStockID, OrderStockNo, AtfNo, OrderStockDate, OrderStockTime, OrderStockDesc, TahvilDahande,
        TahvilGirande, RegDate, FinancialYear, CreatedDate, LastUpdatedDate, OkDate, GPreFactorID, GSaleRequestID, GTafzilID5,
        GTafzilID6, GTafzilID, GInvID, GSanadID, GBillStockId, GInvAccId, GInvTafzil4ID, GInvTafzil5ID, GInvTafzil6ID,
        OrderKindCode, GCreatedBy, GLastUpdatedBy, GOkBy, FinalStatusCode, OrderStockDesc1, OrderStockDesc2, OrderStockDesc3,
        OrderStockDesc4, OrderStockDesc5, GReturnBuyAccID, SendSMSCheck, GSaleFactorMasterId, CreateBySaleFactor,
        MashmolKindCode, IsLegal, CenterProjectId1, CenterProjectId2, MasrafUnitId, IsOffline)
    VALUES (@GOrderStockID, @OrderStockNo, @AtfNo, @OrderStockDate, @OrderStockTime, @OrderStockDesc, @TahvilDahande,
        @TahvilGirande, @RegDate, @FinancialYear, @CreatedDate, @LastUpdatedDate, @OkDate, @GPreFactorID, @GSaleRequestID, @GTafzilID5,
        @GTafzilID6, @GTafzilID, @GInvID, @GSanadID, @GBillStockId, @GInvAccId, @GInvTafzil4ID, @GInvTafzil5ID, @GInvTafzil6ID,
        @OrderKindCode, @GCreatedBy, @GLastUpdatedBy, @GOkBy, @FinalStatusCode, @OrderStockDesc1, @OrderStockDesc2, @OrderStockDesc3,
        @OrderStockDesc4, @OrderStockDesc5, @GReturnBuyAccID, @SendSMSCheck, @GSaleFactorMasterID, @CreateBySaleFactor,
        @MashmolKindCode, @IsLegal, @CenterProjectId1, @CenterProjectId2, @MasrafUnitId, @IsOffline)
    SELECT @GOrderStockID
END
GO

CREATE PROCEDURE usp_tblOrderStockSelect
    @GOrderStockID uniqueidentifier
AS
    SELECT * FROM View_OrderStock WHERE GOrderStockID = @GOrderStockID
GO

CREATE PROCEDURE usp_tblOrderStockSelectAll
AS
    SELECT * FROM View_OrderStock ORDER BY OrderStockID
GO

-- Whether a warehouse has an issue
CREATE PROCEDURE usp_tblOrderStockSelectByGInvIDTop
    @GInvID uniqueidentifier
AS
    SELECT TOP 1 GOrderStockID FROM tblOrderStock WHERE GInvID = @GInvID
GO

CREATE PROCEDURE usp_tblOrderStockUpdate
    @GOrderStockID uniqueidentifier, @OrderStockNo nvarchar(50), @AtfNo nvarchar(50), @OrderStockDate nvarchar(10),
    @OrderStockTime nvarchar(10), @OrderStockDesc nvarchar(500), @TahvilDahande nvarchar(200), @TahvilGirande nvarchar(200),
    @RegDate nvarchar(10), @FinancialYear int, @CreatedDate nvarchar(20), @LastUpdatedDate nvarchar(20), @OkDate nvarchar(20),
    @GPreFactorID uniqueidentifier, @GSaleRequestID uniqueidentifier, @GTafzilID5 uniqueidentifier, @GTafzilID6 uniqueidentifier,
    @GTafzilID uniqueidentifier, @GInvID uniqueidentifier, @GSanadID uniqueidentifier, @GBillStockId uniqueidentifier,
    @GInvAccId uniqueidentifier, @GInvTafzil4ID uniqueidentifier, @GInvTafzil5ID uniqueidentifier, @GInvTafzil6ID uniqueidentifier,
    @OrderKindCode int, @GCreatedBy uniqueidentifier, @GLastUpdatedBy uniqueidentifier, @GOkBy uniqueidentifier,
    @FinalStatusCode tinyint, @OrderStockDesc1 nvarchar(500), @OrderStockDesc2 nvarchar(500), @OrderStockDesc3 nvarchar(500),
    @OrderStockDesc4 nvarchar(500), @OrderStockDesc5 nvarchar(500), @GReturnBuyAccID uniqueidentifier, @SendSMSCheck bit,
    @MashmolKindCode int, @IsLegal bit, @CenterProjectId1 uniqueidentifier, @CenterProjectId2 uniqueidentifier, @MasrafUnitId uniqueidentifier
AS
    UPDATE tblOrderStock SET OrderStockNo = @OrderStockNo, AtfNo = @AtfNo, OrderStockDate = @OrderStockDate,
        OrderStockTime = @OrderStockTime, OrderStockDesc = @OrderStockDesc, TahvilDahande = @TahvilDahande,
        TahvilGirande = @TahvilGirande, RegDate = @RegDate, FinancialYear = @FinancialYear, CreatedDate = @CreatedDate,
        LastUpdatedDate = @LastUpdatedDate, OkDate = @OkDate, GPreFactorID = @GPreFactorID, GSaleRequestID = @GSaleRequestID,
        GTafzilID5 = @GTafzilID5, GTafzilID6 = @GTafzilID6, GTafzilID = @GTafzilID, GInvID = @GInvID, GSanadID = @GSanadID,
        GBillStockId = @GBillStockId, GInvAccId = @GInvAccId, GInvTafzil4ID = @GInvTafzil4ID, GInvTafzil5ID = @GInvTafzil5ID,
        GInvTafzil6ID = @GInvTafzil6ID, OrderKindCode = @OrderKindCode, GCreatedBy = @GCreatedBy, GLastUpdatedBy = @GLastUpdatedBy,
        GOkBy = @GOkBy, FinalStatusCode = @FinalStatusCode, OrderStockDesc1 = @OrderStockDesc1, OrderStockDesc2 = @OrderStockDesc2,
        OrderStockDesc3 = @OrderStockDesc3, OrderStockDesc4 = @OrderStockDesc4, OrderStockDesc5 = @OrderStockDesc5,
        GReturnBuyAccID = @GReturnBuyAccID, SendSMSCheck = @SendSMSCheck, MashmolKindCode = @MashmolKindCode, IsLegal = @IsLegal,
        CenterProjectId1 = @CenterProjectId1, CenterProjectId2 = @CenterProjectId2, MasrafUnitId = @MasrafUnitId
    WHERE GOrderStockID = @GOrderStockID
GO

-- A purchase-return issue's voucher: its stock articles carry the ledger's value, the difference goes to the return account
CREATE PROCEDURE usp_RetBuySanadChange
    @GOrderStockID uniqueidentifier, @SumRetBuy decimal(18, 4), @SumKardex decimal(18, 4)
AS
BEGIN
    UPDATE tblSanadrad SET Credit = @SumKardex
    WHERE GSanadID = (SELECT GSanadID FROM tblOrderStock WHERE GOrderStockID = @GOrderStockID) AND Credit = @SumRetBuy
    DECLARE @Diff decimal(18, 4) = (@SumRetBuy - @SumKardex) * @@ROWCOUNT
    IF @Diff <> 0
        INSERT INTO tblSanadrad (GSanadID, GAccID, Debit, Credit)
        SELECT GSanadID, GReturnBuyAccID, CASE WHEN @Diff < 0 THEN -@Diff ELSE 0 END, CASE WHEN @Diff > 0 THEN @Diff ELSE 0 END
        FROM tblOrderStock WHERE GOrderStockID = @GOrderStockID
END
GO

-- Internal sales kept at kardex value: their voucher's articles at the items' total carry the ledger's outgoing value, debit and credit alike
CREATE PROCEDURE usp_InternalSaleSanadChange
    @FromDate nvarchar(10), @ToDate nvarchar(10)
AS
    UPDATE tblSanadrad SET Debit = CASE WHEN tblSanadrad.Debit = t.SumSale THEN t.SumKardex ELSE tblSanadrad.Debit END,
        Credit = CASE WHEN tblSanadrad.Credit = t.SumSale THEN t.SumKardex ELSE tblSanadrad.Credit END
    FROM tblSanadrad INNER JOIN (
        SELECT s.GSanadID,
            (SELECT SUM(i.Quantityv1 * i.UnitPrice) FROM InternalSaleItems AS i WHERE i.GInternalSaleId = s.GInternalSaleID) AS SumSale,
            (SELECT ISNULL(SUM(k.SaderePrice), 0) FROM View_SanadKala AS k WHERE k.GOperID = s.GInternalSaleID) AS SumKardex
        FROM InternalSale AS s
        WHERE s.SaveSanadWithKardex = 1 AND s.GSanadID IS NOT NULL AND s.InternalSaleDate BETWEEN @FromDate AND @ToDate
    ) AS t ON t.GSanadID = tblSanadrad.GSanadID AND t.SumSale <> 0
GO

-- Issue items with the names of what they refer to
CREATE VIEW View_OrderStockItems AS
SELECT i.*, k.GroupID, k.GGroupID, CAST(NULL AS nvarchar(200)) AS QualityDesc, k.KalaNo, k.KalaName, k.Vahed1 AS vahed1, k.FaniNo,
    k.SerialForce, k.SerialPazir, sd.SubDetailCode, sd.SubDetailName, s5.SubDetailCode AS SubDetailCode5, s5.SubDetailName AS SubDetailName5,
    s6.SubDetailCode AS SubDetailCode6, s6.SubDetailName AS SubDetailName6, acc.AccCode, acc.AccName, su.SecUnitName, inv.InvCode, inv.InvName,
    sr.SaleRequestNo, src.SubDetailName AS SaleRequestCustName, mu.MasrafUnitCode, mu.MasrafUnitName,
    ad.AttributeDetailCode, ad.AttributeDetailValue, ad.AttributeDetailDesc1, ad.AttributeDetailDesc2, ad.AttributeDetailDesc3, ad.AttributeDetailDesc4,
    CAST(NULL AS nvarchar(50)) AS VcpCode1, CAST(NULL AS nvarchar(200)) AS VcpName1,
    CAST(NULL AS nvarchar(50)) AS VcpCode2, CAST(NULL AS nvarchar(200)) AS VcpName2
FROM tblOrderStockItems AS i
    LEFT OUTER JOIN View_KalaService AS k ON k.GKalaID = i.GKalaID
    LEFT OUTER JOIN tblSubDetailGroup AS sd ON sd.GSubDetailID = i.GSubDetailID
    LEFT OUTER JOIN tblSubDetailGroup AS s5 ON s5.GSubDetailID = i.GSubDetailID5
    LEFT OUTER JOIN tblSubDetailGroup AS s6 ON s6.GSubDetailID = i.GSubDetailID6
    LEFT OUTER JOIN tblCoding AS acc ON acc.GAccID = i.GAccID
    LEFT OUTER JOIN tblSecondaryUnits AS su ON su.GSecUnitID = i.GKalaSecUnitID
    LEFT OUTER JOIN tblInv AS inv ON inv.GInvID = i.GInvID
    LEFT OUTER JOIN SaleRequestMaster AS sr ON sr.GSaleRequestMasterID = i.GSaleRequestMasterId
    LEFT OUTER JOIN tblSubDetailGroup AS src ON src.GSubDetailID = sr.GCustomerID
    LEFT OUTER JOIN MasrafUnit AS mu ON mu.MasrafUnitId = i.MasrafUnitId
    LEFT OUTER JOIN AttributeDetail AS ad ON ad.GAttributeDetailID = i.GAttributeDetailID
GO

-- Issue items (OrderStockItemsDAL); an item without an account (GAccID empty) is stored with none, as CanSaveSanad looks for
CREATE PROCEDURE usp_tblOrderStockItemsInsert
    @GOrderStockID uniqueidentifier, @UniqueId uniqueidentifier, @RowId int, @SaleUniqueId uniqueidentifier, @GKalaID uniqueidentifier,
    @Quantityv1 decimal(18, 4), @UnitPrice decimal(18, 4), @DiscountPercent decimal(18, 4), @DiscountPrice decimal(18, 4),
    @VATPrice decimal(18, 4), @QualityCode tinyint, @RadyabiNo nvarchar(50), @SefareshNo nvarchar(50), @GKalaSecUnitID uniqueidentifier,
    @SecUnitQuantity decimal(18, 4), @GCompanyID uniqueidentifier, @GAccID uniqueidentifier, @GSubDetailID uniqueidentifier,
    @GSubDetailID5 uniqueidentifier, @GSubDetailID6 uniqueidentifier, @IsAward bit, @RequestUniqueId uniqueidentifier,
    @PreFactorUniqueId uniqueidentifier, @GRequestKalaDetailID uniqueidentifier, @RequestKalaRemain decimal(18, 4),
    @GInvId uniqueidentifier, @GSaleRequestMasterId uniqueidentifier, @CenterProjectId1 uniqueidentifier,
    @CenterProjectId2 uniqueidentifier, @MasrafUnitId uniqueidentifier, @KalaDescript nvarchar(500),
    @GAttributeDetailID uniqueidentifier, @FromSerial nvarchar(50), @ToSerial nvarchar(50)
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO tblOrderStockItems (GOrderStockItemsID, GOrderStockID, UniqueId, RowId, SaleUniqueId, GKalaID, Quantityv1, UnitPrice,
        DiscountPercent, DiscountPrice, VATPrice, QualityCode, RadyabiNo, SefareshNo, GKalaSecUnitID, SecUnitQuantity, GCompanyID,
        GAccID, GSubDetailID, GSubDetailID5, GSubDetailID6, IsAward, RequestUniqueId, PreFactorUniqueId, GRequestKalaDetailID,
        RequestKalaRemain, GInvID, GSaleRequestMasterId, CenterProjectId1, CenterProjectId2, MasrafUnitId, KalaDescript,
        GAttributeDetailID, FromSerial, ToSerial)
    VALUES (@GID, @GOrderStockID, @UniqueId, @RowId, @SaleUniqueId, @GKalaID, @Quantityv1, @UnitPrice,
        @DiscountPercent, @DiscountPrice, @VATPrice, @QualityCode, @RadyabiNo, @SefareshNo, @GKalaSecUnitID, @SecUnitQuantity, @GCompanyID,
        NULLIF(@GAccID, '00000000-0000-0000-0000-000000000000'), @GSubDetailID, @GSubDetailID5, @GSubDetailID6, @IsAward, @RequestUniqueId, @PreFactorUniqueId, @GRequestKalaDetailID,
        @RequestKalaRemain, @GInvId, @GSaleRequestMasterId, @CenterProjectId1, @CenterProjectId2, @MasrafUnitId, @KalaDescript,
        @GAttributeDetailID, @FromSerial, @ToSerial)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_tblOrderStockItemsSelectByGOrderStockID
    @GOrderStockID uniqueidentifier
AS
    SELECT * FROM View_OrderStockItems WHERE GOrderStockID = @GOrderStockID ORDER BY OrderStockItemsID
GO

-- The items for a sales invoice: with the price net of discount and the pre-invoice they came from
CREATE PROCEDURE usp_tblOrderStockItemsSelectByGOrderStockID_ForFactor
    @GOrderStockID uniqueidentifier
AS
    SELECT i.*, CASE WHEN i.Quantityv1 = 0 THEN i.UnitPrice ELSE (i.Quantityv1 * i.UnitPrice - i.DiscountPrice) / i.Quantityv1 END AS UnitPrice2,
        o.GPreFactorID AS GPreFactorMasterID
    FROM View_OrderStockItems AS i INNER JOIN tblOrderStock AS o ON o.GOrderStockID = i.GOrderStockID
    WHERE i.GOrderStockID = @GOrderStockID ORDER BY i.OrderStockItemsID
GO

-- Whether an item is on an issue
CREATE PROCEDURE usp_tblOrderStockItemsSelectByGKalaIDTop
    @GKalaID uniqueidentifier
AS
    SELECT TOP 1 GOrderStockItemsID FROM tblOrderStockItems WHERE GKalaID = @GKalaID
GO

CREATE PROCEDURE usp_tblOrderStockItemsDeleteByGOrderStockID
    @GOrderStockID uniqueidentifier
AS
    DELETE FROM tblOrderStockItems WHERE GOrderStockID = @GOrderStockID
GO

-- An issue's items for printing; @IsCoding adds the account and detail codes of each item
CREATE PROCEDURE usp_tblOrderStockItemsSelectForPrint
    @GOrderStockID uniqueidentifier, @IsCoding bit
AS
    SELECT GOrderStockID, OrderStockItemsID, KalaNo AS [کد کالا], KalaName AS [نام کالا], vahed1 AS [واحد شمارش], Quantityv1 AS مقدار,
        UnitPrice AS [مبلغ واحد], DiscountPrice AS [مبلغ تخفیف], RadyabiNo AS [شماره ردیابی], SefareshNo AS [شماره سفارش],
        CASE WHEN @IsCoding = 1 THEN AccCode END AS [کد حساب], CASE WHEN @IsCoding = 1 THEN SubDetailCode END AS [کد تفصیل],
        InvCode AS [کد انبار], InvName AS [نام انبار], KalaDescript AS [شرح آرتیکل]
    FROM View_OrderStockItems WHERE GOrderStockID = @GOrderStockID ORDER BY OrderStockItemsID
GO

-- What of a sale request is still to be issued: its quantities less those on its other issues
CREATE PROCEDURE usp_OrderStockSelectSaleRequestRemain
    @GOrderStockID uniqueidentifier, @GSaleRequestMasterID uniqueidentifier
AS
    SELECT d.GKalaID, d.Descript AS KalaDescript, d.Quantity - ISNULL((SELECT SUM(i.Quantityv1) FROM tblOrderStockItems AS i INNER JOIN tblOrderStock AS o
            ON o.GOrderStockID = i.GOrderStockID WHERE o.GSaleRequestID = @GSaleRequestMasterID AND i.GKalaID = d.GKalaID
            AND o.GOrderStockID <> @GOrderStockID), 0) AS KalaRemain
    FROM SaleRequestDetail AS d WHERE d.GSaleRequestMasterID = @GSaleRequestMasterID
GO

-- Other costs of an issue (OtherCostOrderStockDAL)
CREATE TABLE OtherCostOrderStock (
    Id bigint IDENTITY(1,1) NOT NULL,
    GId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GOrderStockId uniqueidentifier NOT NULL,
    TaxId nvarchar(50) NULL,
    Description nvarchar(500) NULL,
    Price decimal(18, 4) NOT NULL DEFAULT 0,
    VATPrice decimal(18, 4) NOT NULL DEFAULT 0,
    GAttachFileId uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    OtherCostTypeCode tinyint NULL,
    GMoinId_C uniqueidentifier NULL,
    GTafzilId_C uniqueidentifier NULL,
    GTafzil5Id_C uniqueidentifier NULL,
    GTafzil6Id_C uniqueidentifier NULL,
    GOtherCostStockTypeID uniqueidentifier NULL,
    PardakhtTypeCode tinyint NULL,
    GMoinId_D uniqueidentifier NULL,
    GTafzilId_D uniqueidentifier NULL,
    GTafzil5Id_D uniqueidentifier NULL,
    GTafzil6Id_D uniqueidentifier NULL
)
GO

CREATE PROCEDURE usp_OtherCostOrderStockInsert
    @TaxId nvarchar(50), @Description nvarchar(500), @Price decimal(18, 4), @VATPrice decimal(18, 4), @GAttachFileId uniqueidentifier,
    @GCompanyID uniqueidentifier, @GOrderStockId uniqueidentifier, @OtherCostTypeCode tinyint, @GMoinId_C uniqueidentifier,
    @GTafzilId_C uniqueidentifier, @GTafzil5Id_C uniqueidentifier, @GTafzil6Id_C uniqueidentifier, @GOtherCostStockTypeID uniqueidentifier,
    @PardakhtTypeCode tinyint, @GMoinId_D uniqueidentifier, @GTafzilId_D uniqueidentifier, @GTafzil5Id_D uniqueidentifier,
    @GTafzil6Id_D uniqueidentifier
AS
    INSERT INTO OtherCostOrderStock (TaxId, Description, Price, VATPrice, GAttachFileId, GCompanyID, GOrderStockId, OtherCostTypeCode,
        GMoinId_C, GTafzilId_C, GTafzil5Id_C, GTafzil6Id_C, GOtherCostStockTypeID, PardakhtTypeCode, GMoinId_D, GTafzilId_D,
        GTafzil5Id_D, GTafzil6Id_D)
    VALUES (@TaxId, @Description, @Price, @VATPrice, @GAttachFileId, @GCompanyID, @GOrderStockId, @OtherCostTypeCode,
        @GMoinId_C, @GTafzilId_C, @GTafzil5Id_C, @GTafzil6Id_C, @GOtherCostStockTypeID, @PardakhtTypeCode, @GMoinId_D, @GTafzilId_D,
        @GTafzil5Id_D, @GTafzil6Id_D)
GO

CREATE PROCEDURE usp_OtherCostOrderStockDelete
    @GOrderStockId uniqueidentifier
AS
    DELETE FROM OtherCostOrderStock WHERE GOrderStockId = @GOrderStockId
GO

-- Kinds of goods issue (StockOrderKindDAL)
CREATE PROCEDURE usp_StockOrderKindInsert
    @OrderKindName nvarchar(100), @GCompanyID uniqueidentifier, @GAccID uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO StockOrderKind (GOrderKindCode, OrderKindName, GCompanyID, GAccID) VALUES (@GID, @OrderKindName, @GCompanyID, @GAccID)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_StockOrderKindSelect
    @GOrderKindCode uniqueidentifier
AS
    SELECT OrderKindCode, GOrderKindCode, OrderKindName, GCompanyID, GAccID FROM StockOrderKind WHERE GOrderKindCode = @GOrderKindCode
GO

CREATE PROCEDURE usp_StockOrderKindSelectByStockOrderKindId
    @OrderKindCode int
AS
    SELECT OrderKindCode, GOrderKindCode, OrderKindName, GCompanyID, GAccID FROM StockOrderKind WHERE OrderKindCode = @OrderKindCode
GO

CREATE PROCEDURE usp_StockOrderKindSelectAll
AS
    SELECT OrderKindCode, GOrderKindCode, OrderKindName, GCompanyID, GAccID FROM StockOrderKind ORDER BY OrderKindCode
GO

CREATE PROCEDURE usp_StockOrderKindUpdate
    @OrderKindName nvarchar(100), @GOrderKindCode uniqueidentifier, @GCompanyID uniqueidentifier, @GAccID uniqueidentifier
AS
    UPDATE StockOrderKind SET OrderKindName = @OrderKindName, GCompanyID = @GCompanyID, GAccID = @GAccID WHERE GOrderKindCode = @GOrderKindCode
GO

CREATE PROCEDURE usp_StockOrderKindDelete
    @GOrderKindCode uniqueidentifier
AS
    DELETE FROM StockOrderKind WHERE GOrderKindCode = @GOrderKindCode
GO

-- Issued quantities of each item of a warehouse (or of all) between two dates, approved and not yet approved,
-- with the ledger's stock of the year and that stock less what is issued but not yet approved
CREATE PROCEDURE OrderStockSelectAllApproved
    @GInvID uniqueidentifier, @FromDate nvarchar(10), @ToDate nvarchar(10), @FinancialYear int
AS
    SELECT q.GInvID, q.GKalaID, kg.GroupCode, kg.GroupName, inv.InvName, k.KalaName, k.KalaNo, k.Vahed1 AS vahed1, q.Approved, q.NotApprove,
        ISNULL(st.Mojodi, 0) AS RealMojodi, ISNULL(st.Mojodi, 0) - q.NotApprove AS PhisicalMojodi
    FROM (SELECT i.GInvID, i.GKalaID,
            SUM(CASE WHEN o.FinalStatusCode >= 2 THEN i.Quantityv1 ELSE 0 END) AS Approved,
            SUM(CASE WHEN o.FinalStatusCode >= 2 THEN 0 ELSE i.Quantityv1 END) AS NotApprove
          FROM tblOrderStock AS o INNER JOIN tblOrderStockItems AS i ON i.GOrderStockID = o.GOrderStockID
          WHERE o.FinancialYear = @FinancialYear AND o.OrderStockDate BETWEEN @FromDate AND @ToDate AND (i.GInvID = @GInvID OR @GInvID IS NULL)
          GROUP BY i.GInvID, i.GKalaID) AS q
        INNER JOIN tblKala AS k ON k.GKalaID = q.GKalaID
        INNER JOIN tblInv AS inv ON inv.GInvID = q.GInvID
        LEFT OUTER JOIN KalaGroup AS kg ON kg.GGroupID = k.GGroupID
        OUTER APPLY (SELECT SUM(Varede - Sadere) AS Mojodi FROM SanadKala
                     WHERE GKalaID = q.GKalaID AND GInvID = q.GInvID AND FinancialYear = @FinancialYear) AS st
GO

-- Transport of issued goods (OrderTransfersDAL) and the scale weighings of its items (OrderTransfersDetailDAL)
CREATE TABLE OrderTransfers (
    GOrderTransfersID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GOrderStockID uniqueidentifier NULL,
    CarName nvarchar(100) NULL,
    CarPelak nvarchar(50) NULL,
    GovahiNameNo nvarchar(50) NULL,
    DriverName nvarchar(100) NULL,
    CompanyCode nvarchar(50) NULL,
    CompanyName nvarchar(200) NULL,
    BarnameNo nvarchar(50) NULL,
    BarnameDate nvarchar(10) NULL,
    Price decimal(18, 4) NULL,
    BeforBargeNo nvarchar(50) NULL,
    AfterbargeNo nvarchar(50) NULL,
    FreeScale decimal(18, 4) NULL,
    PoorScale decimal(18, 4) NULL,
    UnitName nvarchar(50) NULL,
    GCompanyID uniqueidentifier NULL,
    InvCostPrice decimal(18, 4) NULL,
    PardakhtType nvarchar(50) NULL,
    DaryaftType nvarchar(50) NULL
)
GO

CREATE PROCEDURE usp_OrderTransfersInsert
    @GOrderStockID uniqueidentifier, @InvCostPrice decimal(18, 4), @DaryaftType nvarchar(50), @PardakhtType nvarchar(50),
    @CarName nvarchar(100), @CarPelak nvarchar(50), @GovahiNameNo nvarchar(50), @DriverName nvarchar(100), @CompanyCode nvarchar(50),
    @CompanyName nvarchar(200), @BarnameNo nvarchar(50), @BarnameDate nvarchar(10), @Price decimal(18, 4), @BeforBargeNo nvarchar(50),
    @AfterbargeNo nvarchar(50), @FreeScale decimal(18, 4), @PoorScale decimal(18, 4), @UnitName nvarchar(50), @GCompanyID uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO OrderTransfers (GOrderTransfersID, GOrderStockID, InvCostPrice, DaryaftType, PardakhtType, CarName, CarPelak, GovahiNameNo,
        DriverName, CompanyCode, CompanyName, BarnameNo, BarnameDate, Price, BeforBargeNo, AfterbargeNo, FreeScale, PoorScale, UnitName, GCompanyID)
    VALUES (@GID, @GOrderStockID, @InvCostPrice, @DaryaftType, @PardakhtType, @CarName, @CarPelak, @GovahiNameNo,
        @DriverName, @CompanyCode, @CompanyName, @BarnameNo, @BarnameDate, @Price, @BeforBargeNo, @AfterbargeNo, @FreeScale, @PoorScale, @UnitName, @GCompanyID)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_OrderTransfersSelect
    @GOrderTransfersID uniqueidentifier
AS
    SELECT * FROM OrderTransfers WHERE GOrderTransfersID = @GOrderTransfersID
GO

CREATE PROCEDURE usp_OrderTransfersSelectAll
AS
    SELECT * FROM OrderTransfers
GO

CREATE PROCEDURE usp_OrderTransfersUpdate
    @GOrderStockID uniqueidentifier, @InvCostPrice decimal(18, 4), @DaryaftType nvarchar(50), @PardakhtType nvarchar(50),
    @CarName nvarchar(100), @CarPelak nvarchar(50), @GovahiNameNo nvarchar(50), @DriverName nvarchar(100), @CompanyCode nvarchar(50),
    @CompanyName nvarchar(200), @BarnameNo nvarchar(50), @BarnameDate nvarchar(10), @Price decimal(18, 4), @BeforBargeNo nvarchar(50),
    @AfterbargeNo nvarchar(50), @FreeScale decimal(18, 4), @PoorScale decimal(18, 4), @UnitName nvarchar(50),
    @GOrderTransfersID uniqueidentifier, @GCompanyID uniqueidentifier
AS
    UPDATE OrderTransfers SET GOrderStockID = @GOrderStockID, InvCostPrice = @InvCostPrice, DaryaftType = @DaryaftType,
        PardakhtType = @PardakhtType, CarName = @CarName, CarPelak = @CarPelak, GovahiNameNo = @GovahiNameNo, DriverName = @DriverName,
        CompanyCode = @CompanyCode, CompanyName = @CompanyName, BarnameNo = @BarnameNo, BarnameDate = @BarnameDate, Price = @Price,
        BeforBargeNo = @BeforBargeNo, AfterbargeNo = @AfterbargeNo, FreeScale = @FreeScale, PoorScale = @PoorScale, UnitName = @UnitName,
        GCompanyID = @GCompanyID
    WHERE GOrderTransfersID = @GOrderTransfersID
GO

CREATE PROCEDURE usp_OrderTransfersDelete
    @GOrderTransfersID uniqueidentifier
AS
    DELETE FROM OrderTransfers WHERE GOrderTransfersID = @GOrderTransfersID
GO

CREATE TABLE OrderTransfersDetail (
    OrderTransfersDetailID int IDENTITY(1,1) NOT NULL,
    GOrderTransfersDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GOrderTransfersID uniqueidentifier NULL,
    GOrderStockItemsID uniqueidentifier NULL,
    RowNo int NULL,
    FreeScaleNo nvarchar(50) NULL,
    FreeScaleWeith decimal(18, 4) NULL,
    FullScaleNo nvarchar(50) NULL,
    FullScaleWeith decimal(18, 4) NULL,
    OwnCompanyScale decimal(18, 4) NULL
)
GO

-- Internal sales between warehouses (InternalSaleDAL) and their items (InternalSaleItemsDAL)
CREATE TABLE InternalSale (
    InternalSaleID int IDENTITY(1,1) NOT NULL,
    GInternalSaleID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    InternalSaleNo nvarchar(50) NULL,
    InternalSaleDate nvarchar(10) NULL,
    Description nvarchar(500) NULL,
    RegDate nvarchar(10) NULL,
    CreatedDate nvarchar(20) NULL,
    LastUpdatedDate nvarchar(20) NULL,
    OkDate nvarchar(20) NULL,
    FinalStatusCode tinyint NULL,
    FinancialYear int NOT NULL,
    AtfNo nvarchar(50) NULL,
    SaveSanadWithKardex bit NULL,
    GCompanyID uniqueidentifier NULL,
    GFromInvID uniqueidentifier NULL,
    GToInvID uniqueidentifier NULL,
    GFromBranchId uniqueidentifier NULL,
    GToBranchId uniqueidentifier NULL,
    GSellerId uniqueidentifier NULL,
    GBuyerId uniqueidentifier NULL,
    GSanadID uniqueidentifier NULL,
    GCreatedBy uniqueidentifier NULL,
    GLastUpDatedBy uniqueidentifier NULL,
    GOkBy uniqueidentifier NULL,
    SRFromInv bit NULL,
    SRToInv bit NULL,
    GSaleRequestID uniqueidentifier NULL,
    CenterProjectId1 uniqueidentifier NULL,
    CenterProjectId2 uniqueidentifier NULL,
    MasrafUnitId uniqueidentifier NULL
)
GO

CREATE VIEW View_InternalSale AS
SELECT s.*, fi.InvCode AS FromInvCode, fi.InvName AS FromInvName, ti.InvCode AS ToInvCode, ti.InvName AS ToInvName,
    fb.BranchCode AS FromBranchCode, fb.BranchName AS FromBranchName, tb.BranchCode AS ToBranchCode, tb.BranchName AS ToBranchName,
    se.SubDetailCode AS SellerCode, se.SubDetailName AS SellerName, bu.SubDetailCode AS BuyerCode, bu.SubDetailName AS BuyerName,
    sn.SanadNo, cu.uName AS CreatedByName, lu.uName AS LastUpDatedByName, ok.uName AS OkByName, fs.Title AS FinalStatusName,
    sr.SaleRequestNo, src.SubDetailName AS SaleReqCustName, mu.MasrafUnitCode, mu.MasrafUnitName,
    CAST(NULL AS nvarchar(50)) AS VcpCode1, CAST(NULL AS nvarchar(200)) AS VcpName1,
    CAST(NULL AS nvarchar(50)) AS VcpCode2, CAST(NULL AS nvarchar(200)) AS VcpName2
FROM InternalSale AS s
    LEFT OUTER JOIN tblInv AS fi ON fi.GInvID = s.GFromInvID
    LEFT OUTER JOIN tblInv AS ti ON ti.GInvID = s.GToInvID
    LEFT OUTER JOIN Branches AS fb ON fb.GBranchId = s.GFromBranchId
    LEFT OUTER JOIN Branches AS tb ON tb.GBranchId = s.GToBranchId
    LEFT OUTER JOIN tblSubDetailGroup AS se ON se.GSubDetailID = s.GSellerId
    LEFT OUTER JOIN tblSubDetailGroup AS bu ON bu.GSubDetailID = s.GBuyerId
    LEFT OUTER JOIN tblSanad AS sn ON sn.GSanadID = s.GSanadID
    LEFT OUTER JOIN TUA_User AS cu ON cu.GuCode = s.GCreatedBy
    LEFT OUTER JOIN TUA_User AS lu ON lu.GuCode = s.GLastUpDatedBy
    LEFT OUTER JOIN TUA_User AS ok ON ok.GuCode = s.GOkBy
    LEFT OUTER JOIN FinalStatus AS fs ON fs.Code = s.FinalStatusCode
    LEFT OUTER JOIN SaleRequestMaster AS sr ON sr.GSaleRequestMasterID = s.GSaleRequestID
    LEFT OUTER JOIN tblSubDetailGroup AS src ON src.GSubDetailID = sr.GCustomerID
    LEFT OUTER JOIN MasrafUnit AS mu ON mu.MasrafUnitId = s.MasrafUnitId
GO

CREATE PROCEDURE usp_InternalSaleInsert
    @InternalSaleNo nvarchar(50), @InternalSaleDate nvarchar(10), @Description nvarchar(500), @RegDate nvarchar(10),
    @CreatedDate nvarchar(20), @LastUpdatedDate nvarchar(20), @OkDate nvarchar(20), @FinalStatusCode tinyint, @FinancialYear int,
    @AtfNo nvarchar(50), @SaveSanadWithKardex bit, @GCompanyID uniqueidentifier, @GFromInvID uniqueidentifier, @GToInvID uniqueidentifier,
    @GSanadID uniqueidentifier, @GCreatedBy uniqueidentifier, @GLastUpDatedBy uniqueidentifier, @GOkBy uniqueidentifier,
    @GFromBranchId uniqueidentifier, @GToBranchId uniqueidentifier, @GBuyerId uniqueidentifier, @GSellerId uniqueidentifier,
    @SRFromInv bit, @SRToInv bit, @GSaleRequestID uniqueidentifier, @CenterProjectId1 uniqueidentifier,
    @CenterProjectId2 uniqueidentifier, @MasrafUnitId uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO InternalSale (GInternalSaleID, InternalSaleNo, InternalSaleDate, Description, RegDate, CreatedDate, LastUpdatedDate, OkDate,
        FinalStatusCode, FinancialYear, AtfNo, SaveSanadWithKardex, GCompanyID, GFromInvID, GToInvID, GSanadID, GCreatedBy, GLastUpDatedBy,
        GOkBy, GFromBranchId, GToBranchId, GBuyerId, GSellerId, SRFromInv, SRToInv, GSaleRequestID, CenterProjectId1, CenterProjectId2, MasrafUnitId)
    VALUES (@GID, @InternalSaleNo, @InternalSaleDate, @Description, @RegDate, @CreatedDate, @LastUpdatedDate, @OkDate,
        @FinalStatusCode, @FinancialYear, @AtfNo, @SaveSanadWithKardex, @GCompanyID, @GFromInvID, @GToInvID, @GSanadID, @GCreatedBy, @GLastUpDatedBy,
        @GOkBy, @GFromBranchId, @GToBranchId, @GBuyerId, @GSellerId, @SRFromInv, @SRToInv, @GSaleRequestID, @CenterProjectId1, @CenterProjectId2, @MasrafUnitId)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_InternalSaleSelect
    @GInternalSaleID uniqueidentifier
AS
    SELECT * FROM View_InternalSale WHERE GInternalSaleID = @GInternalSaleID
GO

CREATE PROCEDURE usp_InternalSaleSelectAll
AS
    SELECT * FROM View_InternalSale ORDER BY InternalSaleID
GO

-- Whether a warehouse is the source, or the target, of an internal sale
CREATE PROCEDURE usp_InternalSaleSelectByGFromInvIDTop
    @GFromInvID uniqueidentifier
AS
    SELECT TOP 1 GInternalSaleID FROM InternalSale WHERE GFromInvID = @GFromInvID
GO

CREATE PROCEDURE usp_InternalSaleSelectByGToInvIDTop
    @GToInvID uniqueidentifier
AS
    SELECT TOP 1 GInternalSaleID FROM InternalSale WHERE GToInvID = @GToInvID
GO

CREATE PROCEDURE usp_InternalSaleUpdate
    @GInternalSaleID uniqueidentifier, @InternalSaleNo nvarchar(50), @InternalSaleDate nvarchar(10), @Description nvarchar(500),
    @RegDate nvarchar(10), @CreatedDate nvarchar(20), @LastUpdatedDate nvarchar(20), @OkDate nvarchar(20), @FinalStatusCode tinyint,
    @FinancialYear int, @AtfNo nvarchar(50), @SaveSanadWithKardex bit, @GCompanyID uniqueidentifier, @GFromInvID uniqueidentifier,
    @GToInvID uniqueidentifier, @GSanadID uniqueidentifier, @GCreatedBy uniqueidentifier, @GLastUpDatedBy uniqueidentifier,
    @GOkBy uniqueidentifier, @GFromBranchId uniqueidentifier, @GToBranchId uniqueidentifier, @GBuyerId uniqueidentifier,
    @GSellerId uniqueidentifier, @SRFromInv bit, @SRToInv bit, @GSaleRequestID uniqueidentifier, @CenterProjectId1 uniqueidentifier,
    @CenterProjectId2 uniqueidentifier, @MasrafUnitId uniqueidentifier
AS
    UPDATE InternalSale SET InternalSaleNo = @InternalSaleNo, InternalSaleDate = @InternalSaleDate, Description = @Description,
        RegDate = @RegDate, CreatedDate = @CreatedDate, LastUpdatedDate = @LastUpdatedDate, OkDate = @OkDate,
        FinalStatusCode = @FinalStatusCode, FinancialYear = @FinancialYear, AtfNo = @AtfNo, SaveSanadWithKardex = @SaveSanadWithKardex,
        GCompanyID = @GCompanyID, GFromInvID = @GFromInvID, GToInvID = @GToInvID, GSanadID = @GSanadID, GCreatedBy = @GCreatedBy,
        GLastUpDatedBy = @GLastUpDatedBy, GOkBy = @GOkBy, GFromBranchId = @GFromBranchId, GToBranchId = @GToBranchId,
        GBuyerId = @GBuyerId, GSellerId = @GSellerId, SRFromInv = @SRFromInv, SRToInv = @SRToInv, GSaleRequestID = @GSaleRequestID,
        CenterProjectId1 = @CenterProjectId1, CenterProjectId2 = @CenterProjectId2, MasrafUnitId = @MasrafUnitId
    WHERE GInternalSaleID = @GInternalSaleID
GO

CREATE PROCEDURE usp_InternalSaleDelete
    @GInternalSaleID uniqueidentifier
AS
    DELETE FROM InternalSale WHERE GInternalSaleID = @GInternalSaleID
GO

CREATE TABLE InternalSaleItems (
    InternalSaleItemID int IDENTITY(1,1) NOT NULL,
    GInternalSaleItemID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GInternalSaleId uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NOT NULL,
    Quantityv1 decimal(18, 4) NOT NULL DEFAULT 0,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0,
    SaleUnitPrice decimal(18, 4) NOT NULL DEFAULT 0,
    BuyUnitPrice decimal(18, 4) NOT NULL DEFAULT 0,
    QualityCode tinyint NULL,
    RadyabiNo nvarchar(50) NULL,
    SefareshNo nvarchar(50) NULL,
    InternalSaleItemsDesc nvarchar(500) NULL,
    KalaMojodi decimal(18, 4) NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(18, 4) NOT NULL DEFAULT 0,
    GCompanyID uniqueidentifier NULL,
    GSaleRequestID uniqueidentifier NULL,
    CenterProjectId1 uniqueidentifier NULL,
    CenterProjectId2 uniqueidentifier NULL,
    MasrafUnitId uniqueidentifier NULL
)
GO

CREATE VIEW View_InternalSaleItems AS
SELECT i.*, k.KalaNo, k.KalaName, k.Vahed1 AS vahed1, k.SerialForce, k.barCode AS BarCode, k.FaniNo, k.GroupName, k.PeygiriNo,
    k.KalaDesc, k.KalaDesc2, k.KalaDesc3, k.KalaDesc4, k.name1, k.name2, k.name3, k.name4, su.SecUnitName,
    sr.SaleRequestNo, src.SubDetailName AS SaleReqCustName, mu.MasrafUnitCode, mu.MasrafUnitName,
    CAST(NULL AS nvarchar(50)) AS VcpCode1, CAST(NULL AS nvarchar(200)) AS VcpName1,
    CAST(NULL AS nvarchar(50)) AS VcpCode2, CAST(NULL AS nvarchar(200)) AS VcpName2
FROM InternalSaleItems AS i
    LEFT OUTER JOIN View_KalaServiceWithGroup AS k ON k.GKalaID = i.GKalaID
    LEFT OUTER JOIN tblSecondaryUnits AS su ON su.GSecUnitID = i.GKalaSecUnitID
    LEFT OUTER JOIN SaleRequestMaster AS sr ON sr.GSaleRequestMasterID = i.GSaleRequestID
    LEFT OUTER JOIN tblSubDetailGroup AS src ON src.GSubDetailID = sr.GCustomerID
    LEFT OUTER JOIN MasrafUnit AS mu ON mu.MasrafUnitId = i.MasrafUnitId
GO

CREATE PROCEDURE usp_InternalSaleItemsInsert
    @GInternalSaleId uniqueidentifier, @GKalaID uniqueidentifier, @Quantityv1 decimal(18, 4), @UnitPrice decimal(18, 4),
    @SaleUnitPrice decimal(18, 4), @BuyUnitPrice decimal(18, 4), @QualityCode tinyint, @RadyabiNo nvarchar(50), @SefareshNo nvarchar(50),
    @InternalSaleItemsDesc nvarchar(500), @KalaMojodi decimal(18, 4), @GkalaSecUnitID uniqueidentifier, @SecUnitQuantity decimal(18, 4),
    @GCompanyID uniqueidentifier, @GSaleRequestID uniqueidentifier, @CenterProjectId1 uniqueidentifier, @CenterProjectId2 uniqueidentifier,
    @MasrafUnitId uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO InternalSaleItems (GInternalSaleItemID, GInternalSaleId, GKalaID, Quantityv1, UnitPrice, SaleUnitPrice, BuyUnitPrice,
        QualityCode, RadyabiNo, SefareshNo, InternalSaleItemsDesc, KalaMojodi, GKalaSecUnitID, SecUnitQuantity, GCompanyID, GSaleRequestID,
        CenterProjectId1, CenterProjectId2, MasrafUnitId)
    VALUES (@GID, @GInternalSaleId, @GKalaID, @Quantityv1, @UnitPrice, @SaleUnitPrice, @BuyUnitPrice,
        @QualityCode, @RadyabiNo, @SefareshNo, @InternalSaleItemsDesc, @KalaMojodi, @GkalaSecUnitID, @SecUnitQuantity, @GCompanyID, @GSaleRequestID,
        @CenterProjectId1, @CenterProjectId2, @MasrafUnitId)
    SELECT @GID
END
GO

-- Transport of received goods (TransfersDAL; Transfers and TransfersDetail are in 00_Shared.sql, since the receipts read them)
CREATE PROCEDURE usp_TransfersInsert
    @GReceiptStockID uniqueidentifier, @InvCostPrice decimal(18, 4), @DaryaftType nvarchar(50), @PardakhtType nvarchar(50),
    @CarName nvarchar(100), @CarPelak nvarchar(50), @GovahiNameNo nvarchar(50), @DriverName nvarchar(100), @CompanyCode nvarchar(50),
    @CompanyName nvarchar(200), @BarnameNo nvarchar(50), @BarnameDate nvarchar(10), @Price decimal(18, 4), @BeforBargeNo nvarchar(50),
    @AfterbargeNo nvarchar(50), @FreeScale decimal(18, 4), @PoorScale decimal(18, 4), @UnitName nvarchar(50), @GCompanyID uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO Transfers (GTransfersID, GReceiptStockID, InvCostPrice, DaryaftType, PardakhtType, CarName, CarPelak, GovahiNameNo,
        DriverName, CompanyCode, CompanyName, BarnameNo, BarnameDate, Price, BeforBargeNo, AfterbargeNo, FreeScale, PoorScale, UnitName, GCompanyID)
    VALUES (@GID, @GReceiptStockID, @InvCostPrice, @DaryaftType, @PardakhtType, @CarName, @CarPelak, @GovahiNameNo,
        @DriverName, @CompanyCode, @CompanyName, @BarnameNo, @BarnameDate, @Price, @BeforBargeNo, @AfterbargeNo, @FreeScale, @PoorScale, @UnitName, @GCompanyID)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_TransfersSelect
    @GTransfersID uniqueidentifier
AS
    SELECT * FROM Transfers WHERE GTransfersID = @GTransfersID
GO

CREATE PROCEDURE usp_TransfersSelectAll
AS
    SELECT * FROM Transfers
GO

CREATE PROCEDURE usp_TransfersUpdate
    @GReceiptStockID uniqueidentifier, @InvCostPrice decimal(18, 4), @DaryaftType nvarchar(50), @PardakhtType nvarchar(50),
    @CarName nvarchar(100), @CarPelak nvarchar(50), @GovahiNameNo nvarchar(50), @DriverName nvarchar(100), @CompanyCode nvarchar(50),
    @CompanyName nvarchar(200), @BarnameNo nvarchar(50), @BarnameDate nvarchar(10), @Price decimal(18, 4), @BeforBargeNo nvarchar(50),
    @AfterbargeNo nvarchar(50), @FreeScale decimal(18, 4), @PoorScale decimal(18, 4), @UnitName nvarchar(50),
    @GTransfersID uniqueidentifier, @GCompanyID uniqueidentifier
AS
    UPDATE Transfers SET GReceiptStockID = @GReceiptStockID, InvCostPrice = @InvCostPrice, DaryaftType = @DaryaftType,
        PardakhtType = @PardakhtType, CarName = @CarName, CarPelak = @CarPelak, GovahiNameNo = @GovahiNameNo, DriverName = @DriverName,
        CompanyCode = @CompanyCode, CompanyName = @CompanyName, BarnameNo = @BarnameNo, BarnameDate = @BarnameDate, Price = @Price,
        BeforBargeNo = @BeforBargeNo, AfterbargeNo = @AfterbargeNo, FreeScale = @FreeScale, PoorScale = @PoorScale, UnitName = @UnitName,
        GCompanyID = @GCompanyID
    WHERE GTransfersID = @GTransfersID
GO

CREATE PROCEDURE usp_TransfersDelete
    @GTransfersID uniqueidentifier
AS
    DELETE FROM Transfers WHERE GTransfersID = @GTransfersID
GO

-- The voucher articles made for an issue (OrderStockToSanadradDAL)
CREATE TABLE OrderStockToSanadrad (
    GOrderStockToSanadradID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    GOrderStockID uniqueidentifier NULL,
    GSanadID uniqueidentifier NULL,
    GSanadradID uniqueidentifier NULL
)
GO

CREATE PROCEDURE usp_OrderStockToSanadradInsert
    @GCompanyID uniqueidentifier, @GOrderStockID uniqueidentifier, @GSanadID uniqueidentifier, @GSanadradID uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO OrderStockToSanadrad (GOrderStockToSanadradID, GCompanyID, GOrderStockID, GSanadID, GSanadradID)
    VALUES (@GID, @GCompanyID, @GOrderStockID, @GSanadID, @GSanadradID)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_OrderStockToSanadradSelect
    @GOrderStockToSanadradID uniqueidentifier
AS
    SELECT * FROM OrderStockToSanadrad WHERE GOrderStockToSanadradID = @GOrderStockToSanadradID
GO

CREATE PROCEDURE usp_OrderStockToSanadradSelectByGOrderStockID
    @GOrderStockID uniqueidentifier
AS
    SELECT * FROM OrderStockToSanadrad WHERE GOrderStockID = @GOrderStockID
GO

-- Whether an issue has voucher articles
CREATE PROCEDURE usp_OrderStockToSanadradSelectByGOrderStockIDTop
    @GOrderStockID uniqueidentifier
AS
    SELECT TOP 1 GOrderStockToSanadradID FROM OrderStockToSanadrad WHERE GOrderStockID = @GOrderStockID
GO

CREATE PROCEDURE usp_OrderStockToSanadradSelectAll
AS
    SELECT * FROM OrderStockToSanadrad
GO

CREATE PROCEDURE usp_OrderStockToSanadradUpdate
    @GCompanyID uniqueidentifier, @GOrderStockToSanadradID uniqueidentifier, @GOrderStockID uniqueidentifier,
    @GSanadID uniqueidentifier, @GSanadradID uniqueidentifier
AS
    UPDATE OrderStockToSanadrad SET GCompanyID = @GCompanyID, GOrderStockID = @GOrderStockID, GSanadID = @GSanadID, GSanadradID = @GSanadradID
    WHERE GOrderStockToSanadradID = @GOrderStockToSanadradID
GO

CREATE PROCEDURE usp_OrderStockToSanadradDelete
    @GOrderStockToSanadradID uniqueidentifier
AS
    DELETE FROM OrderStockToSanadrad WHERE GOrderStockToSanadradID = @GOrderStockToSanadradID
GO

CREATE PROCEDURE usp_OrderStockToSanadradDeleteByGOrderStockID
    @GOrderStockID uniqueidentifier
AS
    DELETE FROM OrderStockToSanadrad WHERE GOrderStockID = @GOrderStockID
GO
