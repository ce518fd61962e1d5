UPDATE "FdmSchema" SET version = 25
