-- Serial numbers: item serials, their movements per warehouse, serial sites and the changes of a serial's item.
-- (The tables KalaSerial and Serial are in 00_Shared.sql.)

-- Item serials with their item, operation kind, second unit and creator (KalaSerialDAL)
CREATE VIEW View_KalaSerial AS
SELECT Ks.KalaSerialID, Ks.GKalaSerialID, Ks.GKalaID, K.KalaNo, K.KalaName, K.vahed1, K.FaniNo, K.PeygiriNo, Ks.OperKind, Ok.Title AS OperName,
    Ks.GOperID, Ks.SerialNo, Ks.Quantity, Ks.GSecUnitID, Su.SecUnitName, Ks.SecUnitQuantity, Ks.SerialDate, Ks.Description, Ks.ExpDate,
    Ks.WarrantyDate, Ks.GCreatedBy, U.uName AS CreatedByName, Ks.CreatedDate
FROM KalaSerial AS Ks
    LEFT OUTER JOIN tblKala AS K ON K.GKalaID = Ks.GKalaID
    LEFT OUTER JOIN OperKind AS Ok ON Ok.Code = Ks.OperKind
    LEFT OUTER JOIN tblSecondaryUnits AS Su ON Su.GSecUnitID = Ks.GSecUnitID
    LEFT OUTER JOIN TUA_User AS U ON U.GuCode = Ks.GCreatedBy
GO

-- Movements of serials with their warehouse, operation kind, the number and description of the operation's ledger row,
-- the reference of its receipt or issue, and who registered the serial (SerialDAL)
CREATE VIEW View_Serial AS
SELECT Sr.SerialID, Sr.GSerialID, Sr.GKalaSerialId, Sr.GInvID, Inv.InvCode, Inv.InvName, Sr.OperKind, Ok.Title AS OperName, Sr.GOperID,
    Sr.SerialNo, Sr.GSecUnitID, Sr.SecUnitQuantity, Sr.OperationDate, Sr.Varede, Sr.Sadere, Sr.FinancialYear,
    Led.OperNo, ISNULL(Rs.AtfNo, Os.AtfNo) AS AtfNo, Led.Descript AS OperDesc, Ks.GCreatedBy, Ks.CreatedDate
FROM Serial AS Sr
    LEFT OUTER JOIN tblInv AS Inv ON Inv.GInvID = Sr.GInvID
    LEFT OUTER JOIN OperKind AS Ok ON Ok.Code = Sr.OperKind
    LEFT OUTER JOIN KalaSerial AS Ks ON Ks.GKalaSerialID = Sr.GKalaSerialId
    LEFT OUTER JOIN tblReceiptStock AS Rs ON Rs.GReceiptStockID = Sr.GOperID
    LEFT OUTER JOIN tblOrderStock AS Os ON Os.GOrderStockID = Sr.GOperID
    OUTER APPLY (SELECT TOP 1 Sk.OperNo, Sk.Descript FROM SanadKala AS Sk
                 WHERE Sk.GOperID = Sr.GOperID AND Sk.OperKind = Sr.OperKind AND Sk.GInvID = Sr.GInvID AND Sk.GKalaID = Ks.GKalaID) AS Led
GO

CREATE PROCEDURE usp_SerialInsert
    @OperKind tinyint, @GOperID uniqueidentifier, @SerialNo nvarchar(100), @OperationDate nvarchar(10), @Varede decimal(18, 4),
    @Sadere decimal(18, 4), @GKalaSerialID uniqueidentifier, @GSecUnitID uniqueidentifier, @SecUnitQuantity decimal(18, 4),
    @GInvID uniqueidentifier, @FinancialYear int
AS
BEGIN
    DECLARE @GSerialID uniqueidentifier = NEWID()
    INSERT INTO Serial (GSerialID, OperKind, GOperID, SerialNo, OperationDate, Varede, Sadere, GKalaSerialId, GSecUnitID, SecUnitQuantity, GInvID, FinancialYear)
    VALUES (@GSerialID, @OperKind, NULLIF(@GOperID, '00000000-0000-0000-0000-000000000000'), @SerialNo, @OperationDate, @Varede, @Sadere,
        @GKalaSerialID, @GSecUnitID, @SecUnitQuantity, @GInvID, @FinancialYear)
    SELECT @GSerialID
END
GO

CREATE PROCEDURE usp_SerialSelect
    @GSerialID uniqueidentifier
AS
    SELECT * FROM View_Serial WHERE GSerialID = @GSerialID
GO

CREATE PROCEDURE usp_SerialSelectAll
AS
    SELECT * FROM View_Serial
GO

CREATE PROCEDURE usp_SerialDeleteByOperation
    @GOperID uniqueidentifier, @OperKind tinyint
AS
    DELETE FROM Serial WHERE ISNULL(GOperID, '00000000-0000-0000-0000-000000000000') = @GOperID AND OperKind = @OperKind
GO

CREATE PROCEDURE usp_SerialDeleteByFirstOperation
    @GInvId uniqueidentifier, @OperKind tinyint, @FinancialYear int
AS
    DELETE FROM Serial WHERE GOperID IS NULL AND OperKind = @OperKind AND FinancialYear = @FinancialYear AND GInvID = @GInvId
GO

CREATE PROCEDURE usp_SerialDeleteByKalaInvOperKind
    @GInvId uniqueidentifier, @GKalaId uniqueidentifier, @OperKind tinyint, @FinancialYear int
AS
    DELETE FROM Serial
    WHERE GInvID = @GInvId AND OperKind = @OperKind AND FinancialYear = @FinancialYear
        AND GKalaSerialId IN (SELECT GKalaSerialID FROM KalaSerial WHERE GKalaID = @GKalaId)
GO

-- Where serials are read from (SerialSiteDAL)
CREATE TABLE SerialSite (
    SerialSiteId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    SerialSiteName nvarchar(200) NULL
)
GO

-- Changes of the item of serials: the document (ChangeSerialDAL) and its serials (ChangeSerialDetailDAL)
CREATE TABLE ChangeSerial (
    ChangeSerialID int IDENTITY(1,1) NOT NULL,
    GChangeSerialID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    ChangeSerialNo nvarchar(50) NULL,
    ChangeSerialDate nvarchar(10) NULL,
    Amount decimal(18, 4) NULL,
    Description nvarchar(500) NULL,
    GKalaID uniqueidentifier NULL,
    ToGkalaId uniqueidentifier NULL,
    CreatedName nvarchar(200) NULL,
    GCompanyID uniqueidentifier NULL
)
GO

CREATE TABLE ChangeSerialDetail (
    ChangeSerialDetailID int IDENTITY(1,1) NOT NULL,
    GChangeSerialDetailID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GChangeSerialID uniqueidentifier NOT NULL,
    GKalaSerialID uniqueidentifier NOT NULL
)
GO

CREATE VIEW View_ChangeSerial AS
SELECT Cs.*, K.KalaNo, K.KalaName, K.vahed1 AS Vahed1, Tk.KalaNo AS ToKalaNo, Tk.KalaName AS ToKalaName, Tk.vahed1 AS ToVahed1
FROM ChangeSerial AS Cs
    LEFT OUTER JOIN tblKala AS K ON K.GKalaID = Cs.GKalaID
    LEFT OUTER JOIN tblKala AS Tk ON Tk.GKalaID = Cs.ToGkalaId
GO

CREATE PROCEDURE usp_ChangeSerialInsert
    @ChangeSerialNo nvarchar(50), @ChangeSerialDate nvarchar(10), @Amount decimal(18, 4), @CreatedName nvarchar(200),
    @Description nvarchar(500), @GKalaID uniqueidentifier, @ToGkalaId uniqueidentifier, @GCompanyId uniqueidentifier
AS
BEGIN
    DECLARE @GChangeSerialID uniqueidentifier = NEWID()
    INSERT INTO ChangeSerial (GChangeSerialID, ChangeSerialNo, ChangeSerialDate, Amount, CreatedName, Description, GKalaID, ToGkalaId, GCompanyID)
    VALUES (@GChangeSerialID, @ChangeSerialNo, @ChangeSerialDate, @Amount, @CreatedName, @Description, @GKalaID, @ToGkalaId, @GCompanyId)
    SELECT @GChangeSerialID
END
GO

CREATE PROCEDURE usp_ChangeSerialUpdate
    @GChangeSerialID uniqueidentifier, @ChangeSerialNo nvarchar(50), @ChangeSerialDate nvarchar(10), @Amount decimal(18, 4),
    @Description nvarchar(500), @GCompanyID uniqueidentifier, @GKalaID uniqueidentifier, @ToGkalaId uniqueidentifier, @CreatedName nvarchar(200)
AS
    UPDATE ChangeSerial SET ChangeSerialNo = @ChangeSerialNo, ChangeSerialDate = @ChangeSerialDate, Amount = @Amount, Description = @Description,
        GCompanyID = @GCompanyID, GKalaID = @GKalaID, ToGkalaId = @ToGkalaId, CreatedName = @CreatedName
    WHERE GChangeSerialID = @GChangeSerialID
GO

CREATE PROCEDURE usp_ChangeSerialDetailInsert
    @GChangeSerialID uniqueidentifier, @GKalaSerialID uniqueidentifier
AS
BEGIN
    DECLARE @GChangeSerialDetailID uniqueidentifier = NEWID()
    INSERT INTO ChangeSerialDetail (GChangeSerialDetailID, GChangeSerialID, GKalaSerialID)
    VALUES (@GChangeSerialDetailID, @GChangeSerialID, @GKalaSerialID)
    SELECT @GChangeSerialDetailID
END
GO
