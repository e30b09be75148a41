-- Stock movement reports and costing: the steps of the cost calculation on its working copy of the ledger (Calc.SanadKala)

-- Copies the ledger of a financial year up to the last day to price into the working copy, and answers how many
-- rows were copied and how many days of the period have movements
CREATE PROCEDURE usp_InsertSanadKalaToCalc
    @FinancialYear int,
    @FromDate nvarchar(10),
    @ToDate nvarchar(10),
    @SefRad bit
AS
BEGIN
    DELETE FROM Calc.SanadKala WHERE FinancialYear = @FinancialYear
    INSERT INTO Calc.SanadKala (GSanadKalaID, GKalaID, GInvID, OperDate, OperKind, OperKindCode, OperKindName, GOperID, OperNo, FILO, FinancialYear,
        Varede, Sadere, TotalPrice, VaredePrice, SaderePrice, UnitPrice, RadyabiNo, SefareshNo, Descript, Vred, Sder,
        DirectPaymentPrice, OverHeadPrice, SumKalaPrice, SumOtherPrice)
    SELECT GSanadKalaID, GKalaID, GInvID, OperDate, OperKind, OperKindCode, OperKindName, GOperID, OperNo, Filo, FinancialYear,
        Varede, Sadere, TotalPrice, VaredePrice, SaderePrice, UnitPrice,
        CASE WHEN @SefRad = 1 THEN ISNULL(RadyabiNo, '') ELSE '' END, CASE WHEN @SefRad = 1 THEN ISNULL(SefareshNo, '') ELSE '' END, ISNULL(Descript, ''),
        CASE WHEN Varede > 0 THEN 1 ELSE 0 END, CASE WHEN Sadere > 0 THEN 1 ELSE 0 END,
        DirectPaymentPrice, OverHeadPrice, SumKalaPrice, SumOtherPrice
    FROM View_SanadKala
    WHERE FinancialYear = @FinancialYear AND OperDate <= @ToDate
    SELECT (SELECT COUNT(*) FROM Calc.SanadKala WHERE FinancialYear = @FinancialYear) AS RecordCount,
        (SELECT COUNT(DISTINCT OperDate) FROM Calc.SanadKala WHERE FinancialYear = @FinancialYear AND OperDate BETWEEN @FromDate AND @ToDate) AS RozCount
END
GO

-- Resets the negative prices the calculation left to zero; answers how many there were
CREATE PROCEDURE usp_SanadKalaUpdateZero
AS
BEGIN
    DECLARE @Count int = (SELECT COUNT(*) FROM Calc.SanadKala WHERE TotalPrice < 0)
    UPDATE Calc.SanadKala SET TotalPrice = 0, UnitPrice = 0 WHERE TotalPrice < 0
    SELECT @Count
END
GO

-- An item of a warehouse whose stock is used up by the last day but leaves a value of under 10 rials: the value
-- goes to its last outgoing row
CREATE PROCEDURE usp_SanadKalaFix10R
    @FinancialYear int,
    @ToDate nvarchar(10)
AS
    UPDATE Calc.SanadKala SET TotalPrice = Calc.SanadKala.TotalPrice + R.RemainPrice,
        UnitPrice = (Calc.SanadKala.TotalPrice + R.RemainPrice) / Calc.SanadKala.Sadere
    FROM (SELECT GKalaID, GInvID, SUM(TotalPrice * Vred) - SUM(TotalPrice * Sder) AS RemainPrice
          FROM Calc.SanadKala WHERE FinancialYear = @FinancialYear AND OperDate <= @ToDate
          GROUP BY GKalaID, GInvID
          HAVING SUM(Varede) = SUM(Sadere) AND ABS(SUM(TotalPrice * Vred) - SUM(TotalPrice * Sder)) BETWEEN 0.0001 AND 9.9999) AS R,
        (SELECT GSanadKalaID, ROW_NUMBER() OVER (PARTITION BY GKalaID, GInvID ORDER BY OperDate DESC, FILO DESC, OperNo DESC) AS N
         FROM Calc.SanadKala WHERE FinancialYear = @FinancialYear AND OperDate <= @ToDate AND Sadere > 0) AS L
    WHERE L.N = 1 AND L.GSanadKalaID = Calc.SanadKala.GSanadKalaID AND R.GKalaID = Calc.SanadKala.GKalaID AND R.GInvID = Calc.SanadKala.GInvID
GO

-- The prices worked out (and a product's cost parts) go back to the ledger
CREATE PROCEDURE usp_UpdateSanadKalaFromTemp
AS
    UPDATE SanadKala SET TotalPrice = C.TotalPrice, UnitPrice = C.UnitPrice, DirectPaymentPrice = C.DirectPaymentPrice,
        OverHeadPrice = C.OverHeadPrice, SumKalaPrice = C.SumKalaPrice, SumOtherPrice = C.SumOtherPrice
    FROM Calc.SanadKala AS C
    WHERE C.GSanadKalaID = SanadKala.GSanadKalaID
GO

-- ... and to the items of the issues
CREATE PROCEDURE usp_UpdateOperationsFromTemp
AS
    UPDATE tblOrderStockItems SET UnitPrice = C.UnitPrice
    FROM Calc.SanadKala AS C
    WHERE C.OperKind = 134 AND C.GOperID = tblOrderStockItems.GOrderStockID AND C.GKalaID = tblOrderStockItems.GKalaID
GO

-- The cost vouchers made for a month of a year, by kind
CREATE TABLE YearMonthSanadType (
    YearMonthSanadTypeCode tinyint NOT NULL PRIMARY KEY,
    YearMonthSanadTypeName nvarchar(100) NOT NULL
)
GO

INSERT INTO YearMonthSanadType (YearMonthSanadTypeCode, YearMonthSanadTypeName) VALUES
    (1, N'قیمت گذاری کاردکس'), (2, N'قیمت تمام شده کالای فروش رفته'), (3, N'تولید'), (4, N'دریافت کالا از پیمانکار')
GO

CREATE TABLE YearMonthSanad (
    YearMonthSanadID int IDENTITY(1,1) NOT NULL,
    GYearMonthSanadID uniqueidentifier NOT NULL DEFAULT NEWID() PRIMARY KEY,
    FinancialYear int NOT NULL,
    [Month] tinyint NOT NULL,
    YearMonthSanadTypeCode tinyint NOT NULL,
    GSanadID uniqueidentifier NULL,
    SanadDate nvarchar(10) NULL,
    NeedToEdit bit NOT NULL DEFAULT 0
)
GO
