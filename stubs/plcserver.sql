-- Stand-in for the farm's PLC server (not part of this project): every command queued in writedata is applied at once to the readdata row of the same id, so a device obeys its command.
USE rybferma;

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
