-- Database of the fish farm's process server: process states, device values read by the
-- PLC server (readdata) and the command queue it sends to the devices (writedata).
CREATE DATABASE IF NOT EXISTS rybferma CHARACTER SET utf8mb4;
USE rybferma;

-- Rows are kept in the poll's order (1, 2, 21, 3, 31, 4..10: start-of-production last, after all it stops).
CREATE TABLE IF NOT EXISTS workprocess (
    num INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    id INT NOT NULL UNIQUE,
    SostProcess INT NOT NULL DEFAULT 0,
    TimeStart DATETIME NULL,
    TimeCurrent DATETIME NULL
);
INSERT IGNORE INTO workprocess (id) VALUES (1), (2), (21), (3), (31), (4), (5), (6), (7), (8), (9), (10);

CREATE TABLE IF NOT EXISTS readdata (
    Id INT NOT NULL PRIMARY KEY,
    Value SMALLINT UNSIGNED NOT NULL DEFAULT 0,
    Value2 SMALLINT UNSIGNED NOT NULL DEFAULT 0,
    Value3 SMALLINT UNSIGNED NOT NULL DEFAULT 0,
    Value4 SMALLINT UNSIGNED NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS writedata (
    id INT NOT NULL,
    slaveId TINYINT UNSIGNED NOT NULL DEFAULT 0,
    Register SMALLINT UNSIGNED NOT NULL DEFAULT 0,
    TypeData INT NOT NULL DEFAULT 1,
    Value SMALLINT UNSIGNED NOT NULL DEFAULT 0,
    Value2 SMALLINT UNSIGNED NOT NULL DEFAULT 0,
    Value3 SMALLINT UNSIGNED NOT NULL DEFAULT 0,
    Value4 SMALLINT UNSIGNED NOT NULL DEFAULT 0,
    BitSeting TINYINT NOT NULL DEFAULT 0,
    NumBit SMALLINT UNSIGNED NOT NULL DEFAULT 0,
    ValueBit TINYINT NOT NULL DEFAULT 0,
    KEY (id)
);

-- Meter count at the start of each meter's day (GetCounterDayProcedure).
CREATE TABLE IF NOT EXISTS counterday (
    id INT NOT NULL PRIMARY KEY,
    DayDate DATE NOT NULL,
    Counter INT NOT NULL
);

-- The incubation run (process 4) while it is on: stage settings in minutes (pump on time in
-- seconds), the minutes done in each stage, and the message the operator's screen shows until
-- the operator clears it.
CREATE TABLE IF NOT EXISTS processincub (
    id INT NOT NULL PRIMARY KEY,
    Cycle1_Time1 INT NOT NULL DEFAULT 0, Cycle1_Time2 INT NOT NULL DEFAULT 0, Cycle1_Time3 INT NOT NULL DEFAULT 0,
    Cycle2_Time INT NOT NULL DEFAULT 0, Cycle2_Wait INT NOT NULL DEFAULT 0, Cycle2_NasosOn INT NOT NULL DEFAULT 0,
    Cycle3_Time INT NOT NULL DEFAULT 0, Cycle3_Wait INT NOT NULL DEFAULT 0, Cycle3_NasosOn INT NOT NULL DEFAULT 0,
    Cycle4_Time INT NOT NULL DEFAULT 0, Cycle4_Wait INT NOT NULL DEFAULT 0, Cycle4_NasosOn INT NOT NULL DEFAULT 0,
    workCycle1_Time1 INT NOT NULL DEFAULT 0, workCycle1_Time2 INT NOT NULL DEFAULT 0, workCycle1_Time3 INT NOT NULL DEFAULT 0,
    workCycle2_Time INT NOT NULL DEFAULT 0, workCycle3_Time INT NOT NULL DEFAULT 0, workCycle4_Time INT NOT NULL DEFAULT 0,
    Cycle_MessageWait VARCHAR(1000) NULL,
    Cycle_MessageWaitTime INT NULL
);

-- The spawning run (process 5) while it is on: cycle settings in minutes (valve on time in
-- seconds), minutes done in each cycle (workCycle0_Time 1: the pool is filled), the operator's
-- wait message and the error the controller reports.
CREATE TABLE IF NOT EXISTS processspawning (
    id INT NOT NULL PRIMARY KEY,
    Cycle1_Time INT NOT NULL DEFAULT 0, Cycle1_Wait INT NOT NULL DEFAULT 0, Cycle1_NasosOn INT NOT NULL DEFAULT 0,
    Cycle2_Time INT NOT NULL DEFAULT 0, Cycle2_Wait INT NOT NULL DEFAULT 0, Cycle2_NasosOn INT NOT NULL DEFAULT 0,
    Cycle3_Time INT NOT NULL DEFAULT 0, Cycle3_Wait INT NOT NULL DEFAULT 0, Cycle3_NasosOn INT NOT NULL DEFAULT 0,
    Cycle4_Time INT NOT NULL DEFAULT 0, Cycle4_Wait INT NOT NULL DEFAULT 0, Cycle4_NasosOn INT NOT NULL DEFAULT 0,
    workCycle0_Time INT NOT NULL DEFAULT 0, workCycle1_Time INT NOT NULL DEFAULT 0, workCycle2_Time INT NOT NULL DEFAULT 0,
    workCycle3_Time INT NOT NULL DEFAULT 0, workCycle4_Time INT NOT NULL DEFAULT 0,
    Cycle_MessageWait VARCHAR(1000) NULL,
    Cycle_MessageWaitTime INT NULL,
    Cycle_MessageErr VARCHAR(1000) NULL
);

-- Settings of broodstock holding (process 7): group rotation in minutes, up to five drain
-- windows (minute of the day from TimeOnKranN to TimeOnNasosN) and the level drop of a drain.
CREATE TABLE IF NOT EXISTS processcontent (
    id INT NOT NULL PRIMARY KEY,
    Time_NG3 INT NOT NULL DEFAULT 60, Time_NGV_BFP INT NOT NULL DEFAULT 60,
    TimeOnKran1 INT NOT NULL DEFAULT 0, TimeOnKran2 INT NOT NULL DEFAULT 0, TimeOnKran3 INT NOT NULL DEFAULT 0,
    TimeOnKran4 INT NOT NULL DEFAULT 0, TimeOnKran5 INT NOT NULL DEFAULT 0,
    TimeOnNasos1 INT NOT NULL DEFAULT 0, TimeOnNasos2 INT NOT NULL DEFAULT 0, TimeOnNasos3 INT NOT NULL DEFAULT 0,
    TimeOnNasos4 INT NOT NULL DEFAULT 0, TimeOnNasos5 INT NOT NULL DEFAULT 0,
    UrovWaterSliv INT NOT NULL DEFAULT 100
);
INSERT IGNORE INTO processcontent (id) VALUES (7);

-- Settings of grow-out (process 8): group rotation in minutes, the buttons, and the drain
-- slots: slot N starts at minute of the day timeN (NULL: unset) and drains LiterN litres.
CREATE TABLE IF NOT EXISTS processproduct (
    id INT NOT NULL PRIMARY KEY,
    Time_NG1 INT NOT NULL DEFAULT 60, Time_NG2 INT NOT NULL DEFAULT 60, Time_NG4 INT NOT NULL DEFAULT 60,
    Time_NG5 INT NOT NULL DEFAULT 60, Time_NGV_PE_EPV INT NOT NULL DEFAULT 60, NGV_PE_EPV_Type INT NOT NULL DEFAULT 0,
    Time_NGV_EPV INT NOT NULL DEFAULT 60, Button_NGV_PE_EPV INT NOT NULL DEFAULT 0, Button_NG5 INT NOT NULL DEFAULT 0,
    ColSlivSutki INT NOT NULL DEFAULT 0, KratnOnNoch INT NOT NULL DEFAULT 0, ZadergOn INT NOT NULL DEFAULT 0,
    time1 INT NULL, time2 INT NULL, time3 INT NULL, time4 INT NULL, time5 INT NULL, time6 INT NULL,
    time7 INT NULL, time8 INT NULL, time9 INT NULL, time10 INT NULL, time11 INT NULL, time12 INT NULL,
    time13 INT NULL, time14 INT NULL, time15 INT NULL, time16 INT NULL, time17 INT NULL, time18 INT NULL,
    time19 INT NULL, time20 INT NULL, time21 INT NULL, time22 INT NULL, time23 INT NULL, time24 INT NULL,
    Liter1 DECIMAL(10,2) NULL, Liter2 DECIMAL(10,2) NULL, Liter3 DECIMAL(10,2) NULL, Liter4 DECIMAL(10,2) NULL, Liter5 DECIMAL(10,2) NULL, Liter6 DECIMAL(10,2) NULL,
    Liter7 DECIMAL(10,2) NULL, Liter8 DECIMAL(10,2) NULL, Liter9 DECIMAL(10,2) NULL, Liter10 DECIMAL(10,2) NULL, Liter11 DECIMAL(10,2) NULL, Liter12 DECIMAL(10,2) NULL,
    Liter13 DECIMAL(10,2) NULL, Liter14 DECIMAL(10,2) NULL, Liter15 DECIMAL(10,2) NULL, Liter16 DECIMAL(10,2) NULL, Liter17 DECIMAL(10,2) NULL, Liter18 DECIMAL(10,2) NULL,
    Liter19 DECIMAL(10,2) NULL, Liter20 DECIMAL(10,2) NULL, Liter21 DECIMAL(10,2) NULL, Liter22 DECIMAL(10,2) NULL, Liter23 DECIMAL(10,2) NULL, Liter24 DECIMAL(10,2) NULL
);
INSERT IGNORE INTO processproduct (id) VALUES (8);

-- Rotation of the oxygen groups (process 9) in minutes: NG6 and, under this name, NGKV_EPV.
CREATE TABLE IF NOT EXISTS processoxygen (
    id INT NOT NULL PRIMARY KEY,
    Time_NG6 INT NOT NULL DEFAULT 60,
    Time_NGV_PE_EPV INT NOT NULL DEFAULT 60
);
INSERT IGNORE INTO processoxygen (id) VALUES (9);

DELIMITER //

CREATE OR REPLACE PROCEDURE ProcessStart(IN mID INT)
BEGIN
    UPDATE workprocess SET SostProcess = 1, TimeStart = NOW() WHERE id = mID;
END //

CREATE OR REPLACE PROCEDURE ProcessStop(IN mID INT)
BEGIN
    UPDATE workprocess SET SostProcess = 0 WHERE id = mID;
END //

CREATE OR REPLACE PROCEDURE ProcessCurrent(IN mID INT)
BEGIN
    UPDATE workprocess SET TimeCurrent = NOW() WHERE id = mID;
END //

-- The meter's count at the start of today: the day's first call stores mCounter as that count.
CREATE OR REPLACE PROCEDURE GetCounterDayProcedure(IN mID INT, IN mCounter INT, OUT mValue INT)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM counterday WHERE id = mID AND DayDate = CURDATE()) THEN
        REPLACE INTO counterday (id, DayDate, Counter) VALUES (mID, CURDATE(), mCounter);
    END IF;
    SELECT Counter INTO mValue FROM counterday WHERE id = mID;
END //

CREATE OR REPLACE PROCEDURE ProcessIncubStart(IN mID INT,
    IN mC1T1 INT, IN mC1T2 INT, IN mC1T3 INT, IN mC2T INT, IN mC2W INT, IN mC2N INT,
    IN mC3T INT, IN mC3W INT, IN mC3N INT, IN mC4T INT, IN mC4W INT, IN mC4N INT,
    IN mW1T1 INT, IN mW1T2 INT, IN mW1T3 INT, IN mW2T INT, IN mW3T INT, IN mW4T INT)
BEGIN
    REPLACE INTO processincub (id, Cycle1_Time1, Cycle1_Time2, Cycle1_Time3, Cycle2_Time, Cycle2_Wait, Cycle2_NasosOn,
        Cycle3_Time, Cycle3_Wait, Cycle3_NasosOn, Cycle4_Time, Cycle4_Wait, Cycle4_NasosOn,
        workCycle1_Time1, workCycle1_Time2, workCycle1_Time3, workCycle2_Time, workCycle3_Time, workCycle4_Time)
    VALUES (mID, mC1T1, mC1T2, mC1T3, mC2T, mC2W, mC2N, mC3T, mC3W, mC3N, mC4T, mC4W, mC4N,
        mW1T1, mW1T2, mW1T3, mW2T, mW3T, mW4T);
END //

-- The run is over: the next start is a fresh one.
CREATE OR REPLACE PROCEDURE ProcessIncubStop(IN mID INT)
BEGIN
    DELETE FROM processincub WHERE id = mID;
END //

-- Minutes done in stage mType: 11, 12, 13 are stages 1.1 to 1.3, then 2, 3, 4.
CREATE OR REPLACE PROCEDURE ProcessIncubCurrent(IN mID INT, IN mType INT, IN mValue INT)
BEGIN
    UPDATE processincub SET
        workCycle1_Time1 = IF(mType = 11, mValue, workCycle1_Time1),
        workCycle1_Time2 = IF(mType = 12, mValue, workCycle1_Time2),
        workCycle1_Time3 = IF(mType = 13, mValue, workCycle1_Time3),
        workCycle2_Time = IF(mType = 2, mValue, workCycle2_Time),
        workCycle3_Time = IF(mType = 3, mValue, workCycle3_Time),
        workCycle4_Time = IF(mType = 4, mValue, workCycle4_Time)
    WHERE id = mID;
END //

CREATE OR REPLACE PROCEDURE ProcessIncubMessWait(IN mID INT, IN mTime INT, IN mMessage VARCHAR(1000))
BEGIN
    UPDATE processincub SET Cycle_MessageWait = mMessage, Cycle_MessageWaitTime = mTime WHERE id = mID;
END //

CREATE OR REPLACE PROCEDURE ProcessSpawningStart(IN mID INT,
    IN mC1T INT, IN mC1W INT, IN mC1N INT, IN mC2T INT, IN mC2W INT, IN mC2N INT,
    IN mC3T INT, IN mC3W INT, IN mC3N INT, IN mC4T INT, IN mC4W INT, IN mC4N INT,
    IN mW0T INT, IN mW1T INT, IN mW2T INT, IN mW3T INT, IN mW4T INT)
BEGIN
    REPLACE INTO processspawning (id, Cycle1_Time, Cycle1_Wait, Cycle1_NasosOn, Cycle2_Time, Cycle2_Wait, Cycle2_NasosOn,
        Cycle3_Time, Cycle3_Wait, Cycle3_NasosOn, Cycle4_Time, Cycle4_Wait, Cycle4_NasosOn,
        workCycle0_Time, workCycle1_Time, workCycle2_Time, workCycle3_Time, workCycle4_Time)
    VALUES (mID, mC1T, mC1W, mC1N, mC2T, mC2W, mC2N, mC3T, mC3W, mC3N, mC4T, mC4W, mC4N,
        mW0T, mW1T, mW2T, mW3T, mW4T);
END //

-- The run is over: the next start is a fresh one.
CREATE OR REPLACE PROCEDURE ProcessSpawningStop(IN mID INT)
BEGIN
    DELETE FROM processspawning WHERE id = mID;
END //

-- Minutes done in cycle mType (0 to 4); for 0, value 1 marks the pool filled.
CREATE OR REPLACE PROCEDURE ProcessSpawningCurrent(IN mID INT, IN mType INT, IN mValue INT)
BEGIN
    UPDATE processspawning SET
        workCycle0_Time = IF(mType = 0, mValue, workCycle0_Time),
        workCycle1_Time = IF(mType = 1, mValue, workCycle1_Time),
        workCycle2_Time = IF(mType = 2, mValue, workCycle2_Time),
        workCycle3_Time = IF(mType = 3, mValue, workCycle3_Time),
        workCycle4_Time = IF(mType = 4, mValue, workCycle4_Time)
    WHERE id = mID;
END //

CREATE OR REPLACE PROCEDURE ProcessSpawningMessWait(IN mID INT, IN mTime INT, IN mMessage VARCHAR(1000))
BEGIN
    UPDATE processspawning SET Cycle_MessageWait = mMessage, Cycle_MessageWaitTime = mTime WHERE id = mID;
END //

CREATE OR REPLACE PROCEDURE ProcessSpawningMessErr(IN mID INT, IN mMessage VARCHAR(1000))
BEGIN
    UPDATE processspawning SET Cycle_MessageErr = mMessage WHERE id = mID;
END //

-- Seconds since the process was started through ProcessStart.
CREATE OR REPLACE PROCEDURE GetProcessWorkTimeProcedure(IN mID INT, OUT mValue INT)
BEGIN
    SELECT TIMESTAMPDIFF(SECOND, TimeStart, NOW()) INTO mValue FROM workprocess WHERE id = mID;
END //

-- The holding settings stay for the next start: a stop has nothing of its own to clear.
CREATE OR REPLACE PROCEDURE ProcessContentStop(IN mID INT)
BEGIN
END //

-- The grow-out settings stay for the next start: a stop has nothing of its own to clear.
CREATE OR REPLACE PROCEDURE ProcessProductStop(IN mID INT)
BEGIN
END //

DELIMITER ;
