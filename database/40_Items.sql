-- Items (KalaDAL): the view of items and services, and the procedures of the items.
-- The item table itself, tblKala, is in 00_Shared.sql.

-- Items (GroupID 1) and services (GroupID 0, in their service group) with the names of their group, variety, brand, country and model
CREATE VIEW View_KalaService AS
SELECT
    1 AS GroupID, K.KalaID, K.GKalaID, K.KalaNo, K.KalaName, K.vahed1, K.MojodiCtrl, K.FaniNo, K.PeygiriNo, K.Length,
    K.High, K.Width, K.Weight, K.KalaStatus, K.HEIGHT, K.SCALE, K.Effective, K.barCode, K.KalaDesc, K.KalaDesc2,
    K.KalaDesc3, K.KalaDesc4, K.IranCode, K.GCompanyID, K.GParentID, K.GKalaUnitID, K.GGroupID, K.InvKalaTypeID,
    K.KalaGroup, K.HaveWarranty, K.HaveDaghi, K.WarrantyMonth, K.SerialForce, K.SerialPazir, K.SaleInternet,
    K.Maliat, K.KalaBatch, K.TabletOrder, K.Active, K.SaleInTablet, K.zaribTablet, K.GVarietyId, K.GBrandId,
    K.GCountryId, K.GModelKalaId, K.KalaLabel, K.YektaIdentity, K.YektaVahed, K.YektaName, K.YektaDedicate,
    K.YektaDedicateName, K.SelPrice, K.BuyPrice, K.Amount, G.GroupCode, G.GroupName, V.VarietyName, B.BrandName,
    C.CountryName, M.ModelKalaName
FROM tblKala AS K
    LEFT OUTER JOIN KalaGroup AS G ON K.GGroupID = G.GGroupID
    LEFT OUTER JOIN Variety AS V ON K.GVarietyId = V.GVarietyId
    LEFT OUTER JOIN Brand AS B ON K.GBrandId = B.GBrandId
    LEFT OUTER JOIN Country AS C ON K.GCountryId = C.GCountryId
    LEFT OUTER JOIN ModelKala AS M ON K.GModelKalaId = M.GModelKalaId
UNION ALL
SELECT
    0, 0, S.GServiceID, S.ServiceCode, S.ServiceName, S.vahed1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL,
    NULL, NULL, NULL, S.ServiceDesc, NULL, NULL, NULL, NULL, S.GCompanyID, NULL, NULL, S.SGroupID, 0, NULL, NULL, NULL,
    NULL, NULL, NULL, NULL, NULL, 0, NULL, CAST(1 AS bit), NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL,
    NULL, NULL, S.Price, 0, 0, '', '', '', '', '', ''
FROM ServiceInfo AS S
GO

-- Items and services of View_KalaService with the groups above their group (a group's code starts with the codes of the
-- groups above it), code1/name1 the top level; no price of its own (an item's price is in the price lists)
CREATE VIEW View_KalaServiceWithGroup
AS
SELECT K.*, CAST(NULL AS decimal(18, 4)) AS Price,
    Lv.code1, Lv.name1, Lv.code2, Lv.name2, Lv.code3, Lv.name3, Lv.code4, Lv.name4, Lv.code5, Lv.name5, Lv.code6, Lv.name6
FROM dbo.View_KalaService AS K LEFT OUTER JOIN (
    SELECT GGroupID,
        MAX(CASE WHEN Lvl = 1 THEN GroupCode END) AS code1, MAX(CASE WHEN Lvl = 1 THEN GroupName END) AS name1,
        MAX(CASE WHEN Lvl = 2 THEN GroupCode END) AS code2, MAX(CASE WHEN Lvl = 2 THEN GroupName END) AS name2,
        MAX(CASE WHEN Lvl = 3 THEN GroupCode END) AS code3, MAX(CASE WHEN Lvl = 3 THEN GroupName END) AS name3,
        MAX(CASE WHEN Lvl = 4 THEN GroupCode END) AS code4, MAX(CASE WHEN Lvl = 4 THEN GroupName END) AS name4,
        MAX(CASE WHEN Lvl = 5 THEN GroupCode END) AS code5, MAX(CASE WHEN Lvl = 5 THEN GroupName END) AS name5,
        MAX(CASE WHEN Lvl = 6 THEN GroupCode END) AS code6, MAX(CASE WHEN Lvl = 6 THEN GroupName END) AS name6
    FROM (SELECT G.GGroupID, Up.GroupCode, Up.GroupName, ROW_NUMBER() OVER (PARTITION BY G.GGroupID ORDER BY LEN(Up.GroupCode)) AS Lvl
          FROM dbo.KalaGroup AS G INNER JOIN dbo.KalaGroup AS Up ON G.GroupCode LIKE Up.GroupCode + '%') AS Anc
    GROUP BY GGroupID) AS Lv ON K.GGroupID = Lv.GGroupID
GO

CREATE PROCEDURE usp_tblKalaInsert
    @KalaNo nvarchar(50), @KalaName nvarchar(200), @vahed1 nvarchar(50), @MojodiCtrl nvarchar(50), @FaniNo nvarchar(50),
    @PeygiriNo nvarchar(50), @Length nvarchar(50), @High nvarchar(50), @Width nvarchar(50), @Weight nvarchar(50),
    @KalaStatus nvarchar(50), @HEIGHT int, @SCALE int, @Effective bit, @barCode nvarchar(50), @KalaDesc nvarchar(500),
    @KalaDesc2 nvarchar(500), @KalaDesc3 nvarchar(500), @KalaDesc4 nvarchar(max), @IranCode nvarchar(50),
    @GCompanyID uniqueidentifier, @GParentID uniqueidentifier, @GKalaUnitID uniqueidentifier, @GGroupID uniqueidentifier,
    @InvKalaTypeID int, @KalaGroup bit, @HaveWarranty bit, @HaveDaghi bit, @WarrantyMonth int, @SerialForce bit,
    @SerialPazir bit, @SaleInternet bit, @Maliat bit, @KalaBatch decimal(18, 4), @Active bit, @TabletOrder int,
    @SaleInTablet bit, @zaribTablet int, @GVarietyId uniqueidentifier, @GBrandId uniqueidentifier,
    @GCountryId uniqueidentifier, @GModelKalaId uniqueidentifier, @KalaLabel nvarchar(500), @YektaIdentity nvarchar(50),
    @YektaVahed nvarchar(50), @YektaName nvarchar(200), @YektaDedicate nvarchar(50), @YektaDedicateName nvarchar(200),
    @SelPrice decimal(18, 2), @BuyPrice decimal(18, 2), @Amount decimal(18, 4)
AS
BEGIN
    DECLARE @GKalaID uniqueidentifier = NEWID()
    INSERT INTO tblKala (GKalaID, KalaNo, KalaName, vahed1, MojodiCtrl, FaniNo, PeygiriNo, Length, High, Width, Weight,
        KalaStatus, HEIGHT, SCALE, Effective, barCode, KalaDesc, KalaDesc2, KalaDesc3, KalaDesc4, IranCode, GCompanyID,
        GParentID, GKalaUnitID, GGroupID, InvKalaTypeID, KalaGroup, HaveWarranty, HaveDaghi, WarrantyMonth, SerialForce,
        SerialPazir, SaleInternet, Maliat, KalaBatch, Active, TabletOrder, SaleInTablet, zaribTablet, GVarietyId, GBrandId,
        GCountryId, GModelKalaId, KalaLabel, YektaIdentity, YektaVahed, YektaName, YektaDedicate, YektaDedicateName,
        SelPrice, BuyPrice, Amount)
    VALUES (@GKalaID, @KalaNo, @KalaName, @vahed1, @MojodiCtrl, @FaniNo, @PeygiriNo, @Length, @High, @Width, @Weight,
        @KalaStatus, @HEIGHT, @SCALE, @Effective, @barCode, @KalaDesc, @KalaDesc2, @KalaDesc3, @KalaDesc4, @IranCode,
        @GCompanyID, @GParentID, @GKalaUnitID, @GGroupID, @InvKalaTypeID, @KalaGroup, @HaveWarranty, @HaveDaghi,
        @WarrantyMonth, @SerialForce, @SerialPazir, @SaleInternet, @Maliat, @KalaBatch, @Active, @TabletOrder,
        @SaleInTablet, @zaribTablet, @GVarietyId, @GBrandId, @GCountryId, @GModelKalaId, @KalaLabel, @YektaIdentity,
        @YektaVahed, @YektaName, @YektaDedicate, @YektaDedicateName, @SelPrice, @BuyPrice, @Amount)
    SELECT @GKalaID
END
GO

CREATE PROCEDURE usp_tblKalaUpdate
    @GKalaID uniqueidentifier,
    @KalaNo nvarchar(50), @KalaName nvarchar(200), @vahed1 nvarchar(50), @MojodiCtrl nvarchar(50), @FaniNo nvarchar(50),
    @PeygiriNo nvarchar(50), @Length nvarchar(50), @High nvarchar(50), @Width nvarchar(50), @Weight nvarchar(50),
    @KalaStatus nvarchar(50), @HEIGHT int, @SCALE int, @Effective bit, @barCode nvarchar(50), @KalaDesc nvarchar(500),
    @KalaDesc2 nvarchar(500), @KalaDesc3 nvarchar(500), @KalaDesc4 nvarchar(max), @IranCode nvarchar(50),
    @GCompanyID uniqueidentifier, @GParentID uniqueidentifier, @GKalaUnitID uniqueidentifier, @GGroupID uniqueidentifier,
    @InvKalaTypeID int, @KalaGroup bit, @HaveWarranty bit, @HaveDaghi bit, @WarrantyMonth int, @SerialForce bit,
    @SerialPazir bit, @SaleInternet bit, @Maliat bit, @KalaBatch decimal(18, 4), @Active bit, @TabletOrder int,
    @SaleInTablet bit, @zaribTablet int, @GVarietyId uniqueidentifier, @GBrandId uniqueidentifier,
    @GCountryId uniqueidentifier, @GModelKalaId uniqueidentifier, @KalaLabel nvarchar(500), @YektaIdentity nvarchar(50),
    @YektaVahed nvarchar(50), @YektaName nvarchar(200), @YektaDedicate nvarchar(50), @YektaDedicateName nvarchar(200),
    @SelPrice decimal(18, 2), @BuyPrice decimal(18, 2), @Amount decimal(18, 4)
AS
    UPDATE tblKala SET KalaNo = @KalaNo, KalaName = @KalaName, vahed1 = @vahed1, MojodiCtrl = @MojodiCtrl,
        FaniNo = @FaniNo, PeygiriNo = @PeygiriNo, Length = @Length, High = @High, Width = @Width, Weight = @Weight,
        KalaStatus = @KalaStatus, HEIGHT = @HEIGHT, SCALE = @SCALE, Effective = @Effective, barCode = @barCode,
        KalaDesc = @KalaDesc, KalaDesc2 = @KalaDesc2, KalaDesc3 = @KalaDesc3, KalaDesc4 = @KalaDesc4, IranCode = @IranCode,
        GCompanyID = @GCompanyID, GParentID = @GParentID, GKalaUnitID = @GKalaUnitID, GGroupID = @GGroupID,
        InvKalaTypeID = @InvKalaTypeID, KalaGroup = @KalaGroup, HaveWarranty = @HaveWarranty, HaveDaghi = @HaveDaghi,
        WarrantyMonth = @WarrantyMonth, SerialForce = @SerialForce, SerialPazir = @SerialPazir,
        SaleInternet = @SaleInternet, Maliat = @Maliat, KalaBatch = @KalaBatch, Active = @Active,
        TabletOrder = @TabletOrder, SaleInTablet = @SaleInTablet, zaribTablet = @zaribTablet, GVarietyId = @GVarietyId,
        GBrandId = @GBrandId, GCountryId = @GCountryId, GModelKalaId = @GModelKalaId, KalaLabel = @KalaLabel,
        YektaIdentity = @YektaIdentity, YektaVahed = @YektaVahed, YektaName = @YektaName, YektaDedicate = @YektaDedicate,
        YektaDedicateName = @YektaDedicateName, SelPrice = @SelPrice, BuyPrice = @BuyPrice, Amount = @Amount
    WHERE GKalaID = @GKalaID
GO

CREATE PROCEDURE usp_tblKalaInsertUpdate
    @GKalaId uniqueidentifier,
    @KalaNo nvarchar(50), @KalaName nvarchar(200), @vahed1 nvarchar(50), @MojodiCtrl nvarchar(50), @FaniNo nvarchar(50),
    @PeygiriNo nvarchar(50), @Length nvarchar(50), @High nvarchar(50), @Width nvarchar(50), @Weight nvarchar(50),
    @KalaStatus nvarchar(50), @HEIGHT int, @SCALE int, @barCode nvarchar(50), @IranCode nvarchar(50),
    @GCompanyID uniqueidentifier, @GParentID uniqueidentifier, @GKalaUnitID uniqueidentifier, @GGroupID uniqueidentifier,
    @InvKalaTypeID int, @KalaGroup bit, @HaveWarranty bit, @HaveDaghi bit, @WarrantyMonth int, @KalaLabel nvarchar(500)
AS
BEGIN
    IF @GKalaId IS NULL
        SET @GKalaId = NEWID()
    IF EXISTS (SELECT 1 FROM tblKala WHERE GKalaID = @GKalaId)
        UPDATE tblKala SET KalaNo = @KalaNo, KalaName = @KalaName, vahed1 = @vahed1, MojodiCtrl = @MojodiCtrl,
            FaniNo = @FaniNo, PeygiriNo = @PeygiriNo, Length = @Length, High = @High, Width = @Width, Weight = @Weight,
            KalaStatus = @KalaStatus, HEIGHT = @HEIGHT, SCALE = @SCALE, barCode = @barCode, IranCode = @IranCode,
            GCompanyID = @GCompanyID, GParentID = @GParentID, GKalaUnitID = @GKalaUnitID, GGroupID = @GGroupID,
            InvKalaTypeID = @InvKalaTypeID, KalaGroup = @KalaGroup, HaveWarranty = @HaveWarranty, HaveDaghi = @HaveDaghi,
            WarrantyMonth = @WarrantyMonth, KalaLabel = @KalaLabel
        WHERE GKalaID = @GKalaId
    ELSE
        INSERT INTO tblKala (GKalaID, KalaNo, KalaName, vahed1, MojodiCtrl, FaniNo, PeygiriNo, Length, High, Width, Weight,
            KalaStatus, HEIGHT, SCALE, barCode, IranCode, GCompanyID, GParentID, GKalaUnitID, GGroupID, InvKalaTypeID,
            KalaGroup, HaveWarranty, HaveDaghi, WarrantyMonth, KalaLabel)
        VALUES (@GKalaId, @KalaNo, @KalaName, @vahed1, @MojodiCtrl, @FaniNo, @PeygiriNo, @Length, @High, @Width, @Weight,
            @KalaStatus, @HEIGHT, @SCALE, @barCode, @IranCode, @GCompanyID, @GParentID, @GKalaUnitID, @GGroupID,
            @InvKalaTypeID, @KalaGroup, @HaveWarranty, @HaveDaghi, @WarrantyMonth, @KalaLabel)
    SELECT @GKalaId
END
GO

CREATE PROCEDURE usp_tblKalaDelete
    @GKalaID uniqueidentifier
AS
    DELETE FROM tblKala WHERE GKalaID = @GKalaID
GO

CREATE PROCEDURE usp_tblKalaDeleteByGGroupID
    @GGroupID uniqueidentifier
AS
    DELETE FROM tblKala WHERE GGroupID = @GGroupID
GO

CREATE PROCEDURE usp_tblKalaSelectByGGroupID
    @GGroupID uniqueidentifier
AS
    SELECT * FROM View_KalaService WHERE GGroupID = @GGroupID ORDER BY KalaNo
GO

CREATE PROCEDURE usp_tblKalaSelectByGGroupIDTop
    @GGroupID uniqueidentifier
AS
    SELECT TOP 1 GKalaID FROM tblKala WHERE GGroupID = @GGroupID
GO

-- Every item with its sale price and the values of its attributes 1 to 20
CREATE PROCEDURE usp_tblKalaSelectAll
AS
    SELECT K.*, K.SelPrice AS SalePrice, A.AttribDesc1, A.AttribDesc2, A.AttribDesc3, A.AttribDesc4, A.AttribDesc5,
        A.AttribDesc6, A.AttribDesc7, A.AttribDesc8, A.AttribDesc9, A.AttribDesc10, A.AttribDesc11, A.AttribDesc12,
        A.AttribDesc13, A.AttribDesc14, A.AttribDesc15, A.AttribDesc16, A.AttribDesc17, A.AttribDesc18, A.AttribDesc19,
        A.AttribDesc20
    FROM View_KalaService AS K LEFT OUTER JOIN (
        SELECT GKalaID,
            MAX(CASE WHEN AttributeID = 1 THEN AttributeDetailValue END) AS AttribDesc1,
            MAX(CASE WHEN AttributeID = 2 THEN AttributeDetailValue END) AS AttribDesc2,
            MAX(CASE WHEN AttributeID = 3 THEN AttributeDetailValue END) AS AttribDesc3,
            MAX(CASE WHEN AttributeID = 4 THEN AttributeDetailValue END) AS AttribDesc4,
            MAX(CASE WHEN AttributeID = 5 THEN AttributeDetailValue END) AS AttribDesc5,
            MAX(CASE WHEN AttributeID = 6 THEN AttributeDetailValue END) AS AttribDesc6,
            MAX(CASE WHEN AttributeID = 7 THEN AttributeDetailValue END) AS AttribDesc7,
            MAX(CASE WHEN AttributeID = 8 THEN AttributeDetailValue END) AS AttribDesc8,
            MAX(CASE WHEN AttributeID = 9 THEN AttributeDetailValue END) AS AttribDesc9,
            MAX(CASE WHEN AttributeID = 10 THEN AttributeDetailValue END) AS AttribDesc10,
            MAX(CASE WHEN AttributeID = 11 THEN AttributeDetailValue END) AS AttribDesc11,
            MAX(CASE WHEN AttributeID = 12 THEN AttributeDetailValue END) AS AttribDesc12,
            MAX(CASE WHEN AttributeID = 13 THEN AttributeDetailValue END) AS AttribDesc13,
            MAX(CASE WHEN AttributeID = 14 THEN AttributeDetailValue END) AS AttribDesc14,
            MAX(CASE WHEN AttributeID = 15 THEN AttributeDetailValue END) AS AttribDesc15,
            MAX(CASE WHEN AttributeID = 16 THEN AttributeDetailValue END) AS AttribDesc16,
            MAX(CASE WHEN AttributeID = 17 THEN AttributeDetailValue END) AS AttribDesc17,
            MAX(CASE WHEN AttributeID = 18 THEN AttributeDetailValue END) AS AttribDesc18,
            MAX(CASE WHEN AttributeID = 19 THEN AttributeDetailValue END) AS AttribDesc19,
            MAX(CASE WHEN AttributeID = 20 THEN AttributeDetailValue END) AS AttribDesc20
        FROM Attribute2TblKala GROUP BY GKalaID) AS A ON K.GKalaID = A.GKalaID
    WHERE K.GroupID = 1
    ORDER BY K.KalaNo
GO

-- An item's label: the values of its attributes that are marked as label
CREATE PROCEDURE usp_UpdateKalaLabel
AS
    UPDATE tblKala SET KalaLabel = (
        SELECT STRING_AGG(A2.AttributeDetailValue, ' ')
        FROM Attribute2TblKala AS A2 INNER JOIN Attribute AS A ON A2.GAttributeID = A.GAttributeID
        WHERE A2.GKalaID = tblKala.GKalaID AND A.Label = 1)
    WHERE GKalaID IN (SELECT A2.GKalaID FROM Attribute2TblKala AS A2 INNER JOIN Attribute AS A ON A2.GAttributeID = A.GAttributeID
        WHERE A.Label = 1)
GO
