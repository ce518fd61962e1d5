UPDATE "FdmSchema" SET version = 27
