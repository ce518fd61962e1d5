UPDATE "FdmSchema" SET version = 6
