using System;
using System.Data;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic {
	/// <summary>
	/// Class for the automatic host state.
	/// </summary>
	[AutomaticQuery("Insert", "INSERT INTO \"AutomaticHostState\" (\"name\", \"readValuesJobActiv\", \"printTemplateJobActiv\", \"excelExportJobActiv\", \"pdfExportJobActiv\", \"binaryExportJobActiv\", \"timeSynchronizeJobActiv\", \"deleteValuesJobActiv\", \"isServiceActiv\", \"isWebExportActiv\", \"isCertExportActiv\", \"isMultiTemplatePdfExportActiv\") " +
					"VALUES (@name, @readValuesJobActiv, @printTemplateJobActiv, @excelExportJobActiv, @pdfExportJobActiv, @binaryExportJobActiv, @timeSynchronizeJobActiv, @deleteValuesJobActiv, @isServiceActiv, @isWebExportActiv, @isCertExportActiv, @isMultiTemplatePdfExportActiv);" +
					" SELECT SCOPE_IDENTITY();",
		"name;readValuesJobActiv;printTemplateJobActiv;excelExportJobActiv;pdfExportJobActiv;binaryExportJobActiv;timeSynchronizeJobActiv;deleteValuesJobActiv;isServiceActiv;isWebExportActiv;isCertExportActiv;isMultiTemplatePdfExportActiv",
		AutomaticQueryAttribute.DatabaseKeys.SqlServer,
		AutomaticQueryAttribute.QueryKeys.Insert)]
	[AutomaticQuery(
		"Delete",
		"DELETE FROM \"AutomaticHostState\" WHERE \"AutomaticHostState\".id=:id",
		"id",
		AutomaticQueryAttribute.DatabaseKeys.Oracle,
		AutomaticQueryAttribute.QueryKeys.Delete)]
	[AutomaticQuery(Name = "Update", Query = "UPDATE \"AutomaticHostState\" SET \"name\"= @name, \"readValuesJobActiv\"=@readValuesJobActiv, \"printTemplateJobActiv\"=@printTemplateJobActiv, \"excelExportJobActiv\"=@excelExportJobActiv," +
					"\"pdfExportJobActiv\"=@pdfExportJobActiv, \"binaryExportJobActiv\"=@binaryExportJobActiv, " +
			"\"timeSynchronizeJobActiv\"=@timeSynchronizeJobActiv, \"deleteValuesJobActiv\"=@deleteValuesJobActiv, " +
				"\"isServiceActiv\"= @isServiceActiv, \"isWebExportActiv\"= @isWebExportActiv, \"isCertExportActiv\"= @isCertExportActiv, " +
					"\"isMultiTemplatePdfExportActiv\"=@isMultiTemplatePdfExportActiv WHERE \"id\"=@id;",
		Params = "name;readValuesJobActiv;printTemplateJobActiv;excelExportJobActiv;pdfExportJobActiv;binaryExportJobActiv;timeSynchronizeJobActiv;deleteValuesJobActiv;isServiceActiv;isWebExportActiv;isCertExportActiv;isMultiTemplatePdfExportActiv;id",
				DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
				QueryKey = AutomaticQueryAttribute.QueryKeys.Update)]
	[AutomaticQuery(Name = "SelectByHost", Query = "SELECT * FROM \"AutomaticHostState\" WHERE \"name\"=@host;", Params = "host",
				DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
				QueryKey = AutomaticQueryAttribute.QueryKeys.Select)]
	[AutomaticQuery(Name = "Insert", Query = "INSERT INTO \"AutomaticHostState\" (\"name\", \"readValuesJobActiv\", \"printTemplateJobActiv\", \"excelExportJobActiv\", \"pdfExportJobActiv\", \"binaryExportJobActiv\", \"timeSynchronizeJobActiv\", \"deleteValuesJobActiv\", \"isServiceActiv\", \"isWebExportActiv\", \"isCertExportActiv\", \"isMultiTemplatePdfExportActiv\") " +
					"VALUES (@name, @readValuesJobActiv, @printTemplateJobActiv, @excelExportJobActiv, "+
					"@pdfExportJobActiv, @binaryExportJobActiv, @timeSynchronizeJobActiv, @deleteValuesJobActiv, @isServiceActiv, @isWebExportActiv, @isCertExportActiv, @isMultiTemplatePdfExportActiv)" +
					"RETURNING \"id\";", 
		Params = "name;readValuesJobActiv;printTemplateJobActiv;excelExportJobActiv;pdfExportJobActiv;binaryExportJobActiv;timeSynchronizeJobActiv;deleteValuesJobActiv;isServiceActiv;isWebExportActiv;isCertExportActiv;isMultiTemplatePdfExportActiv", 
				DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
				QueryKey = AutomaticQueryAttribute.QueryKeys.Insert)]
	[AutomaticQuery("Delete", "DELETE FROM \"AutomaticHostState\" WHERE \"id\"=@id;", "id", AutomaticQueryAttribute.DatabaseKeys.PostgreSql, AutomaticQueryAttribute.QueryKeys.Delete)]
	[AutomaticQuery("Update", "UPDATE \"AutomaticHostState\" SET \"name\"= @name, \"readValuesJobActiv\"=@readValuesJobActiv, \"printTemplateJobActiv\"=@printTemplateJobActiv, \"excelExportJobActiv\"=@excelExportJobActiv, \"pdfExportJobActiv\"=@pdfExportJobActiv, \"binaryExportJobActiv\"=@binaryExportJobActiv, \"timeSynchronizeJobActiv\"=@timeSynchronizeJobActiv, \"deleteValuesJobActiv\"=@deleteValuesJobActiv, \"isServiceActiv\"=@isServiceActiv, \"isWebExportActiv\"=@isWebExportActiv, \"isCertExportActiv\"= @isCertExportActiv, \"isMultiTemplatePdfExportActiv\"=@isMultiTemplatePdfExportActiv WHERE \"id\"=@id;",
		"name;readValuesJobActiv;printTemplateJobActiv;excelExportJobActiv;pdfExportJobActiv;binaryExportJobActiv;timeSynchronizeJobActiv;deleteValuesJobActiv;isServiceActiv;isWebExportActiv;isCertExportActiv;isMultiTemplatePdfExportActiv;id",
		AutomaticQueryAttribute.DatabaseKeys.SqlServer,
		AutomaticQueryAttribute.QueryKeys.Update)]
	[AutomaticQuery("SelectByHost", "SELECT * FROM \"AutomaticHostState\" WHERE \"name\"=@host;",
		"host",
		AutomaticQueryAttribute.DatabaseKeys.SqlServer,
		AutomaticQueryAttribute.QueryKeys.Select)]
	[AutomaticQuery(Name = "Delete", Query = "DELETE FROM \"AutomaticHostState\" WHERE \"id\"=@id;", Params = "id", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
				QueryKey = AutomaticQueryAttribute.QueryKeys.Delete)]
	[AutomaticQuery("Update", "UPDATE \"AutomaticHostState\" SET name=:name, readValuesJobActiv=:readValuesJobActiv, printTemplateJobActiv=:printTemplateJobActiv, excelExportJobActiv=:excelExportJobActiv, pdfExportJobActiv=:pdfExportJobActiv, binaryExportJobActiv=:binaryExportJobActiv, timeSynchronizeJobActiv=:timeSynchronizeJobActiv, deleteValuesJobActiv=:deleteValuesJobActiv, isServiceActiv=:isServiceActiv, isWebExportActiv=:isWebExportActiv, isCertExportActiv=:isCertExportActiv, isMultiTemplatePdfExportActiv=:isMultiTemplatePdfExportActiv WHERE \"AutomaticHostState\".id=:id",
		"name;readValuesJobActiv;printTemplateJobActiv;excelExportJobActiv;pdfExportJobActiv;binaryExportJobActiv;timeSynchronizeJobActiv;deleteValuesJobActiv;isServiceActiv;isWebExportActiv;isCertExportActiv;isMultiTemplatePdfExportActiv;id",
		AutomaticQueryAttribute.DatabaseKeys.Oracle,
		AutomaticQueryAttribute.QueryKeys.Update)]
	[AutomaticQuery("SelectByHost", "SELECT s.id, s.name, s.readValuesJobActiv, s.binaryExportJobActiv, s.excelExportJobActiv, s.pdfExportJobActiv, s.printTemplateJobActiv, s.timeSynchronizeJobActiv, s.deleteValuesJobActiv, s.isServiceActiv, s.isWebExportActiv, s.isCertExportActiv, s.isMultiTemplatePdfExportActiv FROM \"AutomaticHostState\" s WHERE s.name=:host",
		"host",
		AutomaticQueryAttribute.DatabaseKeys.Oracle,
		AutomaticQueryAttribute.QueryKeys.Select)]
	[AutomaticQuery("Insert", "BEGIN INSERT INTO \"AutomaticHostState\" (id, name, readValuesJobActiv, binaryExportJobActiv, excelExportJobActiv, pdfExportJobActiv, printTemplateJobActiv, "+
					"timeSynchronizeJobActiv, deleteValuesJobActiv, isServiceActiv, isWebExportActiv, isCertExportActiv, isMultiTemplatePdfExportActiv) VALUES (automatichoststate_seq.NEXTVAL, :name, :readValuesJobActiv, :binaryExportJobActiv, :excelExportJobActiv, :pdfExportJobActiv, :printTemplateJobActiv, :timeSynchronizeJobActiv, :deleteValuesJobActiv, :isServiceActiv, :isWebExportActiv, :isCertExportActiv, :isMultiTemplatePdfExportActiv); SELECT automatichoststate_seq.CURRVAL INTO :1 FROM DUAL; END;",
		"name;readValuesJobActiv;binaryExportJobActiv;excelExportJobActiv;pdfExportJobActiv;printTemplateJobActiv;timeSynchronizeJobActiv;deleteValuesJobActiv;isServiceActiv;isWebExportActiv;isCertExportActiv;isMultiTemplatePdfExportActiv;id",
		AutomaticQueryAttribute.DatabaseKeys.Oracle,
		AutomaticQueryAttribute.QueryKeys.Insert)]
	public sealed class AutomaticHostState : IAutomaticHostState
	{
		/// <summary>Logger for the class.</summary>
		private readonly EventLogger logger = EventLogger.Instance;

		/// <summary>Initializes a new instance of the <see cref="AutomaticHostState"/> class.</summary>
		public AutomaticHostState() {
			IsServiceActiv = true;
			BinaryExportJobActiv = true;
			ReadValuesJobActiv = true;
			ExcelExportJobActiv = true;
			DeleteValuesJobActiv = true;
			TimeSynchronizeJobActiv = true;
			PrintTemplateJobActiv = true;
			PdfExportJobActiv = true;
			IsWebExportActiv = true;
			IsCertificationExportActiv = true;
		}

		/// <summary>Initializes a new instance of the <see cref="AutomaticHostState"/> class.</summary>
		/// <param name="name">The name of the host.</param>
		public AutomaticHostState(string name) : this() {
			Name = name;
		}

		/// <summary>Initializes a new instance of the <see cref="AutomaticHostState"/> class.</summary>
		/// <param name="objs">The object data.</param>
		/// <exception cref="System.ArgumentException">If the object data is malformed, an exception is thrown.</exception>
		public AutomaticHostState(params object[] objs) {
			if (objs == null || objs.Length != 2 || !(objs[0] is string[]) || !(objs[1] is object[]) ||
			    ((string[]) objs[0]).Length != ((object[]) objs[1]).Length)
				throw logger.Fatal(new ArgumentException("Can't initialize AutomaticHostState! Invalid arguments"));

			try {
				for (int i = 0; i < ((string[]) objs[0]).Length; i++) {
					switch (((string[]) objs[0])[i].ToLower()) {
						case "id":
							if (((object[]) objs[1])[i] is decimal) Id = Convert.ToInt64((decimal) ((object[]) objs[1])[i]);
							else Id = (long) ((object[]) objs[1])[i];
							break;
						case "name":
							Name = ((object[]) objs[1])[i] as string;
							break;
						case "readvaluesjobactiv":
							ReadValuesJobActiv = ((object[]) objs[1])[i] is bool ? (bool) ((object[]) objs[1])[i] : (short) ((object[]) objs[1])[i] > 0;
							break;
						case "binaryexportjobactiv":
							BinaryExportJobActiv = ((object[]) objs[1])[i] is bool ? (bool) ((object[]) objs[1])[i] : (short) ((object[]) objs[1])[i] > 0;
							break;
						case "excelexportjobactiv":
							ExcelExportJobActiv = ((object[]) objs[1])[i] is bool ? (bool) ((object[]) objs[1])[i] : (short) ((object[]) objs[1])[i] > 0;
							break;
						case "pdfexportjobactiv":
							PdfExportJobActiv = ((object[]) objs[1])[i] is bool ? (bool) ((object[]) objs[1])[i] : (short) ((object[]) objs[1])[i] > 0;
							break;
						case "printtemplatejobactiv":
							PrintTemplateJobActiv = ((object[]) objs[1])[i] is bool ? (bool) ((object[]) objs[1])[i] : (short) ((object[]) objs[1])[i] > 0;
							break;
						case "timesynchronizejobactiv":
							TimeSynchronizeJobActiv = ((object[]) objs[1])[i] is bool ? (bool) ((object[]) objs[1])[i] : (short) ((object[]) objs[1])[i] > 0;
							break;
						case "deletevaluesjobactiv":
							DeleteValuesJobActiv = ((object[]) objs[1])[i] is bool ? (bool) ((object[]) objs[1])[i] : (short) ((object[]) objs[1])[i] > 0;
							break;
						case "isserviceactiv":
							IsServiceActiv = ((object[]) objs[1])[i] is bool ? (bool) ((object[]) objs[1])[i] : (short) ((object[]) objs[1])[i] > 0;
							break;
						case "iswebexportactiv":
							IsWebExportActiv = ((object[]) objs[1])[i] is bool ? (bool) ((object[]) objs[1])[i] : (short) ((object[]) objs[1])[i] > 0;
							break;
						case "iscertexportactiv":
							IsCertificationExportActiv = ((object[]) objs[1])[i] is bool
								? (bool) ((object[]) objs[1])[i]
								: (((object[]) objs[1])[i] is short ? (short) ((object[]) objs[1])[i] > 0 : false);
							break;
						case "ismultitemplatepdfexportactiv":
							IsMultiTemplatePdfExportActiv = ((object[]) objs[1])[i] is bool ? (bool) ((object[]) objs[1])[i] : (short) ((object[]) objs[1])[i] > 0;
							break;
					}
				}
			} catch (Exception e) {
				logger.Fatal(e, "AutomaticHostState Error while initialization!");
			}
		}

		#region Implementation of IAutomaticHostState

		/// <summary>
		/// Gets or sets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		[AutomaticField("id", DbType.Int64, true, Alias = "hostStateId", IsKey = true)]
		public long Id { get; set; }

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		[AutomaticField("name", DbType.String)]
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is service activ.
		/// </summary>
		/// <value><c>true</c> if this instance is service activ; otherwise, <c>false</c>.</value>
		[AutomaticField("isServiceActiv", DbType.Boolean)]
		public bool IsServiceActiv { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the read value job is active.
		/// </summary>
		/// <value><c>true</c> if the read value job is active; otherwise, <c>false</c>.</value>
		[AutomaticField("readValuesJobActiv", DbType.Boolean)]
		public bool ReadValuesJobActiv { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the binary export job is active.
		/// </summary>
		/// <value><c>true</c> if the binary export job is active; otherwise, <c>false</c>.</value>
		[AutomaticField("binaryExportJobActiv", DbType.Boolean)]
		public bool BinaryExportJobActiv { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the excel export job is active.
		/// </summary>
		/// <value><c>true</c> if the excel export job is active; otherwise, <c>false</c>.</value>
		[AutomaticField("excelExportJobActiv", DbType.Boolean)]
		public bool ExcelExportJobActiv { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the pdf export job is active.
		/// </summary>
		/// <value><c>true</c> if the pdf export job is active; otherwise, <c>false</c>.</value>
		[AutomaticField("pdfExportJobActiv", DbType.Boolean)]
		public bool PdfExportJobActiv { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the print template job is active.
		/// </summary>
		/// <value><c>true</c> if the print template job is active; otherwise, <c>false</c>.</value>
		[AutomaticField("printTemplateJobActiv", DbType.Boolean)]
		public bool PrintTemplateJobActiv { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the time synchronize job is active.
		/// </summary>
		/// <value><c>true</c> if the time synchronize job is active; otherwise, <c>false</c>.</value>
		[AutomaticField("timeSynchronizeJobActiv", DbType.Boolean)]
		public bool TimeSynchronizeJobActiv { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the delete values job is active.
		/// </summary>
		/// <value><c>true</c> if the delete values job is active; otherwise, <c>false</c>.</value>
		[AutomaticField("deleteValuesJobActiv", DbType.Boolean)]
		public bool DeleteValuesJobActiv { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the web export is active.
		/// </summary>
		/// <value><c>true</c> if the web export is active; otherwise, <c>false</c>.</value>
		[AutomaticField("isWebExportActiv", DbType.Boolean)]
		public bool IsWebExportActiv { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the certificate export is active.
		/// </summary>
		/// <value><c>true</c> if the certificate export is active; otherwise, <c>false</c>.</value>
		[AutomaticField("isCertExportActiv", DbType.Boolean)]
		public bool IsCertificationExportActiv { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the multi template PDF export is active.
		/// </summary>
		/// <value><c>true</c> if the multi template PDF export is active; otherwise, <c>false</c>.</value>
		[AutomaticField("isMultiTemplatePdfExportActiv", DbType.Boolean)]
		public bool IsMultiTemplatePdfExportActiv { get; set; }

		#endregion

		#region Implementation of IEquatable<IAutomaticHostState>

		/// <summary>Indicates whether the current object is equal to another object of the same type.</summary>
		/// <returns>true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.</returns>
		/// <param name="other">An object to compare with this object.</param>
		public bool Equals(IAutomaticHostState other) {
			if (other == null) return false;

			if (BinaryExportJobActiv != other.BinaryExportJobActiv) return false;
			if (DeleteValuesJobActiv != other.DeleteValuesJobActiv) return false;
			if (ExcelExportJobActiv != other.ExcelExportJobActiv) return false;
			if (IsServiceActiv != other.IsServiceActiv) return false;
			if (IsWebExportActiv != other.IsWebExportActiv) return false;
			if (IsCertificationExportActiv != other.IsCertificationExportActiv) return false;
			if (PdfExportJobActiv != other.PdfExportJobActiv) return false;
			if (PrintTemplateJobActiv != other.PrintTemplateJobActiv) return false;
			if (ReadValuesJobActiv != other.ReadValuesJobActiv) return false;
			if (TimeSynchronizeJobActiv != other.TimeSynchronizeJobActiv) return false;
			if (IsMultiTemplatePdfExportActiv != other.IsMultiTemplatePdfExportActiv) return false;

			if (Name == null) return other.Name == null;
			return Name.Equals(other.Name);
		}

		#endregion
	}
}
