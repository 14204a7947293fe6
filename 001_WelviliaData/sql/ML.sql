-- Schema of the database ML on SQL Express, as MLDBContext reads and writes it.
CREATE TABLE Reviews (
    Id INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    RawText NVARCHAR(MAX) NULL,
    Test BIT NOT NULL
);
GO

CREATE TABLE Labels (
    ReviewId INT NOT NULL PRIMARY KEY REFERENCES Reviews (Id),
    Sentiment INT NOT NULL
);
GO

-- Each review paired with its label.
CREATE VIEW Predictions AS
SELECT r.Id, r.RawText, l.Sentiment, r.Test
FROM Reviews r
JOIN Labels l ON l.ReviewId = r.Id;
GO
