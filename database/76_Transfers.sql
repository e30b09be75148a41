-- Transfers between warehouses (tblTransfer) with their items and services, their import from Excel, transfer
-- requests with their items, the links of a transfer to its accounting voucher, and the definitions of the exchange
-- of data between sites (SystemTransfer, SystemTransferItem).
-- Cost centres/projects are not part of this database: their codes and names are empty.

-- Transfers (TransferDAL; tblTransfer is in 00_Shared.sql, since the ledger's view and the issue checks read it)
CREATE VIEW View_Transfer
AS
SELECT T.*, FI.InvCode AS FromInvCode, FI.InvName AS FromInvName, TI.InvCode AS ToInvCode, TI.InvName AS ToInvName,
    FS.Title AS FinalStatusName, U.uName, S.SanadNo, SR.SaleRequestNo,
    SRC.CustName AS SaleReqCustName, CAST(NULL AS nvarchar(50)) AS VcpCode1, CAST(NULL AS nvarchar(200)) AS VcpName1,
    CAST(NULL AS nvarchar(50)) AS VcpCode2, CAST(NULL AS nvarchar(200)) AS VcpName2, MU.MasrafUnitCode, MU.MasrafUnitName,
    SD.SubDetailCode, SD.SubDetailName, SD5.SubDetailCode AS SubDetailCode5, SD5.SubDetailName AS SubDetailName5,
    SD6.SubDetailCode AS SubDetailCode6, SD6.SubDetailName AS SubDetailName6
FROM dbo.tblTransfer AS T LEFT OUTER JOIN dbo.tblInv AS FI ON T.GFromInvID = FI.GInvID
    LEFT OUTER JOIN dbo.tblInv AS TI ON T.GToInvID = TI.GInvID
    LEFT OUTER JOIN dbo.FinalStatus AS FS ON T.FinalStatusCode = FS.Code
    LEFT OUTER JOIN dbo.TUA_User AS U ON T.GCreatedBy = U.GuCode
    LEFT OUTER JOIN dbo.tblSanad AS S ON T.GSanadID = S.GSanadID
    LEFT OUTER JOIN dbo.SaleRequestMaster AS SR ON T.GSaleRequestID = SR.GSaleRequestMasterID
    LEFT OUTER JOIN dbo.tblCustomer AS SRC ON SR.GCustomerID = SRC.GCustomerID
    LEFT OUTER JOIN dbo.MasrafUnit AS MU ON T.MasrafUnitId = MU.MasrafUnitId
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS SD ON T.GTafzilID = SD.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS SD5 ON T.GTafzilID5 = SD5.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS SD6 ON T.GTafzilID6 = SD6.GSubDetailID
GO

CREATE PROCEDURE usp_tblTransferInsertWithId
    @GTransferID uniqueidentifier, @TransferNo nvarchar(50), @TransferDate nvarchar(10), @Description nvarchar(500),
    @RegDate nvarchar(30), @CreatedDate nvarchar(30), @LastUpdatedDate nvarchar(30), @OkDate nvarchar(30),
    @FinalStatusCode tinyint, @FinancialYear int, @AtfNo nvarchar(50), @GTransferRequestID uniqueidentifier,
    @GCompanyID uniqueidentifier, @GFromInvID uniqueidentifier, @GToInvID uniqueidentifier, @GSanadID uniqueidentifier,
    @GCreatedBy uniqueidentifier, @GLastUpDatedBy uniqueidentifier, @GOkBy uniqueidentifier, @SRFromInv bit, @SRToInv bit,
    @GSaleRequestID uniqueidentifier, @CenterProjectId1 uniqueidentifier, @CenterProjectId2 uniqueidentifier,
    @MasrafUnitId uniqueidentifier, @GTafzilID uniqueidentifier, @GTafzilID5 uniqueidentifier, @GTafzilID6 uniqueidentifier
AS
BEGIN
    INSERT INTO tblTransfer (GTransferID, TransferNo, TransferDate, Description, RegDate, CreatedDate, LastUpdatedDate, OkDate,
        FinalStatusCode, FinancialYear, AtfNo, GTransferRequestID, GCompanyID, GFromInvID, GToInvID, GSanadID, GCreatedBy,
        GLastUpDatedBy, GOkBy, SRFromInv, SRToInv, GSaleRequestID, CenterProjectId1, CenterProjectId2, MasrafUnitId,
        GTafzilID, GTafzilID5, GTafzilID6)
    VALUES (@GTransferID, @TransferNo, @TransferDate, @Description, @RegDate, @CreatedDate, @LastUpdatedDate, @OkDate,
        @FinalStatusCode, @FinancialYear, @AtfNo, @GTransferRequestID, @GCompanyID, @GFromInvID, @GToInvID, @GSanadID, @GCreatedBy,
        @GLastUpDatedBy, @GOkBy, @SRFromInv, @SRToInv, @GSaleRequestID, @CenterProjectId1, @CenterProjectId2, @MasrafUnitId,
        @GTafzilID, @GTafzilID5, @GTafzilID6)
    SELECT @GTransferID
END
GO

CREATE PROCEDURE usp_tblTransferInsert
    @TransferNo nvarchar(50), @TransferDate nvarchar(10), @Description nvarchar(500),
    @RegDate nvarchar(30), @CreatedDate nvarchar(30), @LastUpdatedDate nvarchar(30), @OkDate nvarchar(30),
    @FinalStatusCode tinyint, @FinancialYear int, @AtfNo nvarchar(50), @GTransferRequestID uniqueidentifier,
    @GCompanyID uniqueidentifier, @GFromInvID uniqueidentifier, @GToInvID uniqueidentifier, @GSanadID uniqueidentifier,
    @GCreatedBy uniqueidentifier, @GLastUpDatedBy uniqueidentifier, @GOkBy uniqueidentifier, @SRFromInv bit, @SRToInv bit,
    @GSaleRequestID uniqueidentifier, @CenterProjectId1 uniqueidentifier, @CenterProjectId2 uniqueidentifier,
    @MasrafUnitId uniqueidentifier, @GTafzilID uniqueidentifier, @GTafzilID5 uniqueidentifier, @GTafzilID6 uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    EXEC usp_tblTransferInsertWithId @GID, @TransferNo, @TransferDate, @Description, @RegDate, @CreatedDate, @LastUpdatedDate,
        @OkDate, @FinalStatusCode, @FinancialYear, @AtfNo, @GTransferRequestID, @GCompanyID, @GFromInvID, @GToInvID, @GSanadID,
        @GCreatedBy, @GLastUpDatedBy, @GOkBy, @SRFromInv, @SRToInv, @GSaleRequestID, @CenterProjectId1, @CenterProjectId2,
        @MasrafUnitId, @GTafzilID, @GTafzilID5, @GTafzilID6
END
GO

CREATE PROCEDURE usp_tblTransferSelect
    @GTransferID uniqueidentifier
AS
    SELECT * FROM View_Transfer WHERE GTransferID = @GTransferID
GO

CREATE PROCEDURE usp_tblTransferSelectByGFromInvIDTop
    @GFromInvID uniqueidentifier
AS
    SELECT TOP 1 GTransferID FROM tblTransfer WHERE GFromInvID = @GFromInvID
GO

CREATE PROCEDURE usp_tblTransferSelectByGToInvIDTop
    @GToInvID uniqueidentifier
AS
    SELECT TOP 1 GTransferID FROM tblTransfer WHERE GToInvID = @GToInvID
GO

CREATE PROCEDURE usp_tblTransferSelectAll
AS
    SELECT * FROM View_Transfer ORDER BY TransferID
GO

CREATE PROCEDURE usp_tblTransferUpdate
    @GTransferID uniqueidentifier, @TransferNo nvarchar(50), @TransferDate nvarchar(10), @Description nvarchar(500),
    @RegDate nvarchar(30), @CreatedDate nvarchar(30), @LastUpdatedDate nvarchar(30), @OkDate nvarchar(30),
    @FinalStatusCode tinyint, @FinancialYear int, @AtfNo nvarchar(50),
    @GCompanyID uniqueidentifier, @GFromInvID uniqueidentifier, @GToInvID uniqueidentifier, @GSanadID uniqueidentifier,
    @GCreatedBy uniqueidentifier, @GLastUpDatedBy uniqueidentifier, @GOkBy uniqueidentifier, @SRFromInv bit, @SRToInv bit,
    @GSaleRequestID uniqueidentifier, @CenterProjectId1 uniqueidentifier, @CenterProjectId2 uniqueidentifier,
    @MasrafUnitId uniqueidentifier, @GTafzilID uniqueidentifier, @GTafzilID5 uniqueidentifier, @GTafzilID6 uniqueidentifier
AS
    UPDATE tblTransfer SET TransferNo = @TransferNo, TransferDate = @TransferDate, Description = @Description, RegDate = @RegDate,
        CreatedDate = @CreatedDate, LastUpdatedDate = @LastUpdatedDate, OkDate = @OkDate, FinalStatusCode = @FinalStatusCode,
        FinancialYear = @FinancialYear, AtfNo = @AtfNo, GCompanyID = @GCompanyID, GFromInvID = @GFromInvID, GToInvID = @GToInvID,
        GSanadID = @GSanadID, GCreatedBy = @GCreatedBy, GLastUpDatedBy = @GLastUpDatedBy, GOkBy = @GOkBy, SRFromInv = @SRFromInv,
        SRToInv = @SRToInv, GSaleRequestID = @GSaleRequestID, CenterProjectId1 = @CenterProjectId1, CenterProjectId2 = @CenterProjectId2,
        MasrafUnitId = @MasrafUnitId, GTafzilID = @GTafzilID, GTafzilID5 = @GTafzilID5, GTafzilID6 = @GTafzilID6
    WHERE GTransferID = @GTransferID
GO

CREATE PROCEDURE usp_tblTransferDelete
    @GTransferID uniqueidentifier
AS
    DELETE FROM tblTransfer WHERE GTransferID = @GTransferID
GO

-- Items of a transfer (TransferItemsDAL)
CREATE TABLE tblTransferItems (
    TransferItemID int IDENTITY(1,1) NOT NULL,
    GTransferItemID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GTransferID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NULL,
    Quantityv1 decimal(18, 4) NOT NULL DEFAULT 0,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0,
    QualityCode tinyint NULL,
    RadyabiNo nvarchar(50) NULL,
    SefareshNo nvarchar(50) NULL,
    TransferItemsDesc nvarchar(500) NULL,
    KalaMojodi decimal(18, 4) NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(18, 4) NULL,
    GCompanyID uniqueidentifier NULL,
    ProductionOrderNo nvarchar(50) NULL,
    GRequestKalaDetailID uniqueidentifier NULL,
    RequestKalaRemain decimal(18, 4) NULL,
    GSaleRequestID uniqueidentifier NULL,
    CenterProjectId1 uniqueidentifier NULL,
    CenterProjectId2 uniqueidentifier NULL,
    MasrafUnitId uniqueidentifier NULL,
    BasisTransferType int NULL,
    GBasisTransferID uniqueidentifier NULL,
    BasisTransferCode nvarchar(50) NULL
)
GO

CREATE VIEW View_TransferItems
AS
SELECT TI.*, K.KalaNo, K.KalaName, K.vahed1, K.FaniNo, K.barCode AS Barcode, K.SerialForce, K.PeygiriNo, K.KalaDesc, K.KalaDesc2,
    K.KalaDesc3, K.KalaDesc4, K.GroupName, K.name1, K.name2, K.name3, K.name4, SU.SecUnitName,
    CAST(NULL AS nvarchar(200)) AS QualityDesc, SR.SaleRequestNo, SRC.CustName AS SaleReqCustName,
    CAST(NULL AS nvarchar(50)) AS VcpCode1, CAST(NULL AS nvarchar(200)) AS VcpName1, CAST(NULL AS nvarchar(50)) AS VcpCode2,
    CAST(NULL AS nvarchar(200)) AS VcpName2, MU.MasrafUnitCode, MU.MasrafUnitName
FROM dbo.tblTransferItems AS TI LEFT OUTER JOIN dbo.View_KalaServiceWithGroup AS K ON TI.GKalaID = K.GKalaID
    LEFT OUTER JOIN dbo.tblSecondaryUnits AS SU ON TI.GKalaSecUnitID = SU.GSecUnitID
    LEFT OUTER JOIN dbo.MasrafUnit AS MU ON TI.MasrafUnitId = MU.MasrafUnitId
    LEFT OUTER JOIN dbo.SaleRequestMaster AS SR ON TI.GSaleRequestID = SR.GSaleRequestMasterID
    LEFT OUTER JOIN dbo.tblCustomer AS SRC ON SR.GCustomerID = SRC.GCustomerID
GO

CREATE PROCEDURE usp_tblTransferItemsInsert
    @GTransferID uniqueidentifier, @GKalaID uniqueidentifier, @Quantityv1 decimal(18, 4), @UnitPrice decimal(18, 4),
    @QualityCode tinyint, @RadyabiNo nvarchar(50), @SefareshNo nvarchar(50), @TransferItemsDesc nvarchar(500),
    @KalaMojodi decimal(18, 4), @GkalaSecUnitID uniqueidentifier, @SecUnitQuantity decimal(18, 4), @GCompanyID uniqueidentifier,
    @ProductionOrderNo nvarchar(50), @GRequestKalaDetailID uniqueidentifier, @RequestKalaRemain decimal(18, 4),
    @GSaleRequestID uniqueidentifier, @CenterProjectId1 uniqueidentifier, @CenterProjectId2 uniqueidentifier,
    @MasrafUnitId uniqueidentifier, @BasisTransferType int, @GBasisTransferID uniqueidentifier, @BasisTransferCode nvarchar(50)
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO tblTransferItems (GTransferItemID, GTransferID, GKalaID, Quantityv1, UnitPrice, QualityCode, RadyabiNo, SefareshNo,
        TransferItemsDesc, KalaMojodi, GKalaSecUnitID, SecUnitQuantity, GCompanyID, ProductionOrderNo, GRequestKalaDetailID,
        RequestKalaRemain, GSaleRequestID, CenterProjectId1, CenterProjectId2, MasrafUnitId, BasisTransferType, GBasisTransferID,
        BasisTransferCode)
    VALUES (@GID, @GTransferID, @GKalaID, @Quantityv1, @UnitPrice, @QualityCode, @RadyabiNo, @SefareshNo,
        @TransferItemsDesc, @KalaMojodi, @GkalaSecUnitID, @SecUnitQuantity, @GCompanyID, @ProductionOrderNo, @GRequestKalaDetailID,
        @RequestKalaRemain, @GSaleRequestID, @CenterProjectId1, @CenterProjectId2, @MasrafUnitId, @BasisTransferType, @GBasisTransferID,
        @BasisTransferCode)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_tblTransferItemsSelectByGTransferID
    @GTransferID uniqueidentifier
AS
    SELECT * FROM View_TransferItems WHERE GTransferID = @GTransferID ORDER BY TransferItemID
GO

CREATE PROCEDURE usp_tblTransferItemsSelectByGKalaIDTop
    @GKalaID uniqueidentifier
AS
    SELECT TOP 1 GTransferItemID FROM tblTransferItems WHERE GKalaID = @GKalaID
GO

CREATE PROCEDURE usp_tblTransferItemsDeleteByGTransferID
    @GTransferID uniqueidentifier
AS
    DELETE FROM tblTransferItems WHERE GTransferID = @GTransferID
GO

-- Items of a transfer as the importing application stages them from an Excel sheet (TransferItemsDAL.SelectFromTransferExcel)
CREATE TABLE TransferExcel (
    [کد کالا] nvarchar(50) NULL,
    مقدار decimal(18, 4) NULL,
    [شماره ردیابی] nvarchar(50) NULL,
    [شماره سفارش] nvarchar(50) NULL,
    شرح nvarchar(500) NULL,
    موجودی decimal(18, 4) NULL
)
GO

-- Services of a transfer (TransferServiceDAL)
CREATE TABLE TransferService (
    TransferServiceId int IDENTITY(1,1) NOT NULL,
    GTransferServiceId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GTransferId uniqueidentifier NOT NULL,
    GServiceId uniqueidentifier NULL,
    Quantity decimal(18, 4) NOT NULL DEFAULT 0,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0,
    GCompanyID uniqueidentifier NULL,
    Description nvarchar(500) NULL,
    GCreditAccID uniqueidentifier NULL,
    GPeymankarID uniqueidentifier NULL,
    GCreditSubDetailID5 uniqueidentifier NULL,
    GCreditSubDetailID6 uniqueidentifier NULL,
    GDebitAccID uniqueidentifier NULL,
    GDebitSubDetailID uniqueidentifier NULL,
    GDebitSubDetailID5 uniqueidentifier NULL,
    GDebitSubDetailID6 uniqueidentifier NULL
)
GO

CREATE VIEW View_TransferService
AS
SELECT TS.*, SI.ServiceCode, SI.ServiceName, CA.AccCode AS CreditAccCode, CA.AccName AS CreditAccName, PC.CustNo AS PeymankarNo, PC.CustName AS PeymankarName,
    C5.SubDetailCode AS CreditSubDetailCode5, C5.SubDetailName AS CreditSubDetailName5,
    C6.SubDetailCode AS CreditSubDetailCode6, C6.SubDetailName AS CreditSubDetailName6,
    DA.AccCode AS DebitAccCode, DA.AccName AS DebitAccName, D.SubDetailCode AS DebitSubDetailCode, D.SubDetailName AS DebitSubDetailName,
    D5.SubDetailCode AS DebitSubDetailCode5, D5.SubDetailName AS DebitSubDetailName5,
    D6.SubDetailCode AS DebitSubDetailCode6, D6.SubDetailName AS DebitSubDetailName6
FROM dbo.TransferService AS TS LEFT OUTER JOIN dbo.ServiceInfo AS SI ON TS.GServiceId = SI.GServiceID
    LEFT OUTER JOIN dbo.tblCoding AS CA ON TS.GCreditAccID = CA.GAccID
    LEFT OUTER JOIN dbo.BSPeymankar AS P ON TS.GPeymankarID = P.GPeymankarID
    LEFT OUTER JOIN dbo.tblCustomer AS PC ON P.GPersonID = PC.GCustomerID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS C5 ON TS.GCreditSubDetailID5 = C5.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS C6 ON TS.GCreditSubDetailID6 = C6.GSubDetailID
    LEFT OUTER JOIN dbo.tblCoding AS DA ON TS.GDebitAccID = DA.GAccID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS D ON TS.GDebitSubDetailID = D.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS D5 ON TS.GDebitSubDetailID5 = D5.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS D6 ON TS.GDebitSubDetailID6 = D6.GSubDetailID
GO

-- Transfer requests (TransferRequestDAL)
CREATE TABLE TransferRequest (
    TransferRequestID int IDENTITY(1,1) NOT NULL,
    GTransferRequestID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    TransferRequestNo nvarchar(50) NULL,
    TransferRequestDate nvarchar(10) NULL,
    Description nvarchar(500) NULL,
    RegDate nvarchar(30) NULL,
    RegTime nvarchar(10) NULL,
    CreatedBy nvarchar(50) NULL,
    CreatedDate nvarchar(30) NULL,
    LastUpdatedBy nvarchar(50) NULL,
    LastUpdatedDate nvarchar(30) NULL,
    OkBy nvarchar(50) NULL,
    OkDate nvarchar(30) NULL,
    FinalStatusCode tinyint NULL,
    FinancialYear int NULL,
    AtfNo nvarchar(50) NULL,
    GCompanyID uniqueidentifier NULL,
    GFromInvID uniqueidentifier NULL,
    GToInvID uniqueidentifier NULL,
    GSaleRequestID uniqueidentifier NULL,
    CenterProjectId1 uniqueidentifier NULL,
    CenterProjectId2 uniqueidentifier NULL,
    MasrafUnitId uniqueidentifier NULL,
    GTafzilID uniqueidentifier NULL,
    GTafzilID5 uniqueidentifier NULL,
    GTafzilID6 uniqueidentifier NULL
)
GO

CREATE VIEW View_TransferRequest
AS
SELECT R.*, FI.InvCode AS FromInvCode, FI.InvName AS FromInvName, TI.InvCode AS ToInvCode, TI.InvName AS ToInvName,
    SR.SaleRequestNo, SRC.CustName AS SaleRequestCustName,
    CAST(NULL AS nvarchar(50)) AS VcpCode1, CAST(NULL AS nvarchar(200)) AS VcpName1, CAST(NULL AS nvarchar(50)) AS VcpCode2,
    CAST(NULL AS nvarchar(200)) AS VcpName2, MU.MasrafUnitCode, MU.MasrafUnitName,
    SD.SubDetailCode, SD.SubDetailName, SD5.SubDetailCode AS SubDetailCode5, SD5.SubDetailName AS SubDetailName5,
    SD6.SubDetailCode AS SubDetailCode6, SD6.SubDetailName AS SubDetailName6
FROM dbo.TransferRequest AS R LEFT OUTER JOIN dbo.tblInv AS FI ON R.GFromInvID = FI.GInvID
    LEFT OUTER JOIN dbo.tblInv AS TI ON R.GToInvID = TI.GInvID
    LEFT OUTER JOIN dbo.MasrafUnit AS MU ON R.MasrafUnitId = MU.MasrafUnitId
    LEFT OUTER JOIN dbo.SaleRequestMaster AS SR ON R.GSaleRequestID = SR.GSaleRequestMasterID
    LEFT OUTER JOIN dbo.tblCustomer AS SRC ON SR.GCustomerID = SRC.GCustomerID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS SD ON R.GTafzilID = SD.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS SD5 ON R.GTafzilID5 = SD5.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS SD6 ON R.GTafzilID6 = SD6.GSubDetailID
GO

CREATE PROCEDURE usp_TransferRequestInsert
    @TransferRequestNo nvarchar(50), @TransferRequestDate nvarchar(10), @Description nvarchar(500), @RegDate nvarchar(30),
    @RegTime nvarchar(10), @CreatedBy nvarchar(50), @CreatedDate nvarchar(30), @LastUpdatedBy nvarchar(50),
    @LastUpdatedDate nvarchar(30), @OkBy nvarchar(50), @OkDate nvarchar(30), @FinalStatusCode tinyint = NULL,
    @FinancialYear int = NULL, @AtfNo nvarchar(50), @GCompanyID uniqueidentifier = NULL, @GFromInvID uniqueidentifier = NULL,
    @GToInvID uniqueidentifier = NULL, @GSaleRequestID uniqueidentifier = NULL, @CenterProjectId1 uniqueidentifier = NULL,
    @CenterProjectId2 uniqueidentifier = NULL, @MasrafUnitId uniqueidentifier = NULL, @GTafzilID uniqueidentifier = NULL,
    @GTafzilID5 uniqueidentifier = NULL, @GTafzilID6 uniqueidentifier = NULL
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO TransferRequest (GTransferRequestID, TransferRequestNo, TransferRequestDate, Description, RegDate, RegTime, CreatedBy,
        CreatedDate, LastUpdatedBy, LastUpdatedDate, OkBy, OkDate, FinalStatusCode, FinancialYear, AtfNo, GCompanyID, GFromInvID,
        GToInvID, GSaleRequestID, CenterProjectId1, CenterProjectId2, MasrafUnitId, GTafzilID, GTafzilID5, GTafzilID6)
    VALUES (@GID, @TransferRequestNo, @TransferRequestDate, @Description, @RegDate, @RegTime, @CreatedBy,
        @CreatedDate, @LastUpdatedBy, @LastUpdatedDate, @OkBy, @OkDate, @FinalStatusCode, @FinancialYear, @AtfNo, @GCompanyID, @GFromInvID,
        @GToInvID, @GSaleRequestID, @CenterProjectId1, @CenterProjectId2, @MasrafUnitId, @GTafzilID, @GTafzilID5, @GTafzilID6)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_TransferRequestSelect
    @GTransferRequestID uniqueidentifier
AS
    SELECT * FROM View_TransferRequest WHERE GTransferRequestID = @GTransferRequestID
GO

CREATE PROCEDURE usp_TransferRequestSelectByGToInvIDTop
    @GToInvID uniqueidentifier
AS
    SELECT TOP 1 GTransferRequestID FROM TransferRequest WHERE GToInvID = @GToInvID
GO

CREATE PROCEDURE usp_TransferRequestSelectByGFromInvIDTop
    @GFromInvID uniqueidentifier
AS
    SELECT TOP 1 GTransferRequestID FROM TransferRequest WHERE GFromInvID = @GFromInvID
GO

CREATE PROCEDURE usp_TransferRequestUpdate
    @GTransferRequestID uniqueidentifier, @TransferRequestNo nvarchar(50), @TransferRequestDate nvarchar(10),
    @Description nvarchar(500), @CreatedBy nvarchar(50), @CreatedDate nvarchar(30), @LastUpdatedBy nvarchar(50),
    @LastUpdatedDate nvarchar(30), @OkBy nvarchar(50), @OkDate nvarchar(30), @FinalStatusCode tinyint = NULL,
    @FinancialYear int = NULL, @AtfNo nvarchar(50), @GCompanyID uniqueidentifier = NULL, @GFromInvID uniqueidentifier = NULL,
    @GToInvID uniqueidentifier = NULL, @GSaleRequestID uniqueidentifier = NULL, @CenterProjectId1 uniqueidentifier = NULL,
    @CenterProjectId2 uniqueidentifier = NULL, @MasrafUnitId uniqueidentifier = NULL, @GTafzilID uniqueidentifier = NULL,
    @GTafzilID5 uniqueidentifier = NULL, @GTafzilID6 uniqueidentifier = NULL
AS
    UPDATE TransferRequest SET TransferRequestNo = @TransferRequestNo, TransferRequestDate = @TransferRequestDate,
        Description = @Description, CreatedBy = @CreatedBy, CreatedDate = @CreatedDate, LastUpdatedBy = @LastUpdatedBy,
        LastUpdatedDate = @LastUpdatedDate, OkBy = @OkBy, OkDate = @OkDate, FinalStatusCode = @FinalStatusCode,
        FinancialYear = @FinancialYear, AtfNo = @AtfNo, GCompanyID = @GCompanyID, GFromInvID = @GFromInvID, GToInvID = @GToInvID,
        GSaleRequestID = @GSaleRequestID, CenterProjectId1 = @CenterProjectId1, CenterProjectId2 = @CenterProjectId2,
        MasrafUnitId = @MasrafUnitId, GTafzilID = @GTafzilID, GTafzilID5 = @GTafzilID5, GTafzilID6 = @GTafzilID6
    WHERE GTransferRequestID = @GTransferRequestID
GO

CREATE PROCEDURE usp_TransferRequestDelete
    @GTransferRequestID uniqueidentifier
AS
    DELETE FROM TransferRequest WHERE GTransferRequestID = @GTransferRequestID
GO

-- Items of a transfer request (TransferRequestItemsDAL)
CREATE TABLE TransferRequestItems (
    TransferRequestItemID int IDENTITY(1,1) NOT NULL,
    GTransferRequestItemID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GTransferRequestID uniqueidentifier NOT NULL,
    GKalaID uniqueidentifier NULL,
    GInvId uniqueidentifier NULL,
    Quantityv1 decimal(18, 4) NOT NULL DEFAULT 0,
    ApproveAmount decimal(18, 4) NOT NULL DEFAULT 0,
    QualityCode tinyint NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(18, 4) NULL,
    RadyabiNo nvarchar(50) NULL,
    SefareshNo nvarchar(50) NULL,
    GCompanyID uniqueidentifier NULL,
    GSaleRequestID uniqueidentifier NULL,
    CenterProjectId1 uniqueidentifier NULL,
    CenterProjectId2 uniqueidentifier NULL,
    MasrafUnitId uniqueidentifier NULL,
    TransferItemsDesc nvarchar(500) NULL,
    BasisTransferType int NULL,
    GBasisTransferID uniqueidentifier NULL,
    BasisTransferCode nvarchar(50) NULL
)
GO

CREATE PROCEDURE usp_TransferRequestItemsInsert
    @GTransferRequestID uniqueidentifier, @BasisTransferType int, @GBasisTransferID uniqueidentifier, @BasisTransferCode nvarchar(50),
    @Quantityv1 decimal(18, 4), @ApproveAmount decimal(18, 4), @QualityCode tinyint, @GKalaSecUnitID uniqueidentifier,
    @SecUnitQuantity decimal(18, 4), @RadyabiNo nvarchar(50), @SefareshNo nvarchar(50), @GCompanyID uniqueidentifier,
    @GKalaID uniqueidentifier, @GInvId uniqueidentifier, @GSaleRequestID uniqueidentifier, @CenterProjectId1 uniqueidentifier,
    @CenterProjectId2 uniqueidentifier, @MasrafUnitId uniqueidentifier, @TransferItemsDesc nvarchar(500)
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO TransferRequestItems (GTransferRequestItemID, GTransferRequestID, BasisTransferType, GBasisTransferID, BasisTransferCode,
        Quantityv1, ApproveAmount, QualityCode, GKalaSecUnitID, SecUnitQuantity, RadyabiNo, SefareshNo, GCompanyID, GKalaID, GInvId,
        GSaleRequestID, CenterProjectId1, CenterProjectId2, MasrafUnitId, TransferItemsDesc)
    VALUES (@GID, @GTransferRequestID, @BasisTransferType, @GBasisTransferID, @BasisTransferCode,
        @Quantityv1, @ApproveAmount, @QualityCode, @GKalaSecUnitID, @SecUnitQuantity, @RadyabiNo, @SefareshNo, @GCompanyID, @GKalaID, @GInvId,
        @GSaleRequestID, @CenterProjectId1, @CenterProjectId2, @MasrafUnitId, @TransferItemsDesc)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_TransferRequestItemsSelectByGTransferRequestID
    @GTransferRequestID uniqueidentifier
AS
    SELECT RI.*, K.code1 AS Code1, K.name1 AS Name1, K.code2 AS Code2, K.name2 AS Name2, K.code3 AS Code3, K.name3 AS Name3,
        K.code4 AS Code4, K.name4 AS Name4, K.code5 AS Code5, K.name5 AS Name5, K.code6 AS Code6, K.name6 AS Name6,
        K.KalaDesc, K.KalaDesc2, K.KalaDesc3, K.KalaDesc4, K.KalaNo, K.KalaName, K.vahed1, SU.SecUnitName, I.InvCode, I.InvName,
        SR.SaleRequestNo, SRC.CustName AS SaleReqCustName,
        CAST(NULL AS nvarchar(50)) AS VcpCode1, CAST(NULL AS nvarchar(200)) AS VcpName1, CAST(NULL AS nvarchar(50)) AS VcpCode2,
        CAST(NULL AS nvarchar(200)) AS VcpName2, MU.MasrafUnitCode, MU.MasrafUnitName
    FROM TransferRequestItems AS RI LEFT OUTER JOIN View_KalaServiceWithGroup AS K ON RI.GKalaID = K.GKalaID
        LEFT OUTER JOIN tblSecondaryUnits AS SU ON RI.GKalaSecUnitID = SU.GSecUnitID
        LEFT OUTER JOIN tblInv AS I ON RI.GInvId = I.GInvID
        LEFT OUTER JOIN MasrafUnit AS MU ON RI.MasrafUnitId = MU.MasrafUnitId
        LEFT OUTER JOIN SaleRequestMaster AS SR ON RI.GSaleRequestID = SR.GSaleRequestMasterID
        LEFT OUTER JOIN tblCustomer AS SRC ON SR.GCustomerID = SRC.GCustomerID
    WHERE RI.GTransferRequestID = @GTransferRequestID
    ORDER BY RI.TransferRequestItemID
GO

CREATE PROCEDURE usp_TransferRequestItemsSelectByGKalaIDTop
    @GKalaID uniqueidentifier
AS
    SELECT TOP 1 GTransferRequestItemID FROM TransferRequestItems WHERE GKalaID = @GKalaID
GO

CREATE PROCEDURE usp_TransferRequestItemsDeleteByGTransferRequestID
    @GTransferRequestID uniqueidentifier
AS
    DELETE FROM TransferRequestItems WHERE GTransferRequestID = @GTransferRequestID
GO

-- Links of a transfer to the rows of its accounting voucher (TransferToSanadradDAL)
CREATE TABLE TransferToSanadrad (
    GTransferToSanadradID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyID uniqueidentifier NULL,
    GTransferID uniqueidentifier NULL,
    GSanadradID uniqueidentifier NULL,
    GSanadID uniqueidentifier NULL
)
GO

CREATE PROCEDURE usp_TransferToSanadradInsert
    @GCompanyID uniqueidentifier, @GTransferID uniqueidentifier, @GSanadradID uniqueidentifier, @GSanadID uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO TransferToSanadrad (GTransferToSanadradID, GCompanyID, GTransferID, GSanadradID, GSanadID)
    VALUES (@GID, @GCompanyID, @GTransferID, @GSanadradID, @GSanadID)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_TransferToSanadradSelect
    @GTransferToSanadradID uniqueidentifier
AS
    SELECT * FROM TransferToSanadrad WHERE GTransferToSanadradID = @GTransferToSanadradID
GO

CREATE PROCEDURE usp_TransferToSanadradSelectByGTransferID
    @GTransferID uniqueidentifier
AS
    SELECT * FROM TransferToSanadrad WHERE GTransferID = @GTransferID
GO

CREATE PROCEDURE usp_TransferToSanadradSelectByGTransferIDTop
    @GTransferID uniqueidentifier
AS
    SELECT TOP 1 GTransferToSanadradID FROM TransferToSanadrad WHERE GTransferID = @GTransferID
GO

CREATE PROCEDURE usp_TransferToSanadradSelectAll
AS
    SELECT * FROM TransferToSanadrad
GO

CREATE PROCEDURE usp_TransferToSanadradUpdate
    @GTransferToSanadradID uniqueidentifier, @GCompanyID uniqueidentifier, @GTransferID uniqueidentifier,
    @GSanadradID uniqueidentifier, @GSanadID uniqueidentifier
AS
    UPDATE TransferToSanadrad SET GCompanyID = @GCompanyID, GTransferID = @GTransferID, GSanadradID = @GSanadradID, GSanadID = @GSanadID
    WHERE GTransferToSanadradID = @GTransferToSanadradID
GO

CREATE PROCEDURE usp_TransferToSanadradDelete
    @GTransferToSanadradID uniqueidentifier
AS
    DELETE FROM TransferToSanadrad WHERE GTransferToSanadradID = @GTransferToSanadradID
GO

CREATE PROCEDURE usp_TransferToSanadradDeleteByGTransferID
    @GTransferID uniqueidentifier
AS
    DELETE FROM TransferToSanadrad WHERE GTransferID = @GTransferID
GO

-- Exchanges of data between sites (SystemTransferDAL) and the tables each one carries (SystemTransferItemDAL)
CREATE TABLE SystemTransfer (
    GSystemTransferID uniqueidentifier NOT NULL PRIMARY KEY,
    SystemTransferCode nvarchar(50) NULL,
    SystemTransferName nvarchar(200) NULL
)
GO

CREATE PROCEDURE usp_SystemTransferInsert
    @GSystemTransferID uniqueidentifier, @SystemTransferCode nvarchar(50), @SystemTransferName nvarchar(200)
AS
    INSERT INTO SystemTransfer (GSystemTransferID, SystemTransferCode, SystemTransferName)
    VALUES (@GSystemTransferID, @SystemTransferCode, @SystemTransferName)
GO

CREATE PROCEDURE usp_SystemTransferSelect
    @GSystemTransferID uniqueidentifier
AS
    SELECT GSystemTransferID, SystemTransferCode, SystemTransferName FROM SystemTransfer WHERE GSystemTransferID = @GSystemTransferID
GO

CREATE PROCEDURE usp_SystemTransferSelectAll
AS
    SELECT GSystemTransferID, SystemTransferCode, SystemTransferName FROM SystemTransfer ORDER BY SystemTransferCode
GO

CREATE PROCEDURE usp_SystemTransferUpdate
    @GSystemTransferID uniqueidentifier, @SystemTransferCode nvarchar(50), @SystemTransferName nvarchar(200)
AS
    UPDATE SystemTransfer SET SystemTransferCode = @SystemTransferCode, SystemTransferName = @SystemTransferName
    WHERE GSystemTransferID = @GSystemTransferID
GO

CREATE PROCEDURE usp_SystemTransferDelete
    @GSystemTransferID uniqueidentifier
AS
    DELETE FROM SystemTransfer WHERE GSystemTransferID = @GSystemTransferID
GO

CREATE TABLE SystemTransferItem (
    GSystemTransferItemID uniqueidentifier NOT NULL PRIMARY KEY,
    GSystemTransferID uniqueidentifier NOT NULL,
    TransferTablePriority int NOT NULL DEFAULT 0,
    TransferTableName nvarchar(100) NULL,
    PKFieldName nvarchar(100) NULL,
    ParentTransferTableName nvarchar(500) NULL,
    TableFileName nvarchar(200) NULL,
    TableType tinyint NOT NULL DEFAULT 0,
    TableDateName nvarchar(100) NULL,
    TableDateType tinyint NOT NULL DEFAULT 0
)
GO

CREATE PROCEDURE usp_SystemTransferItemInsert
    @GSystemTransferItemID uniqueidentifier, @GSystemTransferID uniqueidentifier, @TransferTablePriority int,
    @TransferTableName nvarchar(100), @PKFieldName nvarchar(100), @ParentTransferTableName nvarchar(500),
    @TableFileName nvarchar(200), @TableType tinyint, @TableDateName nvarchar(100), @TableDateType tinyint
AS
    INSERT INTO SystemTransferItem (GSystemTransferItemID, GSystemTransferID, TransferTablePriority, TransferTableName, PKFieldName,
        ParentTransferTableName, TableFileName, TableType, TableDateName, TableDateType)
    VALUES (@GSystemTransferItemID, @GSystemTransferID, @TransferTablePriority, @TransferTableName, @PKFieldName,
        @ParentTransferTableName, @TableFileName, @TableType, @TableDateName, @TableDateType)
GO

CREATE PROCEDURE usp_SystemTransferItemSelect
    @GSystemTransferItemID uniqueidentifier
AS
    SELECT * FROM SystemTransferItem WHERE GSystemTransferItemID = @GSystemTransferItemID
GO

CREATE PROCEDURE usp_SystemTransferItemSelectByGSystemTransferIDTop
    @GSystemTransferID uniqueidentifier
AS
    SELECT TOP 1 GSystemTransferItemID FROM SystemTransferItem WHERE GSystemTransferID = @GSystemTransferID
GO

CREATE PROCEDURE usp_SystemTransferItemSelectAll
AS
    SELECT * FROM SystemTransferItem ORDER BY TransferTablePriority
GO

CREATE PROCEDURE usp_SystemTransferItemUpdate
    @GSystemTransferItemID uniqueidentifier, @GSystemTransferID uniqueidentifier, @TransferTablePriority int,
    @TransferTableName nvarchar(100), @PKFieldName nvarchar(100), @ParentTransferTableName nvarchar(500),
    @TableFileName nvarchar(200), @TableType tinyint, @TableDateName nvarchar(100), @TableDateType tinyint
AS
    UPDATE SystemTransferItem SET GSystemTransferID = @GSystemTransferID, TransferTablePriority = @TransferTablePriority,
        TransferTableName = @TransferTableName, PKFieldName = @PKFieldName, ParentTransferTableName = @ParentTransferTableName,
        TableFileName = @TableFileName, TableType = @TableType, TableDateName = @TableDateName, TableDateType = @TableDateType
    WHERE GSystemTransferItemID = @GSystemTransferItemID
GO

CREATE PROCEDURE usp_SystemTransferItemDelete
    @GSystemTransferItemID uniqueidentifier
AS
    DELETE FROM SystemTransferItem WHERE GSystemTransferItemID = @GSystemTransferItemID
GO

CREATE PROCEDURE usp_SystemTransferItemDeleteByGSystemTransferID
    @GSystemTransferID uniqueidentifier
AS
    DELETE FROM SystemTransferItem WHERE GSystemTransferID = @GSystemTransferID
GO
