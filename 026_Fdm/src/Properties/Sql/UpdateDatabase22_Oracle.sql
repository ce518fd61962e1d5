UPDATE "FdmSchema" SET version = 26
