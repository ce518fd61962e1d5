/*
 * Turns enum values, flag combinations and logbook types from device management, reports,
 * visualization and automatic jobs into display text, mostly taken from the resource classes
 * aliased above. Every method is static and keeps no state of its own: each is a switch, a chain
 * of type tests, or a series of bit tests whose matching texts are joined with LIST_SEPARATOR. The
 * flag-joining methods differ on an empty result: three fall back to an Ok text, while
 * GetFailureInfo returns an empty string. Unmatched single values mostly yield an empty string,
 * but the two channel value type lookups return null and GetJobType returns a fixed literal; four
 * lookups also log the unmatched value through the shared Logger. The only calls inside the class
 * are the device type overload reusing the plain device type lookup, the list form of
 * GetReportName reusing the single form, and GetChannelTypesText reusing GetCounterTypeText.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Text;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.LiveDataInterfaces;
using Jalvirio.Shared.Logging;
using BrandingResources = EH.Fdm.Common.Branding.Properties.Resources;
using DeviceManagementResources = Jalvirio.Fdm.Common.Resources.DeviceManagement.Resources;
using SharedUserInterfaceResources = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;
using BusinessEntitiesResources = Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources;
using UserAdministrationResources = Jalvirio.Fdm.Common.Resources.UserAdministration.Resources;
using ExportResources = Jalvirio.Fdm.Common.Resources.Export.Resources;
using VisualizationResources = Jalvirio.Fdm.Common.Resources.Visualization.Resources;
using AutomaticResources = Jalvirio.Fdm.Common.Resources.Automatic.Resources;

namespace Jalvirio.Fdm.Common.BusinessEntities.Helper
{
  /// <summary>
  /// Declared static, so no helper needs an instance, and GetChannelTypesText, declared with this,
  /// can be called as an extension method on any ILiveChannel.
  /// </summary>
  public static class TranslationHelper
  {
    /// <summary>
    /// Shared logger instance taken once when the type is initialized; used only to report unknown
    /// channel types, counter types and calibration keys before an empty string is returned.
    /// </summary>
    private readonly static EventLogger Logger = EventLogger.Instance;
    /// <summary>
    /// Separator placed between texts by every flag-joining method; each appends it only when the
    /// builder already holds text, so a result never starts with it and two set flags give "A, B".
    /// </summary>
    private const string LIST_SEPARATOR = ", ";

    /// <summary>
    /// Mask 3 (binary 11) keeps the two low bits of a sampler state, which carry one of the four
    /// quality values below; because the values 0 to 3 cover every possible result of the mask,
    /// exactly one quality text is always chosen.
    /// </summary>
    private const int PbnStateQualityMask = 3;
    private const int PbnStateQualityGood = 0;
    private const int PbnStateQualityBad = 1;
    private const int PbnStateQualityUncertain = 2;
    private const int PbnStateQualityUndefined = 3;
    /// <summary>
    /// Bits 8, 16 and 32 lie above the quality bits and are tested independently, so any mix of
    /// hold, simulation and offset can be reported alongside the quality.
    /// </summary>
    private const int PbnStateHoldBit = 8;
    private const int PbnStateSimulationBit = 16;
    private const int PbnStateOffsetBit = 32;

    /// <summary>
    /// Maps a device type to its branded resource name. DeviceType.None returns the literal "None",
    /// which is not taken from resources, and any value without a case returns an empty string; the
    /// overload below uses this result as its fallback.
    /// </summary>
    public static string GetDeviceTypeName(DeviceType deviceType)
    {
      switch (deviceType)
      {
        case DeviceType.None:
          return "None";
        case DeviceType.Memograph:
          return BrandingResources.Str_DeviceTypeName_MemographM;
        case DeviceType.EcographT:
          return BrandingResources.Str_DeviceTypeName_EcographT;
        case DeviceType.EngyCal:
          return BrandingResources.Str_DeviceTypeName_EngyCal;
        case DeviceType.Imported:
          return BrandingResources.Str_DeviceTypeName_Imported;
        case DeviceType.Sampler:
          return BrandingResources.Str_DeviceTypeName_Sampler;
        case DeviceType.Ecograph:
          return BrandingResources.Str_DeviceTypeName_Ecograph;
        case DeviceType.EcographA:
          return BrandingResources.Str_DeviceTypeName_EcographA;
        case DeviceType.EcographC:
          return BrandingResources.Str_DeviceTypeName_EcographC;
        case DeviceType.MemographM:
          return BrandingResources.Str_DeviceTypeName_Memograph;
        case DeviceType.MemographS:
          return BrandingResources.Str_DeviceTypeName_MemographS;
        case DeviceType.EcographTRsg35:
          return BrandingResources.Str_DeviceTypeName_EcographTRsg35;
        case DeviceType.MemographMRsg45:
          return BrandingResources.Str_DeviceTypeName_MemographMRsg45;
      }

      return string.Empty;
    }

    /// <summary>
    /// Chooses a device name in three stages: a non-empty humanReadableName wins outright;
    /// otherwise subDeviceType, cast to SubDeviceType, may select a more specific name; otherwise
    /// the plain device type name from the overload above is returned. A subDeviceType value with
    /// no case, including a number not defined in SubDeviceType, falls through to that default.
    /// </summary>
    public static string GetDeviceTypeName(DeviceType deviceType, short subDeviceType, string humanReadableName = "")
    {
      if (!string.IsNullOrEmpty(humanReadableName))
      {
        return humanReadableName;
      }

      // Computed before the switch so every branch that does not override the name can return it;
      // the lookup has no side effects, so computing it when unused costs only one switch.
      var defaultDeviceTypeName = GetDeviceTypeName(deviceType);

      // Example: Memograph with DMA_CVM_LOW_CONSUMPTION gives the Cvm40 name, but EcographT with
      // the same sub type keeps the EcographT name, because the first three cases override only
      // for DeviceType.Memograph.
      switch ((SubDeviceType)subDeviceType)
      {
        case SubDeviceType.DMA_CVM_STANDARD:
          if (deviceType == DeviceType.Memograph) 
          {
            return BrandingResources.Str_DeviceTypeName_MemographM;
          }
          return defaultDeviceTypeName;
        case SubDeviceType.DMA_CVM_LOW_CONSUMPTION:
          if (deviceType == DeviceType.Memograph)
          {
            return BrandingResources.Str_DeviceTypeName_MemographCvm40;
          }
          return defaultDeviceTypeName;
        case SubDeviceType.MEMOGRAPH_M:
          if (deviceType == DeviceType.Memograph)
          {
            return BrandingResources.Str_DeviceTypeName_MemographM;
          }
          return defaultDeviceTypeName;
        // From here on the sub type alone decides the name, so a DM_HC sub type yields the heat
        // counter name whatever deviceType was passed.
        case SubDeviceType.DM_HC:
          return BrandingResources.Str_DeviceTypeName_DMHeatcounter;
        case SubDeviceType.DM_SA_CVM:
          return BrandingResources.Str_DeviceTypeName_DMSteamcounter;
        case SubDeviceType.DM_BC_DLC:
          return BrandingResources.Str_DeviceTypeName_DMBatchController;
        // Returns the same default name that an unmatched sub type would reach.
        case SubDeviceType.ECOGRAPH_TS_TR_TM_TF:
          return defaultDeviceTypeName;
        // Several sampler sub types share one resource: the Liquistation name serves Liquistation,
        // the five variants further down and NEO_BASIC, and the Liquiline name serves the three
        // Liquiline variants and LIQUILINE_PLUS.
        case SubDeviceType.Liquistation:
          return BrandingResources.Str_DeviceTypeName_SamplerLiquistation;
        case SubDeviceType.LIQUIPORT:
          return BrandingResources.Str_DeviceTypeName_SamplerLiquiport;
        case SubDeviceType.LIQUILINE_SINGLE:
        case SubDeviceType.LIQUILINE_TWIN:
        case SubDeviceType.LIQUILINE_BASE:
          return BrandingResources.Str_DeviceTypeName_SamplerLiquiline;
        case SubDeviceType.LIQUISTATION_TWIN:
        case SubDeviceType.LIQUISTATION_FLOW:
        case SubDeviceType.LIQUISTATION_FLOW_PLUS:
        case SubDeviceType.LIQUISTATION_EPC:
        case SubDeviceType.LIQUIPORT_LIQUISTATION:
          return BrandingResources.Str_DeviceTypeName_SamplerLiquistation;
        case SubDeviceType.LIQUISYSTEM:
          return BrandingResources.Str_DeviceTypeName_SamplerLiquisystem;
        case SubDeviceType.NEO_BASIC:
          return BrandingResources.Str_DeviceTypeName_SamplerLiquistation;
        case SubDeviceType.LIQUILINE_PLUS:
          return BrandingResources.Str_DeviceTypeName_SamplerLiquiline;
      }

      return defaultDeviceTypeName;
    }

    /// <summary>
    /// Maps an event category to its display name. Undefined has its own "None" resource, while
    /// values without a case reach default and return an empty string.
    /// </summary>
    public static string GetDeviceEventCategoryName(DeviceEventCategoryType eventCategory)
    {
      switch (eventCategory)
      {
        case DeviceEventCategoryType.Undefined:
          return DeviceManagementResources.Str_DeviceEventTypeName_None;
        case DeviceEventCategoryType.OffLimit:
          return DeviceManagementResources.Str_DeviceEventTypeName_OffLimit;
        case DeviceEventCategoryType.DigitalInputMessage:
          return DeviceManagementResources.Str_DeviceEventTypeName_DigitalInputMessage;
        case DeviceEventCategoryType.SetupChanged:
          return DeviceManagementResources.Str_DeviceEventTypeName_SetupChanged;
        case DeviceEventCategoryType.PowerOnOff:
          return DeviceManagementResources.Str_DeviceEventTypeName_PowerOnOff;
        case DeviceEventCategoryType.Service:
          return DeviceManagementResources.Str_DeviceEventTypeName_Service;
        case DeviceEventCategoryType.Miscellaneous:
          return DeviceManagementResources.Str_DeviceEventTypenName_Miscellaneous;
        case DeviceEventCategoryType.MemoryCardOrUsbStick:
          return DeviceManagementResources.Str_DeviceEventTypeName_MemoryCardOrUsbStick;
        case DeviceEventCategoryType.UserAdministration:
          return DeviceManagementResources.Str_DeviceEventTypeName_UserAdministration;
        case DeviceEventCategoryType.MessageAcknowledgement:
          return DeviceManagementResources.Str_DeviceEventTypeName_MessageAcknowledgement;
        // Batch Message Category
        case DeviceEventCategoryType.Batch:
          return DeviceManagementResources.Str_DeviceEventTypeName_Batch;
        case DeviceEventCategoryType.Calibration:
          return DeviceManagementResources.Str_DeviceEventTypeName_Calibration;
        case DeviceEventCategoryType.UserComment:
          return DeviceManagementResources.Str_DeviceEventTypeName_UserComment;
        case DeviceEventCategoryType.CalibrationLogbook:
          return DeviceManagementResources.Str_DeviceEventTypeName_CalibrationLogbook;
        case DeviceEventCategoryType.AnalyzerCalibrationLogbook:
          return DeviceManagementResources.Str_DeviceEventTypeName_AnalyzerCalibrationLogbook;
        case DeviceEventCategoryType.DiagnosticsLogbook:
          return DeviceManagementResources.Str_DeviceEventTypeName_DiagnosticsLogbook;
        case DeviceEventCategoryType.HardwareLogbook:
          return DeviceManagementResources.Str_DeviceEventTypeName_HardwareLogbook;
        case DeviceEventCategoryType.OperationLogbook:
          return DeviceManagementResources.Str_DeviceEventTypeName_OperationLogbook;
        case DeviceEventCategoryType.VersionLogbook:
          return DeviceManagementResources.Str_DeviceEventTypeName_VersionLogbook;
        case DeviceEventCategoryType.AnalysatorEventLogbook:
          return DeviceManagementResources.Str_DeviceEventTypeName_AnalysatorEventLogbook;
        // All program-logbook block categories collapse into the single program logbook name here;
        // GetProgramBlockTypeName gives each ProgramBlockType its own name when the block kind
        // must be shown.
        case DeviceEventCategoryType.BasicConfiguration:
        case DeviceEventCategoryType.BasicSampleEvent:
        case DeviceEventCategoryType.StandardConfiguration:
        case DeviceEventCategoryType.StandardSampleEvent:
        case DeviceEventCategoryType.ProgramLogBookRemoveAll:
        case DeviceEventCategoryType.SubProgramConfiguration:
        case DeviceEventCategoryType.ProgramLogBookSampleProgram:
        case DeviceEventCategoryType.ProgramStop:
        case DeviceEventCategoryType.SubProgramStop:
          return DeviceManagementResources.Str_DeviceEventTypeName_ProgramLogbook;
        // the categories the visualization's event filter lists
        case DeviceEventCategoryType.Alarm:
          return DeviceManagementResources.Str_DeviceEventTypeName_Alarm;
        case DeviceEventCategoryType.Failure:
          return DeviceManagementResources.Str_DeviceEventTypeName_Failure;
        case DeviceEventCategoryType.MaintenanceRequest:
          return DeviceManagementResources.Str_DeviceEventTypeName_MaintenanceRequest;
        case DeviceEventCategoryType.OperationStatusChange:
          return DeviceManagementResources.Str_DeviceEventTypeName_OperationStatusChange;
        case DeviceEventCategoryType.ParameterChange:
          return DeviceManagementResources.Str_DeviceEventTypeName_ParameterChange;
        case DeviceEventCategoryType.ApplicationSettingsChange:
          return DeviceManagementResources.Str_DeviceEventTypeName_ApplicationSettingsChange;
        case DeviceEventCategoryType.ApplicationException:
          return DeviceManagementResources.Str_DeviceEventTypeName_ApplicationException;
        case DeviceEventCategoryType.ono_RPT:
          return DeviceManagementResources.Str_DeviceEventTypeName_ono_RPT;
        case DeviceEventCategoryType.Warning:
          return DeviceManagementResources.Str_DeviceEventTypeName_Warning;
        case DeviceEventCategoryType.ono_AMX3_weighing_process:
          return DeviceManagementResources.Str_DeviceEventTypeName_ono_AMX3_weighing_process;
        case DeviceEventCategoryType.Communication:
          return DeviceManagementResources.Str_DeviceEventTypeName_Communication;
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// Names a logbook by testing its runtime type against the logbook interfaces in a fixed order;
    /// the first interface it implements decides, so an object implementing two of them gets the
    /// earlier one's name. A null logbook fails every is test and, like an object implementing none
    /// of them, yields an empty string.
    /// </summary>
    public static string GetLogbookCategoryName(ILogbook logbook)
    {
      if (logbook is ICalibrationLogbook)
      {
        return DeviceManagementResources.Str_DeviceEventTypeName_CalibrationLogbook;
      }

      if (logbook is IAnalyzerCalibrationLogbook)
      {
        return DeviceManagementResources.Str_DeviceEventTypeName_AnalyzerCalibrationLogbook;
      }

      if (logbook is IDiagnosticsLogbook)
      {
        return DeviceManagementResources.Str_DeviceEventTypeName_DiagnosticsLogbook;
      }

      if (logbook is IHardwareLogbook)
      {
        return DeviceManagementResources.Str_DeviceEventTypeName_HardwareLogbook;
      }

      if (logbook is IOperationLogbook)
      {
        return DeviceManagementResources.Str_DeviceEventTypeName_OperationLogbook;
      }

      if (logbook is IProgramLogbook)
      {
        return DeviceManagementResources.Str_DeviceEventTypeName_ProgramLogbook;
      }

      if (logbook is IVersionLogbook)
      {
        return DeviceManagementResources.Str_DeviceEventTypeName_VersionLogbook;
      }

      return string.Empty;
    }

    /// <summary>
    /// Gives the specific program logbook text for each block kind; a value without a case returns
    /// an empty string.
    /// </summary>
    public static string GetProgramBlockTypeName(ProgramBlockType blockType)
    {
      switch (blockType)
      {
        case ProgramBlockType.BasicConfiguration:
          return DeviceManagementResources.Str_DeviceEventTypeName_ProgramLogbook_BasicConfiguration;
        case ProgramBlockType.StandardConfiguration:
          return DeviceManagementResources.Str_DeviceEventTypeName_ProgramLogbook_StandardConfiguration;
        case ProgramBlockType.SubProgramConfiguration:
          return DeviceManagementResources.Str_DeviceEventTypeName_ProgramLogbook_SubProgramConfiguration;
        case ProgramBlockType.BasicSampleEvent:
          return DeviceManagementResources.Str_DeviceEventTypeName_ProgramLogbook_BasicSampleEvent;
        case ProgramBlockType.StandardSampleEvent:
          return DeviceManagementResources.Str_DeviceEventTypeName_ProgramLogbook_StandardSampleEvent;
        case ProgramBlockType.ProgramStop:
          return DeviceManagementResources.Str_DeviceEventTypeName_ProgramLogbook_ProgramStop;
        case ProgramBlockType.SubProgramStop:
          return DeviceManagementResources.Str_DeviceEventTypeName_ProgramLogbook_SubProgramStop;
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// Names a System.IO.Ports parity setting for display; all five Parity members are covered, so
    /// the empty default is reached only by a value cast from an undefined number.
    /// </summary>
    public static string GetParityName(Parity parity)
    {
      switch (parity)
      {
        case Parity.None:
          return DeviceManagementResources.Str_ParityName_None;
        case Parity.Even:
          return DeviceManagementResources.Str_ParityName_Even;
        case Parity.Mark:
          return DeviceManagementResources.Str_ParityName_Mark;
        case Parity.Odd:
          return DeviceManagementResources.Str_ParityName_Odd;
        case Parity.Space:
          return DeviceManagementResources.Str_ParityName_Space;
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// Same pattern for the stop bits setting; StopBits.None gets its own resource text, and
    /// undefined numeric values return an empty string.
    /// </summary>
    public static string GetStopBitsName(StopBits stopBits)
    {
      switch (stopBits)
      {
        case StopBits.None:
          return DeviceManagementResources.Str_StopBitsName_None;
        case StopBits.One:
          return DeviceManagementResources.Str_StopBitsName_One;
        case StopBits.Two:
          return DeviceManagementResources.Str_StopBitsName_Two;
        case StopBits.OnePointFive:
          return DeviceManagementResources.Str_StopBitsName_OnePointFive;
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// Names the modem dial mode; any value other than Default, Pulse and Tone returns an empty
    /// string.
    /// </summary>
    public static string GetModemDialModeName(ModemDialMode mode)
    {
      switch (mode)
      {
        case ModemDialMode.Default:
          return DeviceManagementResources.Str_ModemDialModeName_Default;
        case ModemDialMode.Pulse:
          return DeviceManagementResources.Str_ModemDialModeName_Pulse;
        case ModemDialMode.Tone:
          return DeviceManagementResources.Str_ModemDialModeName_Tone;
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// Returns the text which contains the batch error, if any (e.g. device error)
    /// </summary>
    /// <param name="batch">Actual Batchinformation</param>
    /// <returns>Error description as text</returns>
    public static string GetFailureInfo(IBatch batch)
    {
      // Builds a list of the batch's failure flags in fixed order: device error, invalid input
      // signal, limit failure, power failure. For a batch with only IsLimitFailure and
      // IsPowerFailure set, the result is the limit text, ", " and the power text. With no flag
      // set the result is empty rather than an Ok text; batch must not be null, since its
      // properties are read directly.
      StringBuilder failureText = new StringBuilder();

      // No separator check is needed here because the builder is always empty before the first
      // flag.
      if (batch.IsDeviceError)
      {
        // Refers by full name to the same resource class that the VisualizationResources alias
        // names.
        failureText.Append(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_BatchesSelect_DeviceError);
      }

      if (batch.IsInputSignalInvalid)
      {
        if (failureText.Length != 0)
        {
          failureText.Append(LIST_SEPARATOR);
        }

        failureText.Append(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_BatchesSelect_InputSignalInvalid);
      }

      if (batch.IsLimitFailure)
      {
        if (failureText.Length != 0)
        {
          failureText.Append(LIST_SEPARATOR);
        }

        failureText.Append(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_BatchesSelect_LimitFailure);
      }

      if (batch.IsPowerFailure)
      {
        if (failureText.Length != 0)
        {
          failureText.Append(LIST_SEPARATOR);
        }

        failureText.Append(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_BatchesSelect_PowerFailure);
      }

      return failureText.ToString();
    }

    /// <summary>
    /// Returns a state text of the Probenehmer in user language
    /// </summary>
    /// <param name="stateType">the state</param>
    /// <returns>the state in question, in user language</returns>
    public static string GetProbenehmerState(StateType stateType)
    {
      // Reads the StateType value as a bit field: first one quality word from the low two bits,
      // then a hold, simulation and offset word for each of those bits that is set, joined by
      // LIST_SEPARATOR.
      StringBuilder probenehmerStateText = new StringBuilder();

      // Example: a state value of 9 (binary 1001) gives 9 & 3 = 1, so the Bad text, and 9 & 8 = 8,
      // so ", " and the Hold text follow; bits 16 and 32 are clear, so nothing more is added. A
      // value of 0 gives only the Good text.
      if (((int)stateType & PbnStateQualityMask) == PbnStateQualityGood)
      {
        probenehmerStateText.Append(SharedUserInterfaceResources.Str_StateGood);
      }
      else if (((int)stateType & PbnStateQualityMask) == PbnStateQualityBad)
      {
        probenehmerStateText.Append(SharedUserInterfaceResources.Str_StateBad);
      }
      else if (((int)stateType & PbnStateQualityMask) == PbnStateQualityUncertain)
      {
        probenehmerStateText.Append(SharedUserInterfaceResources.Str_StateUncertain);
      }
      else if (((int)stateType & PbnStateQualityMask) == PbnStateQualityUndefined)
      {
        probenehmerStateText.Append(SharedUserInterfaceResources.Str_StateUndefined);
      }

      // Each flag test compares against the bit itself, so only that one bit matters; the
      // separator check keeps the list from starting with ", ".
      if (((int)stateType & PbnStateHoldBit) == PbnStateHoldBit)
      {
        if (probenehmerStateText.Length != 0)
        {
          probenehmerStateText.Append(LIST_SEPARATOR);
        }

        probenehmerStateText.Append(SharedUserInterfaceResources.Str_StateHold);
      }

      if (((int)stateType & PbnStateSimulationBit) == PbnStateSimulationBit)
      {
        if (probenehmerStateText.Length != 0)
        {
          probenehmerStateText.Append(LIST_SEPARATOR);
        }

        probenehmerStateText.Append(SharedUserInterfaceResources.Str_StateSimulated);
      }

      if (((int)stateType & PbnStateOffsetBit) == PbnStateOffsetBit)
      {
        if (probenehmerStateText.Length != 0)
        {
          probenehmerStateText.Append(LIST_SEPARATOR);
        }

        probenehmerStateText.Append(SharedUserInterfaceResources.Str_StateOffsetDefined);
      }

      if (probenehmerStateText.Length == 0)
      {
        probenehmerStateText.Append(SharedUserInterfaceResources.Str_StateOk);
      }

      return probenehmerStateText.ToString();
    }

    /// <summary>
    /// Returns a state text in user language
    /// </summary>
    /// <param name="stateType">the state</param>
    /// <returns>the state in question, in user language</returns>
    public static string GetState(StateType stateType)
    {
      // Unlike GetProbenehmerState, this compares the whole StateType value with single members,
      // so any value equal to none of the listed members falls through to the Ok text.
      switch (stateType)
      {
        case StateType.BrokenWire:
          return SharedUserInterfaceResources.Str_StateBrokenWire;
        case StateType.UpperRange:
          return SharedUserInterfaceResources.Str_StateUpperRange;
        case StateType.LowerRange:
          return SharedUserInterfaceResources.Str_StateLowerRange;
        case StateType.InvalidValue:
          return SharedUserInterfaceResources.Str_StateInvalidValue;
        case StateType.FailureValue:
          return SharedUserInterfaceResources.Str_StateFailureValue;
        case StateType.SensorFailure:
          return SharedUserInterfaceResources.Str_StateSensorFailure;
        case StateType.NoData:
          return SharedUserInterfaceResources.Str_StateNoData;
        case StateType.MaskValid:
          return SharedUserInterfaceResources.Str_StateMaskValid;
        // This warning state is shown with the general Uncertain text rather than a text of its
        // own.
        case StateType.WrnDefectWhileAnalogMathCalculating:
          return SharedUserInterfaceResources.Str_StateUncertain;
      }

      return SharedUserInterfaceResources.Str_StateOk;
    }

    public static string GetReportBatchStates(ReportBatchStates reportBatchStates)
    {
      // Lists each report batch flag set in reportBatchStates in fixed order, separated by
      // LIST_SEPARATOR, and returns the Ok text when none is set. Each test masks with the flag
      // and compares the result with the flag, so for a flag made of several bits all of them must
      // be set. Example: NoFlowError together with BatchAborted gives the no-flow text, ", " and
      // the aborted text.
      StringBuilder states = new StringBuilder();

      if ((uint)(reportBatchStates & ReportBatchStates.NoFlowError) == (uint) ReportBatchStates.NoFlowError)
      {
        states.Append(BusinessEntitiesResources.Str_ReportBatchStateNoFlowError);
      }

      if ((uint) (reportBatchStates & ReportBatchStates.OverFlowError) == (uint) ReportBatchStates.OverFlowError)
      {
        if (states.Length != 0)
        {
          states.Append(LIST_SEPARATOR);
        }

        states.Append(BusinessEntitiesResources.Str_ReportBatchStateOverFlowError);
      }

      if ((uint) (reportBatchStates & ReportBatchStates.UnderFlowError) == (uint) ReportBatchStates.UnderFlowError)
      {
        if (states.Length != 0)
        {
          states.Append(LIST_SEPARATOR);
        }

        states.Append(BusinessEntitiesResources.Str_ReportBatchStateUnderFlowError);
      }

      if ((uint) (reportBatchStates & ReportBatchStates.PowerOffOn) == (uint) ReportBatchStates.PowerOffOn)
      {
        if (states.Length != 0)
        {
          states.Append(LIST_SEPARATOR);
        }

        states.Append(BusinessEntitiesResources.Str_ReportBatchStatePowerOffOn);
      }

      if ((uint) (reportBatchStates & ReportBatchStates.BatchAborted) == (uint) ReportBatchStates.BatchAborted)
      {
        if (states.Length != 0)
        {
          states.Append(LIST_SEPARATOR);
        }

        states.Append(BusinessEntitiesResources.Str_ReportBatchStateBatchAborted);
      }

      // The fallback runs only when no flag text was appended, so a zero value reads as Ok.
      if (states.Length == 0)
      {
        states.Append(SharedUserInterfaceResources.Str_StateOk);
      }

      return states.ToString();
    }

    public static string GetLimit(LimitType limitType)
    {
      // Same scheme for limit flags: up to eight texts in the order lower, upper, ascending
      // gradient, descending gradient, low alarms 1 and 2, high alarms 1 and 2. For example,
      // LowerLimit combined with HighAlarm1 yields the lower limit text, ", " and the high alarm 1
      // text.
      StringBuilder limitText = new StringBuilder();

      if ((uint) (limitType & LimitType.LowerLimit) == (uint) LimitType.LowerLimit)
      {
        limitText.Append(SharedUserInterfaceResources.Str_LimitLowerLimit);
      }

      if ((uint) (limitType & LimitType.UpperLimit) == (uint) LimitType.UpperLimit)
      {
        if (limitText.Length != 0)
        {
          limitText.Append(LIST_SEPARATOR);
        }

        limitText.Append(SharedUserInterfaceResources.Str_LimitUpperLimit);
      }

      if ((uint) (limitType & LimitType.GradientLimitAsc) == (uint) LimitType.GradientLimitAsc)
      {
        if (limitText.Length != 0)
        {
          limitText.Append(LIST_SEPARATOR);
        }

        limitText.Append(SharedUserInterfaceResources.Str_LimitGradientLimitAsc);
      }

      if ((uint) (limitType & LimitType.GradientLimitDes) == (uint) LimitType.GradientLimitDes)
      {
        if (limitText.Length != 0)
        {
          limitText.Append(LIST_SEPARATOR);
        }

        limitText.Append(SharedUserInterfaceResources.Str_LimitGradientLimitDes);
      }

      if ((uint) (limitType & LimitType.LowAlarm1) == (uint) LimitType.LowAlarm1)
      {
        if (limitText.Length != 0)
        {
          limitText.Append(LIST_SEPARATOR);
        }

        limitText.Append(SharedUserInterfaceResources.Str_LimitLowAlarm1);
      }

      if ((uint) (limitType & LimitType.LowAlarm2) == (uint) LimitType.LowAlarm2)
      {
        if (limitText.Length != 0)
        {
          limitText.Append(LIST_SEPARATOR);
        }

        limitText.Append(SharedUserInterfaceResources.Str_LimitLowAlarm2);
      }

      if ((uint) (limitType & LimitType.HighAlarm1) == (uint) LimitType.HighAlarm1)
      {
        if (limitText.Length != 0)
        {
          limitText.Append(LIST_SEPARATOR);
        }

        limitText.Append(SharedUserInterfaceResources.Str_LimitHighAlarm1);
      }

      if ((uint) (limitType & LimitType.HighAlarm2) == (uint) LimitType.HighAlarm2)
      {
        if (limitText.Length != 0)
        {
          limitText.Append(LIST_SEPARATOR);
        }

        limitText.Append(SharedUserInterfaceResources.Str_LimitHighAlarm2);
      }

      // The empty case uses the limit-specific Ok resource, not the state Ok text used by the
      // other joining methods.
      if (limitText.Length == 0)
      {
        limitText.Append(SharedUserInterfaceResources.Str_LimitOk);
      }

      return limitText.ToString();
    }

    /// <summary>
    /// Names a user role from the user administration resources; a role without a case returns an
    /// empty string.
    /// </summary>
    public static string GetUserRoleName(UserRoleType userRoleType)
    {
      switch (userRoleType)
      {
        case UserRoleType.Administrator:
          return UserAdministrationResources.Str_Admin;
        case UserRoleType.PlanningEngineer:
          return UserAdministrationResources.Str_PlanningEng;
        case UserRoleType.Service:
          return UserAdministrationResources.Str_ServiceEng;
        case UserRoleType.MaintenanceEngineer:
          return UserAdministrationResources.Str_MaintenanceEng;
        case UserRoleType.SystemOperator:
          return UserAdministrationResources.Str_SystemOperator;
        case UserRoleType.Observer:
          return UserAdministrationResources.Str_Observer;
      }

      return string.Empty;
    }

    /// <summary>
    /// Names a report that may cover several analysis types: null or empty input returns an empty
    /// string, a list whose entries are all equal returns that type's name, and a list with any two
    /// different entries returns the plural measuring periods text. For example, [Daily, Daily]
    /// gives the day text and [Daily, Weekly] gives the plural text.
    /// </summary>
    public static string GetReportName(List<AnalysisType> analysisTypes)
    {
      if (analysisTypes == null || analysisTypes.Count == 0)
      {
        return string.Empty;
      }

      AnalysisType firstAnalysisType = analysisTypes[0];

      // Comparing every later entry with the first is enough to prove they are all equal; the loop
      // stops at the first difference, and a one-entry list skips it entirely.
      for (int i = 1; i < analysisTypes.Count; i++)
      {
        if (firstAnalysisType != analysisTypes[i])
        {
          return Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_MeasuringPeriods;
        }
      }

      return GetReportName(firstAnalysisType);
    }

    /// <summary>
    /// Maps one analysis type to its report name; values without a case return an empty string.
    /// </summary>
    public static string GetReportName(AnalysisType analysisType)
    {
      switch (analysisType)
      {
        case AnalysisType.Instantaneous:
          return BusinessEntitiesResources.Str_Instantaneous;
        case AnalysisType.MeasuringPeriod:
          return BusinessEntitiesResources.Str_MeasuringPeriod;
        case AnalysisType.Daily:
          return BusinessEntitiesResources.Str_Day;
        case AnalysisType.Weekly:
          return BusinessEntitiesResources.Str_Week;
        case AnalysisType.Monthly:
          return BusinessEntitiesResources.Str_Month;
        case AnalysisType.Yearly:
          return BusinessEntitiesResources.Str_Year;
        case AnalysisType.External:
          return BusinessEntitiesResources.Str_External;
        case AnalysisType.BillingDay:
          return BusinessEntitiesResources.Str_CutOffDate;
        case AnalysisType.Interval1:
          return BusinessEntitiesResources.Str_Min1;
        case AnalysisType.Interval2:
          return BusinessEntitiesResources.Str_Min2;
        case AnalysisType.Interval3:
          return BusinessEntitiesResources.Str_Min3;
        case AnalysisType.Interval4:
          return BusinessEntitiesResources.Str_Min4;
        case AnalysisType.Interval5:
          return BusinessEntitiesResources.Str_Min5;
        case AnalysisType.Interval10:
          return BusinessEntitiesResources.Str_Min10;
        case AnalysisType.Interval15:
          return BusinessEntitiesResources.Str_Min15;
        case AnalysisType.Interval30:
          return BusinessEntitiesResources.Str_Min30;
        case AnalysisType.Interval1Hour:
          return BusinessEntitiesResources.Str_Hour1;
        case AnalysisType.Interval2Hour:
          return BusinessEntitiesResources.Str_Hour2;
        case AnalysisType.Interval3Hour:
          return BusinessEntitiesResources.Str_Hour3;
        case AnalysisType.Interval4Hour:
          return BusinessEntitiesResources.Str_Hour4;
        case AnalysisType.Interval6Hour:
          return BusinessEntitiesResources.Str_Hour6;
        case AnalysisType.Interval8Hour:
          return BusinessEntitiesResources.Str_Hour8;
        case AnalysisType.Interval12Hour:
          return BusinessEntitiesResources.Str_Hour12;
        // The numbered measuring periods reuse the base text with a space and digit appended, so
        // MeasPeriod3 gives the measuring period text followed by " 3"; the numbered external
        // types below build the same shape by string concatenation.
        case AnalysisType.MeasPeriod2:
          return string.Format(CultureInfo.InvariantCulture, "{0} 2", BusinessEntitiesResources.Str_MeasuringPeriod);
        case AnalysisType.MeasPeriod3:
          return string.Format(CultureInfo.InvariantCulture, "{0} 3", BusinessEntitiesResources.Str_MeasuringPeriod);
        case AnalysisType.MeasPeriod4:
          return string.Format(CultureInfo.InvariantCulture, "{0} 4", BusinessEntitiesResources.Str_MeasuringPeriod);
        case AnalysisType.External2:
          return BusinessEntitiesResources.Str_External + " 2";
        case AnalysisType.External3:
          return BusinessEntitiesResources.Str_External + " 3";
        case AnalysisType.External4:
          return BusinessEntitiesResources.Str_External + " 4";
      }

      return string.Empty;
    }

    /// <summary>
    /// Maps an analog channel value type to its export resource text; several members reuse texts
    /// under other names, for instance DeltaTemp uses the heat counter text and ReturnTemp and
    /// FlowTemp the cold and warm temperature texts. A value without a case returns null rather
    /// than an empty string, so callers must check for null before using the result.
    /// </summary>
    public static string GetAnalogChannelValueTypeName(AnalogChannelValueType type)
    {
      switch (type)
      {
        case AnalogChannelValueType.Instantaneous:
          return ExportResources.Str_AnalogChannelValueType_Instantaneous;
        case AnalogChannelValueType.Min:
          return ExportResources.Str_AnalogChannelValueType_Min;
        case AnalogChannelValueType.Max:
          return ExportResources.Str_AnalogChannelValueType_Max;
        case AnalogChannelValueType.Average:
          return ExportResources.Str_AnalogChannelValueType_Average;
        case AnalogChannelValueType.Counter:
          return ExportResources.Str_AnalogChannelValueType_Counter;
        case AnalogChannelValueType.InstantaneousAndCounter:
          return ExportResources.Str_AnalogChannelValueType_InstantaneousAndCounter;
        case AnalogChannelValueType.EnvelopeCurveMin:
          return ExportResources.Str_AnalogChannelValueType_EnvelopeCurveMin;
        case AnalogChannelValueType.EnvelopeCurveMax:
          return ExportResources.Str_AnalogChannelValueType_EnvelopeCurveMax;
        case AnalogChannelValueType.SumOrRatioOff:
          return ExportResources.Str_AnalogChannelValueType_MathOff;
        case AnalogChannelValueType.AverageSumOrRatio:
          return ExportResources.Str_AnalogChannelValueType_MathAverage;
        case AnalogChannelValueType.CurrentSumOrRatio:
          return ExportResources.Str_AnalogChannelValueType_MathCurrent;
        case AnalogChannelValueType.MinSumOrRatio:
          return ExportResources.Str_AnalogChannelValueType_MathMin;
        case AnalogChannelValueType.MaxSumOrRatio:
          return ExportResources.Str_AnalogChannelValueType_MathMax;
        case AnalogChannelValueType.EnvelopeSumOrRatio:
          return ExportResources.Str_AnalogChannelValueType_MathEnvelopeCurveMin;
        case AnalogChannelValueType.AnalogMathDigital:
          return ExportResources.Str_AnalogChannelValueType_MathDigitalCounter;
        case AnalogChannelValueType.DigitalOperationTime:
          return ExportResources.Str_AnalogChannelValueType_MathDigitalOperationTime;
        case AnalogChannelValueType.DigitalMultimessage:
          return ExportResources.Str_AnalogChannelValueType_MathDigitalState;
        case AnalogChannelValueType.EnvelopeDifference:
          return ExportResources.Str_AnalogChannelValueType_MathEnvelopeCurveMax;
        case AnalogChannelValueType.DeficitCounter:
          return ExportResources.Str_AnalogChannelValueType_DeficitCounter;
        case AnalogChannelValueType.EnergyPower:
          return ExportResources.Str_AnalogChannelValueType_EnergyPower;
        case AnalogChannelValueType.DischargeEnergy:
          return ExportResources.Str_AnalogChannelValueType_DischargeEnergy;
        case AnalogChannelValueType.DeltaTemp:
          return ExportResources.Str_AnalogChannelValueType_HeatCounter;
        case AnalogChannelValueType.ChargeEnergy:
          return ExportResources.Str_AnalogChannelValueType_ChargeEnergy;
        case AnalogChannelValueType.ReturnTemp:
          return ExportResources.Str_AnalogChannelValueType_TemperatureCold;
        case AnalogChannelValueType.FlowTemp:
          return ExportResources.Str_AnalogChannelValueType_TemperatureWarm;
        case AnalogChannelValueType.VolumeCounter:
          return ExportResources.Str_AnalogChannelValueType_VolumeCounter;
        case AnalogChannelValueType.VolumeFlow:
          return ExportResources.Str_AnalogChannelValueType_VolumeFlow;
        case AnalogChannelValueType.NotActive:
          return ExportResources.Str_AnalogChannelValueType_Inactive;
      }

      return null;
    }

    /// <summary>
    /// Maps a digital channel value type to its export text; PDbIndex uses the ProfibusDb resource
    /// and MathFunctionInActive the math-off text. Any other value returns null, which callers must
    /// handle.
    /// </summary>
    public static string GetDigitalChannelValueTypeName(DigitalChannelValueType type)
    {
      switch (type)
      {
        case DigitalChannelValueType.Off:
          return ExportResources.Str_DigitalChannelValueType_Off;
        case DigitalChannelValueType.ControlInput:
          return ExportResources.Str_DigitalChannelValueType_ControlInput;
        case DigitalChannelValueType.OffEvent:
          return ExportResources.Str_DigitalChannelValueType_OffEvent;
        case DigitalChannelValueType.PulseCounter:
          return ExportResources.Str_DigitalChannelValueType_PulseCounter;
        case DigitalChannelValueType.OperationalTime:
          return ExportResources.Str_DigitalChannelValueType_OperationalTime;
        case DigitalChannelValueType.EventAndOperationTime:
          return ExportResources.Str_DigitalChannelValueType_EventAndOperationTime;
        case DigitalChannelValueType.QuantityFromTime:
          return ExportResources.Str_DigitalChannelValueType_QuantityFromTime;
        case DigitalChannelValueType.PDbIndex:
          return ExportResources.Str_DigitalChannelValueType_ProfibusDb;
        case DigitalChannelValueType.MathDigitalState:
          return ExportResources.Str_DigitalChannelValueType_MathDigitalState;
        case DigitalChannelValueType.MathDigitalCounter:
          return ExportResources.Str_DigitalChannelValueType_MathDigitalCounter;
        case DigitalChannelValueType.MathDigitalOperationTime:
          return ExportResources.Str_DigitalChannelValueType_MathDigitalOperationTime;
        case DigitalChannelValueType.MathFunctionInActive:
          return ExportResources.Str_DigitalChannelValueType_MathOff;
      }

      return null;
    }

    /// <summary>
    /// Describes a live channel's type, appending the counter type in parentheses for counter and
    /// operation time channels when GetCounterTypeText returns text. The channel must be a
    /// LiveChannel: the cast throws InvalidCastException for any other ILiveChannel implementation,
    /// and a null channel throws NullReferenceException when CounterType is read.
    /// </summary>
    public static string GetChannelTypesText(this ILiveChannel channel)
    {
      // Read before the switch, so the cast happens for every channel type, including types that
      // never use the counter type.
      ChannelCounterTypes counterType = ((LiveChannel) channel).CounterType;

      switch (channel.Type)
      {
        case ChannelTypes.None:
          return string.Empty;
        case ChannelTypes.Analog:
          return VisualizationResources.ChannelTypesInstantaneousValue;
        case ChannelTypes.Counter:
          // Example: a counter channel with counter type Day gives the counter text followed by
          // the day text in parentheses; with ChannelCounterTypeNone or NoCounter the counter text
          // stands alone.
          string counterTypeText = GetCounterTypeText(counterType);
          return string.IsNullOrEmpty(counterTypeText)
            ? VisualizationResources.ChannelTypesCounter
            : string.Format(CultureInfo.InvariantCulture, "{0} ({1})", VisualizationResources.ChannelTypesCounter, counterTypeText);
        case ChannelTypes.Digital:
          return VisualizationResources.ChannelTypesDigitalState;
        case ChannelTypes.Operation:
          // Operation time channels follow the same suffix rule as counter channels.
          string operationTimeText = GetCounterTypeText(counterType);

          return string.IsNullOrEmpty(operationTimeText)
            ? VisualizationResources.ChannelTypesOperationTime
            : string.Format(CultureInfo.InvariantCulture, "{0} ({1})", VisualizationResources.ChannelTypesOperationTime, operationTimeText);
        // Unknown channel types are logged as errors and shown as empty text instead of raising an
        // exception.
        default:
          // State is not defined
          Logger.Error("Channel type " + channel.Type + " is unknown.");
          return string.Empty;
      }
    }

    /// <summary>
    /// Returns the display text for a channel counter type. None and NoCounter give an empty string
    /// without logging; the standard and math counter types, like any unlisted value, are logged as
    /// unknown and also give an empty string.
    /// </summary>
    public static string GetCounterTypeText(ChannelCounterTypes counterType)
    {
      switch (counterType)
      {
        case ChannelCounterTypes.ChannelCounterTypeNone:
          return string.Empty;
        case ChannelCounterTypes.ChannelCounterTypeInterval:
          return VisualizationResources.ChannelCounterTypesInterval;
        case ChannelCounterTypes.ChannelCounterTypeDay:
          return VisualizationResources.ChannelCounterTypesDay;
        case ChannelCounterTypes.ChannelCounterTypeWeek:
          return VisualizationResources.ChannelCounterTypesWeek;
        case ChannelCounterTypes.ChannelCounterTypeMonth:
          return VisualizationResources.ChannelCounterTypesMonth;
        case ChannelCounterTypes.ChannelCounterTypeYear:
          return VisualizationResources.ChannelCounterTypesYear;
        case ChannelCounterTypes.ChannelCounterTypeBillingDay:
          return VisualizationResources.ChannelCounterTypesBillingDay;
        case ChannelCounterTypes.ChannelCounterTypeTotalCounter:
          return VisualizationResources.ChannelCounterTypesTotalCounter;
        case ChannelCounterTypes.ChannelCounterTypeExternal:
          return VisualizationResources.ChannelCounterTypesExternal;
        // The numbered external and interval types append a space and the digit to the base text,
        // so ChannelCounterTypeInterval2 becomes the interval text followed by " 2".
        case ChannelCounterTypes.ChannelCounterTypeExternal1:
          return VisualizationResources.ChannelCounterTypesExternal + " 1";
        case ChannelCounterTypes.ChannelCounterTypeExternal2:
          return VisualizationResources.ChannelCounterTypesExternal + " 2";
        case ChannelCounterTypes.ChannelCounterTypeExternal3:
          return VisualizationResources.ChannelCounterTypesExternal + " 3";
        case ChannelCounterTypes.ChannelCounterTypeInterval1:
          return VisualizationResources.ChannelCounterTypesInterval + " 1";
        case ChannelCounterTypes.ChannelCounterTypeInterval2:
          return VisualizationResources.ChannelCounterTypesInterval + " 2";
        case ChannelCounterTypes.ChannelCounterTypeInterval3:
          return VisualizationResources.ChannelCounterTypesInterval + " 3";
        case ChannelCounterTypes.ChannelCounterTypeInterval4:
          return VisualizationResources.ChannelCounterTypesInterval + " 4";
        case ChannelCounterTypes.NoCounter:
          return string.Empty;
        // Listing these members beside default gives them the default branch, so each is logged as
        // unknown and returns an empty string.
        case ChannelCounterTypes.ChannelCounterTypeStandard2:
        case ChannelCounterTypes.ChannelCounterTypeStandard3:
        case ChannelCounterTypes.ChannelCounterTypeStandard4:
        case ChannelCounterTypes.ChannelCounterTypeMathInterval:
        case ChannelCounterTypes.ChannelCounterTypeMathDay:
        case ChannelCounterTypes.ChannelCounterTypeMathWeek:
        case ChannelCounterTypes.ChannelCounterTypeMathMonth:
        case ChannelCounterTypes.ChannelCounterTypeMathYear:
        case ChannelCounterTypes.ChannelCounterTypeMathBillingDay:
        default:
          Logger.Error("ChannelCounterType " + counterType + " is unknown.");
          return string.Empty;
      }
    }
    /// <summary>
    /// Returns a unit symbol for calibration info as a fixed literal rather than a resource, so it
    /// is the same in every language. None gives an empty string; unlisted keys are logged before
    /// an empty string is returned.
    /// </summary>
    public static string GetCalibrationUnit(CalibrationInfoUnitKeys key)
    {
      switch (key)
      {
        case CalibrationInfoUnitKeys.Celsius:
          return "°C";
        case CalibrationInfoUnitKeys.Fahrenheit:
          return "°F";
        case CalibrationInfoUnitKeys.Kelvin:
          return "K";
        case CalibrationInfoUnitKeys.Rankine:
          return "°R";
        case CalibrationInfoUnitKeys.None:
          return string.Empty;
      }

      Logger.Error("CalibrationInfoUnitKeys " + key + "is unknown.");
      return string.Empty;
    }

    /// <summary>
    /// Maps a calibration assessment key to its resource text; None gives an empty string without
    /// logging, and any other unlisted key is logged and also returns an empty string.
    /// </summary>
    public static string GetCalibrationAssessment(CalibrationInfoAssessmentKeys key)
    {
      switch (key)
      {
        case CalibrationInfoAssessmentKeys.NotOk:
          return BusinessEntitiesResources.Str_SelfCalibration_Assessment_NotOk;
        case CalibrationInfoAssessmentKeys.Ok:
          return BusinessEntitiesResources.Str_SelfCalibration_Assessment_Ok;
        case CalibrationInfoAssessmentKeys.None:
          return string.Empty;
      }

      Logger.Error("CalibrationInfoAssessmentKeys " + key + "is unknown.");
      return string.Empty;
    }

  /// <summary>
  /// Names an automatic job type for display. Unlike the other lookups, an unlisted value returns
  /// the fixed literal "Not Known!", which is neither empty nor taken from resources, so callers
  /// that test for an empty string will not catch it.
  /// </summary>
  public static string GetJobType(ExecutedJobTypes key)
  {
    switch (key)
    {
      case ExecutedJobTypes.BinaryExport:
        return AutomaticResources.StrAutomaticBinJobsText;
      case ExecutedJobTypes.DeleteValues:
        return AutomaticResources.StrAutomaticDeleteJobsText;
      case ExecutedJobTypes.ExcelExport:
        return AutomaticResources.StrAutomaticXlsExportJobsText;
      case ExecutedJobTypes.PdfExport:
        return AutomaticResources.StrAutomaticPdfExportJobsText;
      case ExecutedJobTypes.PrintTemplate:
        return AutomaticResources.StrAutomaticPrintJobsText;
      case ExecutedJobTypes.ReadValues:
        return AutomaticResources.StrAutomaticReadJobsText;
      case ExecutedJobTypes.TimeSync:
        return AutomaticResources.StrAutomaticTimeSyncJobsText;
      case ExecutedJobTypes.WebExport:
        return AutomaticResources.StrAutomaticWebExportJobsText;
      case ExecutedJobTypes.CertificationExport:
        return AutomaticResources.StrAutomaticCertificationExportJobsText;
      case ExecutedJobTypes.MultiTemplatePdfExport:
        return AutomaticResources.StrAutomaticMultiTemplatePdfExportJobsText;
    }

    return "Not Known!";
  }
 }
}
