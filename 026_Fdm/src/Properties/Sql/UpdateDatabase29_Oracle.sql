UPDATE "FdmSchema" SET version = 33
