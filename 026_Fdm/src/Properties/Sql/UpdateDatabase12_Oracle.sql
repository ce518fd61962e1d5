UPDATE "FdmSchema" SET version = 16
