CREATE DATABASE IF NOT EXISTS elvolix CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'elvolix'@'localhost' IDENTIFIED BY 'elvolix';
GRANT ALL ON elvolix.* TO 'elvolix'@'localhost';

CREATE TABLE IF NOT EXISTS elvolix.Company (
    CompanyID CHAR(36) NOT NULL PRIMARY KEY,
    CompanyName VARCHAR(100) NOT NULL,
    ContactName VARCHAR(50),
    ContactEmail VARCHAR(100),
    ContactPhone VARCHAR(30),
    ContactPhone2 VARCHAR(30),
    CompanyAddress VARCHAR(200),
    MainDomain VARCHAR(100),
    NumberOfUsers INT NOT NULL DEFAULT 0,
    TotalMailSize INT NOT NULL DEFAULT 0,
    ServiceMonth INT NOT NULL DEFAULT 12,
    Status INT NOT NULL DEFAULT 0,
    StartTime DATETIME NULL,
    EndTime DATETIME NULL
);
