-- Stand-in for the farm's PLC server (not part of this project): every command queued in writedata is applied at once to the readdata row of the same id, so a device obeys its command.
USE rybferma;

-- One row per device that the Data/ files name (IdRead..., IdError...), all 0 at first, as the PLC server keeps one per device it polls.
INSERT IGNORE INTO readdata (Id) VALUES
    (101), (102), (103), (201), (202), (203), (204), (205), (301), (302), (303), (304), (401),
    (402), (403), (501), (502), (601), (701), (801), (802), (901), (902), (903), (904), (1001),
    (1002), (1003), (1004), (1005), (1006), (1007), (1008), (1009), (1010), (1011), (1012), (1013),
    (1014), (1015), (1101), (1102), (1103), (1104), (1105), (1106), (5101), (5102), (5103), (5201),
    (5202), (5203), (5204), (5205), (5301), (5302), (5303), (5304), (5401), (5402), (5403), (5501),
    (5502), (5601), (5701), (5801), (5802), (5901), (5902), (5903), (5904), (6001), (6002), (6003),
    (6004), (6005), (6006), (6007), (6008), (6009), (6010), (6011), (6012), (6013), (6014), (6015),
    (6101), (6102), (6103), (6104), (6105), (6106);

DELIMITER //

CREATE OR REPLACE TRIGGER writedata_to_device AFTER INSERT ON writedata FOR EACH ROW
BEGIN
    IF NEW.BitSeting = 1 THEN
        UPDATE readdata SET Value = IF(NEW.ValueBit = 1, Value | (1 << (NEW.NumBit - 1)), Value & ~(1 << (NEW.NumBit - 1)))
            WHERE Id = NEW.id;
    ELSE
        UPDATE readdata SET Value = NEW.Value WHERE Id = NEW.id;
    END IF;
END //

DELIMITER ;
