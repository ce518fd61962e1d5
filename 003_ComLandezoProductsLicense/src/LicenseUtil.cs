/*
 * Finds the CodeMeter containers reachable over the configured access route, caches their licenses
 * grouped by activation ID, and serves license lookups and container operations from that cache.
 * The full constructor stores the firm code, feature code, access method and ActId search order,
 * then calls LoadActivationSchemas, which fills _activationSchemas with one ActivationSchema per
 * CmActId, each holding Containers with their Licenses. GetLicense, GetLicenses and GetContainer
 * only read that cache, walking _defaultActIdSearch in order, and ReloadLicenses rebuilds it. The
 * CodeMeter operations open a handle with CmAccess2 and usually release it in a finally block.
 * Failures become false or null results, SlmException throws, or entries in the _errors list that
 * Errors and ErrorLast expose.
 */
using System.IO;
using System.Net;
using System.Text;
using CodeMeter;
using Com.Landezo.License.Dao;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Com.Landezo.License
{
    /// <summary>
    /// License-Utility for CodeMeter.
    /// This is a simple utility class to get access to CodeMeter licenses without dependencies to other remoting applications.
    /// </summary>
    public class LicenseUtil
    {
        /// <summary>
        /// Default CodeMeter firm code.
        /// <b>Unless there is a good reason to change this, leave this value like it is.</b>
        /// </summary>
        internal const uint DEFAULT_FIRMCODE = 5000348;

        /// <summary>
        /// Feature code value that disables filtering by feature code (any license will match).
        /// </summary>
        internal const long FEATUREFLAG_DISABLEDBYDEFAULT = -1;

        /// <summary>
        /// Server name handed to CmSetCertifiedTimeUpdate by CertifiedTimeUpdate.
        /// </summary>
        internal const string CODEMETER_TIME_SERVER = "cmtime.codemeter.com";

        /// <summary>
        /// Stays null until the first error is recorded; it is created only immediately before an
        /// Add, in LogLastCodeMeterError and ActivateByPhoneId, so a non-null list always has at
        /// least one entry. Nothing in this class clears it, and ReloadLicenses leaves it as is.
        /// </summary>
        private List<SlmError> _errors;
        /// <summary>
        /// Order in which the public lookups visit activation schemas; the first schema that yields
        /// a match wins. An empty array from the params constructors makes GetLicense and
        /// GetLicenses always return null.
        /// </summary>
        private readonly ContainerActID[] _defaultActIdSearch;
        /// <summary>
        /// FEATUREFLAG_DISABLEDBYDEFAULT (-1) leaves FeatureCode unset on the access structure; any
        /// larger value is cast to uint and applied in StartTimeBasedLicense and
        /// CertifiedTimeUpdate.
        /// </summary>
        private readonly long _featureCode;
        private readonly uint _firmCode;
        private readonly AccessMethod _accessMethod;

        /// <summary>
        /// One API instance shared by every call; handles opened through it are released through it
        /// as well.
        /// </summary>
        private readonly CodeMeter.Api _cmApi;

        /// <summary>
        /// Closed set of activation IDs: the private constructor means only the static instances
        /// below exist. ActId is compared by string against the CmActId a container reports, both
        /// as the key of _activationSchemas and in GetBoxSerials.
        /// </summary>
        public class ContainerActID
        {
            public string ActId { get; private set; }
            private ContainerActID(string actId)
            {
                ActId = actId;
            }

            public static readonly ContainerActID TRY = new ContainerActID("0001");

            public static readonly ContainerActID PHONE = new ContainerActID("0003");

            public static readonly ContainerActID PRODUCTIVE = new ContainerActID("0002");


            public static readonly ContainerActID TRY2 = new ContainerActID("2020");

            public static readonly ContainerActID PRODUCTIVE2 = new ContainerActID("2040");
        }

        /// <summary>
        /// Every shorter constructor chains into the full one; those that take no search order use
        /// PRODUCTIVE, then PHONE, then TRY, and those without an AccessMethod pass a new default
        /// one.
        /// </summary>
        public LicenseUtil() : this(DEFAULT_FIRMCODE, FEATUREFLAG_DISABLEDBYDEFAULT, new AccessMethod(), ContainerActID.PRODUCTIVE, ContainerActID.PHONE, ContainerActID.TRY)
        { }

        public LicenseUtil(AccessMethod accessMethod) : this(DEFAULT_FIRMCODE, FEATUREFLAG_DISABLEDBYDEFAULT, accessMethod, ContainerActID.PRODUCTIVE, ContainerActID.PHONE, ContainerActID.TRY)
        { }

        public LicenseUtil(uint firmCode, params ContainerActID[] defaultActIdSearch) : this(firmCode, FEATUREFLAG_DISABLEDBYDEFAULT, new AccessMethod(), defaultActIdSearch)
        { }
        public LicenseUtil(uint firmCode, AccessMethod accessMethod, params ContainerActID[] defaultActIdSearch) : this(firmCode, FEATUREFLAG_DISABLEDBYDEFAULT, accessMethod, defaultActIdSearch)
        { }

        public LicenseUtil(uint firmCode, long featureCode) : this(firmCode, featureCode, new AccessMethod(), ContainerActID.PRODUCTIVE, ContainerActID.PHONE, ContainerActID.TRY)
        { }
        public LicenseUtil(uint firmCode, long featureCode, AccessMethod accessMethod) : this(firmCode, featureCode, accessMethod, ContainerActID.PRODUCTIVE, ContainerActID.PHONE, ContainerActID.TRY)
        { }
        public LicenseUtil(uint firmCode, long featureCode, params ContainerActID[] defaultActIdSearch) : this(firmCode, featureCode, new AccessMethod(), defaultActIdSearch)
        { }

        /// <summary>
        /// Construction already talks to CodeMeter, because LoadActivationSchemas runs at its end
        /// and can block or fail with the access route.
        /// </summary>
        public LicenseUtil(uint firmCode, long featureCode, AccessMethod accessMethod, params ContainerActID[] defaultActIdSearch)
        {
            _firmCode = firmCode;
            _featureCode = featureCode;
            _accessMethod = accessMethod;
            _defaultActIdSearch = defaultActIdSearch;
            _cmApi = new CodeMeter.Api();
            // Must stay after the field assignments because loading reads _firmCode and
            // _accessMethod; _activationSchemas already exists here because field initializers run
            // before the constructor body.
            LoadActivationSchemas();
        }

        /// <summary>
        /// Holds the information about containers and licenses. 
        /// This mapping is build at start-up and only contains the containers that are relevant for the defined CM access routes.
        /// </summary>
        private IDictionary<string, ActivationSchema> _activationSchemas = new Dictionary<string, ActivationSchema>();

        /// <summary>
        /// Returns all licenses of the first container that holds a license with matching productCode. This method searches based on the defined default search method for ActIds (Productive -> PhoneBased -> Try).
        /// </summary>
        public IList<ILicense> GetLicenses(long productCode)
        {
            // Schemas for ActIds that were not found at load time are skipped; the first container
            // holding the product code decides the result.
            foreach (ContainerActID containerActID in _defaultActIdSearch)
            {
                ActivationSchema activationSchema;
                if (_activationSchemas.TryGetValue(containerActID.ActId, out activationSchema))
                {
                    IList<Container> containers = activationSchema.Containers;
                    foreach (Container container in containers)
                    {
                        ILicense license = container.GetProductCodeLicense(productCode);
                        if (license != null)
                        {
                            // Returns the container's whole license collection, so the list also
                            // holds licenses for other product codes stored in the same container.
                            return container.Licenses;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first instance of a license with matching productCode. This method searches based on the defined default search method for ActIds (Productive -> PhoneBased -> Try).
        /// 
        /// It is also possible to use the 'GetLicense(long productCode, ContainerActID containerActId)' method of this class
        /// </summary>
        public ILicense GetLicense(long productCode)
        {
            // Same search order as GetLicenses, but each schema is scanned by the private
            // GetLicense overload and only the single matching license is returned.
            foreach (ContainerActID containerActID in _defaultActIdSearch)
            {
                ActivationSchema activationSchema;
                if (_activationSchemas.TryGetValue(containerActID.ActId, out activationSchema))
                {
                    var license = GetLicense(productCode, activationSchema);
                    if (license != null)
                    {
                        return license;
                    }
                }
            }
            return null; //nothing found
        }

        /// <summary>
        /// Returns the first instance of a license with matching productCode that can be found in the activation schema that is referred by the containerActId.
        /// 
        /// This method searches for the productCode only in the activation schema that is related to the desired containerActId. Use this method if you want to explicitly 
        /// control which activation schema needs to be taken into account for the result.        
        /// </summary>
        public ILicense GetLicense(long productCode, ContainerActID containerActId)
        {
            ActivationSchema activationSchema;
            // Only the one schema is consulted; containerActId must not be null because its ActId
            // is read directly.
            if (_activationSchemas.TryGetValue(containerActId.ActId, out activationSchema))
            {
                ILicense license = GetLicense(productCode, activationSchema);
                if (license != null)
                {
                    return license;
                }
            }
            return null; //nothing found
        }

        public bool ExistsContainer(ContainerActID actId)
        {
            // True only when loading read license info from at least one container with this
            // ActId, even if that container produced no licenses.
            return _activationSchemas.ContainsKey(actId.ActId);
        }

        public IList<SlmError> Errors
        {
            get
            {
                return _errors;
            }
        }


        public SlmError ErrorLast
        {
            get
            {
                // A non-null list always has at least one entry, so Count - 1 is a valid index
                // here.
                if (Errors != null)
                {
                    return Errors[Errors.Count - 1];
                }
                return null;
            }
        }

        #region "Access-methods"


        /// <summary>
        /// Opens each phone container in turn with Force and NoUserLimit, asks CmActLicenseControl
        /// for a TransToken, and returns the InstallationId of the first container where that
        /// succeeds. Returns an empty string when no phone schema was loaded, no container opens,
        /// or every call fails. The one access structure is reused, so mask, serial and server name
        /// are overwritten for each container.
        /// </summary>
        public string GetPhoneId()
        {
            var codemeterAccess = new CmAccess2();
            codemeterAccess.FirmCode = _firmCode;
            codemeterAccess.Ctrl |= CmAccess.Option.NoUserLimit;
            codemeterAccess.Ctrl |= CmAccess.Option.Force;
            ActivationSchema activationSchema;
            if (_activationSchemas.TryGetValue(ContainerActID.PHONE.ActId, out activationSchema))
            {
                IList<Container> phoneContainers = activationSchema.Containers;
                foreach (Container container in phoneContainers)
                {
                    codemeterAccess.BoxMask = container.BoxMask;
                    codemeterAccess.SerialNumber = container.SerialNumber;
                    codemeterAccess.Servername = _accessMethod.ServerName;
                    // The access method's Id, cast to uint, selects the access route; a null
                    // handle means this container could not be opened and the loop moves on.
                    HCMSysEntry sysEntry = _cmApi.CmAccess2((uint)_accessMethod.Id, codemeterAccess);
                    if (sysEntry != null)
                    {
                        try
                        {
                            var cmActActivation = new CmActActivation();
                            CmActActivation activationInfo;
                            var result = _cmApi.CmActLicenseControl(sysEntry, CmActLicenseControlOption.TransToken, cmActActivation, out activationInfo);
                            if (result)
                            {                                
                                return activationInfo.InstallationId;
                            }
                        }
                        finally
                        {
                            // Runs on the successful return as well, so the handle never outlives
                            // the call.
                            _cmApi.CmRelease(sysEntry);
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Unlike GetPhoneId, this returns after the first phone container that opens, whether
        /// activation succeeded or not; later containers are only tried when earlier ones cannot be
        /// opened. False with no new error entry means no phone schema or no container could be
        /// opened.
        /// </summary>
        public bool ActivateByPhoneId(string phoneActId)
        {
            var codemeterAccess = new CmAccess2();
            codemeterAccess.FirmCode = _firmCode;
            codemeterAccess.Ctrl |= CmAccess.Option.NoUserLimit;
            codemeterAccess.Ctrl |= CmAccess.Option.Force;
            ActivationSchema activationSchema;
            if (_activationSchemas.TryGetValue(ContainerActID.PHONE.ActId, out activationSchema))
            {
                IList<Container> phoneContainers = activationSchema.Containers;
                foreach (Container container in phoneContainers)
                {
                    codemeterAccess.BoxMask = container.BoxMask;
                    codemeterAccess.SerialNumber = container.SerialNumber;
                    codemeterAccess.Servername = _accessMethod.ServerName;
                    
                    HCMSysEntry sysEntry = _cmApi.CmAccess2((uint)_accessMethod.Id, codemeterAccess);
                    if (sysEntry != null)
                    {
                        try
                        {
                            // Encoding.ASCII maps characters outside ASCII to '?', and a null
                            // phoneActId throws here before any activation is attempted.
                            byte[] activationKey = Encoding.ASCII.GetBytes(phoneActId);
                            bool result = _cmApi.CmActLicenseControl(sysEntry, CmActLicenseControlOption.Activate, activationKey);
                            if (!result)
                            {
                                if (_errors == null)
                                {
                                    _errors = new List<SlmError>();
                                }
                                // A failed activation is recorded with CodeMeter's last error code
                                // and text, so callers can read the reason through ErrorLast.
                                _errors.Add(new SlmError(_cmApi.CmGetLastErrorCode2(), _cmApi.CmGetLastErrorText()));
                            }
                            return result;
                        }
                        finally
                        {
                            _cmApi.CmRelease(sysEntry);
                        }
                    }
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Drops every zero byte, not only trailing padding, and decodes the rest as UTF-8; for
        /// example {0x41, 0x00, 0x42, 0x00} becomes "AB". An all-zero array gives an empty string,
        /// which ReadExtendedProtectedData skips.
        /// </summary>
        public static string BytesToString(byte[] data)
        {
            List<byte> zeroFreeData = new List<byte>();
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] != 0)
                {
                    zeroFreeData.Add(data[i]);
                }
            }
            return Encoding.UTF8.GetString(zeroFreeData.ToArray());
        }

        /// <summary>
        /// Existence is checked before reading so a missing file gets its own message; an
        /// IOException while reading is wrapped in SlmException "SLM-A0", while other exceptions
        /// from ReadAllBytes pass through unchanged.
        /// </summary>
        public void UpdateLicense(string updateFile)
        {
            if (!File.Exists(updateFile))
            {
                throw new SlmException("SLM-A0", "updateLicense(): file not found");
            }

            byte[] contents;
            try
            {
                contents = File.ReadAllBytes(updateFile);
            }
            catch (IOException e)
            {
                throw new SlmException("SLM-A0",
                                             "Error during reading specified file: " + updateFile, e);
            }
            UpdateLicense(contents);
        }

        /// <summary>
        /// Update a license using the content of a CodeMeter remote update file.
        /// @param cmRemoteUpdateBuffer update-file-content
        /// </summary>
        public void UpdateLicense(byte[] cmRemoteUpdateBuffer)
        {
            // Opens a subsystem-level handle with no firm or product code, then hands the whole
            // buffer to CmExecuteRemoteUpdate. Every failure path records the CodeMeter error in
            // _errors before throwing.
            var cmacc = new CmAccess2();
            cmacc.Ctrl |= CmAccess.Option.SubSystem;
            cmacc.Servername = _accessMethod.ServerName;
            HCMSysEntry sysEntryUpd = _cmApi.CmAccess2((uint)_accessMethod.Id, cmacc);
            try
            {
                if (sysEntryUpd == null)
                {
                    LogLastCodeMeterError("In updateLicense() cmCall: CodeMeter.cmAccess2()");
                    throw new SlmException("SLM-A0", "CmAccess2(): " + _cmApi.CmGetLastErrorCode2() + " - " + _cmApi.CmGetLastErrorText());
                }
                var result = _cmApi.CmExecuteRemoteUpdate(sysEntryUpd, CmExecuteRemoteUpdateOption.InfoOnly, cmRemoteUpdateBuffer, null, out CmFas[] cmFasInfoBuf);
                // The returned info array is checked before the boolean result, so an empty array
                // is reported with the "SLM-A0" code even when the call also failed with a
                // specific CodeMeter error.
                if (cmFasInfoBuf.Length == 0)
                {
                    LogLastCodeMeterError("In updateLicense() cmCall: CodeMeter.cmExecuteRemoteUpdate(CMFAS_CTL_CMD_GET_COUNT)");
                    throw new SlmException("SLM-A0", "CodeMeter.cmExecuteRemoteUpdate(CMFAS_CTL_CMD_GET_COUNT): " + _cmApi.CmGetLastErrorCode2() + " - " + _cmApi.CmGetLastErrorText());                  
                }
                if (!result)
                {
                    LogLastCodeMeterError("In updateLicense() cmCall: CodeMeter.cmExecuteRemoteUpdate(CMFAS_CTL_CMD_UPDATE)");
                    // Two CodeMeter error codes are mapped to distinct ErrorCodeEnum ids so
                    // callers can tell an update that was already applied from one that brings
                    // nothing new; every other failure uses "SLM-A0".
                    if ((CodeMeter.ErrorCodes2)_cmApi.CmGetLastErrorCode2() == CodeMeter.ErrorCodes2.UpdateAlreadyInstalled)
                    {
                        throw new SlmException(ErrorCodeEnum.LICENSE_ALREADY_ACTIVATED.Id, "CodeMeter.cmExecuteRemoteUpdate(CMFAS_CTL_CMD_UPDATE): " + _cmApi.CmGetLastErrorCode2() + " - " + _cmApi.CmGetLastErrorText());
                    }
                    if ((CodeMeter.ErrorCodes2)_cmApi.CmGetLastErrorCode2() == CodeMeter.ErrorCodes2.UpdateAlreadyUpToDate)
                    {
                        throw new SlmException(ErrorCodeEnum.LICENSE_ALREADY_EXISTS.Id, "CodeMeter.cmExecuteRemoteUpdate(CMFAS_CTL_CMD_UPDATE): " + _cmApi.CmGetLastErrorCode2() + " - " + _cmApi.CmGetLastErrorText());
                    }
                    throw new SlmException("SLM-A0", "CodeMeter.cmExecuteRemoteUpdate(CMFAS_CTL_CMD_UPDATE): " + _cmApi.CmGetLastErrorCode2() + " - " + _cmApi.CmGetLastErrorText());
                }
            }
            finally 
            {
                _cmApi.CmRelease(sysEntryUpd);
            }
        }

        /// <summary>
        /// Routes the context through a temporary file because SaveRemoteContext writes to a path.
        /// The file is deleted in finally on success and failure alike; an IOException is swallowed
        /// and yields null, as does a false result from SaveRemoteContext.
        /// </summary>
        public byte[] GetRemoteContext(string serial)
        {
            string tempFilePath = null;
            try
            {
                tempFilePath = Path.GetTempFileName();
                bool result = SaveRemoteContext(tempFilePath, serial);
                if (result)
                {
                    return File.ReadAllBytes(tempFilePath);
                }
                return null;
            }
            catch (IOException)
            {
            }
            finally
            {
                if (tempFilePath != null)
                {
                    File.Delete(tempFilePath);
                }
            }
            return null;
        }

        /// <summary>
        /// The serial must have the "mask-serial" form that GetBoxSerials produces; for example
        /// "3-1234567" opens box mask 3, serial number 1234567. The remote context is requested
        /// only for the configured firm code, passed as a one-element array.
        /// </summary>
        public bool SaveRemoteContext(string file, string serial)
        {
            uint[] firmCode = new uint[] { _firmCode };
            var cmAccess = new CmAccess2();
            cmAccess.FirmCode = _firmCode;
            var serialSplit = serial.Split('-');
            // Any other number of parts returns false; "1-2-3" splits into three parts and is
            // rejected.
            if (serialSplit.Length != 2)
            {
                return false;
            }

            // Non-numeric parts throw FormatException and out-of-range values throw
            // OverflowException; "70000-1" overflows the ushort box mask.
            cmAccess.BoxMask = ushort.Parse(serialSplit[0]);
            cmAccess.SerialNumber = uint.Parse(serialSplit[1]);
            cmAccess.Ctrl |= CmAccess.Option.NoUserLimit;
            cmAccess.Ctrl |= CmAccess.Option.Force;
            cmAccess.Servername = _accessMethod.ServerName;
            HCMSysEntry handle = _cmApi.CmAccess2((uint)_accessMethod.Id, cmAccess);
            if (handle == null)
            {
                return false;
            }

            bool result;
            try
            {
                result = _cmApi.CmGetRemoteContext(handle, file, CmGetContextFileOption.Full, firmCode);
            }
            finally
            {
                _cmApi.CmRelease(handle);
            }

            return result;
        }

        /// <summary>
        /// Opens an access for the configured firm code and, when productCode is greater than zero,
        /// that product code, then runs CryptTest on the handle. Both an access failure and a
        /// failed crypt test throw SlmException "SLM-A4".
        /// </summary>
        public void StartTimeBasedLicense(uint productCode)
        {
            var cmAccess2 = new CmAccess2();
            cmAccess2.FirmCode = _firmCode;
            // A product code of 0 leaves ProductCode at its initial value, so the access names
            // only the firm code.
            if (productCode > 0)
            {
                cmAccess2.ProductCode = productCode;
            }

            cmAccess2.Ctrl |= CmAccess.Option.NoUserLimit;

            if (_featureCode > FEATUREFLAG_DISABLEDBYDEFAULT)
            {
                cmAccess2.FeatureCode = (uint)_featureCode;
            }

            cmAccess2.Servername = _accessMethod.ServerName;
            HCMSysEntry localLicenseEntry = _cmApi.CmAccess2((uint)_accessMethod.Id, cmAccess2);
            if (localLicenseEntry == null)
            {
                throw new SlmException("SLM-A4", "Failed to access Trial License");
            }

            if (!CryptTest(localLicenseEntry))
            {
                throw new SlmException("SLM-A4", "Failed to start Trial License");
            }
        }

        /// <summary>
        /// Works in two phases. First a subsystem handle (firm and product code 0) enumerates all
        /// boxes and is released again. Then each box is opened by mask and serial under the
        /// configured firm code, its CmActLicenseInfo2 decides which schema it joins, and each
        /// product it lists is read into a License. Existing schemas are added to rather than
        /// replaced, which is why ReloadLicenses swaps in a fresh dictionary first.
        /// </summary>
        public void LoadActivationSchemas()
        {
            CmAccess2 codemeterAccess = CreateCodeMeterAccess(CmAccess.Option.SubSystem);
            codemeterAccess.Servername = _accessMethod.ServerName;
            HCMSysEntry sysEntry = _cmApi.CmAccess2((uint)_accessMethod.Id, codemeterAccess);
            CmBoxInfo[] boxes = null;
            if (sysEntry != null)
            {
                try
                {
                    boxes = _cmApi.CmGetBoxes(sysEntry, CmGetBoxesOption.NonOpeningTypes);
                }
                finally
                {
                    _cmApi.CmRelease(sysEntry);
                }
            }

            if (boxes != null)
            {
                for (int i = 0; i < boxes.Length; i++)
                {
                    codemeterAccess.FirmCode = _firmCode;
                    codemeterAccess.SerialNumber = boxes[i].SerialNumber;
                    codemeterAccess.BoxMask = boxes[i].BoxMask;
                    // Plain assignment rather than |= so the SubSystem flag from the enumeration
                    // phase, or NoUserLimit alone from the previous box's product loop, does not
                    // carry over.
                    codemeterAccess.Ctrl = CmAccess.Option.Force | CmAccess.Option.NoUserLimit;
                    codemeterAccess.Servername = _accessMethod.ServerName;
                    sysEntry = _cmApi.CmAccess2((uint)_accessMethod.Id, codemeterAccess);

                    CmActLicenseInfo2 info = null;
                    var boxContentsList = new List<CmActProductDescription>();
                    if (sysEntry != null)
                    {
                        try
                        {
                            info = _cmApi.CmGetInfo(sysEntry, CmGetInfoOption.CmActLicenseInfo2) as CmActLicenseInfo2;
                            // Product codes come from the activation info when it lists
                            // descriptions; otherwise the box contents are read and each product
                            // code above zero becomes a description that carries only a product
                            // code.
                            if (info == null || info.ProductDescriptions == null || info.ProductDescriptions.Length == 0)
                            {
                                var boxContents = _cmApi.CmGetBoxContents2(sysEntry, CmGetBoxContentsOption.ProductCode, _firmCode, boxes[i]);
                                if (boxContents != null)
                                {
                                    foreach (var boxContent in boxContents)
                                    {
                                        if (boxContent.ProductCode > 0)
                                        {
                                            boxContentsList.Add(new CmActProductDescription() { ProductCode = boxContent.ProductCode });
                                        }                                        
                                    }
                                }
                            }
                            else
                            {
                                boxContentsList = new List<CmActProductDescription>(info.ProductDescriptions);
                            }
                        }
                        finally
                        {
                            _cmApi.CmRelease(sysEntry);
                        }
                    }

                    // A box is added to a schema only when its activation info was read; boxes
                    // that could not be opened or returned no info are left out of the cache.
                    if (info != null)
                    {
                        ActivationSchema activationSchema;
                        // The first box with a given CmActId creates the schema; later boxes with
                        // the same ID become further containers in it, in enumeration order, which
                        // is the order the lookups scan them.
                        if (!_activationSchemas.TryGetValue(info.CmActId, out activationSchema))
                        {
                            activationSchema = new ActivationSchema(info.CmActId);
                            _activationSchemas.Add(info.CmActId, activationSchema);
                        }

                        Container container = activationSchema.AddContainer(info.BoxMask, info.SerialNumber, info.TelephoneId);

                        // Duplicates are removed by the pair of feature mask and product code, so
                        // the same product appearing twice in one box is read only once.
                        IEnumerable<CmActProductDescription> productDescriptions = RemoveDuplicateProductDescriptions(boxContentsList);
                        foreach (CmActProductDescription cmActProductDescription in productDescriptions)
                        {
                            // The access structure is reused for each product: ProductCode and the
                            // container's own firm code are set, and Ctrl drops Force. BoxMask and
                            // SerialNumber still hold this box's values, so every product read
                            // targets this box.
                            codemeterAccess.ProductCode = cmActProductDescription.ProductCode;
                            codemeterAccess.FirmCode = info.FirmCode;
                            codemeterAccess.Ctrl = CmAccess.Option.NoUserLimit;
                            var license = new Dao.License(_firmCode, cmActProductDescription.ProductCode);
                            license.SerialNumber = boxes[i].SerialNumber;
                            // Only licenses whose protected data can be read are stored; extended
                            // protected data is parsed into the same License object afterwards.
                            bool readProductCodeDataSuccess = ReadProductCodeData(license, codemeterAccess);
                            if (readProductCodeDataSuccess)
                            {
                                container.AddLicense(cmActProductDescription.ProductCode, license);
                                ReadExtendedProtectedData(license, codemeterAccess);
                            }
                        }

                        // tidy up
                        codemeterAccess.ProductCode = 0;
                        // The next box's access at the top of the loop sets firm code, serial,
                        // mask and Ctrl but not ProductCode, so without these resets it would
                        // still ask for the last product of this box.
                        codemeterAccess.FirmCode = 0;
                    }               
                    
                }
            }
        }

        /// <summary>
        /// Returns the first serial number of of the CodeMeter Box, else null
        /// </summary>
        /// <param name="firmcode"></param>
        /// <param name="accessMethod"></param>
        /// <param name="cmActId">CodeMeterActivationID</param>
        /// <returns>first serial number, else null</returns>
        /// <exception cref="SlmException"></exception>
        public string GetFirstBoxSerial(uint firmcode, AccessMethod accessMethod, ContainerActID cmActId)
        {
            // Takes the first serial in box enumeration order, or null when no box matches.
            IList<string> boxes = GetBoxSerials(firmcode, accessMethod, cmActId);
            return boxes == null || boxes.Count == 0 ? null : boxes[0];
        }

        /// <summary>
        /// Returns a list with the serial number of the CodeMeter Box, else empty list
        /// </summary>
        /// <param name="firmcode"></param>
        /// <param name="accessMethod"></param>
        /// <param name="cmActId">CodeMeterActivationID</param>
        /// <returns>list of serial number, else an empty list</returns>
        /// <exception cref="SlmException"></exception>
        public IList<string> GetBoxSerials(uint firmcode, AccessMethod accessMethod, ContainerActID cmActId)
        {
            // Queries CodeMeter live with the firmcode and accessMethod passed in, ignoring the
            // cache and the instance's own settings. Each serial has the form
            // "BoxMask-SerialNumber", for example "3-1234567", formatted with the invariant
            // culture, which is the form SaveRemoteContext splits.
            var serials = new List<string>();
            var cmacc = new CmAccess2();
            cmacc.Ctrl = CmAccess.Option.SubSystem;
            cmacc.FirmCode = 0;
            cmacc.ProductCode = 0;
            cmacc.Servername = accessMethod.ServerName;
            HCMSysEntry sysEntry = _cmApi.CmAccess2((uint)accessMethod.Id, cmacc);

            // Starting from an empty array lets the loop run zero times when the subsystem handle
            // cannot be opened, so the method returns an empty list rather than null.
            CmBoxInfo[] boxes = new CmBoxInfo[0];
            if (sysEntry != null)
            {
                try
                {
                    boxes = _cmApi.CmGetBoxes(sysEntry, CmGetBoxesOption.NonOpeningTypes);
                }
                finally
                {
                    _cmApi.CmRelease(sysEntry);
                }
            }
            
            for (int i = 0; i < boxes.Length; i++)
            {
                cmacc.SerialNumber = boxes[i].SerialNumber;
                cmacc.BoxMask = boxes[i].BoxMask;
                // FirmCode stays 0 on the reused structure, so each box opens regardless of firm;
                // the firm code and ActId filter is applied afterwards to the returned info.
                cmacc.Ctrl = CmAccess.Option.Force;
                cmacc.Servername = accessMethod.ServerName;
                sysEntry = _cmApi.CmAccess2((uint)accessMethod.Id, cmacc);
                if (sysEntry != null)
                {
                    try
                    {
                        var info = _cmApi.CmGetInfo(sysEntry, CmGetInfoOption.CmActLicenseInfo2) as CmActLicenseInfo2;
                        if (info != null && firmcode == info.FirmCode && cmActId.ActId.Equals(info.CmActId))
                        {
                            serials.Add(string.Format(CultureInfo.InvariantCulture, "{0}-{1}", info.BoxMask, info.SerialNumber));
                        }
                    }
                    finally
                    {
                        _cmApi.CmRelease(sysEntry);
                    }
                }
                
            }

            return serials;
        }

        /// <summary>
        /// Builds the same access as StartTimeBasedLicense and returns the result of the certified
        /// time update, or false when no handle could be opened.
        /// </summary>
        public bool CertifiedTimeUpdate(uint productCode)
        {
            var cmacc = new CmAccess2();
            cmacc.FirmCode = _firmCode;
            if (productCode > 0)
            {
                cmacc.ProductCode = productCode;
            }

            cmacc.Ctrl |= CmAccess.Option.NoUserLimit;

            if (_featureCode > FEATUREFLAG_DISABLEDBYDEFAULT)
            {
                cmacc.FeatureCode = (uint)_featureCode;
            }

            cmacc.Servername = _accessMethod.ServerName;
            HCMSysEntry sysEntry = _cmApi.CmAccess2((uint)_accessMethod.Id, cmacc);
            if (sysEntry != null)
            {
                try
                {
                    return _cmApi.CmSetCertifiedTimeUpdate(sysEntry, CODEMETER_TIME_SERVER);
                }
                finally
                {
                    _cmApi.CmRelease(sysEntry);
                }
            }
            return false;
        }

        public bool DeleteTrialLicense(long productCode)
        {
            return DeleteLicense(productCode, ContainerActID.TRY);
        }

        public bool DeletePhoneLicense(long licenseProductcode)
        {
            return DeleteLicense(licenseProductcode, ContainerActID.PHONE);
        }

        /// <summary>
        /// Finds the container through the cache, then opens that box by mask and serial with Force
        /// and firm and product code 0 and removes its license. The cache is not updated here; call
        /// ReloadLicenses to drop the removed container from lookups.
        /// </summary>
        public bool DeleteLicense(long licenseProductcode, ContainerActID actId)
        {
            Container container = GetContainer(licenseProductcode, actId);
            if (container != null)
            {
                var cmAccess2 = CreateCodeMeterAccess(CmAccess.Option.Force);
                cmAccess2.BoxMask = container.BoxMask;
                cmAccess2.SerialNumber = container.SerialNumber;
                return RemoveTrialLicense(cmAccess2);
            }
            return false;
        }

        public void ReloadLicenses()
        {
            // A new dictionary is needed because LoadActivationSchemas only adds to existing
            // schemas; reusing the old one would append containers twice.
            _activationSchemas = new Dictionary<string, ActivationSchema>();
            LoadActivationSchemas(); 
        }

        /// <summary>
        /// Licenses that did not come from a server get a token with a null handle, for which
        /// UpdateFloatingLicense returns false and FreeFloatingLicense does nothing. Server
        /// licenses are opened with UserLimit, unlike the NoUserLimit used elsewhere, and the
        /// handle is stored in the token even when access failed and returned null. The caller must
        /// pass the token to FreeFloatingLicense to release it.
        /// </summary>
        public IFloatingLicenseToken AllocateFloatingLicense(ILicense license, string userText)
        {
            if(license == null)
            {
                throw new ArgumentNullException("license");
            }

            if (!license.IsObtainedFromServer)
            {
                return new FloatingLicenseToken(license, null);
            }

            CmAccess2 cmacc = CreateCodeMeterAccess(CmAccess.Option.SubSystem);
            cmacc.Servername = _accessMethod.ServerName;
            cmacc.FirmCode = (uint)license.FirmCode;
            cmacc.ProductCode = (uint)license.ProductCode;
            cmacc.SerialNumber = license.SerialNumber;
            // Replaces the SubSystem flag set by CreateCodeMeterAccess above.
            cmacc.Ctrl = CmAccess.Option.UserLimit;
            cmacc.Servername = _accessMethod.ServerName;
            cmacc.Credential.UserDefinedText = userText ?? string.Empty;
            HCMSysEntry sysEntry = _cmApi.CmAccess2((uint)_accessMethod.Id, cmacc);

            return new FloatingLicenseToken(license, sysEntry);
        }

        /// <summary>
        /// Reports whether CodeMeter still returns floating-license info for the token's handle;
        /// foreign token types and tokens without a handle give false.
        /// </summary>
        public bool UpdateFloatingLicense(IFloatingLicenseToken token)
        {
            FloatingLicenseToken licence = token as FloatingLicenseToken;
            if (licence != null && licence.Handle != null)
            {
                object license = _cmApi.CmGetInfo(licence.Handle, CmGetInfoOption.FloatingLicense);
                return license != null;
            }
            return false;
        }

        public void FreeFloatingLicense(IFloatingLicenseToken token)
        {
            FloatingLicenseToken licence = token as FloatingLicenseToken;
            if (licence != null && licence.Handle != null)
            {
                _cmApi.CmRelease(licence.Handle);
            }
        }

        public IEnumerable<string> GetServerList(ServerListType listType)
        {
            // Names adds ReturnNames to the general query; every other ServerListType uses the
            // general query alone.
            var type = CmGetServersOption.General;
            switch (listType)
            {
                case ServerListType.Names:
                    type |= CmGetServersOption.ReturnNames;
                    break;
                default:
                    break;
            }
            return _cmApi.CmGetServers(type);
        }

        #region "Private-methods"

        /// <summary>
        /// Same scan as GetLicenses, but returns the container itself so callers can use its box
        /// mask and serial number.
        /// </summary>
        private Container GetContainer(long productCode, ContainerActID actId)
        {
            ActivationSchema activationSchema;
            if (_activationSchemas.TryGetValue(actId.ActId, out activationSchema))
            {
                IList<Container> containers = activationSchema.Containers;
                foreach (Container container in containers)
                {
                    ILicense license = container.GetProductCodeLicense(productCode);
                    if (license != null)
                    {
                        return container;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Opens the product on the box and reads its protected data into lic only after CryptTest
        /// passes. A failed crypt test returns false without logging; a failed open or an empty
        /// protected-data read records the CodeMeter error. Servername is written into the caller's
        /// access structure, which LoadActivationSchemas reuses.
        /// </summary>
        private bool ReadProductCodeData(Dao.License lic, CmAccess2 cmacc)
        {
            cmacc.Servername = _accessMethod.ServerName;
            HCMSysEntry sysEntry;
            sysEntry = _cmApi.CmAccess2((uint)_accessMethod.Id, cmacc);
            CmBoxEntry2 entry;
            if (sysEntry != null)
            {
                try
                {
                    if (CryptTest(sysEntry))
                    {
                        entry = _cmApi.CmGetInfo(sysEntry, CmGetInfoOption.ReadProtectedData) as CmBoxEntry2;
                        if (entry != null)
                        {
                            lic.FeatureMap = entry.FeatureMap;
                            lic.ExpirationTime = CodeMeterTime2Date(entry.ExpirationTime);
                            lic.UsagePeriodStart = CodeMeterTime2Date(entry.UsagePeriodStartTime);
                            // The usage period lifetime is in seconds; 86400 becomes one day.
                            lic.UsagePeriod = TimeSpan.FromSeconds(entry.UsagePeriodLifeTime);

                            lic.LicenseQuantity = entry.LicenseQuantity;
                            lic.LicenseQuantityFlags = (LicenseQuantityFlags)entry.LicenseQuantityFlags;
                            lic.MaintenancePeriodEnd = CodeMeterTime2Date(entry.MaintenancePeriodEnd);
                            lic.MaintenancePeriodStart = CodeMeterTime2Date(entry.MaintenancePeriodStart);
                            var communication = _cmApi.CmGetInfo(sysEntry, CmGetInfoOption.LocalInfo) as CmCommunication;
                            if (communication != null)
                            {
                                CmCommunication.ServerFeatureFlags serverFeatures = communication.ServerFeatures;
                                IPAddress address;
                                IPAddress.TryParse(communication.IpV4Address, out address);
                                bool obtainedFromServer = false;
                                if (!Equals(address, new IPAddress(new byte[] { 127, 0, 0, 1 })))
                                {
                                    obtainedFromServer = ((serverFeatures & CmCommunication.ServerFeatureFlags.AccessOverLan) == CmCommunication.ServerFeatureFlags.AccessOverLan)
                                                         || ((serverFeatures & CmCommunication.ServerFeatureFlags.LocalProxy) == CmCommunication.ServerFeatureFlags.LocalProxy);
                                }
                                // When no communication info is returned, IsObtainedFromServer
                                // keeps its previous value.
                                lic.IsObtainedFromServer = obtainedFromServer;
                            }
                            return true;
                        }
                        LogLastCodeMeterError();
                        return false;
                    }
                    return false;
                }
                finally
                {
                    _cmApi.CmRelease(sysEntry);
                }
            }
            LogLastCodeMeterError();
            return false;
        }

        /// <summary>
        /// Null or a value of zero seconds means the date is not set and maps to null; any positive
        /// count is converted by CmTime.GetDateTime.
        /// </summary>
        private DateTime? CodeMeterTime2Date(CmTime time)
        {
            DateTime? toTime = null;
            if (time != null && time.SecondsSince01_01_2000 > 0)
            {
                toTime = time.GetDateTime();
            }

            return toTime;
        }

        /// <summary>
        /// Reads the extended user data of the product on the box, turns each entry into a
        /// zero-free string keyed by its Ctrl value, and hands the map to EPDHandler to fill
        /// license. Entries that decode to an empty string are skipped; two entries with the same
        /// Ctrl would make Dictionary.Add throw ArgumentException.
        /// </summary>
        private bool ReadExtendedProtectedData(Dao.License license, CmAccess2 cmacc)
        {
            var protectedData = new Dictionary<long, string>();
            cmacc.Servername = _accessMethod.ServerName;
            HCMSysEntry sysEntry = _cmApi.CmAccess2((uint)_accessMethod.Id, cmacc);
            // Records the access result so the check below, which reads the newest entry in
            // _errors through ErrorLast, can see a missing-data error.
            LogLastCodeMeterError();

            //no extended protected data
            if (ErrorLast != null && ErrorLast.ErrorCode == CodeMeter.ErrorCodes2.ExtProtectedDataNotFound)
            {
                var result = ErrorLast.Handle();
                if (!result)
                {
                    return false;
                }
            }

            if (sysEntry != null)
            {
                try
                {
                    var cMEntryDatas = _cmApi.CmGetInfo(sysEntry, CmGetInfoOption.UserDataExt) as CmEntryData[];
                    if (cMEntryDatas != null)
                    {
                        LogLastCodeMeterError();
                        for (int j = 0; j < cMEntryDatas.Length; j++)
                        {
                            var entry = cMEntryDatas[j];
                            var dataArray = entry.Data;
                            string itemData = BytesToString(dataArray);
                            if (!string.IsNullOrEmpty(itemData))
                            {
                                protectedData.Add(entry.Ctrl, itemData);
                            }
                        }
                        var eh = new EPDHandler();
                        eh.ParseExtendedProtectedData(license, protectedData);
                        return true;
                    }
                }
                finally
                {
                    _cmApi.CmRelease(sysEntry);
                }
            }
            return false;
        }

        /// <summary>
        /// Convenience overload used where no context text is needed.
        /// </summary>
        private void LogLastCodeMeterError()
        {
            LogLastCodeMeterError(string.Empty);
        }

        /// <summary>
        /// Appends an entry only when CodeMeter reports a non-zero last error code, so a successful
        /// preceding call adds nothing.
        /// </summary>
        private void LogLastCodeMeterError(string customMessage)
        {
            var lastError = _cmApi.CmGetLastErrorCode2();
            if ((uint)lastError > 0)
            {
                string errorText = _cmApi.CmGetLastErrorText();
                if (_errors == null)
                {
                    _errors = new List<SlmError>();
                }
                _errors.Add(new SlmError(lastError, errorText));
            }
        }

        /// <summary>
        /// Runs a CmCrypt call with the ActivationCmCrypt option over a 16-byte buffer and returns
        /// CodeMeter's boolean result. ReadProductCodeData and StartTimeBasedLicense use it as the
        /// gate that decides whether an opened handle is usable.
        /// </summary>
        private bool CryptTest(HCMSysEntry handle)
        {
            CmBaseCrypt cmBaseCrypt = new CmBaseCrypt();
            cmBaseCrypt.Ctrl = CmBaseCrypt.Option.Encrypt;
            cmBaseCrypt.Ctrl = CmBaseCrypt.Option.Synchronous;
            cmBaseCrypt.EncryptionCodeOptions = CmBaseCrypt.EncryptionCodeOption.CmCrypt1;
            cmBaseCrypt.EncryptionCodeOptions = CmBaseCrypt.EncryptionCodeOption.FirstTransform0123456789ABCDEF;
            cmBaseCrypt.EncryptionCodeOptions = CmBaseCrypt.EncryptionCodeOption.FirstTransformDesECB;
            cmBaseCrypt.EncryptionCodeOptions = CmBaseCrypt.EncryptionCodeOption.FirstTransformBcd;
            var buffer = new byte[16];
            CmCrypt crypt = new CmCrypt()
            {
                BaseCrypt = cmBaseCrypt,
                InitKey = (byte[])buffer.Clone()
            };
            var buffer4 = new byte[16];
            return _cmApi.CmCrypt(handle, CmCryptOption.ActivationCmCrypt, crypt, buffer4);
        }

        /// <summary>
        /// Opens the box described by codemeterAccess and removes its license through
        /// CmActLicenseControl; both a failed open and a failed removal record the CodeMeter error
        /// with a context message and return false.
        /// </summary>
        private bool RemoveTrialLicense(CmAccess2 codemeterAccess)
        {
            HCMSysEntry localLicenseEntry = null;
            try
            {
                codemeterAccess.Servername = _accessMethod.ServerName;
                localLicenseEntry = _cmApi.CmAccess2((uint)_accessMethod.Id, codemeterAccess);
                if (localLicenseEntry == null)
                {
                    LogLastCodeMeterError("RemoveTrialLicense: Error in CmAccess().");
                    return false;
                }

                bool result = _cmApi.CmActLicenseControl(localLicenseEntry, CmActLicenseControlOption.Remove, 1);
                if (result)
                {
                    return true;
                }

                LogLastCodeMeterError("RemoveTrialLicense: Error in CmActLicenseControl(CM_GF_ACT_REMOVE).");
                return false;
            }
            finally
            {
                _cmApi.CmRelease(localLicenseEntry);
            }
        }

        /// <summary>
        /// Fresh access structure with the given control flags and firm and product code 0; callers
        /// fill in box mask, serial number or server name as needed.
        /// </summary>
        private static CmAccess2 CreateCodeMeterAccess(CmAccess.Option ctrl)
        {
            var access = new CmAccess2
            {
                Ctrl = ctrl,
                FirmCode = 0,
                ProductCode = 0
            };
            return access;
        }

        /// <summary>
        /// Returns a box whose firm item text matches the provided name. 
        /// Returns null if no such box was found.
        /// </summary>
        private CmBoxInfo GetBoxByName(string name)
        {
            // Compares the requested name with each box's FirmItemText using ordinal string
            // equality and returns the first match; name must not be null.
            CmBoxInfo[] boxes = GetAllBoxes();

            if (boxes != null)
            {
                for (int i = 0; i < boxes.Length; i++)
                {
                    CmBoxEntry2 box = GetBoxEntry(boxes[i]);
                    if (box != null && name.Equals(box.FirmItemText))
                    {
                        return boxes[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Opens the box by mask and serial with NoUserLimit and an empty credential and returns
        /// its protected data, or null when it cannot be opened or the info has another type.
        /// </summary>
        private CmBoxEntry2 GetBoxEntry(CmBoxInfo cmBoxInfo)
        {
            var credential = new CmCredential();
            var cmAccess = new CmAccess2();
            cmAccess.Credential = credential;
            cmAccess.Ctrl |= CmAccess.Option.NoUserLimit;
            cmAccess.BoxMask = cmBoxInfo.BoxMask;
            cmAccess.SerialNumber = cmBoxInfo.SerialNumber;
            cmAccess.Servername = _accessMethod.ServerName;
            HCMSysEntry sysEntry = _cmApi.CmAccess2((uint)_accessMethod.Id, cmAccess);
            if (sysEntry != null)
            {
                try
                {
                    return _cmApi.CmGetInfo(sysEntry, CmGetInfoOption.ReadProtectedData) as CmBoxEntry2;
                }
                finally
                {
                    _cmApi.CmRelease(sysEntry);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a copy of the box list, or an empty array when the handle cannot be opened, so
        /// callers always get an array.
        /// </summary>
        private CmBoxInfo[] GetAllBoxes()
        {
            CmAccess2 cmacc = CreateCodeMeterAccess(CmAccess.Option.Force);
            cmacc.Servername = _accessMethod.ServerName;
            HCMSysEntry sysEntry = _cmApi.CmAccess2((uint)_accessMethod.Id, cmacc);
            if (sysEntry != null)
            {
                try
                {
                    var boxesResult = _cmApi.CmGetBoxes(sysEntry, CmGetBoxesOption.NonOpeningTypes);
                    var returnValue = new CmBoxInfo[boxesResult.Length];
                    Array.Copy(boxesResult, returnValue, boxesResult.Length);
                    return returnValue;
                }
                finally
                {
                    _cmApi.CmRelease(sysEntry);
                }
            }
            return new CmBoxInfo[0];
        }

        /// <summary>
        /// Returns the first matching license in the schema's container order, or null.
        /// </summary>
        private ILicense GetLicense(long productCode, ActivationSchema activationSchema)
        {
            IList<Container> containers = activationSchema.Containers;
            foreach (Container container in containers)
            {
                ILicense license = container.GetProductCodeLicense(productCode);
                if (license != null)
                {
                    return license;
                }
            }
            return null; //nothing found
        }


        /// <summary>
        /// Keeps the first description for each feature-mask and product-code pair; for example
        /// entries (mask 1, code 10), (mask 1, code 10) and (mask 2, code 10) leave two
        /// descriptions.
        /// </summary>
        private IEnumerable<CmActProductDescription> RemoveDuplicateProductDescriptions(IList<CmActProductDescription> source)
        {
            var productDescriptions = new Dictionary<ProductDescription, CmActProductDescription>();

            foreach (var product in source)
            {
                var productKey = new ProductDescription(product);
                if (!productDescriptions.ContainsKey(productKey))
                {
                    productDescriptions.Add(productKey, product);
                }
            }

            return productDescriptions.Values;
        }

        /// <summary>
        /// Value key for RemoveDuplicateProductDescriptions: two instances are equal exactly when
        /// feature mask and product code match, and GetHashCode uses the same two fields so equal
        /// keys land in the same bucket.
        /// </summary>
        private class ProductDescription : IEquatable<ProductDescription>
        {
            public ProductDescription(CmActProductDescription codeMeterProductDescription)
            {
                FeatureMask = codeMeterProductDescription.FeatureMask;
                ProductCode = codeMeterProductDescription.ProductCode;
            }

            public bool Equals(ProductDescription other)
            {
                if (ReferenceEquals(null, other))
                {
                    return false;
                }

                if (ReferenceEquals(this, other))
                {
                    return true;
                }

                return FeatureMask == other.FeatureMask && ProductCode == other.ProductCode;
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj))
                {
                    return false;
                }
                if (ReferenceEquals(this, obj))
                {
                    return true;
                }
                // Exact type comparison, so an instance of a derived type never equals a base
                // instance.
                if (obj.GetType() != GetType())
                {
                    return false;
                }
                return Equals((ProductDescription)obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // unchecked lets the multiplication wrap instead of throwing; feature mask 1
                    // and product code 10 give 397 ^ 10 = 391.
                    return ((int)FeatureMask * 397) ^ (int)ProductCode;
                }
            }

            public uint FeatureMask { get; private set; }
            public uint ProductCode { get; private set; }
        }

        #endregion
    }
}
