-- Inventory database: AttributeDaste (attribute groups), as read and written by Inventory.Data.AttributeDasteDAL.
CREATE TABLE [dbo].[AttributeDaste]
(
    [AttributeDasteID]    [int] IDENTITY(1,1) NOT NULL,
    [GAttributeDasteID]   [uniqueidentifier] NOT NULL CONSTRAINT [DF_AttributeDaste_GAttributeDasteID] DEFAULT (NEWID()),
    [AttributeDasteNo]    [nvarchar](50) NOT NULL CONSTRAINT [DF_AttributeDaste_AttributeDasteNo] DEFAULT (N''),
    [AttributeDasteTitle] [nvarchar](200) NOT NULL CONSTRAINT [DF_AttributeDaste_AttributeDasteTitle] DEFAULT (N''),
    CONSTRAINT [PK_AttributeDaste] PRIMARY KEY CLUSTERED ([GAttributeDasteID] ASC)
)
GO

CREATE PROCEDURE [dbo].[usp_AttributeDasteInsert]
    @AttributeDasteNo nvarchar(50),
    @AttributeDasteTitle nvarchar(200)
AS
BEGIN
    SET NOCOUNT ON;

    INSERT INTO [dbo].[AttributeDaste] ([AttributeDasteNo], [AttributeDasteTitle])
    VALUES (@AttributeDasteNo, @AttributeDasteTitle);

    SELECT [GAttributeDasteID]
    FROM [dbo].[AttributeDaste]
    WHERE [AttributeDasteID] = SCOPE_IDENTITY();
END
GO

CREATE PROCEDURE [dbo].[usp_AttributeDasteSelect]
    @GAttributeDasteID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;

    SELECT [AttributeDasteID], [GAttributeDasteID], [AttributeDasteNo], [AttributeDasteTitle]
    FROM [dbo].[AttributeDaste]
    WHERE [GAttributeDasteID] = @GAttributeDasteID;
END
GO

CREATE PROCEDURE [dbo].[usp_AttributeDasteSelectAll]
AS
BEGIN
    SET NOCOUNT ON;

    SELECT [AttributeDasteID], [GAttributeDasteID], [AttributeDasteNo], [AttributeDasteTitle]
    FROM [dbo].[AttributeDaste]
    ORDER BY [AttributeDasteID];
END
GO

CREATE PROCEDURE [dbo].[usp_AttributeDasteUpdate]
    @GAttributeDasteID uniqueidentifier,
    @AttributeDasteNo nvarchar(50),
    @AttributeDasteTitle nvarchar(200)
AS
BEGIN
    SET NOCOUNT ON;

    UPDATE [dbo].[AttributeDaste]
    SET [AttributeDasteNo] = @AttributeDasteNo,
        [AttributeDasteTitle] = @AttributeDasteTitle
    WHERE [GAttributeDasteID] = @GAttributeDasteID;
END
GO

CREATE PROCEDURE [dbo].[usp_AttributeDasteDelete]
    @GAttributeDasteID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;

    DELETE FROM [dbo].[AttributeDaste]
    WHERE [GAttributeDasteID] = @GAttributeDasteID;
END
GO
