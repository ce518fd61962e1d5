/*
 * Defines enum-like classes for extended license data fields, each value being a static instance
 * with an integer id and a default English text. Constructors are private, so only the listed
 * instances exist and reference comparison between them works. ById maps an id back to its
 * instance and returns null for any id not listed. Translation reads a string from the generated
 * Resources class in three classes, while the installation variant returns only its key prefix and
 * software maintenance returns an empty string.
 */
using System.Resources;
using Com.Landezo.License.Properties;

namespace Com.Landezo.License {
	/// <summary>
	/// Id and DefaultText are set once through the protected constructor, and each subclass decides
	/// how Translation is produced.
	/// </summary>
	public abstract class EPDEnum : IEPDEnum {
		protected EPDEnum(int id, string defaultText) {
			Id = id;
			DefaultText = defaultText;
		}

		public int Id { get; private set; }
		public string DefaultText { get; private set; }

		public abstract string Translation { get; }
	}

	/// <summary>
	/// Ids 1 and 2.
	/// </summary>
	public class EPDFinancialSoftwareType : EPDEnum {
		public static readonly EPDFinancialSoftwareType COMMERCIAL_PAYWARE = new EPDFinancialSoftwareType(1,
		                                                                                                  "Comercial e.g.  Payware");
		public static readonly EPDFinancialSoftwareType FREEWARE = new EPDFinancialSoftwareType(2, "Freeware");

		private EPDFinancialSoftwareType(int id, string defaultText) : base(id, defaultText) {
		}

		public static EPDFinancialSoftwareType ById(int id) {
			switch (id) {
				case 1:
					return COMMERCIAL_PAYWARE;
				case 2:
					return FREEWARE;

				default:
					return null;
			}
		}


		/// <summary>
		/// Translation reads Resources.SLM_T5_1 or SLM_T5_2 on each access, so the text follows the
		/// resource culture current at that moment. The default branch yields an empty string, but
		/// no listed instance reaches it.
		/// </summary>
		public override string Translation {
			get {
				switch (Id) {
					case 1:
						return Resources.SLM_T5_1;
					case 2:
						return Resources.SLM_T5_2;
					default:
						return string.Empty;
				}
			}
		}
	}

	/// <summary>
	/// Ids 1 to 3.
	/// </summary>
	public class EPDInstallationVariant : EPDEnum {
		public static readonly EPDInstallationVariant APPLICATION_SETUP = new EPDInstallationVariant(1,
		                                                                                             "Application Setup");
		public static readonly EPDInstallationVariant SILENT_SETUP_INFOSERVE = new EPDInstallationVariant(2,
		                                                                                                  "Silent-Setup Infoserve");
		public static readonly EPDInstallationVariant SILENT_SETUP = new EPDInstallationVariant(3, "Silent-Setup");

		public const string TRANSLATION_PREFIX = "slm.epd.installationvariant.";

		private EPDInstallationVariant(int id, string defaultText) : base(id, defaultText) {
		}

		public static EPDInstallationVariant ById(int id) {
			switch (id) {
				case 1:
					return APPLICATION_SETUP;
				case 2:
					return SILENT_SETUP_INFOSERVE;
				case 3:
					return SILENT_SETUP;

				default:
					return null;
			}
		}

		/// <summary>
		/// Returns TRANSLATION_PREFIX itself for every value with no id appended, so SILENT_SETUP
		/// also gives "slm.epd.installationvariant.".
		/// </summary>
		public override string Translation {
			get { return TRANSLATION_PREFIX; }
		}
	}

	/// <summary>
	/// Ids here start at 0, unlike the other classes, so ById(0) returns NO_MAINTENACE rather than
	/// null.
	/// </summary>
	public class EPDSoftwareMaintenance : EPDEnum {
		public static readonly EPDSoftwareMaintenance NO_MAINTENACE = new EPDSoftwareMaintenance(0,
		                                                                                         "No Update/Upgrade provision");
		public static readonly EPDSoftwareMaintenance UPDATE_ONLY = new EPDSoftwareMaintenance(1, "Update provision");
		public static readonly EPDSoftwareMaintenance UPDATE_AND_UPGRADE = new EPDSoftwareMaintenance(2,
		                                                                                              "Update & upgrade provision");

		public const string TRANSLATION_PREFIX = "slm.epd.softwaremaintenance.";

		private EPDSoftwareMaintenance(int id, string defaultText) : base(id, defaultText) {
		}

		public static EPDSoftwareMaintenance ById(int id) {
			switch (id) {
				case 0:
					return NO_MAINTENACE;
				case 1:
					return UPDATE_ONLY;
				case 2:
					return UPDATE_AND_UPGRADE;

				default:
					return null;
			}
		}

		/// <summary>
		/// The result is always empty, which leaves DefaultText as the only text a value carries.
		/// </summary>
		public override string Translation {
			get { return string.Empty; }
		}
	}

	/// <summary>
	/// Ids 1 to 3, translated through SLM_T8_1 to SLM_T8_3.
	/// </summary>
	public class EPDSoftwareUsagePeriod : EPDEnum {
		public static readonly EPDSoftwareUsagePeriod PERPETUAL = new EPDSoftwareUsagePeriod(1, "Perpetual");

		public static readonly EPDSoftwareUsagePeriod TIME_LIMITED = new EPDSoftwareUsagePeriod(2,
		                                                                                        "Time Limited e.g. grace periode, evaluation, Demo or definite time periode");

		public static readonly EPDSoftwareUsagePeriod TIME_BASED = new EPDSoftwareUsagePeriod(3,
		                                                                                      "Time Based e.g. Subscription");

		private EPDSoftwareUsagePeriod(int id, string defaultText) : base(id, defaultText) {
		}

		public static EPDSoftwareUsagePeriod ById(int id) {

			switch (id) {
				case 1:
					return PERPETUAL;
				case 2:
					return TIME_LIMITED;
				case 3:
					return TIME_BASED;

				default:
					return null;
			}
		}

		public override string Translation {
			get {
				switch (Id) {
					case 1:
						return Resources.SLM_T8_1;
					case 2:
						return Resources.SLM_T8_2;
					case 3:
						return Resources.SLM_T8_3;
					default:
						return string.Empty;
				}
			}
		}
	}

	/// <summary>
	/// Ids 1 to 4, translated through SLM_T6_1 to SLM_T6_4.
	/// </summary>
	public class EPDSoftwareUserClass : EPDEnum {
		public static readonly EPDSoftwareUserClass CUSTOMER_ON_PREMISES = new EPDSoftwareUserClass(1,
		                                                                                            "Customer on-premises");
		public static readonly EPDSoftwareUserClass PARTNER_NFR = new EPDSoftwareUserClass(2, "Partner -> NFR");

		public static readonly EPDSoftwareUserClass LANDEZO_DRADALIO_INTERNAL = new EPDSoftwareUserClass(3,
		                                                                                               "Landezo+Dradalio Internal");

		public static readonly EPDSoftwareUserClass ANY = new EPDSoftwareUserClass(4,
		                                                                           "Any e.g. Freeware Download");

		private EPDSoftwareUserClass(int id, string defaultText) : base(id, defaultText) {
		}

		public static EPDSoftwareUserClass ById(int id) {
			switch (id) {
				case 1:
					return CUSTOMER_ON_PREMISES;
				case 2:
					return PARTNER_NFR;
				case 3:
					return LANDEZO_DRADALIO_INTERNAL;
				case 4:
					return ANY;
				default:
					return null;
			}
		}

		public override string Translation {
			get {
				switch (Id) {
					case 1:
						return Resources.SLM_T6_1;
					case 2:
						return Resources.SLM_T6_2;
					case 3:
						return Resources.SLM_T6_3;
					case 4:
						return Resources.SLM_T6_4;
					default:
						return string.Empty;
				}
			}
		}
	}

	/// <summary>
	/// Ids 1 to 5, translated through SLM_T7_1 to SLM_T7_5. For example, ById(2) gives PRODUCTIVE,
	/// whose Translation reads SLM_T7_2.
	/// </summary>
	public class EPDUsageRights : EPDEnum {
		public static readonly EPDUsageRights GRACE_PERIOD = new EPDUsageRights(1, "Grace Periode - not activated");
		public static readonly EPDUsageRights PRODUCTIVE = new EPDUsageRights(2, "Productive");
		public static readonly EPDUsageRights DEMONSTRATION = new EPDUsageRights(3, "Demonstration");
		public static readonly EPDUsageRights EVALUATION = new EPDUsageRights(4, "Evaluation");
		public static readonly EPDUsageRights PRE_RELEASE = new EPDUsageRights(5, "Pre-Release");

		private EPDUsageRights(int id, string defaultText) : base(id, defaultText) {
		}

		public static EPDUsageRights ById(int id) {
			switch (id) {
				case 1:
					return GRACE_PERIOD;
				case 2:
					return PRODUCTIVE;
				case 3:
					return DEMONSTRATION;
				case 4:
					return EVALUATION;
				case 5:
					return PRE_RELEASE;

				default:
					return null;
			}
		}

		public override string Translation {
			get {
				switch (Id) {
					case 1:
						return Resources.SLM_T7_1;
					case 2:
						return Resources.SLM_T7_2;
					case 3:
						return Resources.SLM_T7_3;
					case 4:
						return Resources.SLM_T7_4;
					case 5:
						return Resources.SLM_T7_5;
					default:
						return string.Empty;
				}
			}
		}
	}
}
