UPDATE "FdmSchema" SET version = 32
