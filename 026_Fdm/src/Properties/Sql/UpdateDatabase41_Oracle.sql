UPDATE "FdmSchema" SET version = 45
