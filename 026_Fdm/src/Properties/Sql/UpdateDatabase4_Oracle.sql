UPDATE "FdmSchema" SET version = 8
