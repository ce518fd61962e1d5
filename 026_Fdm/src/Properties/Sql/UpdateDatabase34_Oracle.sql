UPDATE "FdmSchema" SET version = 38
