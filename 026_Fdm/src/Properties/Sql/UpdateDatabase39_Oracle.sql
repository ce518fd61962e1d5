UPDATE "FdmSchema" SET version = 43
