-- Parts of an item: details, units, labels, barcode print batches, similar items, order and tracking numbers.
-- (An item's barcodes, KalaBarcode, and secondary units, tblSecondaryUnits, are read by other areas: in 00_Shared.sql.)

-- Free details of an item (KalaDetailDAL)
CREATE TABLE KalaDetail (
    KalaDetailId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GKalaId uniqueidentifier NOT NULL,
    KalaDetail1 nvarchar(500) NULL,
    KalaDetail2 nvarchar(500) NULL,
    KalaDetail3 nvarchar(500) NULL,
    KalaDetail4 nvarchar(500) NULL,
    KalaDetail5 nvarchar(500) NULL,
    KalaDetail6 nvarchar(500) NULL
)
GO

-- Units of measure (KalaUnitData)
CREATE TABLE KalaUnit (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    KalaUnitCode nvarchar(50) NULL,
    KalaUnitName nvarchar(100) NULL
)
GO

CREATE PROCEDURE usp_KalaUnit_InsertProcedure
    @KalaUnitCode nvarchar(50),
    @KalaUnitName nvarchar(100)
AS
BEGIN
    INSERT INTO KalaUnit (KalaUnitCode, KalaUnitName) VALUES (@KalaUnitCode, @KalaUnitName)
    SELECT SCOPE_IDENTITY()
END
GO

CREATE PROCEDURE usp_KalaUnit_SelectProcedure
    @Id bigint
AS
    SELECT Id, KalaUnitCode, KalaUnitName FROM KalaUnit WHERE Id = @Id
GO

CREATE PROCEDURE usp_KalaUnit_SelectAllProcedure
AS
    SELECT Id, KalaUnitCode, KalaUnitName FROM KalaUnit ORDER BY Id
GO

CREATE PROCEDURE usp_KalaUnit_UpdateProcedure
    @Id bigint,
    @KalaUnitCode nvarchar(50),
    @KalaUnitName nvarchar(100)
AS
    UPDATE KalaUnit SET KalaUnitCode = @KalaUnitCode, KalaUnitName = @KalaUnitName WHERE Id = @Id
GO

CREATE PROCEDURE usp_KalaUnit_DeleteProcedure
    @Id bigint
AS
    DELETE FROM KalaUnit WHERE Id = @Id
GO

-- Secondary units of an item (SecondaryUnitsDAL; the table is in 00_Shared.sql)
CREATE PROCEDURE usp_tblSecondaryUnitsInsert
    @GSecUnitID uniqueidentifier,
    @GKalaID uniqueidentifier,
    @SecUnitName nvarchar(100),
    @SecUnitAmt decimal(18, 4),
    @MainUnitAmt decimal(18, 4),
    @GCompanyID uniqueidentifier
AS
BEGIN
    INSERT INTO tblSecondaryUnits (GSecUnitID, GKalaID, SecUnitName, SecUnitAmt, MainUnitAmt, GCompanyID)
    VALUES (@GSecUnitID, @GKalaID, @SecUnitName, @SecUnitAmt, @MainUnitAmt, @GCompanyID)
    SELECT @GSecUnitID
END
GO

CREATE PROCEDURE usp_tblSecondaryUnitsSelectAll
AS
    SELECT SecUnitID, GSecUnitID, GKalaID, SecUnitName, SecUnitAmt, MainUnitAmt FROM tblSecondaryUnits ORDER BY SecUnitID
GO

-- The item is named by its number (tblKala.KalaID)
CREATE PROCEDURE usp_tblSecondaryUnitsUpdate
    @SecUnitID int,
    @KalaID int,
    @SecUnitName nvarchar(100),
    @SecUnitAmt decimal(18, 4),
    @MainUnitAmt decimal(18, 4)
AS
    UPDATE tblSecondaryUnits
    SET GKalaID = (SELECT GKalaID FROM tblKala WHERE KalaID = @KalaID), SecUnitName = @SecUnitName,
        SecUnitAmt = @SecUnitAmt, MainUnitAmt = @MainUnitAmt
    WHERE SecUnitID = @SecUnitID
GO

-- Attribute values printed on an item's label (KalaLabelDAL)
CREATE TABLE KalaLabel (
    GKalaLabelId uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GCompanyId uniqueidentifier NULL,
    GKalaId uniqueidentifier NOT NULL,
    GAttributeId uniqueidentifier NOT NULL,
    GAttributeDetailId uniqueidentifier NOT NULL
)
GO

-- Barcode print batches (BarcodePrintMasterDAL) and the items and counts of each (BarcodePrintDetailDAL)
CREATE TABLE BarcodePrintMaster (
    BarcodePrintMasterID int IDENTITY(1,1) NOT NULL,
    GBarcodePrintMasterID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    PrintDate nvarchar(10) NULL,
    PrintCount int NULL,
    Descrioption nvarchar(500) NULL,
    GStatementPriceMainID uniqueidentifier NULL,
    GCompanyID uniqueidentifier NULL
)
GO

CREATE PROCEDURE usp_BarcodePrintMasterInsert
    @PrintDate nvarchar(10),
    @PrintCount int,
    @Descrioption nvarchar(500),
    @GCompanyID uniqueidentifier,
    @GStatementPriceMainID uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO BarcodePrintMaster (GBarcodePrintMasterID, PrintDate, PrintCount, Descrioption, GStatementPriceMainID, GCompanyID)
    VALUES (@GID, @PrintDate, @PrintCount, @Descrioption, @GStatementPriceMainID, @GCompanyID)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_BarcodePrintMasterSelect
    @GBarcodePrintMasterID uniqueidentifier
AS
    SELECT Bpm.GBarcodePrintMasterID, Bpm.PrintDate, Bpm.PrintCount, Bpm.Descrioption, Bpm.GStatementPriceMainID, Spm.StatementPriceNo, Bpm.GCompanyID
    FROM BarcodePrintMaster AS Bpm LEFT OUTER JOIN StatementPriceMain AS Spm ON Bpm.GStatementPriceMainID = Spm.GStatementPriceMainID
    WHERE Bpm.GBarcodePrintMasterID = @GBarcodePrintMasterID
GO

CREATE PROCEDURE usp_BarcodePrintMasterSelectAll
AS
    SELECT Bpm.GBarcodePrintMasterID, Bpm.PrintDate, Bpm.PrintCount, Bpm.Descrioption, Bpm.GStatementPriceMainID, Spm.StatementPriceNo, Bpm.GCompanyID
    FROM BarcodePrintMaster AS Bpm LEFT OUTER JOIN StatementPriceMain AS Spm ON Bpm.GStatementPriceMainID = Spm.GStatementPriceMainID
    ORDER BY Bpm.BarcodePrintMasterID
GO

CREATE PROCEDURE usp_BarcodePrintMasterUpdate
    @PrintDate nvarchar(10),
    @PrintCount int,
    @Descrioption nvarchar(500),
    @GBarcodePrintMasterID uniqueidentifier,
    @GCompanyID uniqueidentifier,
    @GStatementPriceMainID uniqueidentifier
AS
    UPDATE BarcodePrintMaster
    SET PrintDate = @PrintDate, PrintCount = @PrintCount, Descrioption = @Descrioption,
        GCompanyID = @GCompanyID, GStatementPriceMainID = @GStatementPriceMainID
    WHERE GBarcodePrintMasterID = @GBarcodePrintMasterID
GO

CREATE PROCEDURE usp_BarcodePrintMasterDelete
    @GBarcodePrintMasterID uniqueidentifier
AS
    DELETE FROM BarcodePrintMaster WHERE GBarcodePrintMasterID = @GBarcodePrintMasterID
GO

CREATE TABLE BarcodePrintDetail (
    GBarcodePrintDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    BarcodePrintCount int NULL,
    GCompanyID uniqueidentifier NULL,
    GBarcodePrintMasterID uniqueidentifier NULL,
    BarcodePrintMasterID int NULL,
    GKalaID uniqueidentifier NULL
)
GO

CREATE VIEW View_BarcodePrintDetail
AS
SELECT Bpd.BarcodePrintCount, Bpd.GBarcodePrintDetailID, Bpd.GCompanyID, Bpd.GBarcodePrintMasterID, Bpd.GKalaID,
    tblKala.KalaName, tblKala.KalaNo, tblKala.vahed1, tblKala.FaniNo, tblKala.barCode
FROM dbo.BarcodePrintDetail AS Bpd LEFT OUTER JOIN dbo.tblKala ON Bpd.GKalaID = tblKala.GKalaID
GO

CREATE PROCEDURE usp_BarcodePrintDetailInsert
    @BarcodePrintCount int,
    @GCompanyID uniqueidentifier,
    @GBarcodePrintMasterID uniqueidentifier,
    @GKalaID uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO BarcodePrintDetail (GBarcodePrintDetailID, BarcodePrintCount, GCompanyID, GBarcodePrintMasterID, BarcodePrintMasterID, GKalaID)
    VALUES (@GID, @BarcodePrintCount, @GCompanyID, @GBarcodePrintMasterID,
        (SELECT BarcodePrintMasterID FROM BarcodePrintMaster WHERE GBarcodePrintMasterID = @GBarcodePrintMasterID), @GKalaID)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_BarcodePrintDetailSelect
    @GBarcodePrintDetailID uniqueidentifier
AS
    SELECT * FROM View_BarcodePrintDetail WHERE GBarcodePrintDetailID = @GBarcodePrintDetailID
GO

CREATE PROCEDURE usp_BarcodePrintDetailSelectByGKalaID
    @GKalaID uniqueidentifier
AS
    SELECT * FROM View_BarcodePrintDetail WHERE GKalaID = @GKalaID
GO

CREATE PROCEDURE usp_BarcodePrintDetailSelectByGBarcodePrintMasterID
    @GBarcodePrintMasterID uniqueidentifier
AS
    SELECT * FROM View_BarcodePrintDetail WHERE GBarcodePrintMasterID = @GBarcodePrintMasterID ORDER BY KalaNo
GO

CREATE PROCEDURE usp_BarcodePrintDetailSelectByGKalaIDTop
    @GKalaID uniqueidentifier
AS
    SELECT TOP 1 GBarcodePrintDetailID FROM BarcodePrintDetail WHERE GKalaID = @GKalaID
GO

CREATE PROCEDURE usp_BarcodePrintDetailSelectByGBarcodePrintMasterIDTop
    @GBarcodePrintMasterID uniqueidentifier
AS
    SELECT TOP 1 GBarcodePrintDetailID FROM BarcodePrintDetail WHERE GBarcodePrintMasterID = @GBarcodePrintMasterID
GO

CREATE PROCEDURE usp_BarcodePrintDetailSelectAll
AS
    SELECT * FROM View_BarcodePrintDetail
GO

CREATE PROCEDURE usp_BarcodePrintDetailUpdate
    @BarcodePrintCount int,
    @GBarcodePrintDetailID uniqueidentifier,
    @GCompanyID uniqueidentifier,
    @GBarcodePrintMasterID uniqueidentifier,
    @GKalaID uniqueidentifier
AS
    UPDATE BarcodePrintDetail
    SET BarcodePrintCount = @BarcodePrintCount, GCompanyID = @GCompanyID, GBarcodePrintMasterID = @GBarcodePrintMasterID,
        BarcodePrintMasterID = (SELECT BarcodePrintMasterID FROM BarcodePrintMaster WHERE GBarcodePrintMasterID = @GBarcodePrintMasterID),
        GKalaID = @GKalaID
    WHERE GBarcodePrintDetailID = @GBarcodePrintDetailID
GO

CREATE PROCEDURE usp_BarcodePrintDetailDelete
    @GBarcodePrintDetailID uniqueidentifier
AS
    DELETE FROM BarcodePrintDetail WHERE GBarcodePrintDetailID = @GBarcodePrintDetailID
GO

CREATE PROCEDURE usp_BarcodePrintDetailDeleteByGKalaID
    @GKalaID uniqueidentifier
AS
    DELETE FROM BarcodePrintDetail WHERE GKalaID = @GKalaID
GO

CREATE PROCEDURE usp_BarcodePrintDetailDeleteByGBarcodePrintMasterID
    @GBarcodePrintMasterID uniqueidentifier
AS
    DELETE FROM BarcodePrintDetail WHERE GBarcodePrintMasterID = @GBarcodePrintMasterID
GO

-- Items similar to an item (SimilarKalaDAL), by key and by item number (tblKala.KalaID)
CREATE TABLE tblSimilarKala (
    SimilarID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    GSimilarID uniqueidentifier NOT NULL DEFAULT NEWID(),
    GMasterKalaID uniqueidentifier NULL,
    GKalaID uniqueidentifier NULL,
    MasterKalaID int NULL,
    KalaID int NULL,
    GCompanyID uniqueidentifier NULL
)
GO

CREATE PROCEDURE usp_tblSimilarKalaInsert
    @GMasterKalaID uniqueidentifier,
    @GKalaID uniqueidentifier,
    @GCompanyID uniqueidentifier
AS
BEGIN
    INSERT INTO tblSimilarKala (GMasterKalaID, GKalaID, MasterKalaID, KalaID, GCompanyID)
    VALUES (@GMasterKalaID, @GKalaID, (SELECT KalaID FROM tblKala WHERE GKalaID = @GMasterKalaID),
        (SELECT KalaID FROM tblKala WHERE GKalaID = @GKalaID), @GCompanyID)
    SELECT SCOPE_IDENTITY()
END
GO

CREATE PROCEDURE usp_tblSimilarKalaSelectAll
AS
    SELECT tblSimilarKala.SimilarID, tblSimilarKala.MasterKalaID, tblSimilarKala.KalaID, tblKala.KalaNo, tblKala.KalaName,
        tblKala.Vahed1, tblKala.Length, tblKala.Width, tblKala.Weight, tblKala.HEIGHT, tblKala.KalaStatus
    FROM tblSimilarKala INNER JOIN tblKala ON tblSimilarKala.KalaID = tblKala.KalaID
    ORDER BY tblSimilarKala.SimilarID
GO

CREATE PROCEDURE usp_tblSimilarKalaDelete
    @SimilarID int
AS
    DELETE FROM tblSimilarKala WHERE SimilarID = @SimilarID
GO

-- Order and tracking numbers of an item (KalaSefRadDAL)
CREATE TABLE KalaSefRad (
    GKalaSefRadID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GKalaID uniqueidentifier NOT NULL,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL,
    GCompanyID uniqueidentifier NULL
)
GO
