-- Items: the list by internet sale (KalaDAL.SelectAllBySaleInternet), and the import of items from Excel:
-- the staging table KalaExcel, its import into the items, and the attribute columns of the sheet.

CREATE PROCEDURE usp_tblKalaSelectAllBySaleInternet
    @SaleInternet bit
AS
    SELECT * FROM View_KalaService WHERE SaleInternet = @SaleInternet ORDER BY KalaNo
GO

-- The rows of an Excel sheet being imported, under the sheet's column names (those KalaDAL.SelectForExcel writes);
-- usp_AttributeKala_Fill_KalaExcel adds a column for each attribute in use.
CREATE TABLE KalaExcel (
    [کد گروه] nvarchar(50) NULL,
    [نام گروه] nvarchar(200) NULL,
    [کد کالا] nvarchar(50) NULL,
    [نام کالا] nvarchar(200) NULL,
    [واحد] nvarchar(50) NULL,
    [شماره فنی] nvarchar(50) NULL,
    [شماره پیگیری] nvarchar(50) NULL,
    [شرح کالا] nvarchar(500) NULL,
    [شرح 2] nvarchar(500) NULL,
    [شرح 3] nvarchar(500) NULL,
    [شرح 4] nvarchar(500) NULL,
    [کنترل موجودی] nvarchar(50) NULL,
    [طول] nvarchar(50) NULL,
    [عرض] nvarchar(50) NULL,
    [ارتفاع] int NULL,
    [وزن] int NULL,
    [بارکد] nvarchar(50) NULL,
    [ایران کد] nvarchar(50) NULL,
    [تعداد ست] int NULL,
    [شناسه عمومی کالا] nvarchar(50) NULL,
    [نام شناسه عمومی کالا] nvarchar(200) NULL,
    [شناسه اختصاصی کالا] nvarchar(50) NULL,
    [نام شناسه اختصاصی کالا] nvarchar(200) NULL,
    [شناسه واحد کالا] nvarchar(50) NULL
)
GO

-- Brings the staged rows into the items: a row whose item code exists updates that item, any other row is a new item;
-- the group is found by its code.
CREATE PROCEDURE usp_KalaExcel
AS
BEGIN
    UPDATE K SET KalaName = E.[نام کالا], vahed1 = E.[واحد], FaniNo = E.[شماره فنی], PeygiriNo = E.[شماره پیگیری],
        KalaDesc = E.[شرح کالا], KalaDesc2 = E.[شرح 2], KalaDesc3 = E.[شرح 3], KalaDesc4 = E.[شرح 4], MojodiCtrl = E.[کنترل موجودی],
        Length = E.[طول], Width = E.[عرض], HEIGHT = E.[ارتفاع], SCALE = E.[وزن], barCode = E.[بارکد], IranCode = E.[ایران کد],
        KalaBatch = E.[تعداد ست], YektaIdentity = E.[شناسه عمومی کالا], YektaName = E.[نام شناسه عمومی کالا],
        YektaDedicate = E.[شناسه اختصاصی کالا], YektaDedicateName = E.[نام شناسه اختصاصی کالا], YektaVahed = E.[شناسه واحد کالا],
        GGroupID = ISNULL(G.GGroupID, K.GGroupID)
    FROM tblKala AS K
        INNER JOIN KalaExcel AS E ON K.KalaNo = E.[کد کالا]
        LEFT OUTER JOIN KalaGroup AS G ON CAST(E.[کد گروه] AS bigint) = CAST(G.GroupCode AS bigint)

    INSERT INTO tblKala (KalaNo, KalaName, vahed1, FaniNo, PeygiriNo, KalaDesc, KalaDesc2, KalaDesc3, KalaDesc4, MojodiCtrl,
        Length, Width, HEIGHT, SCALE, barCode, IranCode, KalaBatch, YektaIdentity, YektaName, YektaDedicate, YektaDedicateName, YektaVahed, GGroupID)
    SELECT E.[کد کالا], E.[نام کالا], E.[واحد], E.[شماره فنی], E.[شماره پیگیری], E.[شرح کالا], E.[شرح 2], E.[شرح 3], E.[شرح 4], E.[کنترل موجودی],
        E.[طول], E.[عرض], E.[ارتفاع], E.[وزن], E.[بارکد], E.[ایران کد], E.[تعداد ست], E.[شناسه عمومی کالا], E.[نام شناسه عمومی کالا],
        E.[شناسه اختصاصی کالا], E.[نام شناسه اختصاصی کالا], E.[شناسه واحد کالا], G.GGroupID
    FROM KalaExcel AS E
        LEFT OUTER JOIN KalaGroup AS G ON CAST(E.[کد گروه] AS bigint) = CAST(G.GroupCode AS bigint)
    WHERE NOT EXISTS (SELECT 1 FROM tblKala WHERE KalaNo = E.[کد کالا])
END
GO

-- tblKalaAttributes: a row for each item with attributes, a column for each attribute in use (spaces as _) holding the item's value
CREATE PROCEDURE usp_AttributeKala_Fill_tblKalaAttributes
AS
BEGIN
    DECLARE @Name nvarchar(200) = N'', @Column nvarchar(200), @Sql nvarchar(max)
    INSERT INTO tblKalaAttributes (GKalaID)
    SELECT DISTINCT GKalaID FROM View_AttributeKala WHERE GKalaID NOT IN (SELECT GKalaID FROM tblKalaAttributes)
    WHILE EXISTS (SELECT 1 FROM View_AttributeKala WHERE AttributeName > @Name)
    BEGIN
        SELECT @Name = MIN(AttributeName) FROM View_AttributeKala WHERE AttributeName > @Name
        SET @Column = REPLACE(@Name, N' ', N'_')
        IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = N'tblKalaAttributes' AND COLUMN_NAME = @Column)
            EXEC (N'ALTER TABLE tblKalaAttributes ADD [' + @Column + N'] nvarchar(200) NULL')
        SET @Sql = N'UPDATE tblKalaAttributes SET [' + @Column + N'] = (SELECT TOP 1 AttributeDetailValue FROM View_AttributeKala AS A
            WHERE A.GKalaID = tblKalaAttributes.GKalaID AND A.AttributeName = N''' + REPLACE(@Name, N'''', N'''''') + N''')'
        EXEC (@Sql)
    END
END
GO

-- KalaExcel gets a column for each attribute column of tblKalaAttributes, so that a sheet written by SelectForExcel can be staged whole
CREATE PROCEDURE usp_AttributeKala_Fill_KalaExcel
AS
BEGIN
    DECLARE @Column nvarchar(200) = N''
    WHILE EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = N'tblKalaAttributes' AND COLUMN_NAME <> N'GKalaID' AND COLUMN_NAME > @Column)
    BEGIN
        SELECT @Column = MIN(COLUMN_NAME) FROM INFORMATION_SCHEMA.COLUMNS
        WHERE TABLE_NAME = N'tblKalaAttributes' AND COLUMN_NAME <> N'GKalaID' AND COLUMN_NAME > @Column
        IF NOT EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = N'KalaExcel' AND COLUMN_NAME = @Column)
            EXEC (N'ALTER TABLE KalaExcel ADD [' + @Column + N'] nvarchar(200) NULL')
    END
END
GO
