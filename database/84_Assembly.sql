-- Assembly and disassembly documents (Montaj, KalaAssembly) with their products and consumed parts, goods sent to
-- and received back from a contractor (ShippingToMC, ReceiveFromMC) with their rows, contractors and their rates.

-- Assembly documents (MontajDAL)
CREATE TABLE Montaj (
    MontajID int IDENTITY(1,1) NOT NULL,
    GMontajID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    MontajNo nvarchar(50) NULL,
    MontajAtf nvarchar(50) NULL,
    MontajDate nvarchar(10) NULL,
    MontajDescription nvarchar(500) NULL,
    IsMontaj bit NOT NULL DEFAULT 0,
    GSanadID uniqueidentifier NULL,
    OperKind tinyint NULL,
    GOperID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    FinancialYear int NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(30) NULL,
    LastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(30) NULL,
    StatusCode tinyint NULL
)
GO

CREATE VIEW View_Montaj
AS
SELECT M.*, dbo.FinalStatus.Title AS StatusName
FROM dbo.Montaj AS M LEFT OUTER JOIN dbo.FinalStatus ON M.StatusCode = dbo.FinalStatus.Code
GO

CREATE PROCEDURE usp_MontajInsert
    @MontajNo nvarchar(50), @MontajAtf nvarchar(50), @MontajDate nvarchar(10), @MontajDescription nvarchar(500),
    @IsMontaj bit, @GSanadID uniqueidentifier, @OperKind tinyint, @GOperID uniqueidentifier, @GCompanyID uniqueidentifier,
    @FinancialYear int, @CreatedBy uniqueidentifier, @CreatedDate nvarchar(30), @LastUpdatedBy uniqueidentifier = NULL,
    @LastUpdatedDate nvarchar(30), @StatusCode tinyint
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO Montaj (GMontajID, MontajNo, MontajAtf, MontajDate, MontajDescription, IsMontaj, GSanadID, OperKind, GOperID,
        GCompanyID, FinancialYear, CreatedBy, CreatedDate, LastUpdatedBy, LastUpdatedDate, StatusCode)
    VALUES (@GID, @MontajNo, @MontajAtf, @MontajDate, @MontajDescription, @IsMontaj, @GSanadID, @OperKind, @GOperID,
        @GCompanyID, @FinancialYear, @CreatedBy, @CreatedDate, @LastUpdatedBy, @LastUpdatedDate, @StatusCode)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_MontajSelect
    @GMontajID uniqueidentifier
AS
    SELECT * FROM View_Montaj WHERE GMontajID = @GMontajID
GO

CREATE PROCEDURE usp_MontajSelectAll
    @FinancialYear int
AS
    SELECT * FROM View_Montaj WHERE FinancialYear = @FinancialYear ORDER BY MontajNo
GO

CREATE PROCEDURE usp_MontajUpdate
    @GMontajID uniqueidentifier, @MontajNo nvarchar(50), @MontajAtf nvarchar(50), @MontajDate nvarchar(10),
    @MontajDescription nvarchar(500), @IsMontaj bit, @GSanadID uniqueidentifier, @OperKind tinyint, @GOperID uniqueidentifier,
    @GCompanyID uniqueidentifier, @FinancialYear int, @CreatedBy uniqueidentifier, @CreatedDate nvarchar(30),
    @LastUpdatedBy uniqueidentifier, @LastUpdatedDate nvarchar(30), @StatusCode tinyint
AS
    UPDATE Montaj SET MontajNo = @MontajNo, MontajAtf = @MontajAtf, MontajDate = @MontajDate, MontajDescription = @MontajDescription,
        IsMontaj = @IsMontaj, GSanadID = @GSanadID, OperKind = @OperKind, GOperID = @GOperID, GCompanyID = @GCompanyID,
        FinancialYear = @FinancialYear, CreatedBy = @CreatedBy, CreatedDate = @CreatedDate, LastUpdatedBy = @LastUpdatedBy,
        LastUpdatedDate = @LastUpdatedDate, StatusCode = @StatusCode
    WHERE GMontajID = @GMontajID
GO

CREATE PROCEDURE usp_MontajDelete
    @GMontajID uniqueidentifier
AS
    DELETE FROM Montaj WHERE GMontajID = @GMontajID
GO

-- Products of an assembly document (MontajProductDAL) and the parts it consumed (MontajConsumDAL).
-- Sales requests are not part of this database: SaleRequestNo is empty.
CREATE TABLE MontajProduct (
    MontajProductID int IDENTITY(1,1) NOT NULL,
    GMontajProductID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GMontajID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    Quantity decimal(18, 4) NOT NULL DEFAULT 0,
    CostPrice decimal(18, 4) NOT NULL DEFAULT 0,
    GCompanyID uniqueidentifier NULL,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0,
    GSaleRequestId uniqueidentifier NULL,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(18, 4) NOT NULL DEFAULT 0,
    TotalPrice decimal(18, 4) NOT NULL DEFAULT 0
)
GO

CREATE TABLE MontajConsum (
    MontajConsumID int IDENTITY(1,1) NOT NULL,
    GMontajConsumID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GMontajID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    Quantity decimal(18, 4) NOT NULL DEFAULT 0,
    GCompanyID uniqueidentifier NULL,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0,
    GSaleRequestId uniqueidentifier NULL,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(18, 4) NOT NULL DEFAULT 0,
    TotalPrice decimal(18, 4) NOT NULL DEFAULT 0
)
GO

CREATE PROCEDURE usp_MontajProductInsert
    @GMontajID uniqueidentifier, @GKalaID uniqueidentifier, @GInvID uniqueidentifier, @Quantity decimal(18, 4),
    @CostPrice decimal(18, 4), @GCompanyID uniqueidentifier, @UnitPrice decimal(18, 4), @GSaleRequestId uniqueidentifier,
    @SefareshNo nvarchar(50), @RadyabiNo nvarchar(50), @GkalaSecUnitID uniqueidentifier, @SecUnitQuantity decimal(18, 4),
    @TotalPrice decimal(18, 4)
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO MontajProduct (GMontajProductID, GMontajID, GKalaID, GInvID, Quantity, CostPrice, GCompanyID, UnitPrice,
        GSaleRequestId, SefareshNo, RadyabiNo, GKalaSecUnitID, SecUnitQuantity, TotalPrice)
    VALUES (@GID, @GMontajID, @GKalaID, @GInvID, @Quantity, @CostPrice, @GCompanyID, @UnitPrice,
        NULLIF(@GSaleRequestId, '00000000-0000-0000-0000-000000000000'), @SefareshNo, @RadyabiNo, @GkalaSecUnitID,
        @SecUnitQuantity, @TotalPrice)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_MontajProductSelectByGMontajID
    @GMontajID uniqueidentifier
AS
    SELECT P.*, CAST(NULL AS nvarchar(50)) AS SaleRequestNo, K.barCode AS BarCode, K.FaniNo, K.KalaName, K.KalaNo, K.Vahed1,
        K.SerialForce, I.InvCode, I.InvName, U.SecUnitName
    FROM MontajProduct AS P LEFT OUTER JOIN tblKala AS K ON P.GKalaID = K.GKalaID
        LEFT OUTER JOIN tblInv AS I ON P.GInvID = I.GInvID LEFT OUTER JOIN tblSecondaryUnits AS U ON P.GKalaSecUnitID = U.GSecUnitID
    WHERE P.GMontajID = @GMontajID ORDER BY P.MontajProductID
GO

CREATE PROCEDURE usp_MontajProductDeleteByGMontajID
    @GMontajID uniqueidentifier
AS
    DELETE FROM MontajProduct WHERE GMontajID = @GMontajID
GO

CREATE PROCEDURE usp_MontajConsumInsert
    @GMontajID uniqueidentifier, @GKalaID uniqueidentifier, @GInvID uniqueidentifier, @Quantity decimal(18, 4),
    @GCompanyID uniqueidentifier, @UnitPrice decimal(18, 4), @GSaleRequestId uniqueidentifier, @SefareshNo nvarchar(50),
    @RadyabiNo nvarchar(50), @GkalaSecUnitID uniqueidentifier, @SecUnitQuantity decimal(18, 4), @TotalPrice decimal(18, 4)
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO MontajConsum (GMontajConsumID, GMontajID, GKalaID, GInvID, Quantity, GCompanyID, UnitPrice,
        GSaleRequestId, SefareshNo, RadyabiNo, GKalaSecUnitID, SecUnitQuantity, TotalPrice)
    VALUES (@GID, @GMontajID, @GKalaID, @GInvID, @Quantity, @GCompanyID, @UnitPrice,
        NULLIF(@GSaleRequestId, '00000000-0000-0000-0000-000000000000'), @SefareshNo, @RadyabiNo, @GkalaSecUnitID,
        @SecUnitQuantity, @TotalPrice)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_MontajConsumSelectByGMontajID
    @GMontajID uniqueidentifier
AS
    SELECT C.*, CAST(NULL AS nvarchar(50)) AS SaleRequestNo, K.barCode AS BarCode, K.FaniNo, K.KalaName, K.KalaNo, K.Vahed1,
        K.SerialForce, I.InvCode, I.InvName, U.SecUnitName
    FROM MontajConsum AS C LEFT OUTER JOIN tblKala AS K ON C.GKalaID = K.GKalaID
        LEFT OUTER JOIN tblInv AS I ON C.GInvID = I.GInvID LEFT OUTER JOIN tblSecondaryUnits AS U ON C.GKalaSecUnitID = U.GSecUnitID
    WHERE C.GMontajID = @GMontajID ORDER BY C.MontajConsumID
GO

CREATE PROCEDURE usp_MontajConsumDeleteByGMontajID
    @GMontajID uniqueidentifier
AS
    DELETE FROM MontajConsum WHERE GMontajID = @GMontajID
GO

-- Item assembly and disassembly documents (KalaAssemblyDAL) and their rows (KalaAssemblyProductDAL)
CREATE TABLE KalaAssembly (
    KalaAssemblyID int IDENTITY(1,1) NOT NULL,
    GKalaAssemblyID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    KalaAssemblyNo nvarchar(50) NULL,
    KalaAssemblyAtf nvarchar(50) NULL,
    KalaAssemblyDate nvarchar(10) NULL,
    KalaAssemblyDescription nvarchar(500) NULL,
    IsMontaj bit NOT NULL DEFAULT 0,
    IsHamgen bit NOT NULL DEFAULT 0,
    GSanadID uniqueidentifier NULL,
    OperKind tinyint NULL,
    GOperID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL,
    FinancialYear int NULL,
    CreatedBy uniqueidentifier NULL,
    CreatedDate nvarchar(30) NULL,
    LastUpdatedBy uniqueidentifier NULL,
    LastUpdatedDate nvarchar(30) NULL,
    StatusCode tinyint NULL
)
GO

CREATE VIEW View_KalaAssembly
AS
SELECT KA.*, dbo.FinalStatus.Title AS StatusName
FROM dbo.KalaAssembly AS KA LEFT OUTER JOIN dbo.FinalStatus ON KA.StatusCode = dbo.FinalStatus.Code
GO

CREATE PROCEDURE usp_KalaAssemblyInsert
    @KalaAssemblyNo nvarchar(50), @KalaAssemblyAtf nvarchar(50), @KalaAssemblyDate nvarchar(10),
    @KalaAssemblyDescription nvarchar(500), @IsMontaj bit, @IsHamgen bit, @GSanadID uniqueidentifier, @OperKind tinyint,
    @GOperID uniqueidentifier, @GCompanyID uniqueidentifier, @FinancialYear int, @CreatedBy uniqueidentifier,
    @CreatedDate nvarchar(30), @LastUpdatedBy uniqueidentifier = NULL, @LastUpdatedDate nvarchar(30), @StatusCode tinyint
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO KalaAssembly (GKalaAssemblyID, KalaAssemblyNo, KalaAssemblyAtf, KalaAssemblyDate, KalaAssemblyDescription, IsMontaj,
        IsHamgen, GSanadID, OperKind, GOperID, GCompanyID, FinancialYear, CreatedBy, CreatedDate, LastUpdatedBy, LastUpdatedDate, StatusCode)
    VALUES (@GID, @KalaAssemblyNo, @KalaAssemblyAtf, @KalaAssemblyDate, @KalaAssemblyDescription, @IsMontaj,
        @IsHamgen, @GSanadID, @OperKind, @GOperID, @GCompanyID, @FinancialYear, @CreatedBy, @CreatedDate, @LastUpdatedBy, @LastUpdatedDate, @StatusCode)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_KalaAssemblySelect
    @GKalaAssemblyID uniqueidentifier
AS
    SELECT * FROM View_KalaAssembly WHERE GKalaAssemblyID = @GKalaAssemblyID
GO

CREATE PROCEDURE usp_KalaAssemblySelectAll
    @FinancialYear int
AS
    SELECT * FROM View_KalaAssembly WHERE FinancialYear = @FinancialYear ORDER BY KalaAssemblyNo
GO

CREATE PROCEDURE usp_KalaAssemblyUpdate
    @GKalaAssemblyID uniqueidentifier, @KalaAssemblyNo nvarchar(50), @KalaAssemblyAtf nvarchar(50), @KalaAssemblyDate nvarchar(10),
    @KalaAssemblyDescription nvarchar(500), @IsMontaj bit, @IsHamgen bit, @GSanadID uniqueidentifier, @OperKind tinyint,
    @GOperID uniqueidentifier, @GCompanyID uniqueidentifier, @FinancialYear int, @CreatedBy uniqueidentifier,
    @CreatedDate nvarchar(30), @LastUpdatedBy uniqueidentifier, @LastUpdatedDate nvarchar(30), @StatusCode tinyint
AS
    UPDATE KalaAssembly SET KalaAssemblyNo = @KalaAssemblyNo, KalaAssemblyAtf = @KalaAssemblyAtf, KalaAssemblyDate = @KalaAssemblyDate,
        KalaAssemblyDescription = @KalaAssemblyDescription, IsMontaj = @IsMontaj, IsHamgen = @IsHamgen, GSanadID = @GSanadID,
        OperKind = @OperKind, GOperID = @GOperID, GCompanyID = @GCompanyID, FinancialYear = @FinancialYear, CreatedBy = @CreatedBy,
        CreatedDate = @CreatedDate, LastUpdatedBy = @LastUpdatedBy, LastUpdatedDate = @LastUpdatedDate, StatusCode = @StatusCode
    WHERE GKalaAssemblyID = @GKalaAssemblyID
GO

CREATE PROCEDURE usp_KalaAssemblyDelete
    @GKalaAssemblyID uniqueidentifier
AS
    DELETE FROM KalaAssembly WHERE GKalaAssemblyID = @GKalaAssemblyID
GO

CREATE TABLE KalaAssemblyProduct (
    KalaAssemblyProductID int IDENTITY(1,1) NOT NULL,
    GKalaAssemblyProductID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GKalaAssemblyID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    Quantity decimal(18, 4) NOT NULL DEFAULT 0,
    CostPrice decimal(18, 4) NOT NULL DEFAULT 0,
    GCompanyID uniqueidentifier NULL,
    UnitPrice decimal(18, 4) NOT NULL DEFAULT 0,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL,
    GKalaSecUnitID uniqueidentifier NULL,
    SecUnitQuantity decimal(18, 4) NOT NULL DEFAULT 0,
    TotalPrice decimal(18, 4) NOT NULL DEFAULT 0
)
GO

CREATE VIEW View_KalaAssemblyProduct
AS
SELECT P.*, K.barCode AS BarCode, K.FaniNo, K.KalaName, K.KalaNo, K.Vahed1, K.SerialForce, I.InvCode, I.InvName, U.SecUnitName
FROM dbo.KalaAssemblyProduct AS P LEFT OUTER JOIN dbo.tblKala AS K ON P.GKalaID = K.GKalaID
    LEFT OUTER JOIN dbo.tblInv AS I ON P.GInvID = I.GInvID LEFT OUTER JOIN dbo.tblSecondaryUnits AS U ON P.GKalaSecUnitID = U.GSecUnitID
GO

CREATE PROCEDURE usp_KalaAssemblyProductInsert
    @GKalaAssemblyID uniqueidentifier, @GKalaID uniqueidentifier, @GInvID uniqueidentifier, @Quantity decimal(18, 4),
    @CostPrice decimal(18, 4), @GCompanyID uniqueidentifier, @UnitPrice decimal(18, 4), @SefareshNo nvarchar(50),
    @RadyabiNo nvarchar(50), @GkalaSecUnitID uniqueidentifier, @SecUnitQuantity decimal(18, 4), @TotalPrice decimal(18, 4)
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO KalaAssemblyProduct (GKalaAssemblyProductID, GKalaAssemblyID, GKalaID, GInvID, Quantity, CostPrice, GCompanyID,
        UnitPrice, SefareshNo, RadyabiNo, GKalaSecUnitID, SecUnitQuantity, TotalPrice)
    VALUES (@GID, @GKalaAssemblyID, @GKalaID, @GInvID, @Quantity, @CostPrice, @GCompanyID,
        @UnitPrice, @SefareshNo, @RadyabiNo, @GkalaSecUnitID, @SecUnitQuantity, @TotalPrice)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_KalaAssemblyProductSelect
    @GKalaAssemblyProductID uniqueidentifier
AS
    SELECT * FROM View_KalaAssemblyProduct WHERE GKalaAssemblyProductID = @GKalaAssemblyProductID
GO

CREATE PROCEDURE usp_KalaAssemblyProductSelectByKalaAssemblyProductId
    @KalaAssemblyProductID int
AS
    SELECT * FROM View_KalaAssemblyProduct WHERE KalaAssemblyProductID = @KalaAssemblyProductID
GO

CREATE PROCEDURE usp_KalaAssemblyProductSelectByGKalaID
    @GKalaID uniqueidentifier
AS
    SELECT * FROM View_KalaAssemblyProduct WHERE GKalaID = @GKalaID ORDER BY KalaAssemblyProductID
GO

CREATE PROCEDURE usp_KalaAssemblyProductSelectByGKalaAssemblyID
    @GKalaAssemblyID uniqueidentifier
AS
    SELECT * FROM View_KalaAssemblyProduct WHERE GKalaAssemblyID = @GKalaAssemblyID ORDER BY KalaAssemblyProductID
GO

CREATE PROCEDURE usp_KalaAssemblyProductSelectByGKalaIDTop
    @GKalaID uniqueidentifier
AS
    SELECT TOP 1 GKalaAssemblyProductID FROM KalaAssemblyProduct WHERE GKalaID = @GKalaID
GO

CREATE PROCEDURE usp_KalaAssemblyProductSelectByGKalaAssemblyIDTop
    @GKalaAssemblyID uniqueidentifier
AS
    SELECT TOP 1 GKalaAssemblyProductID FROM KalaAssemblyProduct WHERE GKalaAssemblyID = @GKalaAssemblyID
GO

CREATE PROCEDURE usp_KalaAssemblyProductSelectAll
AS
    SELECT * FROM View_KalaAssemblyProduct ORDER BY KalaAssemblyProductID
GO

CREATE PROCEDURE usp_KalaAssemblyProductUpdate
    @GKalaAssemblyProductID uniqueidentifier, @GKalaAssemblyID uniqueidentifier, @GKalaID uniqueidentifier, @GInvID uniqueidentifier,
    @Quantity decimal(18, 4), @CostPrice decimal(18, 4), @GCompanyID uniqueidentifier, @UnitPrice decimal(18, 4),
    @SefareshNo nvarchar(50), @RadyabiNo nvarchar(50), @TotalPrice decimal(18, 4)
AS
    UPDATE KalaAssemblyProduct SET GKalaAssemblyID = @GKalaAssemblyID, GKalaID = @GKalaID, GInvID = @GInvID, Quantity = @Quantity,
        CostPrice = @CostPrice, GCompanyID = @GCompanyID, UnitPrice = @UnitPrice, SefareshNo = @SefareshNo, RadyabiNo = @RadyabiNo,
        TotalPrice = @TotalPrice
    WHERE GKalaAssemblyProductID = @GKalaAssemblyProductID
GO

CREATE PROCEDURE usp_KalaAssemblyProductDelete
    @GKalaAssemblyProductID uniqueidentifier
AS
    DELETE FROM KalaAssemblyProduct WHERE GKalaAssemblyProductID = @GKalaAssemblyProductID
GO

CREATE PROCEDURE usp_KalaAssemblyProductDeleteByGKalaID
    @GKalaID uniqueidentifier
AS
    DELETE FROM KalaAssemblyProduct WHERE GKalaID = @GKalaID
GO

CREATE PROCEDURE usp_KalaAssemblyProductDeleteByGKalaAssemblyID
    @GKalaAssemblyID uniqueidentifier
AS
    DELETE FROM KalaAssemblyProduct WHERE GKalaAssemblyID = @GKalaAssemblyID
GO

-- Goods sent to a contractor (ShippingToMCDAL) and their rows (ShippingToMCDetailDAL)
CREATE TABLE ShippingToMC (
    ShippingToMCID int IDENTITY(1,1) NOT NULL,
    GShippingToMCID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    ShippingToMCNo nvarchar(50) NULL,
    ShippingToMCDate nvarchar(10) NULL,
    ShippingToMCAtf nvarchar(50) NULL,
    IsPersonel bit NOT NULL DEFAULT 0,
    GCustomerID uniqueidentifier NULL,
    SDescription nvarchar(500) NULL,
    GFormulaID uniqueidentifier NULL,
    Quantity decimal(18, 4) NOT NULL DEFAULT 0,
    GSecUnitID uniqueidentifier NULL,
    SecQuantity decimal(18, 4) NOT NULL DEFAULT 0
)
GO

CREATE VIEW View_ShippingToMC
AS
SELECT H.*, C.CustNo, C.CustName FROM dbo.ShippingToMC AS H LEFT OUTER JOIN dbo.tblCustomer AS C ON H.GCustomerID = C.GCustomerID
GO

CREATE PROCEDURE usp_ShippingToMCInsert
    @ShippingToMCNo nvarchar(50), @ShippingToMCDate nvarchar(10), @ShippingToMCAtf nvarchar(50), @IsPersonel bit, @GCustomerID uniqueidentifier,
    @SDescription nvarchar(500), @GFormulaID uniqueidentifier, @Quantity decimal(18, 4), @GSecUnitID uniqueidentifier, @SecQuantity decimal(18, 4)
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO ShippingToMC (GShippingToMCID, ShippingToMCNo, ShippingToMCDate, ShippingToMCAtf, IsPersonel, GCustomerID, SDescription, GFormulaID, Quantity, GSecUnitID, SecQuantity)
    VALUES (@GID, @ShippingToMCNo, @ShippingToMCDate, @ShippingToMCAtf, @IsPersonel, @GCustomerID, @SDescription, @GFormulaID, @Quantity, @GSecUnitID, @SecQuantity)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_ShippingToMCSelect
    @GShippingToMCID uniqueidentifier
AS
    SELECT * FROM View_ShippingToMC WHERE GShippingToMCID = @GShippingToMCID
GO

CREATE PROCEDURE usp_ShippingToMCSelectAll
AS
    SELECT * FROM View_ShippingToMC ORDER BY ShippingToMCID
GO

CREATE PROCEDURE usp_ShippingToMCUpdate
    @ShippingToMCID int, @GShippingToMCID uniqueidentifier, @ShippingToMCNo nvarchar(50), @ShippingToMCDate nvarchar(10), @ShippingToMCAtf nvarchar(50), @IsPersonel bit,
    @GCustomerID uniqueidentifier, @SDescription nvarchar(500), @GFormulaID uniqueidentifier, @Quantity decimal(18, 4),
    @GSecUnitID uniqueidentifier, @SecQuantity decimal(18, 4)
AS
    UPDATE ShippingToMC SET ShippingToMCNo = @ShippingToMCNo, ShippingToMCDate = @ShippingToMCDate, ShippingToMCAtf = @ShippingToMCAtf, IsPersonel = @IsPersonel, GCustomerID = @GCustomerID,
        SDescription = @SDescription, GFormulaID = @GFormulaID, Quantity = @Quantity, GSecUnitID = @GSecUnitID, SecQuantity = @SecQuantity
    WHERE GShippingToMCID = @GShippingToMCID
GO

CREATE PROCEDURE usp_ShippingToMCDelete
    @GShippingToMCID uniqueidentifier
AS
    DELETE FROM ShippingToMC WHERE GShippingToMCID = @GShippingToMCID
GO

CREATE TABLE ShippingToMCDetail (
    ShippingToMCDetailID int IDENTITY(1,1) NOT NULL,
    GShippingToMCDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GShippingToMCID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    GkalaID uniqueidentifier NULL,
    Quntity decimal(18, 4) NOT NULL DEFAULT 0,
    GSecKalaUnitID uniqueidentifier NULL,
    SecQuantity decimal(18, 4) NOT NULL DEFAULT 0,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL
)
GO

CREATE VIEW View_ShippingToMCDetail
AS
SELECT D.*, I.InvName, K.KalaName AS kalaName, K.KalaNo AS kalaNo, K.Vahed1, U.SecUnitName AS SecunitName
FROM dbo.ShippingToMCDetail AS D LEFT OUTER JOIN dbo.tblInv AS I ON D.GInvID = I.GInvID LEFT OUTER JOIN dbo.tblKala AS K ON D.GkalaID = K.GKalaID
    LEFT OUTER JOIN dbo.tblSecondaryUnits AS U ON D.GSecKalaUnitID = U.GSecUnitID
GO

CREATE PROCEDURE usp_ShippingToMCDetailInsert
    @GShippingToMCID uniqueidentifier, @GInvID uniqueidentifier, @GkalaID uniqueidentifier, @Quntity decimal(18, 4),
    @GSecKalaUnitID uniqueidentifier, @SecQuantity decimal(18, 4), @SefareshNo nvarchar(50), @RadyabiNo nvarchar(50)
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO ShippingToMCDetail (GShippingToMCDetailID, GShippingToMCID, GInvID, GkalaID, Quntity, GSecKalaUnitID, SecQuantity, SefareshNo, RadyabiNo)
    VALUES (@GID, @GShippingToMCID, @GInvID, @GkalaID, @Quntity, @GSecKalaUnitID, @SecQuantity, @SefareshNo, @RadyabiNo)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_ShippingToMCDetailSelect
    @GShippingToMCDetailID uniqueidentifier
AS
    SELECT * FROM View_ShippingToMCDetail WHERE GShippingToMCDetailID = @GShippingToMCDetailID
GO

CREATE PROCEDURE usp_ShippingToMCDetailSelectByGShippingToMCID
    @GShippingToMCID uniqueidentifier
AS
    SELECT * FROM View_ShippingToMCDetail WHERE GShippingToMCID = @GShippingToMCID ORDER BY ShippingToMCDetailID
GO

CREATE PROCEDURE usp_ShippingToMCDetailSelectByGShippingToMCIDTop
    @GShippingToMCID uniqueidentifier
AS
    SELECT TOP 1 GShippingToMCDetailID FROM ShippingToMCDetail WHERE GShippingToMCID = @GShippingToMCID
GO

CREATE PROCEDURE usp_ShippingToMCDetailSelectAll
AS
    SELECT * FROM View_ShippingToMCDetail ORDER BY ShippingToMCDetailID
GO

CREATE PROCEDURE usp_ShippingToMCDetailUpdate
    @ShippingToMCDetailID int, @GShippingToMCDetailID uniqueidentifier, @GShippingToMCID uniqueidentifier, @GInvID uniqueidentifier, @GkalaID uniqueidentifier,
    @Quntity decimal(18, 4), @GSecKalaUnitID uniqueidentifier, @SecQuantity decimal(18, 4), @SefareshNo nvarchar(50), @RadyabiNo nvarchar(50)
AS
    UPDATE ShippingToMCDetail SET GShippingToMCID = @GShippingToMCID, GInvID = @GInvID, GkalaID = @GkalaID, Quntity = @Quntity,
        GSecKalaUnitID = @GSecKalaUnitID, SecQuantity = @SecQuantity, SefareshNo = @SefareshNo, RadyabiNo = @RadyabiNo
    WHERE GShippingToMCDetailID = @GShippingToMCDetailID
GO

CREATE PROCEDURE usp_ShippingToMCDetailDelete
    @GShippingToMCDetailID uniqueidentifier
AS
    DELETE FROM ShippingToMCDetail WHERE GShippingToMCDetailID = @GShippingToMCDetailID
GO

CREATE PROCEDURE usp_ShippingToMCDetailDeleteByGShippingToMCID
    @GShippingToMCID uniqueidentifier
AS
    DELETE FROM ShippingToMCDetail WHERE GShippingToMCID = @GShippingToMCID
GO

-- Goods received back from a contractor (ReceiveFromMCDAL) and their rows (ReceiveFromMCDetailDAL)
CREATE TABLE ReceiveFromMC (
    ReceiveFromMCID int IDENTITY(1,1) NOT NULL,
    GReceiveFromMCID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    ReceiveFromMCNo nvarchar(50) NULL,
    ReceiveFromMCDate nvarchar(10) NULL,
    ReceiveFromMCAtf nvarchar(50) NULL,
    IsPersonel bit NOT NULL DEFAULT 0,
    GCustomerID uniqueidentifier NULL,
    SDescription nvarchar(500) NULL,
    GFormulaID uniqueidentifier NULL,
    Quantity decimal(18, 4) NOT NULL DEFAULT 0,
    GSecUnitID uniqueidentifier NULL,
    SecQuantity decimal(18, 4) NOT NULL DEFAULT 0
)
GO

CREATE VIEW View_ReceiveFromMC
AS
SELECT H.*, C.CustNo, C.CustName FROM dbo.ReceiveFromMC AS H LEFT OUTER JOIN dbo.tblCustomer AS C ON H.GCustomerID = C.GCustomerID
GO

CREATE PROCEDURE usp_ReceiveFromMCInsert
    @ReceiveFromMCNo nvarchar(50), @ReceiveFromMCDate nvarchar(10), @ReceiveFromMCAtf nvarchar(50), @IsPersonel bit, @GCustomerID uniqueidentifier,
    @SDescription nvarchar(500), @GFormulaID uniqueidentifier, @Quantity decimal(18, 4), @GSecUnitID uniqueidentifier, @SecQuantity decimal(18, 4)
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO ReceiveFromMC (GReceiveFromMCID, ReceiveFromMCNo, ReceiveFromMCDate, ReceiveFromMCAtf, IsPersonel, GCustomerID, SDescription, GFormulaID, Quantity, GSecUnitID, SecQuantity)
    VALUES (@GID, @ReceiveFromMCNo, @ReceiveFromMCDate, @ReceiveFromMCAtf, @IsPersonel, @GCustomerID, @SDescription, @GFormulaID, @Quantity, @GSecUnitID, @SecQuantity)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_ReceiveFromMCSelect
    @GReceiveFromMCID uniqueidentifier
AS
    SELECT * FROM View_ReceiveFromMC WHERE GReceiveFromMCID = @GReceiveFromMCID
GO

CREATE PROCEDURE usp_ReceiveFromMCSelectAll
AS
    SELECT * FROM View_ReceiveFromMC ORDER BY ReceiveFromMCID
GO

CREATE PROCEDURE usp_ReceiveFromMCUpdate
    @ReceiveFromMCID int, @GReceiveFromMCID uniqueidentifier, @ReceiveFromMCNo nvarchar(50), @ReceiveFromMCDate nvarchar(10), @ReceiveFromMCAtf nvarchar(50), @IsPersonel bit,
    @GCustomerID uniqueidentifier, @SDescription nvarchar(500), @GFormulaID uniqueidentifier, @Quantity decimal(18, 4),
    @GSecUnitID uniqueidentifier, @SecQuantity decimal(18, 4)
AS
    UPDATE ReceiveFromMC SET ReceiveFromMCNo = @ReceiveFromMCNo, ReceiveFromMCDate = @ReceiveFromMCDate, ReceiveFromMCAtf = @ReceiveFromMCAtf, IsPersonel = @IsPersonel, GCustomerID = @GCustomerID,
        SDescription = @SDescription, GFormulaID = @GFormulaID, Quantity = @Quantity, GSecUnitID = @GSecUnitID, SecQuantity = @SecQuantity
    WHERE GReceiveFromMCID = @GReceiveFromMCID
GO

CREATE PROCEDURE usp_ReceiveFromMCDelete
    @GReceiveFromMCID uniqueidentifier
AS
    DELETE FROM ReceiveFromMC WHERE GReceiveFromMCID = @GReceiveFromMCID
GO

CREATE TABLE ReceiveFromMCDetail (
    ReceiveFromMCDetailID int IDENTITY(1,1) NOT NULL,
    GReceiveFromMCDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GReceiveFromMCID uniqueidentifier NULL,
    GInvID uniqueidentifier NULL,
    GkalaID uniqueidentifier NULL,
    Quntity decimal(18, 4) NOT NULL DEFAULT 0,
    GSecKalaUnitID uniqueidentifier NULL,
    SecQuantity decimal(18, 4) NOT NULL DEFAULT 0,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL
)
GO

CREATE VIEW View_ReceiveFromMCDetail
AS
SELECT D.*, I.InvName, K.KalaName AS kalaName, K.KalaNo AS kalaNo, K.Vahed1, U.SecUnitName AS SecunitName
FROM dbo.ReceiveFromMCDetail AS D LEFT OUTER JOIN dbo.tblInv AS I ON D.GInvID = I.GInvID LEFT OUTER JOIN dbo.tblKala AS K ON D.GkalaID = K.GKalaID
    LEFT OUTER JOIN dbo.tblSecondaryUnits AS U ON D.GSecKalaUnitID = U.GSecUnitID
GO

CREATE PROCEDURE usp_ReceiveFromMCDetailInsert
    @GReceiveFromMCID uniqueidentifier, @GInvID uniqueidentifier, @GkalaID uniqueidentifier, @Quntity decimal(18, 4),
    @GSecKalaUnitID uniqueidentifier, @SecQuantity decimal(18, 4), @SefareshNo nvarchar(50), @RadyabiNo nvarchar(50)
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO ReceiveFromMCDetail (GReceiveFromMCDetailID, GReceiveFromMCID, GInvID, GkalaID, Quntity, GSecKalaUnitID, SecQuantity, SefareshNo, RadyabiNo)
    VALUES (@GID, @GReceiveFromMCID, @GInvID, @GkalaID, @Quntity, @GSecKalaUnitID, @SecQuantity, @SefareshNo, @RadyabiNo)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_ReceiveFromMCDetailSelect
    @GReceiveFromMCDetailID uniqueidentifier
AS
    SELECT * FROM View_ReceiveFromMCDetail WHERE GReceiveFromMCDetailID = @GReceiveFromMCDetailID
GO

CREATE PROCEDURE usp_ReceiveFromMCDetailSelectByGReceiveFromMCID
    @GReceiveFromMCID uniqueidentifier
AS
    SELECT * FROM View_ReceiveFromMCDetail WHERE GReceiveFromMCID = @GReceiveFromMCID ORDER BY ReceiveFromMCDetailID
GO

CREATE PROCEDURE usp_ReceiveFromMCDetailSelectByGReceiveFromMCIDTop
    @GReceiveFromMCID uniqueidentifier
AS
    SELECT TOP 1 GReceiveFromMCDetailID FROM ReceiveFromMCDetail WHERE GReceiveFromMCID = @GReceiveFromMCID
GO

CREATE PROCEDURE usp_ReceiveFromMCDetailSelectAll
AS
    SELECT * FROM View_ReceiveFromMCDetail ORDER BY ReceiveFromMCDetailID
GO

CREATE PROCEDURE usp_ReceiveFromMCDetailUpdate
    @ReceiveFromMCDetailID int, @GReceiveFromMCDetailID uniqueidentifier, @GReceiveFromMCID uniqueidentifier, @GInvID uniqueidentifier, @GkalaID uniqueidentifier,
    @Quntity decimal(18, 4), @GSecKalaUnitID uniqueidentifier, @SecQuantity decimal(18, 4), @SefareshNo nvarchar(50), @RadyabiNo nvarchar(50)
AS
    UPDATE ReceiveFromMCDetail SET GReceiveFromMCID = @GReceiveFromMCID, GInvID = @GInvID, GkalaID = @GkalaID, Quntity = @Quntity,
        GSecKalaUnitID = @GSecKalaUnitID, SecQuantity = @SecQuantity, SefareshNo = @SefareshNo, RadyabiNo = @RadyabiNo
    WHERE GReceiveFromMCDetailID = @GReceiveFromMCDetailID
GO

CREATE PROCEDURE usp_ReceiveFromMCDetailDelete
    @GReceiveFromMCDetailID uniqueidentifier
AS
    DELETE FROM ReceiveFromMCDetail WHERE GReceiveFromMCDetailID = @GReceiveFromMCDetailID
GO

CREATE PROCEDURE usp_ReceiveFromMCDetailDeleteByGReceiveFromMCID
    @GReceiveFromMCID uniqueidentifier
AS
    DELETE FROM ReceiveFromMCDetail WHERE GReceiveFromMCID = @GReceiveFromMCID
GO

-- Contractors (BSPeymankarData): a person (a customer) with its kind and status (1 = active)
CREATE VIEW View_BSPeymankar
AS
SELECT P.GPeymankarID, P.GPersonID, P.PerosnKindCode, P.StatusCode, C.CustName AS PeymankarName, C.CustNo AS PeymankarNo
FROM dbo.BSPeymankar AS P LEFT OUTER JOIN dbo.tblCustomer AS C ON P.GPersonID = C.GCustomerID
GO

-- Contractors' rates (BSPeymanNerkhData) and the price of each service in them (BSPeymanNerkhDetailData)
CREATE TABLE BSPeymanNerkh (
    GPeymanNerkhID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    PeymanNerkhNo nvarchar(50) NULL,
    PNFromDate nvarchar(10) NULL,
    PNToDate nvarchar(10) NULL,
    CreatedBy uniqueidentifier NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000',
    CreatedDate nvarchar(30) NULL,
    LastUpdatedBy uniqueidentifier NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000',
    LastUpdatedDate nvarchar(30) NULL
)
GO

CREATE VIEW View_BSPeymanNerkh
AS
SELECT N.*, U.uName AS CreatedByName, U1.uName AS LastUpdatedByName
FROM dbo.BSPeymanNerkh AS N LEFT OUTER JOIN dbo.TUA_User AS U ON N.CreatedBy = U.GuCode
    LEFT OUTER JOIN dbo.TUA_User AS U1 ON N.LastUpdatedBy = U1.GuCode
GO

CREATE TABLE BSPeymanNerkhDetail (
    GPeymanNerkhDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GPeymanNerkhID uniqueidentifier NOT NULL,
    GServiceID uniqueidentifier NOT NULL,
    Price decimal(18, 2) NOT NULL DEFAULT 0
)
GO

CREATE VIEW View_BSPeymanNerkhDetail
AS
SELECT D.*, S.ServiceCode, S.ServiceName, S.vahed1, S.ServiceDesc
FROM dbo.BSPeymanNerkhDetail AS D LEFT OUTER JOIN dbo.ServiceInfo AS S ON D.GServiceID = S.GServiceID
GO
