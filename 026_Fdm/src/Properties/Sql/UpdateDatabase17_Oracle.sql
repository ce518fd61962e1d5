UPDATE "FdmSchema" SET version = 21
