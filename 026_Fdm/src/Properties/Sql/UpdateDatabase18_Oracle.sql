UPDATE "FdmSchema" SET version = 22
