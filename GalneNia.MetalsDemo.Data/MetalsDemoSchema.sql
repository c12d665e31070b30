-- The Metals Demo database: the tables and columns the add-in's SQL reads and writes.
-- Ids and codes the add-in casts to int are INT; RepeatID is given by the database.
CREATE TABLE Samples (
	SampleID INT NOT NULL PRIMARY KEY,
	SampleName TEXT,
	AcquireDate DATETIME,
	Method TEXT,
	ResultType TEXT,
	SampleStatus TEXT,
	Specification TEXT,
	CreateDate DATETIME,
	ModDate DATETIME,
	SampleType INT,
	Status INT
);

CREATE TABLE Elements (
	ElemID INT NOT NULL PRIMARY KEY,
	SampleID INT NOT NULL REFERENCES Samples (SampleID),
	Element TEXT,
	Results DOUBLE,
	Units TEXT,
	CalibFlag TEXT,
	OrderID INT,
	OrderNo INT,
	StdDeviation DOUBLE,
	RSD DOUBLE,
	RptResults TEXT
);

CREATE TABLE Repeats (
	RepeatID INTEGER PRIMARY KEY,
	RepeatNum INT,
	Element TEXT,
	Results DOUBLE,
	Units TEXT,
	SampleID INT NOT NULL REFERENCES Samples (SampleID),
	ElemID INT NOT NULL REFERENCES Elements (ElemID)
);

CREATE TABLE Users (
	UserID INT NOT NULL PRIMARY KEY,
	UserName TEXT
);
