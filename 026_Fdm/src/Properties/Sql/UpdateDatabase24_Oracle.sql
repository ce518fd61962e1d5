UPDATE "FdmSchema" SET version = 28
