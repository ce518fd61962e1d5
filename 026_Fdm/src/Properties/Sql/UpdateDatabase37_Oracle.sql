UPDATE "FdmSchema" SET version = 41
