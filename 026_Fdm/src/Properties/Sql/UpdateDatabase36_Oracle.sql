UPDATE "FdmSchema" SET version = 40
