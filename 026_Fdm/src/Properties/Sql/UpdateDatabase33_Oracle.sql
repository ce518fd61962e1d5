UPDATE "FdmSchema" SET version = 37
