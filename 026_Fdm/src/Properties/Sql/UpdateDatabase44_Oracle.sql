UPDATE "FdmSchema" SET version = 48
