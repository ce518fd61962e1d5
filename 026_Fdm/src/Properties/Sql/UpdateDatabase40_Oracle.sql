UPDATE "FdmSchema" SET version = 44
