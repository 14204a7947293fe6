-- Stand-in for the SQL Express database ML (001_WelviliaData/sql/ML.sql): the same schema in
-- SQLite's dialect, used when MLDB_SQLITE holds a SQLite connection string.
CREATE TABLE Reviews (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    RawText TEXT NULL,
    Test INTEGER NOT NULL
);

CREATE TABLE Labels (
    ReviewId INTEGER NOT NULL PRIMARY KEY REFERENCES Reviews (Id),
    Sentiment INTEGER NOT NULL
);

-- Each review paired with its label.
CREATE VIEW Predictions AS
SELECT r.Id, r.RawText, l.Sentiment, r.Test
FROM Reviews r
JOIN Labels l ON l.ReviewId = r.Id;
