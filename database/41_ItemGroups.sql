-- Item groups: the group tree with its accounts (KalaGroupDAL; the table KalaGroup is in 00_Shared.sql),
-- the lengths of the code parts (GroupKalaLenghtDAL), second item groups and their items
-- (SecondKalaGroupDAL, SecondKalaGroupToKalaDAL).

-- A group with the codes and names of its accounts and detail accounts
CREATE VIEW View_KalaGroupWithAcc
AS
SELECT Kg.*,
    Recivable.AccCode AS RecivableAccCode, Recivable.AccName AS RecivableAccName,
        Recivable4.SubDetailCode AS RecivableTafzilID4Code, Recivable4.SubDetailName AS RecivableTafzilID4Name,
        Recivable5.SubDetailCode AS RecivableTafzilID5Code, Recivable5.SubDetailName AS RecivableTafzilID5Name,
        Recivable6.SubDetailCode AS RecivableTafzilID6Code, Recivable6.SubDetailName AS RecivableTafzilID6Name,
    Forosh.AccCode AS ForoshAccCode, Forosh.AccName AS ForoshAccName,
        Forosh4.SubDetailCode AS ForoshTafzilID4Code, Forosh4.SubDetailName AS ForoshTafzilID4Name,
        Forosh5.SubDetailCode AS ForoshTafzilID5Code, Forosh5.SubDetailName AS ForoshTafzilID5Name,
        Forosh6.SubDetailCode AS ForoshTafzilID6Code, Forosh6.SubDetailName AS ForoshTafzilID6Name,
    Discount.AccCode AS DiscountAccCode, Discount.AccName AS DiscountAccName,
        Discount4.SubDetailCode AS DiscountTafzilID4Code, Discount4.SubDetailName AS DiscountTafzilID4Name,
        Discount5.SubDetailCode AS DiscountTafzilID5Code, Discount5.SubDetailName AS DiscountTafzilID5Name,
        Discount6.SubDetailCode AS DiscountTafzilID6Code, Discount6.SubDetailName AS DiscountTafzilID6Name,
    Ezafat.AccCode AS EzafatAccCode, Ezafat.AccName AS EzafatAccName,
        Ezafat4.SubDetailCode AS EzafatTafzilID4Code, Ezafat4.SubDetailName AS EzafatTafzilID4Name,
        Ezafat5.SubDetailCode AS EzafatTafzilID5Code, Ezafat5.SubDetailName AS EzafatTafzilID5Name,
        Ezafat6.SubDetailCode AS EzafatTafzilID6Code, Ezafat6.SubDetailName AS EzafatTafzilID6Name,
    Tax.AccCode AS TaxAccCode, Tax.AccName AS TaxAccName,
        Tax4.SubDetailCode AS TaxTafzilID4Code, Tax4.SubDetailName AS TaxTafzilID4Name,
        Tax5.SubDetailCode AS TaxTafzilID5Code, Tax5.SubDetailName AS TaxTafzilID5Name,
        Tax6.SubDetailCode AS TaxTafzilID6Code, Tax6.SubDetailName AS TaxTafzilID6Name,
    Vat.AccCode AS VatAccCode, Vat.AccName AS VatAccName,
        Vat4.SubDetailCode AS VatTafzilID4Code, Vat4.SubDetailName AS VatTafzilID4Name,
        Vat5.SubDetailCode AS VatTafzilID5Code, Vat5.SubDetailName AS VatTafzilID5Name,
        Vat6.SubDetailCode AS VatTafzilID6Code, Vat6.SubDetailName AS VatTafzilID6Name,
    BForosh.AccCode AS BForoshAccCode, BForosh.AccName AS BForoshAccName,
        BForosh4.SubDetailCode AS BForoshTafzilID4Code, BForosh4.SubDetailName AS BForoshTafzilID4Name,
        BForosh5.SubDetailCode AS BForoshTafzilID5Code, BForosh5.SubDetailName AS BForoshTafzilID5Name,
        BForosh6.SubDetailCode AS BForoshTafzilID6Code, BForosh6.SubDetailName AS BForoshTafzilID6Name,
    BT.AccCode AS BTAccCode, BT.AccName AS BTAccName,
        BT4.SubDetailCode AS BTTafzilID4Code, BT4.SubDetailName AS BTTafzilID4Name,
        BT5.SubDetailCode AS BTTafzilID5Code, BT5.SubDetailName AS BTTafzilID5Name,
        BT6.SubDetailCode AS BTTafzilID6Code, BT6.SubDetailName AS BTTafzilID6Name
FROM dbo.KalaGroup AS Kg
    LEFT OUTER JOIN dbo.tblCoding AS Recivable ON Kg.RecivableAccID = Recivable.GAccID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS Recivable4 ON Kg.RecivableTafzilID4 = Recivable4.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS Recivable5 ON Kg.RecivableTafzilID5 = Recivable5.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS Recivable6 ON Kg.RecivableTafzilID6 = Recivable6.GSubDetailID
    LEFT OUTER JOIN dbo.tblCoding AS Forosh ON Kg.ForoshAccID = Forosh.GAccID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS Forosh4 ON Kg.ForoshTafzilID4 = Forosh4.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS Forosh5 ON Kg.ForoshTafzilID5 = Forosh5.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS Forosh6 ON Kg.ForoshTafzilID6 = Forosh6.GSubDetailID
    LEFT OUTER JOIN dbo.tblCoding AS Discount ON Kg.DiscountAccID = Discount.GAccID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS Discount4 ON Kg.DiscountTafzilID4 = Discount4.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS Discount5 ON Kg.DiscountTafzilID5 = Discount5.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS Discount6 ON Kg.DiscountTafzilID6 = Discount6.GSubDetailID
    LEFT OUTER JOIN dbo.tblCoding AS Ezafat ON Kg.EzafatAccID = Ezafat.GAccID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS Ezafat4 ON Kg.EzafatTafzilID4 = Ezafat4.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS Ezafat5 ON Kg.EzafatTafzilID5 = Ezafat5.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS Ezafat6 ON Kg.EzafatTafzilID6 = Ezafat6.GSubDetailID
    LEFT OUTER JOIN dbo.tblCoding AS Tax ON Kg.TaxAccID = Tax.GAccID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS Tax4 ON Kg.TaxTafzilID4 = Tax4.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS Tax5 ON Kg.TaxTafzilID5 = Tax5.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS Tax6 ON Kg.TaxTafzilID6 = Tax6.GSubDetailID
    LEFT OUTER JOIN dbo.tblCoding AS Vat ON Kg.VatAccID = Vat.GAccID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS Vat4 ON Kg.VatTafzilID4 = Vat4.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS Vat5 ON Kg.VatTafzilID5 = Vat5.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS Vat6 ON Kg.VatTafzilID6 = Vat6.GSubDetailID
    LEFT OUTER JOIN dbo.tblCoding AS BForosh ON Kg.BForoshAccID = BForosh.GAccID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS BForosh4 ON Kg.BForoshTafzilID4 = BForosh4.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS BForosh5 ON Kg.BForoshTafzilID5 = BForosh5.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS BForosh6 ON Kg.BForoshTafzilID6 = BForosh6.GSubDetailID
    LEFT OUTER JOIN dbo.tblCoding AS BT ON Kg.BTAccID = BT.GAccID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS BT4 ON Kg.BTTafzilID4 = BT4.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS BT5 ON Kg.BTTafzilID5 = BT5.GSubDetailID
    LEFT OUTER JOIN dbo.tblSubDetailGroup AS BT6 ON Kg.BTTafzilID6 = BT6.GSubDetailID
GO

-- The tree from each top group down, one row a path; GGroupID the lowest group of the path
CREATE VIEW View_KalaGroup
AS
SELECT COALESCE(G6.GGroupID, G5.GGroupID, G4.GGroupID, G3.GGroupID, G2.GGroupID, G1.GGroupID) AS GGroupID,
    G1.GGroupID AS id1, G1.GroupCode AS code1, G1.GroupName AS name1, G2.GGroupID AS id2, G2.GroupCode AS code2, G2.GroupName AS name2,
    G3.GGroupID AS id3, G3.GroupCode AS code3, G3.GroupName AS name3, G4.GGroupID AS id4, G4.GroupCode AS code4, G4.GroupName AS name4,
    G5.GGroupID AS id5, G5.GroupCode AS code5, G5.GroupName AS name5, G6.GGroupID AS id6, G6.GroupCode AS code6, G6.GroupName AS name6
FROM dbo.KalaGroup AS G1
    LEFT OUTER JOIN dbo.KalaGroup AS G2 ON G2.GParentGroupID = G1.GGroupID
    LEFT OUTER JOIN dbo.KalaGroup AS G3 ON G3.GParentGroupID = G2.GGroupID
    LEFT OUTER JOIN dbo.KalaGroup AS G4 ON G4.GParentGroupID = G3.GGroupID
    LEFT OUTER JOIN dbo.KalaGroup AS G5 ON G5.GParentGroupID = G4.GGroupID
    LEFT OUTER JOIN dbo.KalaGroup AS G6 ON G6.GParentGroupID = G5.GGroupID
WHERE G1.GParentGroupID IS NULL
GO

CREATE VIEW View_ServiceGroupWithAcc
AS
SELECT SGroupID, SGroupCode, SGroupName FROM dbo.ServiceGroup
GO

CREATE PROCEDURE usp_KalaGroupInsert
    @GroupKind int,
    @GroupName nvarchar(200),
    @GroupCode nvarchar(50),
    @GCompanyID uniqueidentifier,
    @GParentGroupID uniqueidentifier
AS
    EXEC usp_KalaGroupInsertUpdate NULL, @GroupKind, @GroupName, @GroupCode, @GCompanyID, @GParentGroupID
GO

CREATE PROCEDURE usp_KalaGroupInsertUpdate
    @GKalaGroupID uniqueidentifier,
    @GroupKind int,
    @GroupName nvarchar(200),
    @GroupCode nvarchar(50),
    @GCompanyID uniqueidentifier,
    @GParentGroupID uniqueidentifier
AS
BEGIN
    IF @GKalaGroupID IS NULL
        SET @GKalaGroupID = NEWID()
    IF EXISTS (SELECT 1 FROM KalaGroup WHERE GGroupID = @GKalaGroupID)
        UPDATE KalaGroup SET GroupKind = @GroupKind, GroupName = @GroupName, GroupCode = @GroupCode,
            GCompanyID = @GCompanyID, GParentGroupID = @GParentGroupID
        WHERE GGroupID = @GKalaGroupID
    ELSE
        INSERT INTO KalaGroup (GGroupID, GroupKind, GroupName, GroupCode, GCompanyID, GParentGroupID)
        VALUES (@GKalaGroupID, @GroupKind, @GroupName, @GroupCode, @GCompanyID, @GParentGroupID)
    SELECT @GKalaGroupID
END
GO

CREATE PROCEDURE usp_KalaGroupUpdateNewCode
    @GGroupID uniqueidentifier,
    @GroupCode nvarchar(50)
AS
    UPDATE KalaGroup SET GroupCode = @GroupCode WHERE GGroupID = @GGroupID
GO

CREATE PROCEDURE usp_KalaGroupDelete
    @GGroupID uniqueidentifier
AS
    DELETE FROM KalaGroup WHERE GGroupID = @GGroupID
GO

-- The groups of a level of the tree (level 1 the top groups) that the user may see
CREATE PROCEDURE usp_SelectGroupByLevel
    @Level int,
    @GuCode uniqueidentifier
AS
    SELECT Kg.* FROM View_KalaGroupWithAcc AS Kg
    WHERE (SELECT COUNT(*) FROM KalaGroup AS Up WHERE Kg.GroupCode LIKE Up.GroupCode + '%') = @Level
        AND Kg.GGroupID IN (SELECT GKalaGroupId FROM KalaGroupUser WHERE GuCode = @GuCode)
    ORDER BY Kg.GroupCode
GO

-- Code lengths (GroupKalaLenght is in 00_Shared.sql)
CREATE PROCEDURE usp_GroupKalaLenghtInsert
    @GroupKala1 tinyint, @GroupKala2 tinyint, @GroupKala3 tinyint, @GroupKala4 tinyint, @GroupKala5 tinyint, @GroupKala6 tinyint,
    @SerialLength tinyint, @BarcodeLenght int, @BarcodeType int, @SerialStandard int, @KalaSerialCount int, @LeftKalaSerial int,
    @KalaName bit, @KalaNameGroup int, @KalaName1 int, @KalaName2 int, @KalaName3 int, @KalaName4 int, @KalaName5 int
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO GroupKalaLenght (GGroupKalaLenghtID, GroupKala1, GroupKala2, GroupKala3, GroupKala4, GroupKala5, GroupKala6,
        SerialLength, BarcodeLenght, BarcodeType, SerialStandard, KalaSerialCount, LeftKalaSerial,
        KalaName, KalaNameGroup, KalaName1, KalaName2, KalaName3, KalaName4, KalaName5)
    VALUES (@GID, @GroupKala1, @GroupKala2, @GroupKala3, @GroupKala4, @GroupKala5, @GroupKala6,
        @SerialLength, @BarcodeLenght, @BarcodeType, @SerialStandard, @KalaSerialCount, @LeftKalaSerial,
        @KalaName, @KalaNameGroup, @KalaName1, @KalaName2, @KalaName3, @KalaName4, @KalaName5)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_GroupKalaLenghtSelect
    @Id int
AS
    SELECT * FROM GroupKalaLenght WHERE Id = @Id
GO

CREATE PROCEDURE usp_GroupKalaLenghtSelectAll
AS
    SELECT * FROM GroupKalaLenght ORDER BY Id
GO

CREATE PROCEDURE usp_GroupKalaLenghtUpdate
    @Id int,
    @GroupKala1 tinyint, @GroupKala2 tinyint, @GroupKala3 tinyint, @GroupKala4 tinyint, @GroupKala5 tinyint, @GroupKala6 tinyint,
    @SerialLength tinyint, @BarcodeLenght int, @BarcodeType int, @SerialStandard int, @KalaSerialCount int, @LeftKalaSerial int,
    @KalaName bit, @KalaNameGroup int, @KalaName1 int, @KalaName2 int, @KalaName3 int, @KalaName4 int, @KalaName5 int
AS
    UPDATE GroupKalaLenght SET GroupKala1 = @GroupKala1, GroupKala2 = @GroupKala2, GroupKala3 = @GroupKala3,
        GroupKala4 = @GroupKala4, GroupKala5 = @GroupKala5, GroupKala6 = @GroupKala6,
        SerialLength = @SerialLength, BarcodeLenght = @BarcodeLenght, BarcodeType = @BarcodeType, SerialStandard = @SerialStandard,
        KalaSerialCount = @KalaSerialCount, LeftKalaSerial = @LeftKalaSerial, KalaName = @KalaName, KalaNameGroup = @KalaNameGroup,
        KalaName1 = @KalaName1, KalaName2 = @KalaName2, KalaName3 = @KalaName3, KalaName4 = @KalaName4, KalaName5 = @KalaName5
    WHERE Id = @Id
GO

-- Second item groups: a grouping of items beside the tree
CREATE TABLE SecondKalaGroup (
    SecondKalaGroupID int IDENTITY(1,1) NOT NULL,
    GSecondKalaGroupID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    SecondKalaGroupCode nvarchar(50) NULL,
    SecondKalaGroupName nvarchar(200) NULL,
    GCompanyID uniqueidentifier NULL
)
GO

CREATE PROCEDURE usp_SecondKalaGroupInsert
    @SecondKalaGroupCode nvarchar(50),
    @SecondKalaGroupName nvarchar(200),
    @GCompanyID uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO SecondKalaGroup (GSecondKalaGroupID, SecondKalaGroupCode, SecondKalaGroupName, GCompanyID)
    VALUES (@GID, @SecondKalaGroupCode, @SecondKalaGroupName, @GCompanyID)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_SecondKalaGroupSelect
    @GSecondKalaGroupID uniqueidentifier
AS
    SELECT * FROM SecondKalaGroup WHERE GSecondKalaGroupID = @GSecondKalaGroupID
GO

CREATE PROCEDURE usp_SecondKalaGroupSelectAll
AS
    SELECT * FROM SecondKalaGroup ORDER BY SecondKalaGroupCode
GO

CREATE PROCEDURE usp_SecondKalaGroupUpdate
    @SecondKalaGroupID int,
    @SecondKalaGroupCode nvarchar(50),
    @SecondKalaGroupName nvarchar(200),
    @GCompanyID uniqueidentifier,
    @GSecondKalaGroupID uniqueidentifier
AS
    UPDATE SecondKalaGroup SET SecondKalaGroupCode = @SecondKalaGroupCode, SecondKalaGroupName = @SecondKalaGroupName,
        GCompanyID = @GCompanyID
    WHERE GSecondKalaGroupID = @GSecondKalaGroupID
GO

CREATE PROCEDURE usp_SecondKalaGroupDelete
    @GSecondKalaGroupID uniqueidentifier
AS
    DELETE FROM SecondKalaGroup WHERE GSecondKalaGroupID = @GSecondKalaGroupID
GO

-- The second groups of each item
CREATE TABLE SecondKalaGroupToKala (
    GSecondKalaGroupToKalaID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    GKalaID uniqueidentifier NOT NULL,
    GSecondKalaGroupID uniqueidentifier NOT NULL
)
GO

CREATE PROCEDURE usp_SecondKalaGroupToKalaInsert
    @GKalaID uniqueidentifier,
    @GSecondKalaGroupID uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO SecondKalaGroupToKala (GSecondKalaGroupToKalaID, GKalaID, GSecondKalaGroupID) VALUES (@GID, @GKalaID, @GSecondKalaGroupID)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_SecondKalaGroupToKalaSelectByGKalaID
    @GKalaID uniqueidentifier
AS
    SELECT Sk.GSecondKalaGroupToKalaID, Sk.GKalaID, Sk.GSecondKalaGroupID, Sg.SecondKalaGroupCode, Sg.SecondKalaGroupName
    FROM SecondKalaGroupToKala AS Sk INNER JOIN SecondKalaGroup AS Sg ON Sk.GSecondKalaGroupID = Sg.GSecondKalaGroupID
    WHERE Sk.GKalaID = @GKalaID
    ORDER BY Sg.SecondKalaGroupCode
GO

CREATE PROCEDURE usp_SecondKalaGroupToKalaSelectByGSecondKalaGroupIDTop
    @GSecondKalaGroupID uniqueidentifier
AS
    SELECT TOP 1 GSecondKalaGroupToKalaID FROM SecondKalaGroupToKala WHERE GSecondKalaGroupID = @GSecondKalaGroupID
GO

CREATE PROCEDURE usp_SecondKalaGroupToKalaDeleteByGKalaID
    @GKalaID uniqueidentifier
AS
    DELETE FROM SecondKalaGroupToKala WHERE GKalaID = @GKalaID
GO
