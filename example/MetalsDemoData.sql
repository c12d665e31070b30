-- Demo data for the example host, on a database made from MetalsDemoSchema.sql.
-- 16 samples: 1-8 one to two months back, 9-16 in the last week (the Sample Browser's default range),
-- so browse and refresh list them and the monitor's demo replay (from sample 12 up) has samples to bring.
-- Status codes: 1 Concentration, 2 Corrected Intensity, 6 Channel Conc, 7 Stdized Conc.
-- SampleType: 0 Single, 1 Average.
INSERT INTO Samples (SampleID, SampleName, AcquireDate, Method, Specification, SampleType, Status) VALUES
	(1, 'Steel-001', datetime('now', 'localtime', '-60 days'), 'Steel', '316L', 1, 1),
	(2, 'Steel-002', datetime('now', 'localtime', '-58 days'), 'Steel', '304', 1, 1),
	(3, 'Alu-001', datetime('now', 'localtime', '-55 days'), 'Alu', '6061', 0, 2),
	(4, 'Brass-001', datetime('now', 'localtime', '-50 days'), 'Brass', 'CuZn37', 1, 1),
	(5, 'Steel-003', datetime('now', 'localtime', '-40 days'), 'Steel', '316L', 0, 6),
	(6, 'Alu-002', datetime('now', 'localtime', '-35 days'), 'Alu', '6061', 1, 1),
	(7, 'Steel-004', datetime('now', 'localtime', '-30 days'), 'Steel', '304', 1, 7),
	(8, 'Brass-002', datetime('now', 'localtime', '-28 days'), 'Brass', 'CuZn37', 0, 2),
	(9, 'Steel-005', datetime('now', 'localtime', '-6 days'), 'Steel', '316L', 1, 1),
	(10, 'Alu-003', datetime('now', 'localtime', '-5 days'), 'Alu', '6061', 1, 1),
	(11, 'Steel-006', datetime('now', 'localtime', '-4 days'), 'Steel', '304', 0, 6),
	(12, 'Brass-003', datetime('now', 'localtime', '-3 days'), 'Brass', 'CuZn37', 1, 1),
	(13, 'Steel-007', datetime('now', 'localtime', '-2 days'), 'Steel', '316L', 1, 7),
	(14, 'Alu-004', datetime('now', 'localtime', '-1 days'), 'Alu', '6061', 0, 2),
	(15, 'Steel-008', datetime('now', 'localtime', '-3 hours'), 'Steel', '304', 1, 1),
	(16, 'Brass-004', datetime('now', 'localtime', '-1 hours'), 'Brass', 'CuZn37', 1, 6);
UPDATE Samples SET CreateDate = AcquireDate, ModDate = AcquireDate;

-- Elements: ElemID is the sample id times 10 plus the order number.
INSERT INTO Elements (ElemID, SampleID, Element, Results, Units, CalibFlag, OrderID, OrderNo) VALUES
	(11, 1, 'Cr', 17.12, '%', 'C', 1, 1), (12, 1, 'Ni', 10.45, '%', 'C', 2, 2), (13, 1, 'Mo', 2.11, '%', 'C', 3, 3),
	(21, 2, 'Cr', 18.31, '%', 'C', 1, 1), (22, 2, 'Ni', 8.24, '%', 'C', 2, 2),
	(31, 3, 'Mg', 0.98, '%', 'C', 1, 1), (32, 3, 'Si', 0.62, '%', 'C', 2, 2),
	(41, 4, 'Cu', 63.05, '%', 'C', 1, 1), (42, 4, 'Zn', 36.71, '%', 'C', 2, 2),
	(51, 5, 'Cr', 16.94, '%', 'C', 1, 1), (52, 5, 'Ni', 10.72, '%', 'C', 2, 2), (53, 5, 'Mo', 2.05, '%', 'C', 3, 3),
	(61, 6, 'Mg', 1.03, '%', 'C', 1, 1), (62, 6, 'Si', 0.58, '%', 'C', 2, 2),
	(71, 7, 'Cr', 18.12, '%', 'C', 1, 1), (72, 7, 'Ni', 8.47, '%', 'C', 2, 2),
	(81, 8, 'Cu', 62.88, '%', 'C', 1, 1), (82, 8, 'Zn', 36.93, '%', 'C', 2, 2),
	(91, 9, 'Cr', 17.05, '%', 'C', 1, 1), (92, 9, 'Ni', 10.31, '%', 'C', 2, 2), (93, 9, 'Mo', 2.18, '%', 'C', 3, 3),
	(101, 10, 'Mg', 0.95, '%', 'C', 1, 1), (102, 10, 'Si', 0.66, '%', 'C', 2, 2),
	(111, 11, 'Cr', 18.44, '%', 'C', 1, 1), (112, 11, 'Ni', 8.09, '%', 'C', 2, 2),
	(121, 12, 'Cu', 63.21, '%', 'C', 1, 1), (122, 12, 'Zn', 36.55, '%', 'C', 2, 2),
	(131, 13, 'Cr', 16.88, '%', 'C', 1, 1), (132, 13, 'Ni', 10.56, '%', 'C', 2, 2), (133, 13, 'Mo', 2.09, '%', 'C', 3, 3),
	(141, 14, 'Mg', 1.01, '%', 'C', 1, 1), (142, 14, 'Si', 0.61, '%', 'C', 2, 2),
	(151, 15, 'Cr', 18.27, '%', 'C', 1, 1), (152, 15, 'Ni', 8.33, '%', 'C', 2, 2),
	(161, 16, 'Cu', 62.97, '%', 'C', 1, 1), (162, 16, 'Zn', 36.82, '%', 'C', 2, 2);

-- Three repeats of each element, spread around its result.
INSERT INTO Repeats (RepeatNum, Element, Results, Units, SampleID, ElemID)
	SELECT R.Num, E.Element, round(E.Results + R.Offset, 3), E.Units, E.SampleID, E.ElemID
	FROM Elements E, (SELECT 1 AS Num, -0.03 AS Offset UNION ALL SELECT 2, 0.01 UNION ALL SELECT 3, 0.02) R
	ORDER BY E.ElemID, R.Num;
