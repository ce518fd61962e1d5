UPDATE "FdmSchema" SET version = 24
