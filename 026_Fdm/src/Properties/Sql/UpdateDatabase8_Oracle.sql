UPDATE "FdmSchema" SET version = 12
