-- Database of the fish farm's process server: process states, device values read by the
-- PLC server (readdata) and the command queue it sends to the devices (writedata).
CREATE DATABASE IF NOT EXISTS rybferma CHARACTER SET utf8mb4;
USE rybferma;

CREATE TABLE IF NOT EXISTS workprocess (
    id INT NOT NULL PRIMARY KEY,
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

DELIMITER ;
