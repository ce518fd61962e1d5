UPDATE "FdmSchema" SET version = 17
