/*
 * Captures a device's database id, name, communication settings and UTC capability so that a job
 * can carry them, with only Id and CommSettings written to XML. The IDevice constructor fills
 * every property and parses the settings string into CommObjSettings. After deserialization
 * through the parameterless constructor, CommObjSettings stays null until assigned, while
 * DeviceTag and HasUTCTime, having private setters, stay null and false. HasEqualCommunication
 * checks the id and each parsed connection setting in turn, and CompareTo builds on it by also
 * checking the device name.
 */
using System;
using System.IO.Ports;
using System.Xml.Serialization;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
    /// <summary>
    /// Converter object class, to be serialized in the database table GENERATIONJOB
    /// It is IComParable because BusinessObject catothegory requires that
    /// </summary>
    /// 
    public sealed class FdmDbAutomaticDevice : IComparable<FdmDbAutomaticDevice>
    {
        #region Constructor

        /// <summary>
        /// Gives XmlSerializer the public parameterless constructor it needs, but leaves
        /// CommObjSettings null, so HasDataBlockKey cannot be read and HasEqualCommunication
        /// returns false until it is assigned.
        /// </summary>
        public FdmDbAutomaticDevice() : base() {}

        /// <summary>
        /// Throws execption if the argument is null.
        /// get and sets the following properties: 
        /// Id, CommSettings, CommObjSettings, DeviceTag, HasUTCTime
        /// </summary>
        /// <param name="d"></param>
        /// <exception cref="ArgumentException"></exception>
        public FdmDbAutomaticDevice(IDevice d) {
            if ((d == null) || (d.CommunicationSetting == null)) {
                throw new ArgumentException("FdmDbAutomaticDevice Invalid Argument.");
            }

            Id = d.DatabaseId;
            // The raw string is kept for XML and also parsed into CommObjSettings, so both start
            // out describing the same connection; nothing in this class keeps them in step if
            // either is assigned later.
            CommSettings = d.CommunicationSetting.Settings;
            CommObjSettings = new OnlineCommunicationSetting(CommSettings); 
            DeviceTag = d.Name;
            DeviceType t = d.DeviceType;
            HasUTCTime = HasUTCSupport(t);
        }

        #endregion

        /// <summary>
        /// UTC Support for devices
        /// </summary>
        /// <param name="t"></param>
        /// <returns>true if device has UTC support</returns>
        private bool HasUTCSupport(DeviceType t) {
            // Only Deuta, Energy and EnergyCalculator report UTC support; every other DeviceType
            // falls to the default branch and gets false.
            switch (t) {
                case DeviceType.Deuta: {return (true);}
                case DeviceType.Energy: {return (true);}
                case DeviceType.EnergyCalculator: {return (true);}
                default: { return (false);}
            }
        }

        /// <summary>
        /// Indicates wether the device has the UTC support
        /// </summary>
        [XmlIgnore]
        public bool HasUTCTime { get; private set; }

        /// <summary>
        /// Device name taken from IDevice.Name; CompareTo compares this value, while
        /// HasEqualCommunication compares the separate CommObjSettings.DeviceTag.
        /// </summary>
        [XmlIgnore]
        public string DeviceTag { get; private set; }

        /// <summary>
        /// Communication Settings of the device(used just to restore the settings after pause)
        /// </summary>
        [XmlIgnore]
        public OnlineCommunicationSetting CommObjSettings { get; set; }

        /// <summary>
        /// True when the parsed settings carry any DataBlock, even an empty string, unlike
        /// HasEqualCommunication, which treats an empty DataBlock like a missing one; reading it
        /// while CommObjSettings is null throws NullReferenceException.
        /// </summary>
        [XmlIgnore]
        public bool HasDataBlockKey {
            get { return (!(CommObjSettings.DataBlock == null)); }
        }

        /// <summary>
        /// Unique id of the device
        /// </summary>
        [XmlElement("Identifier")]
        public long Id { get; set; }

        /// <summary>
        /// Communication settings string of the device
        /// </summary>
        [XmlElement("CommSettings",IsNullable=false)] 
        public string CommSettings { get; set;}

        /// <summary>
        /// Compares this wiht the other object
        /// First compares their identifier and then check if the communications are the same too
        /// </summary>
        /// <param name="other"></param>
        /// <returns>true if the same</returns>
        public bool HasEqualCommunication(FdmDbAutomaticDevice other) {

            if (other == null) {
                return (false);
            }

			// Without both parsed settings there is nothing to compare, so the result is false
			// instead of an exception.
			if ((other.CommObjSettings == null) || (CommObjSettings == null)) {
				return false;
			}

            if (other.Id != Id) {
                return (false);
            }

            // Only the presence of a DataBlock is compared, not its content: "A" against "B"
            // passes, null against "" passes because both count as empty, and "A" against ""
            // fails.
            if ((String.IsNullOrEmpty(other.CommObjSettings.DataBlock)) ?
                (!String.IsNullOrEmpty(CommObjSettings.DataBlock)) : 
                (String.IsNullOrEmpty(CommObjSettings.DataBlock))) {
                return (false);
            }   
          
            // Null-safe pattern used for the string settings below: if the other value is null the
            // pair matches only when this one is null too; otherwise string.Equals compares them
            // ordinally and case-sensitively.
            if ((other.CommObjSettings.DeviceTag != null) ? 
                (!other.CommObjSettings.DeviceTag.Equals(CommObjSettings.DeviceTag)) : 
                (CommObjSettings.DeviceTag != null)) {
                return (false);
            }

            if ((other.CommObjSettings.DeviceSerialNumber != null) ? 
                (!other.CommObjSettings.DeviceSerialNumber.Equals(CommObjSettings.DeviceSerialNumber)) : 
                (CommObjSettings.DeviceSerialNumber != null)) {
                return (false);
            }

            // For this group of settings two nulls pass; otherwise the outcome is that of Equals
            // called on the other instance's value with this instance's value as argument.
            if (!(((other.CommObjSettings.EthernetPort == null) && 
                (CommObjSettings.EthernetPort == null)) || 
                (other.CommObjSettings.EthernetPort.Equals(CommObjSettings.EthernetPort)))) {
                return (false);
            }
  
            if ((other.CommObjSettings.EthernetServerAddress != null) ? 
                (!other.CommObjSettings.EthernetServerAddress.Equals(CommObjSettings.EthernetServerAddress)) : 
                (CommObjSettings.EthernetServerAddress != null)) {
                return (false);
            }

            if ((other.CommObjSettings.ModemCallNumber != null) ? 
                (!other.CommObjSettings.ModemCallNumber.Equals(CommObjSettings.ModemCallNumber)) : 
                (CommObjSettings.ModemCallNumber != null)) {
                return (false);
            }

            if (!(((other.CommObjSettings.ModemConnectWaitTimeOut == null) && 
                 (CommObjSettings.ModemConnectWaitTimeOut == null)) || 
                 (other.CommObjSettings.ModemConnectWaitTimeOut.Equals(CommObjSettings.ModemConnectWaitTimeOut)))) {
                return (false);
            }
    
            if ((other.CommObjSettings.ModemDialingPrefix != null) ? 
                (!other.CommObjSettings.ModemDialingPrefix.Equals(CommObjSettings.ModemDialingPrefix)) : 
                (CommObjSettings.ModemDialingPrefix != null)) {
                return (false);
            }

            if (!(((other.CommObjSettings.ModemDialMode == null) && 
                 (CommObjSettings.ModemDialMode == null)) || 
                 (other.CommObjSettings.ModemDialMode.Equals(CommObjSettings.ModemDialMode)))) {
                return (false);
            }

            if ((other.CommObjSettings.ModemInitCommand != null) ? 
                (!other.CommObjSettings.ModemInitCommand.Equals(CommObjSettings.ModemInitCommand)) : 
                (CommObjSettings.ModemInitCommand != null)) {
                return (false);
            }
 
            if (!(((other.CommObjSettings.SerialBaudRate == null) && 
                 (CommObjSettings.SerialBaudRate == null)) || 
                 (other.CommObjSettings.SerialBaudRate.Equals(CommObjSettings.SerialBaudRate)))) {
                return (false);
            }

            if (!(((other.CommObjSettings.SerialDataBits == null) && 
                 (CommObjSettings.SerialDataBits == null)) || 
                 (other.CommObjSettings.SerialDataBits.Equals(CommObjSettings.SerialDataBits)))) {
                return (false);
            }

            if (!(((other.CommObjSettings.SerialParity == null) && 
                 (CommObjSettings.SerialParity == null)) || 
                 (other.CommObjSettings.SerialParity.Equals(CommObjSettings.SerialParity)))) {
                return (false);
            }  

            if ((other.CommObjSettings.SerialPortName != null) ? 
                (!other.CommObjSettings.SerialPortName.Equals(CommObjSettings.SerialPortName)) : 
                (CommObjSettings.SerialPortName != null)) {
                return (false);
            }
         
            if (!(((other.CommObjSettings.SerialReadTimeOut == null) && 
                 (CommObjSettings.SerialReadTimeOut == null)) || 
                 (other.CommObjSettings.SerialReadTimeOut.Equals(CommObjSettings.SerialReadTimeOut)))) {
                return (false);
            }

            if (!(((other.CommObjSettings.SerialStopBits == null) && 
                 (CommObjSettings.SerialStopBits == null)) ||
                 (other.CommObjSettings.SerialStopBits.Equals(CommObjSettings.SerialStopBits)))) {
                return (false);
            }
         
            // The last four settings are compared with the equality operators. The first mismatch
            // anywhere ends the check with false, and true comes only when every setting agrees.
            if (other.CommObjSettings.CommunicationType != CommObjSettings.CommunicationType) {
                return (false);
            }

            if (other.CommObjSettings.ClientIdentifier != CommObjSettings.ClientIdentifier) {
                return (false);
            }
         
            if (other.CommObjSettings.DeviceCommunicationType != CommObjSettings.DeviceCommunicationType) {
                return (false);
            }

            return (other.CommObjSettings.DeviceAddress == CommObjSettings.DeviceAddress);
        }
        
        /// <summary>
        /// Compares this wiht the other object
        /// First compares their identifier and then check if the communications are the same too
        /// </summary>
        /// <param name="other"></param>
        /// <returns>0 if the same</returns>
        public int CompareTo(FdmDbAutomaticDevice other) {
            // Returns only 0 or -1, so it answers whether two devices are the same rather than
            // ordering them; the Id checked here is checked again inside HasEqualCommunication.
            if (other == null) {
                return (-1);
            }

            if (other.Id != Id) {
                return (-1);
            }

            // Same null-safe pattern as the settings: two null DeviceTags match, a null against a
            // name does not.
            if (other.DeviceTag != null ? (!other.DeviceTag.Equals(DeviceTag)) : (DeviceTag != null)) {
                return (-1);
            }

            if (!HasEqualCommunication(other)) {
                return (-1);
            }
            
            return (0);
        }

        public override string ToString() {
            // Only the Id and the raw settings string are shown; the parsed settings, the name and
            // the UTC flag are left out.
            return (String.Format("Id: {0}, CommSettings: {1}", Id, CommSettings));
        }
    }
}
