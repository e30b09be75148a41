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
