-- Warehouses, their users, opening stock, order points and the Excel imports of warehouses and opening stock.
-- (The tables tblInv, InvGroup, InvUser, tblInvKala, KalaOrderPoint and the view View_Inv are in 00_Shared.sql.)

-- Warehouses (InvDAL)
CREATE PROCEDURE usp_tblInvInsert
    @InvCode nvarchar(50), @InvName nvarchar(200), @GCompanyID uniqueidentifier, @GAccID uniqueidentifier,
    @GTafzilID uniqueidentifier, @GTafzilID5 uniqueidentifier, @GTafzilID6 uniqueidentifier, @GKasrAccID uniqueidentifier,
    @GKasrTafzilID uniqueidentifier, @GKasrTafzilID5 uniqueidentifier, @GKasrTafzilID6 uniqueidentifier,
    @GInvGroupID uniqueidentifier, @NoCalc bit, @HavePeymankar bit, @GCustomerID uniqueidentifier
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO tblInv (GInvID, InvCode, InvName, GCompanyID, GAccID, GTafzilID, GTafzilID5, GTafzilID6, GKasrAccID,
        GKasrTafzilID, GKasrTafzilID5, GKasrTafzilID6, GInvGroupID, NoCalc, HavePeymankar, GCustomerID)
    VALUES (@GID, @InvCode, @InvName, @GCompanyID, @GAccID, @GTafzilID, @GTafzilID5, @GTafzilID6, @GKasrAccID,
        @GKasrTafzilID, @GKasrTafzilID5, @GKasrTafzilID6, @GInvGroupID, @NoCalc, @HavePeymankar, @GCustomerID)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_tblInvSelect
    @GInvID uniqueidentifier
AS
    SELECT * FROM View_Inv WHERE GInvID = @GInvID
GO

CREATE PROCEDURE usp_tblInvSelectAll
AS
    SELECT * FROM View_Inv ORDER BY InvCode
GO

CREATE PROCEDURE usp_tblInvSelectByGTafzilID
    @GTafzilID uniqueidentifier
AS
    SELECT * FROM View_Inv WHERE GTafzilID = @GTafzilID ORDER BY InvCode
GO

CREATE PROCEDURE usp_tblInvUpdate
    @GInvID uniqueidentifier, @InvCode nvarchar(50), @InvName nvarchar(200), @GCompanyID uniqueidentifier, @GAccID uniqueidentifier,
    @GTafzilID uniqueidentifier, @GTafzilID5 uniqueidentifier, @GTafzilID6 uniqueidentifier, @GKasrAccID uniqueidentifier,
    @GKasrTafzilID uniqueidentifier, @GKasrTafzilID5 uniqueidentifier, @GKasrTafzilID6 uniqueidentifier,
    @GInvGroupID uniqueidentifier, @NoCalc bit, @HavePeymankar bit, @GCustomerID uniqueidentifier
AS
    UPDATE tblInv SET InvCode = @InvCode, InvName = @InvName, GCompanyID = @GCompanyID, GAccID = @GAccID, GTafzilID = @GTafzilID,
        GTafzilID5 = @GTafzilID5, GTafzilID6 = @GTafzilID6, GKasrAccID = @GKasrAccID, GKasrTafzilID = @GKasrTafzilID,
        GKasrTafzilID5 = @GKasrTafzilID5, GKasrTafzilID6 = @GKasrTafzilID6, GInvGroupID = @GInvGroupID, NoCalc = @NoCalc,
        HavePeymankar = @HavePeymankar, GCustomerID = @GCustomerID
    WHERE GInvID = @GInvID
GO

CREATE PROCEDURE usp_tblInvDelete
    @GInvID uniqueidentifier
AS
    DELETE FROM tblInv WHERE GInvID = @GInvID
GO

CREATE PROCEDURE usp_tblInvInsertUpdate
    @GInvID uniqueidentifier, @InvCode nvarchar(50), @InvName nvarchar(200), @GCompanyID uniqueidentifier, @GAccID uniqueidentifier,
    @GTafzilID uniqueidentifier, @GTafzilID5 uniqueidentifier, @GTafzilID6 uniqueidentifier, @GKasrAccID uniqueidentifier,
    @GKasrTafzilID uniqueidentifier, @GKasrTafzilID5 uniqueidentifier, @GKasrTafzilID6 uniqueidentifier,
    @GInvGroupID uniqueidentifier, @NoCalc bit, @HavePeymankar bit, @GCustomerID uniqueidentifier
AS
BEGIN
    IF @GInvID IS NULL OR @GInvID = '00000000-0000-0000-0000-000000000000'
        SET @GInvID = NEWID()
    IF EXISTS (SELECT 1 FROM tblInv WHERE GInvID = @GInvID)
        EXEC usp_tblInvUpdate @GInvID, @InvCode, @InvName, @GCompanyID, @GAccID, @GTafzilID, @GTafzilID5, @GTafzilID6, @GKasrAccID,
            @GKasrTafzilID, @GKasrTafzilID5, @GKasrTafzilID6, @GInvGroupID, @NoCalc, @HavePeymankar, @GCustomerID
    ELSE
        INSERT INTO tblInv (GInvID, InvCode, InvName, GCompanyID, GAccID, GTafzilID, GTafzilID5, GTafzilID6, GKasrAccID,
            GKasrTafzilID, GKasrTafzilID5, GKasrTafzilID6, GInvGroupID, NoCalc, HavePeymankar, GCustomerID)
        VALUES (@GInvID, @InvCode, @InvName, @GCompanyID, @GAccID, @GTafzilID, @GTafzilID5, @GTafzilID6, @GKasrAccID,
            @GKasrTafzilID, @GKasrTafzilID5, @GKasrTafzilID6, @GInvGroupID, @NoCalc, @HavePeymankar, @GCustomerID)
    SELECT @GInvID
END
GO

-- Warehouses staged from an Excel sheet (InvDAL.EmptyInvExcel, FillDataFromInvExcel): a new code adds a warehouse,
-- a known code renames it
CREATE TABLE InvExcel (
    [کد انبار] nvarchar(50) NULL,
    [نام انبار] nvarchar(200) NULL
)
GO

CREATE PROCEDURE usp_InvExcel
AS
BEGIN
    UPDATE tblInv SET InvName = Ie.[نام انبار]
    FROM tblInv INNER JOIN InvExcel AS Ie ON tblInv.InvCode = Ie.[کد انبار]
    INSERT INTO tblInv (InvCode, InvName)
    SELECT Ie.[کد انبار], Ie.[نام انبار] FROM InvExcel AS Ie
    WHERE NOT EXISTS (SELECT 1 FROM tblInv WHERE tblInv.InvCode = Ie.[کد انبار])
END
GO

-- Users of warehouses (InvUserDAL)
CREATE VIEW View_InvUser
AS
SELECT Iu.GInvUserID, Iu.GInvID, Iu.GuCode, Inv.InvCode, Inv.InvName, U.uName, U.uTitle
FROM InvUser AS Iu INNER JOIN tblInv AS Inv ON Iu.GInvID = Inv.GInvID LEFT OUTER JOIN TUA_User AS U ON Iu.GuCode = U.GuCode
GO

-- Opening stock of items in warehouses (InvKalaDAL), with the item, its groups and its secondary unit
CREATE VIEW View_InvKala
AS
SELECT Ik.*, Kala.KalaName, Kala.KalaNo, Kala.Vahed1, Kala.FaniNo, Kala.SerialForce, Kala.GroupName,
    Kala.code1, Kala.name1, Kala.code2, Kala.name2, Kala.code3, Kala.name3, Kala.code4, Kala.name4, Su.SecUnitName
FROM tblInvKala AS Ik INNER JOIN View_KalaServiceWithGroup AS Kala ON Ik.GKalaID = Kala.GKalaID
    LEFT OUTER JOIN tblSecondaryUnits AS Su ON Ik.GKalaSecUnitID = Su.GSecUnitID
GO

CREATE PROCEDURE usp_tblInvKalaInsert
    @FirstAmount decimal(18, 4), @FirstPrice decimal(18, 4), @Amount decimal(18, 4), @Price decimal(18, 4), @OrderPoint decimal(18, 4),
    @AveragePrice decimal(18, 4), @StockAmount decimal(18, 4), @FinancialYear int, @RadyabiNo nvarchar(50), @SefareshNo nvarchar(50),
    @GCompanyID uniqueidentifier, @GGroupID uniqueidentifier, @GInvID uniqueidentifier, @GKalaID uniqueidentifier,
    @GKalaSecUnitID uniqueidentifier, @SecUnitQuantity decimal(18, 4)
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO tblInvKala (GInvKalaID, FirstAmount, FirstPrice, Amount, Price, OrderPoint, AveragePrice, StockAmount, FinancialYear,
        RadyabiNo, SefareshNo, GCompanyID, GGroupID, GInvID, GKalaID, GKalaSecUnitID, SecUnitQuantity, UnitPrice)
    VALUES (@GID, @FirstAmount, @FirstPrice, @Amount, @Price, @OrderPoint, @AveragePrice, @StockAmount, @FinancialYear,
        @RadyabiNo, @SefareshNo, @GCompanyID, @GGroupID, @GInvID, @GKalaID, @GKalaSecUnitID, @SecUnitQuantity,
        CASE WHEN @FirstAmount = 0 THEN 0 ELSE @FirstPrice / @FirstAmount END)
    SELECT @GID
END
GO

CREATE PROCEDURE usp_tblInvKalaSelect
    @GInvKalaId uniqueidentifier
AS
    SELECT * FROM View_InvKala WHERE GInvKalaID = @GInvKalaId
GO

CREATE PROCEDURE usp_tblInvKalaSelectByGInvID
    @GInvID uniqueidentifier, @FinancialYear int
AS
    SELECT * FROM View_InvKala WHERE GInvID = @GInvID AND FinancialYear = @FinancialYear ORDER BY KalaNo
GO

CREATE PROCEDURE usp_tblInvKalaSelectByGKalaID
    @GKalaID uniqueidentifier
AS
    SELECT * FROM View_InvKala WHERE GKalaID = @GKalaID ORDER BY FinancialYear
GO

CREATE PROCEDURE usp_tblInvKalaSelectByGInvIDTop
    @GInvID uniqueidentifier
AS
    SELECT TOP 1 GInvKalaID FROM tblInvKala WHERE GInvID = @GInvID
GO

CREATE PROCEDURE usp_tblInvKalaSelectByGKalaIDTop
    @GKalaID uniqueidentifier
AS
    SELECT TOP 1 GInvKalaID FROM tblInvKala WHERE GKalaID = @GKalaID
GO

CREATE PROCEDURE usp_tblInvKalaSelectAll
AS
    SELECT * FROM View_InvKala ORDER BY FinancialYear, KalaNo
GO

CREATE PROCEDURE usp_InvKalaSelectForTransfer
    @FinancialYear int
AS
    SELECT * FROM View_InvKala WHERE FinancialYear = @FinancialYear ORDER BY KalaNo
GO

CREATE PROCEDURE usp_tblInvKalaUpdate
    @FirstAmount decimal(18, 4), @FirstPrice decimal(18, 4), @Amount decimal(18, 4), @Price decimal(18, 4), @OrderPoint decimal(18, 4),
    @AveragePrice decimal(18, 4), @StockAmount decimal(18, 4), @FinancialYear int, @RadyabiNo nvarchar(50), @SefareshNo nvarchar(50),
    @GInvKalaId uniqueidentifier, @GCompanyID uniqueidentifier, @GGroupID uniqueidentifier, @GInvID uniqueidentifier, @GKalaID uniqueidentifier
AS
    UPDATE tblInvKala SET FirstAmount = @FirstAmount, FirstPrice = @FirstPrice, Amount = @Amount, Price = @Price, OrderPoint = @OrderPoint,
        AveragePrice = @AveragePrice, StockAmount = @StockAmount, FinancialYear = @FinancialYear, RadyabiNo = @RadyabiNo,
        SefareshNo = @SefareshNo, GCompanyID = @GCompanyID, GGroupID = @GGroupID, GInvID = @GInvID, GKalaID = @GKalaID,
        UnitPrice = CASE WHEN @FirstAmount = 0 THEN 0 ELSE @FirstPrice / @FirstAmount END
    WHERE GInvKalaID = @GInvKalaId
GO

CREATE PROCEDURE usp_tblInvKalaDelete
    @GInvKalaId uniqueidentifier
AS
    DELETE FROM tblInvKala WHERE GInvKalaID = @GInvKalaId
GO

CREATE PROCEDURE usp_tblInvKalaDeleteByGInvID
    @GInvID uniqueidentifier
AS
    DELETE FROM tblInvKala WHERE GInvID = @GInvID
GO

CREATE PROCEDURE usp_tblInvKalaDeleteByGKalaID
    @GKalaID uniqueidentifier
AS
    DELETE FROM tblInvKala WHERE GKalaID = @GKalaID
GO

-- Opening stock staged from an Excel sheet (InvKalaDAL.SelectAllByInvForExcel gives the sheet, EmptyInvKalaExcel,
-- FillDataFromInvKalaExcel): each staged amount becomes the opening stock of its warehouse, item and year
CREATE TABLE InvKalaExcel (
    GINVID uniqueidentifier NULL,
    [کد انبار] nvarchar(50) NULL,
    [نام انبار] nvarchar(200) NULL,
    GKALAID uniqueidentifier NULL,
    [کد کالا] nvarchar(50) NULL,
    [نام کالا] nvarchar(200) NULL,
    [واحد] nvarchar(50) NULL,
    [شماره فنی] nvarchar(50) NULL,
    [مقدار اول دوره] decimal(18, 4) NULL,
    [مبلغ واحد] decimal(18, 4) NULL,
    [سال] int NULL
)
GO

CREATE PROCEDURE usp_InvKalaExcel
AS
BEGIN
    DELETE FROM tblInvKala
    WHERE EXISTS (SELECT 1 FROM InvKalaExcel AS Ike
                  WHERE Ike.GINVID = tblInvKala.GInvID AND Ike.GKALAID = tblInvKala.GKalaID AND Ike.[سال] = tblInvKala.FinancialYear)
    INSERT INTO tblInvKala (GInvID, GKalaID, FirstAmount, UnitPrice, FirstPrice, Amount, Price, StockAmount, FinancialYear)
    SELECT GINVID, GKALAID, [مقدار اول دوره], ISNULL([مبلغ واحد], 0), [مقدار اول دوره] * ISNULL([مبلغ واحد], 0),
        [مقدار اول دوره], [مقدار اول دوره] * ISNULL([مبلغ واحد], 0), [مقدار اول دوره], [سال]
    FROM InvKalaExcel
    WHERE ISNULL([مقدار اول دوره], 0) <> 0
END
GO

-- Order points of items in warehouses (KalaOrderPointDAL), with the warehouse, the item and its groups
CREATE VIEW View_KalaOrderPoint
AS
SELECT Kop.*, Inv.InvCode, Inv.InvName, Kala.KalaName, Kala.KalaNo, Kala.Vahed1, Kala.IranCode, Kala.FaniNo,
    Kala.KalaDesc, Kala.KalaDesc2, Kala.KalaDesc3, Kala.KalaDesc4, Kala.code1, Kala.name1, Kala.code2, Kala.name2,
    Kala.code3, Kala.name3, Kala.code4, Kala.name4, Kala.code5, Kala.name5, Kala.code6, Kala.name6
FROM KalaOrderPoint AS Kop INNER JOIN tblInv AS Inv ON Kop.GInvId = Inv.GInvID
    INNER JOIN View_KalaServiceWithGroup AS Kala ON Kop.GKalaId = Kala.GKalaID
GO

CREATE PROCEDURE usp_KalaOrderPointSelectAll
AS
    SELECT * FROM View_KalaOrderPoint ORDER BY InvCode, KalaNo
GO

CREATE PROCEDURE usp_KalaOrderPointSelectByGInvID
    @GInvID uniqueidentifier
AS
    SELECT * FROM View_KalaOrderPoint WHERE GInvId = @GInvID ORDER BY KalaNo
GO

CREATE PROCEDURE usp_KalaOrderPointSelectByGInvIDTop
    @GInvID uniqueidentifier
AS
    SELECT TOP 1 GKalaOrderPointId FROM KalaOrderPoint WHERE GInvId = @GInvID
GO

CREATE PROCEDURE usp_KalaOrderPointInsert
    @OrderPoint decimal(18, 4), @MaxInventory decimal(18, 4), @AutoOrder bit, @OrderAmountTypeCode tinyint, @OrderAmountFixed decimal(18, 4),
    @GCompanyID uniqueidentifier, @GInvID uniqueidentifier, @GKalaID uniqueidentifier, @GKalaUnitID uniqueidentifier, @BuyDeadLine int
AS
BEGIN
    DECLARE @GID uniqueidentifier = NEWID()
    INSERT INTO KalaOrderPoint (GKalaOrderPointId, OrderPoint, MaxInventory, AutoOrder, OrderAmountTypeCode, OrderAmountFixed,
        GCompanyID, GInvId, GKalaId, GKalaUnitID, BuyDeadLine, InvId, KalaId)
    VALUES (@GID, @OrderPoint, @MaxInventory, @AutoOrder, @OrderAmountTypeCode, @OrderAmountFixed,
        @GCompanyID, @GInvID, @GKalaID, @GKalaUnitID, @BuyDeadLine,
        (SELECT InvID FROM tblInv WHERE GInvID = @GInvID), (SELECT KalaID FROM tblKala WHERE GKalaID = @GKalaID))
    SELECT @GID
END
GO

CREATE PROCEDURE usp_KalaOrderPointUpdate
    @OrderPoint decimal(18, 4), @MaxInventory decimal(18, 4), @AutoOrder bit, @OrderAmountTypeCode tinyint, @OrderAmountFixed decimal(18, 4),
    @GKalaOrderPointId uniqueidentifier, @GCompanyID uniqueidentifier, @GInvID uniqueidentifier, @GKalaID uniqueidentifier,
    @GKalaUnitID uniqueidentifier, @BuyDeadLine int
AS
    UPDATE KalaOrderPoint SET OrderPoint = @OrderPoint, MaxInventory = @MaxInventory, AutoOrder = @AutoOrder,
        OrderAmountTypeCode = @OrderAmountTypeCode, OrderAmountFixed = @OrderAmountFixed, GCompanyID = @GCompanyID,
        GInvId = @GInvID, GKalaId = @GKalaID, GKalaUnitID = @GKalaUnitID, BuyDeadLine = @BuyDeadLine,
        InvId = (SELECT InvID FROM tblInv WHERE GInvID = @GInvID), KalaId = (SELECT KalaID FROM tblKala WHERE GKalaID = @GKalaID)
    WHERE GKalaOrderPointId = @GKalaOrderPointId
GO

CREATE PROCEDURE usp_KalaOrderPointInsertUpdate
    @GKalaOrderPointID uniqueidentifier, @OrderPoint decimal(18, 4), @MaxInventory decimal(18, 4), @AutoOrder bit,
    @OrderAmountTypeCode tinyint, @OrderAmountFixed decimal(18, 4), @GCompanyID uniqueidentifier, @GInvID uniqueidentifier,
    @GKalaID uniqueidentifier, @GKalaUnitID uniqueidentifier
AS
BEGIN
    IF @GKalaOrderPointID IS NULL
        SET @GKalaOrderPointID = NEWID()
    IF EXISTS (SELECT 1 FROM KalaOrderPoint WHERE GKalaOrderPointId = @GKalaOrderPointID)
        UPDATE KalaOrderPoint SET OrderPoint = @OrderPoint, MaxInventory = @MaxInventory, AutoOrder = @AutoOrder,
            OrderAmountTypeCode = @OrderAmountTypeCode, OrderAmountFixed = @OrderAmountFixed, GCompanyID = @GCompanyID,
            GInvId = @GInvID, GKalaId = @GKalaID, GKalaUnitID = @GKalaUnitID
        WHERE GKalaOrderPointId = @GKalaOrderPointID
    ELSE
        INSERT INTO KalaOrderPoint (GKalaOrderPointId, OrderPoint, MaxInventory, AutoOrder, OrderAmountTypeCode, OrderAmountFixed,
            GCompanyID, GInvId, GKalaId, GKalaUnitID, InvId, KalaId)
        VALUES (@GKalaOrderPointID, @OrderPoint, @MaxInventory, @AutoOrder, @OrderAmountTypeCode, @OrderAmountFixed,
            @GCompanyID, @GInvID, @GKalaID, @GKalaUnitID,
            (SELECT InvID FROM tblInv WHERE GInvID = @GInvID), (SELECT KalaID FROM tblKala WHERE GKalaID = @GKalaID))
    SELECT @GKalaOrderPointID
END
GO

CREATE PROCEDURE usp_KalaOrderPointDelete
    @GKalaOrderPointId uniqueidentifier
AS
    DELETE FROM KalaOrderPoint WHERE GKalaOrderPointId = @GKalaOrderPointId
GO

CREATE PROCEDURE usp_KalaOrderPointDeleteByGInvID
    @GInvID uniqueidentifier
AS
    DELETE FROM KalaOrderPoint WHERE GInvId = @GInvID
GO

-- Stock reports by warehouse group (GroupAnbarKalaDAL): the movements of a warehouse's items in a period,
-- by operation kind
CREATE PROCEDURE usp_GetKalaReportTafkikOperkind
    @FinancialYear int, @FromDate nvarchar(10), @ToDate nvarchar(10), @RadyabiNo nvarchar(50), @SefareshNo nvarchar(50),
    @GInvID uniqueidentifier
AS
    SELECT Kala.KalaNo, Kala.KalaName, Sk.OperKind, Sk.OperName, SUM(Sk.Varede) AS Varede, SUM(Sk.VaredePrice) AS VaredePrice,
        SUM(Sk.Sadere) AS Sadere, SUM(Sk.SaderePrice) AS SaderePrice
    FROM View_SanadKala AS Sk INNER JOIN tblKala AS Kala ON Sk.GKalaID = Kala.GKalaID
    WHERE Sk.GInvID = @GInvID AND Sk.FinancialYear = @FinancialYear AND Sk.OperDate BETWEEN @FromDate AND @ToDate
        AND (ISNULL(Sk.SefareshNo, '') = @SefareshNo OR @SefareshNo = '') AND (ISNULL(Sk.RadyabiNo, '') = @RadyabiNo OR @RadyabiNo = '')
    GROUP BY Kala.KalaNo, Kala.KalaName, Sk.OperKind, Sk.OperName
    ORDER BY Kala.KalaNo, Sk.OperKind
GO

-- Stock of the item groups under a report group (a group and the groups whose code starts with its code) in the
-- warehouses of @InvIDs (their GInvIDs, comma separated): before the period, in and out in it; per warehouse when
-- @TafkikAnbar, else under the name @InvName
CREATE PROCEDURE usp_MojodiKalaByReportGroup
    @FinancialYear int, @FromDate nvarchar(10), @ToDate nvarchar(10), @TafkikAnbar bit, @InvIDs nvarchar(max),
    @InvName nvarchar(200), @ReportGroupID nvarchar(50)
AS
    SELECT G.GroupCode, G.GroupName, CASE WHEN @TafkikAnbar = 1 THEN Inv.InvName ELSE @InvName END AS InvName,
        SUM(CASE WHEN Sk.OperDate < @FromDate THEN Sk.Varede - Sk.Sadere ELSE 0 END) AS FirstMojodi,
        SUM(CASE WHEN Sk.OperDate < @FromDate THEN Sk.VaredePrice - Sk.SaderePrice ELSE 0 END) AS FirstMojodiPrice,
        SUM(CASE WHEN Sk.OperDate < @FromDate THEN Sk.VaredeScale - Sk.SadereScale ELSE 0 END) AS FirstScale,
        SUM(CASE WHEN Sk.OperDate >= @FromDate THEN Sk.Varede ELSE 0 END) AS IncomeMojodi,
        SUM(CASE WHEN Sk.OperDate >= @FromDate THEN Sk.VaredePrice ELSE 0 END) AS IncomeMojodiPrice,
        SUM(CASE WHEN Sk.OperDate >= @FromDate THEN Sk.VaredeScale ELSE 0 END) AS IncomeScale,
        SUM(CASE WHEN Sk.OperDate >= @FromDate THEN Sk.Sadere ELSE 0 END) AS OutcomeMojodi,
        SUM(CASE WHEN Sk.OperDate >= @FromDate THEN Sk.SaderePrice ELSE 0 END) AS OutcomeMojodiPrice,
        SUM(CASE WHEN Sk.OperDate >= @FromDate THEN Sk.SadereScale ELSE 0 END) AS OutcomeScale
    FROM View_SanadKala AS Sk INNER JOIN tblKala AS Kala ON Sk.GKalaID = Kala.GKalaID
        INNER JOIN KalaGroup AS G ON Kala.GGroupID = G.GGroupID INNER JOIN tblInv AS Inv ON Sk.GInvID = Inv.GInvID
        INNER JOIN KalaGroup AS Rg ON G.GroupCode LIKE Rg.GroupCode + '%'
    WHERE Rg.GGroupID = CAST(@ReportGroupID AS uniqueidentifier) AND Sk.FinancialYear = @FinancialYear AND Sk.OperDate <= @ToDate
        AND CHARINDEX(CAST(Sk.GInvID AS nvarchar(36)), @InvIDs) > 0
    GROUP BY G.GroupCode, G.GroupName, CASE WHEN @TafkikAnbar = 1 THEN Inv.InvName ELSE @InvName END
    ORDER BY G.GroupCode
GO
