UPDATE "FdmSchema" SET version = 42
