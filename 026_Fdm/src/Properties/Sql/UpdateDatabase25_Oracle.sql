UPDATE "FdmSchema" SET version = 29
