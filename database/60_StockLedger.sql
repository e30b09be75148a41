-- The stock ledger (SanadKalaData, KalaData): the procedures over SanadKala and its view (both in 00_Shared.sql),
-- the lock status of warehouses per year and the working table of the stock checks.

-- Warehouses closed for a financial year (status 4: locked)
CREATE TABLE InvStatus (
    CompanyId nvarchar(50) NULL,
    FinancialYear int NOT NULL,
    GInvID uniqueidentifier NOT NULL,
    Status tinyint NOT NULL DEFAULT 0
)
GO

-- The items, warehouses and order/tracking numbers whose stock CheckKalaMojoodi... compute
CREATE TABLE tmpCheckMojodi (
    GKalaID uniqueidentifier NOT NULL,
    GInvID uniqueidentifier NOT NULL,
    SefareshNo nvarchar(50) NULL,
    RadyabiNo nvarchar(50) NULL
)
GO

-- The opening stock of a warehouse (tblInvKala) as its opening ledger rows (OperKind 132, no date)
CREATE PROCEDURE usp_SanadKalaInsertByInvKala
    @GInvID uniqueidentifier,
    @FinancialYear int
AS
BEGIN
    DELETE FROM SanadKala WHERE GInvID = @GInvID AND FinancialYear = @FinancialYear AND OperKind = 132
    INSERT INTO SanadKala (GSanadKalaID, GKalaID, GInvID, OperDate, TotalPrice, UnitPrice, OperKind, GOperID, Varede, Sadere, FinancialYear, OperNo, RadyabiNo, SefareshNo)
    SELECT NEWID(), GKalaID, GInvID, '', FirstPrice, UnitPrice, 132, GInvKalaID, FirstAmount, 0, FinancialYear, '', ISNULL(RadyabiNo, ''), ISNULL(SefareshNo, '')
    FROM tblInvKala WHERE GInvID = @GInvID AND FinancialYear = @FinancialYear
END
GO

CREATE PROCEDURE usp_SanadKalaSelectByGInvIDTop
    @GInvID uniqueidentifier
AS
    SELECT TOP 1 GSanadKalaID FROM SanadKala WHERE GInvID = @GInvID
GO

-- A warehouse's stock at the end of the year before @FinancialYear becomes its opening stock of @FinancialYear
CREATE PROCEDURE usp_SanadKalaTransferToNewYear
    @GInvID uniqueidentifier,
    @FinancialYear int
AS
BEGIN
    DELETE FROM tblInvKala WHERE GInvID = @GInvID AND FinancialYear = @FinancialYear
    INSERT INTO tblInvKala (GInvID, GKalaID, FirstAmount, FinancialYear, RadyabiNo, SefareshNo)
    SELECT @GInvID, GKalaID, SUM(Varede) - SUM(Sadere), @FinancialYear, ISNULL(RadyabiNo, ''), ISNULL(SefareshNo, '')
    FROM SanadKala WHERE GInvID = @GInvID AND FinancialYear = @FinancialYear - 1
    GROUP BY GKalaID, ISNULL(RadyabiNo, ''), ISNULL(SefareshNo, '')
    HAVING SUM(Varede) - SUM(Sadere) <> 0
END
GO

-- ... with its value, and the opening ledger rows made from it
CREATE PROCEDURE usp_SanadKalaTransferToNewYearPrice
    @GInvID uniqueidentifier,
    @FinancialYear int
AS
BEGIN
    UPDATE tblInvKala SET
        FirstPrice = (SELECT ISNULL(SUM(VaredePrice), 0) - ISNULL(SUM(SaderePrice), 0) FROM View_SanadKala AS sk
            WHERE sk.GInvID = tblInvKala.GInvID AND sk.GKalaID = tblInvKala.GKalaID AND sk.FinancialYear = @FinancialYear - 1
                AND ISNULL(sk.RadyabiNo, '') = tblInvKala.RadyabiNo AND ISNULL(sk.SefareshNo, '') = tblInvKala.SefareshNo)
    WHERE GInvID = @GInvID AND FinancialYear = @FinancialYear
    UPDATE tblInvKala SET UnitPrice = FirstPrice / FirstAmount WHERE GInvID = @GInvID AND FinancialYear = @FinancialYear
    EXEC usp_SanadKalaInsertByInvKala @GInvID, @FinancialYear
END
GO

-- Items in stock in one warehouse (Remain) that are not in stock in another (NaMojod: the other warehouse's stock),
-- with their group and the groups above it
CREATE PROCEDURE usp_Mojodi_In_Inv_Not_On_Inv
    @InInvID uniqueidentifier,
    @NotInInvID uniqueidentifier,
    @year int
AS
    SELECT Kala.GKalaID, Kala.GroupCode, Kala.GroupName, Kala.KalaNo, Kala.KalaName, Kala.vahed1, Kala.KalaDesc, Kala.KalaDesc2, Kala.KalaDesc3,
        Kala.KalaDesc4, Stock.NaMojod, Stock.Remain, Kala.code1 AS Code1, Kala.code2 AS Code2, Kala.code3 AS Code3, Kala.code4 AS Code4,
        Kala.code5 AS Code5, Kala.code6 AS Code6, Kala.name1 AS Name1, Kala.name2 AS Name2, Kala.name3 AS Name3, Kala.name4 AS Name4,
        Kala.name5 AS Name5, Kala.name6 AS Name6
    FROM (SELECT GKalaID, SUM(CASE WHEN GInvID = @InInvID THEN Varede - Sadere ELSE 0 END) AS Remain,
              SUM(CASE WHEN GInvID = @NotInInvID THEN Varede - Sadere ELSE 0 END) AS NaMojod
          FROM SanadKala WHERE FinancialYear = @year AND GInvID IN (@InInvID, @NotInInvID)
          GROUP BY GKalaID) AS Stock
        INNER JOIN View_KalaServiceWithGroup AS Kala ON Kala.GKalaID = Stock.GKalaID
    WHERE Stock.Remain > 0 AND Stock.NaMojod <= 0
    ORDER BY Kala.KalaNo
GO

-- Slow-moving items: per item (of a group) and warehouse, what came in between the in-dates and went out between the
-- out-dates (by the operation kinds listed, all when none), where no more than @ToQty went out, with the stock left
-- and the kind of the last movement; with @KalaWithoutInv also the items that did not move in the warehouses at all.
-- @GInvIDs lists the warehouses (all when empty).
CREATE PROCEDURE usp_KalaRakedReport
    @FromInDate nvarchar(10),
    @ToInDate nvarchar(10),
    @FromOutDate nvarchar(10),
    @ToOutDate nvarchar(10),
    @ToQty decimal(18, 4),
    @FinancialYear int,
    @GInvIDs nvarchar(max),
    @OperKinds nvarchar(max),
    @KalaWithoutInv bit
AS
    SELECT Moves.GInvID, (SELECT TOP 1 OperKindName FROM View_SanadKala AS Latest
            WHERE Latest.GKalaID = Moves.GKalaID AND Latest.GInvID = Moves.GInvID AND Latest.FinancialYear = @FinancialYear ORDER BY Latest.OperDate DESC, Latest.SanadKalaID DESC) AS OperKindName,
        ISNULL(Moves.SumVarede, 0) AS SumVarede, ISNULL(Moves.SumSadere, 0) AS SumSadere, ISNULL(Moves.Remain, 0) AS Remain,
        tblInv.InvName, tblKala.KalaNo, tblKala.KalaName, tblKala.vahed1, KalaGroup.GroupCode, KalaGroup.GroupName, tblKala.FaniNo,
        tblKala.PeygiriNo, tblKala.barCode, tblKala.KalaDesc, tblKala.KalaDesc2, tblKala.KalaDesc3, tblKala.KalaDesc4, tblKala.IranCode,
        tblKala.GKalaID, tblKala.GGroupID, ISNULL(tblKala.InvKalaTypeID, 0) AS InvKalaTypeID, InvKalaType.InvKalaTypeName
    FROM tblKala INNER JOIN KalaGroup ON KalaGroup.GGroupID = tblKala.GGroupID
        LEFT OUTER JOIN (SELECT GKalaID, GInvID, SUM(Varede - Sadere) AS Remain,
                SUM(CASE WHEN OperDate BETWEEN @FromInDate AND @ToInDate THEN Varede ELSE 0 END) AS SumVarede,
                SUM(CASE WHEN OperDate BETWEEN @FromOutDate AND @ToOutDate AND (@OperKinds = '' OR @OperKinds LIKE '%' + CAST(OperKind AS nvarchar(3)) + '%') THEN Sadere ELSE 0 END) AS SumSadere
            FROM View_SanadKala
            WHERE FinancialYear = @FinancialYear AND (@GInvIDs = '' OR @GInvIDs LIKE '%' + CAST(GInvID AS nvarchar(36)) + '%')
            GROUP BY GKalaID, GInvID) AS Moves ON Moves.GKalaID = tblKala.GKalaID
        LEFT OUTER JOIN tblInv ON tblInv.GInvID = Moves.GInvID
        LEFT OUTER JOIN InvKalaType ON InvKalaType.InvKalaTypeID = tblKala.InvKalaTypeID
    WHERE (Moves.GKalaID IS NOT NULL AND Moves.SumSadere <= @ToQty) OR (Moves.GKalaID IS NULL AND @KalaWithoutInv = 1)
    ORDER BY tblKala.KalaNo, tblInv.InvName
GO
