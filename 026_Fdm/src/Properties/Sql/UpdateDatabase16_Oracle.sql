UPDATE "FdmSchema" SET version = 20
