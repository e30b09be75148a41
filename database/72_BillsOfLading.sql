-- Bills of lading: bill types, the bills with their items and other costs, and the quality-control report.

-- Bill types (BillStockTypeDAL)
CREATE TABLE BillStockType (
    BillStockTypeID int IDENTITY(1,1) NOT NULL,
    GBillStockTypeCode uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    BillStockTypeName nvarchar(200) NULL
)
GO

CREATE PROCEDURE usp_BillStockTypeInsert
    @BillStockTypeName nvarchar(200)
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO BillStockType (GBillStockTypeCode, BillStockTypeName) VALUES (@GID, @BillStockTypeName)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_BillStockTypeSelect
    @GBillStockTypeCode uniqueidentifier
AS
    SELECT GBillStockTypeCode, BillStockTypeName FROM BillStockType WHERE GBillStockTypeCode = @GBillStockTypeCode
GO

CREATE PROCEDURE usp_BillStockTypeSelectAll
AS
    SELECT GBillStockTypeCode, BillStockTypeName FROM BillStockType ORDER BY BillStockTypeID
GO

CREATE PROCEDURE usp_BillStockTypeUpdate
    @BillStockTypeName nvarchar(200),
    @GBillStockTypeCode uniqueidentifier
AS
    UPDATE BillStockType SET BillStockTypeName = @BillStockTypeName WHERE GBillStockTypeCode = @GBillStockTypeCode
GO

CREATE PROCEDURE usp_BillStockTypeDelete
    @GBillStockTypeCode uniqueidentifier
AS
    DELETE FROM BillStockType WHERE GBillStockTypeCode = @GBillStockTypeCode
GO

-- Bills of lading (BillStockDAL)
CREATE TABLE BillStock (
    BillStockID int IDENTITY(1,1) NOT NULL,
    GBillStockID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    BillStockNo nvarchar(50) NULL,
    BillStockDate nvarchar(10) NULL,
    BillStockDesc nvarchar(500) NULL,
    RegDate nvarchar(10) NULL,
    FinancialYear int NULL,
    ReciveKindCode int NULL,
    CreatedDate nvarchar(30) NULL,
    LastUpdatedDate nvarchar(30) NULL,
    OkDate nvarchar(10) NULL,
    FinalStatusCode tinyint NOT NULL DEFAULT 0,
    OtherCost decimal(18, 2) NOT NULL DEFAULT 0,
    Discount decimal(18, 2) NOT NULL DEFAULT 0,
    AtfNo nvarchar(50) NULL,
    BillStockTypeCode tinyint NOT NULL DEFAULT 0,
    GCompanyID uniqueidentifier NULL,
    GBuyFactureID uniqueidentifier NULL,
    GCreatedBy uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    GLastUpdatedBy uniqueidentifier NULL,
    GOkBy uniqueidentifier NULL,
    GQcBy uniqueidentifier NULL,
    QcDate nvarchar(10) NULL,
    GSupplierID uniqueidentifier NULL,
    GMoinId uniqueidentifier NULL,
    GTafzil5Id uniqueidentifier NULL,
    GTafzil6Id uniqueidentifier NULL,
    GTransferId uniqueidentifier NULL,
    GVendorID uniqueidentifier NULL,
    CustName nvarchar(200) NULL,
    TahvilGirande nvarchar(200) NULL,
    TahvilDahande nvarchar(200) NULL
)
GO

-- A bill with the names of its receive kind, users, warehouse, account, sub-details and vendor
CREATE VIEW View_BillStock
AS
SELECT b.*, rk.ReciveKindName, cu.uName AS CreatedByName, inv.InvCode, inv.InvName, lu.uName AS LastUpdatedByName,
       ok.uName AS OkByName, qc.uName AS QcByName, m.AccCode AS MoinCode, m.AccName AS MoinName,
       t5.SubDetailCode AS SubDetailCode5, t5.SubDetailName AS SubDetailName5,
       t6.SubDetailCode AS SubDetailCode6, t6.SubDetailName AS SubDetailName6,
       v.SubDetailCode AS VendorCode, v.SubDetailName AS VendorName
FROM BillStock AS b
    LEFT OUTER JOIN StockReciveKind AS rk ON rk.ReciveKindCode = b.ReciveKindCode
    LEFT OUTER JOIN TUA_User AS cu ON cu.GuCode = b.GCreatedBy
    LEFT OUTER JOIN TUA_User AS lu ON lu.GuCode = b.GLastUpdatedBy
    LEFT OUTER JOIN TUA_User AS ok ON ok.GuCode = b.GOkBy
    LEFT OUTER JOIN TUA_User AS qc ON qc.GuCode = b.GQcBy
    LEFT OUTER JOIN tblInv AS inv ON inv.GInvID = b.GInvID
    LEFT OUTER JOIN tblCoding AS m ON m.GAccID = b.GMoinId
    LEFT OUTER JOIN tblSubDetailGroup AS t5 ON t5.GSubDetailID = b.GTafzil5Id
    LEFT OUTER JOIN tblSubDetailGroup AS t6 ON t6.GSubDetailID = b.GTafzil6Id
    LEFT OUTER JOIN tblSubDetailGroup AS v ON v.GSubDetailID = b.GVendorID
GO

CREATE PROCEDURE usp_BillStockInsert
    @BillStockNo nvarchar(50),
    @BillStockDate nvarchar(10),
    @BillStockDesc nvarchar(500),
    @RegDate nvarchar(10),
    @FinancialYear int,
    @ReciveKindCode int,
    @CreatedDate nvarchar(30),
    @LastUpdatedDate nvarchar(30),
    @OkDate nvarchar(10),
    @FinalStatusCode tinyint,
    @OtherCost decimal(18, 2),
    @Discount decimal(18, 2),
    @AtfNo nvarchar(50),
    @BillStockTypeCode tinyint,
    @GCompanyID uniqueidentifier,
    @GBuyFactureID uniqueidentifier,
    @GCreatedBy uniqueidentifier,
    @GInvID uniqueidentifier,
    @GLastUpdatedBy uniqueidentifier,
    @GOkBy uniqueidentifier,
    @GSupplierID uniqueidentifier,
    @GMoinId uniqueidentifier,
    @GTafzil5Id uniqueidentifier,
    @GTafzil6Id uniqueidentifier,
    @GTransferId uniqueidentifier,
    @GVendorID uniqueidentifier,
    @CustName nvarchar(200) = NULL,
    @TahvilDahande nvarchar(200) = NULL,
    @TahvilGirande nvarchar(200) = NULL,
    @GQcBy uniqueidentifier,
    @QcDate nvarchar(10)
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO BillStock (GBillStockID, BillStockNo, BillStockDate, BillStockDesc, RegDate, FinancialYear, ReciveKindCode,
        CreatedDate, LastUpdatedDate, OkDate, FinalStatusCode, OtherCost, Discount, AtfNo, BillStockTypeCode, GCompanyID,
        GBuyFactureID, GCreatedBy, GInvID, GLastUpdatedBy, GOkBy, GSupplierID, GMoinId, GTafzil5Id, GTafzil6Id, GTransferId,
        GVendorID, CustName, TahvilDahande, TahvilGirande, GQcBy, QcDate)
    VALUES (@GID, @BillStockNo, @BillStockDate, @BillStockDesc, @RegDate, @FinancialYear, @ReciveKindCode,
        @CreatedDate, @LastUpdatedDate, @OkDate, @FinalStatusCode, @OtherCost, @Discount, @AtfNo, @BillStockTypeCode, @GCompanyID,
        @GBuyFactureID, @GCreatedBy, @GInvID, @GLastUpdatedBy, @GOkBy, @GSupplierID, @GMoinId, @GTafzil5Id, @GTafzil6Id, @GTransferId,
        @GVendorID, @CustName, @TahvilDahande, @TahvilGirande, @GQcBy, @QcDate)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_BillStockSelect
    @GBillStockID uniqueidentifier
AS
    SELECT * FROM View_BillStock WHERE GBillStockID = @GBillStockID
GO

-- The bills of a year and status in the warehouses of a user; every bill when called without them
CREATE PROCEDURE usp_BillStockSelectAll
    @FinancialYear int = NULL,
    @GuCode uniqueidentifier = NULL,
    @FinalStatusCode int = NULL
AS
    SELECT * FROM View_BillStock
    WHERE (@FinancialYear IS NULL OR FinancialYear = @FinancialYear)
        AND (@FinalStatusCode IS NULL OR FinalStatusCode = @FinalStatusCode)
        AND (@GuCode IS NULL OR GInvID IN (SELECT GInvID FROM InvUser WHERE GuCode = @GuCode))
    ORDER BY BillStockID
GO

CREATE PROCEDURE usp_BillStockUpdate
    @GBillStockID uniqueidentifier,
    @BillStockNo nvarchar(50),
    @BillStockDate nvarchar(10),
    @BillStockDesc nvarchar(500),
    @RegDate nvarchar(10),
    @FinancialYear int,
    @ReciveKindCode int,
    @CreatedDate nvarchar(30),
    @LastUpdatedDate nvarchar(30),
    @OkDate nvarchar(10),
    @FinalStatusCode tinyint,
    @OtherCost decimal(18, 2),
    @Discount decimal(18, 2),
    @AtfNo nvarchar(50),
    @BillStockTypeCode tinyint,
    @GCompanyID uniqueidentifier,
    @GBuyFactureID uniqueidentifier,
    @GCreatedBy uniqueidentifier,
    @GInvID uniqueidentifier,
    @GLastUpdatedBy uniqueidentifier,
    @GOkBy uniqueidentifier,
    @GSupplierID uniqueidentifier,
    @GMoinId uniqueidentifier,
    @GTafzil5Id uniqueidentifier,
    @GTafzil6Id uniqueidentifier,
    @GTransferId uniqueidentifier,
    @GVendorID uniqueidentifier,
    @CustName nvarchar(200) = NULL,
    @TahvilDahande nvarchar(200) = NULL,
    @TahvilGirande nvarchar(200) = NULL,
    @GQcBy uniqueidentifier,
    @QcDate nvarchar(10)
AS
    UPDATE BillStock SET BillStockNo = @BillStockNo, BillStockDate = @BillStockDate, BillStockDesc = @BillStockDesc,
        RegDate = @RegDate, FinancialYear = @FinancialYear, ReciveKindCode = @ReciveKindCode, CreatedDate = @CreatedDate,
        LastUpdatedDate = @LastUpdatedDate, OkDate = @OkDate, FinalStatusCode = @FinalStatusCode, OtherCost = @OtherCost,
        Discount = @Discount, AtfNo = @AtfNo, BillStockTypeCode = @BillStockTypeCode, GCompanyID = @GCompanyID,
        GBuyFactureID = @GBuyFactureID, GCreatedBy = @GCreatedBy, GInvID = @GInvID, GLastUpdatedBy = @GLastUpdatedBy,
        GOkBy = @GOkBy, GSupplierID = @GSupplierID, GMoinId = @GMoinId, GTafzil5Id = @GTafzil5Id, GTafzil6Id = @GTafzil6Id,
        GTransferId = @GTransferId, GVendorID = @GVendorID, CustName = @CustName, TahvilDahande = @TahvilDahande,
        TahvilGirande = @TahvilGirande, GQcBy = @GQcBy, QcDate = @QcDate
    WHERE GBillStockID = @GBillStockID
GO

CREATE PROCEDURE usp_BillStockDelete
    @GBillStockID uniqueidentifier
AS
    DELETE FROM BillStock WHERE GBillStockID = @GBillStockID
GO

-- Items of a bill (BillStockItemDAL)
CREATE TABLE BillStockItem (
    BillStockItemID int IDENTITY(1,1) NOT NULL,
    GBillStockItemID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GBillStockID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    Quantityv1 decimal(18, 4) NOT NULL DEFAULT 0,
    AcceptQuantity decimal(18, 4) NOT NULL DEFAULT 0,
    QualityCode tinyint NULL,
    OtherCost decimal(18, 2) NOT NULL DEFAULT 0,
    RadyabiNo nvarchar(50) NULL,
    SefareshNo nvarchar(50) NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(18, 4) NOT NULL DEFAULT 0,
    VATPrice decimal(18, 2) NOT NULL DEFAULT 0,
    Descript nvarchar(500) NULL,
    DiscountPercent decimal(18, 2) NOT NULL DEFAULT 0,
    DiscountPrice decimal(18, 2) NOT NULL DEFAULT 0,
    IsAward bit NOT NULL DEFAULT 0,
    DescQuality nvarchar(500) NULL,
    BastehKind nvarchar(100) NULL,
    BastehCount decimal(18, 4) NOT NULL DEFAULT 0,
    CountInBasteh decimal(18, 4) NOT NULL DEFAULT 0
)
GO

CREATE PROCEDURE usp_BillStockItemInsert
    @GBillStockID uniqueidentifier,
    @GKalaID uniqueidentifier,
    @Quantityv1 decimal(18, 4),
    @AcceptQuantity decimal(18, 4),
    @QualityCode tinyint,
    @OtherCost decimal(18, 2),
    @RadyabiNo nvarchar(50),
    @SefareshNo nvarchar(50),
    @GKalaSecUnitID uniqueidentifier,
    @SecUnitQuantity decimal(18, 4),
    @VATPrice decimal(18, 2),
    @Descript nvarchar(500),
    @DiscountPercent decimal(18, 2),
    @DiscountPrice decimal(18, 2),
    @IsAward bit,
    @DescQuality nvarchar(500) = NULL,
    @BastehKind nvarchar(100) = NULL,
    @BastehCount decimal(18, 4),
    @CountInBasteh decimal(18, 4)
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO BillStockItem (GBillStockItemID, GBillStockID, GKalaID, Quantityv1, AcceptQuantity, QualityCode, OtherCost,
        RadyabiNo, SefareshNo, GKalaSecUnitID, SecUnitQuantity, VATPrice, Descript, DiscountPercent, DiscountPrice, IsAward,
        DescQuality, BastehKind, BastehCount, CountInBasteh)
    VALUES (@GID, @GBillStockID, @GKalaID, @Quantityv1, @AcceptQuantity, @QualityCode, @OtherCost,
        @RadyabiNo, @SefareshNo, @GKalaSecUnitID, @SecUnitQuantity, @VATPrice, @Descript, @DiscountPercent, @DiscountPrice, @IsAward,
        @DescQuality, @BastehKind, @BastehCount, @CountInBasteh)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_BillStockItemSelectByGBillStockID
    @GBillStockID uniqueidentifier
AS
    SELECT i.*, k.GroupID, k.KalaNo, k.KalaName, k.Vahed1, q.QualityResultTitle AS QualityDesc, su.SecUnitName
    FROM BillStockItem AS i
        LEFT OUTER JOIN View_KalaService AS k ON k.GKalaID = i.GKalaID
        LEFT OUTER JOIN QualityResultType AS q ON q.QualityResultCode = i.QualityCode
        LEFT OUTER JOIN tblSecondaryUnits AS su ON su.GSecUnitID = i.GKalaSecUnitID
    WHERE i.GBillStockID = @GBillStockID
    ORDER BY i.BillStockItemID
GO

CREATE PROCEDURE usp_BillStockItemDeleteByGBillStockID
    @GBillStockID uniqueidentifier
AS
    DELETE FROM BillStockItem WHERE GBillStockID = @GBillStockID
GO

-- Other costs of a bill (BillStockOtherCostDAL)
CREATE TABLE BillStockOtherCost (
    BillStockOtherCostID int IDENTITY(1,1) NOT NULL,
    GBillStockOtherCostId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    Description nvarchar(500) NULL,
    Price decimal(18, 2) NOT NULL DEFAULT 0,
    BillStockOtherCostTypeCode tinyint NOT NULL DEFAULT 0,
    GCompanyID uniqueidentifier NULL,
    GBillStockOtherCostTypeCode uniqueidentifier NULL,
    GBillStockId uniqueidentifier NULL,
    GMoinId uniqueidentifier NULL,
    GTafzilId uniqueidentifier NULL,
    GTafzil5Id uniqueidentifier NULL,
    GTafzil6Id uniqueidentifier NULL
)
GO

CREATE PROCEDURE usp_BillStockOtherCostInsert
    @Description nvarchar(500),
    @Price decimal(18, 2),
    @BillStockOtherCostTypeCode tinyint,
    @GCompanyID uniqueidentifier,
    @GBillStockOtherCostTypeCode uniqueidentifier,
    @GBillStockId uniqueidentifier,
    @GMoinId uniqueidentifier,
    @GTafzilId uniqueidentifier,
    @GTafzil5Id uniqueidentifier,
    @GTafzil6Id uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO BillStockOtherCost (GBillStockOtherCostId, Description, Price, BillStockOtherCostTypeCode, GCompanyID,
        GBillStockOtherCostTypeCode, GBillStockId, GMoinId, GTafzilId, GTafzil5Id, GTafzil6Id)
    VALUES (@GID, @Description, @Price, @BillStockOtherCostTypeCode, @GCompanyID,
        @GBillStockOtherCostTypeCode, @GBillStockId, @GMoinId, @GTafzilId, @GTafzil5Id, @GTafzil6Id)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_BillStockOtherCostSelect
    @GBillStockOtherCostId uniqueidentifier
AS
    SELECT * FROM BillStockOtherCost WHERE GBillStockOtherCostId = @GBillStockOtherCostId
GO

CREATE PROCEDURE usp_BillStockOtherCostSelectAll
AS
    SELECT * FROM BillStockOtherCost ORDER BY BillStockOtherCostID
GO

CREATE PROCEDURE usp_BillStockOtherCostUpdate
    @Description nvarchar(500),
    @Price decimal(18, 2),
    @BillStockOtherCostTypeCode tinyint,
    @GBillStockOtherCostId uniqueidentifier,
    @GCompanyID uniqueidentifier,
    @GBillStockOtherCostTypeCode uniqueidentifier,
    @GBillStockId uniqueidentifier,
    @GMoinId uniqueidentifier,
    @GTafzilId uniqueidentifier,
    @GTafzil5Id uniqueidentifier,
    @GTafzil6Id uniqueidentifier
AS
    UPDATE BillStockOtherCost SET Description = @Description, Price = @Price, BillStockOtherCostTypeCode = @BillStockOtherCostTypeCode,
        GCompanyID = @GCompanyID, GBillStockOtherCostTypeCode = @GBillStockOtherCostTypeCode, GBillStockId = @GBillStockId,
        GMoinId = @GMoinId, GTafzilId = @GTafzilId, GTafzil5Id = @GTafzil5Id, GTafzil6Id = @GTafzil6Id
    WHERE GBillStockOtherCostId = @GBillStockOtherCostId
GO

CREATE PROCEDURE usp_BillStockOtherCostDelete
    @GBillStockOtherCostId uniqueidentifier
AS
    DELETE FROM BillStockOtherCost WHERE GBillStockOtherCostId = @GBillStockOtherCostId
GO

-- Quality control of the items of the bills (BillStockDAL.SelectQCReportByDate), by the date of the bill
CREATE VIEW View_QCReport
AS
SELECT b.GBillStockID, i.GBillStockItemID, b.BillStockNo AS شماره, b.BillStockDate AS تاریخ, inv.InvName AS [نام انبار],
       k.KalaNo AS [کد کالا], k.KalaName AS [نام کالا], i.Quantityv1 AS مقدار, i.AcceptQuantity AS [مقدار تائید شده],
       i.Quantityv1 - i.AcceptQuantity AS [مقدار رد شده], q.QualityResultTitle AS کیفیت, i.DescQuality AS [شرح کیفیت],
       qc.uName AS [ثبت کنترل کیفی], b.QcDate AS [تاریخ کنترل کیفی]
FROM BillStock AS b
    INNER JOIN BillStockItem AS i ON i.GBillStockID = b.GBillStockID
    LEFT OUTER JOIN tblKala AS k ON k.GKalaID = i.GKalaID
    LEFT OUTER JOIN tblInv AS inv ON inv.GInvID = b.GInvID
    LEFT OUTER JOIN QualityResultType AS q ON q.QualityResultCode = i.QualityCode
    LEFT OUTER JOIN TUA_User AS qc ON qc.GuCode = b.GQcBy
GO
