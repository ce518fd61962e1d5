UPDATE "FdmSchema" SET version = 9
