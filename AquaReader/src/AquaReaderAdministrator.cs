/*
 * Drives a meter over a serial M-Bus link through the MBusRacX control: it reads and writes
 * parameter sets, changes address, baud rate and user password, resets the device, and reads a
 * camera picture in the background. Each public operation opens its own port with
 * initialiseCOMPort, selects the device with initConnection, and in its finally block undoes both
 * with closeConnection and closeCOMPort. Multi-step operations run a CommunicationState loop: they
 * raise the access level with a password, do the work, then send the request that lowers the
 * access level again. Picture readout runs on a BackgroundWorker; each received line goes through
 * ReportProgress into _arlPictureData, is rebuilt into a Bitmap and is passed out through
 * NewPictureReceivedEvent. Failures never throw to the caller; they are reported through
 * ErrorEvent with a numeric code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace AquaReader {
    public class AquaReaderAdministrator {

        /// <summary>
        /// Raised by riseErrorEvent with a numeric code and a text. Each public method uses one
        /// code when the port does not open and another when an exception is caught. Events raised
        /// inside readOutPicture run on the worker thread.
        /// </summary>
        public event ErrorEventHandler ErrorEvent;
        /// <summary>
        /// Receives the current Bitmap, a finished flag and the decoded metadata text. The metadata
        /// is null until the last call, when the flag is true.
        /// </summary>
        public event NewPictureReceivedEventHandle NewPictureReceivedEvent;

        /// <summary>
        /// Read by initConnection and closeConnection: 0, 1 and 2 choose how the device is
        /// addressed, and only 2 needs a select request before use and a release request after it.
        /// </summary>
        public int ConnectionType;
        public bool UseFIFO { get; set; }

        /// <summary>
        /// Serial port number and baud rate passed to APPInitCom each time a port opens;
        /// changeBaudrate updates BusSpeed after the device accepts a new rate.
        /// </summary>
        public uint Port = 1;
        public uint BusSpeed = 2400;
        /// <summary>
        /// Copied into each new MBusRacX instance by initialiseCOMPort, so changes apply from the
        /// next operation on.
        /// </summary>
        public int TimeoutOffset = 500;
        public int Timeout = 330;
        public int TimeoutByte = 50;
        public int Deadtime = 11;
        public int Retries = 3;

        /// <summary>
        /// Pause in milliseconds between consecutive requests inside the state loops. It is set
        /// once by the constructor.
        /// </summary>
        private int _intTimeoutBetweenRequests;
        /// <summary>
        /// Base64 text of each picture line, in arrival order. It is filled by newLineReceived and
        /// read by the bitmap and raw-file builders.
        /// </summary>
        private List<String> _arlPictureData  = new List<String>(100);

        /// <summary>
        /// Both values come from the last successful GetProtocolData step; changePrimaryAddress
        /// also updates the address.
        /// </summary>
        private int _intDevicePrimaryAddress;
        private int _intMedium;

        /// <summary>
        /// Camera mode set by getCameraPicture. It is sent in the MakePicture request and later
        /// chooses the bitmap layout in generateNewPicture.
        /// </summary>
        private CameraPictureType _cptPictureType;
        private BackgroundWorker _bgwPictureWorker;
        /// <summary>
        /// Widest line seen so far in decoded bytes, which gives the bitmap width and the width
        /// field of the raw file.
        /// </summary>
        private int _intMaxPictureWidth;

        /// <summary>
        /// Metadata text still in its received order; distributeNewPicture and saveDatFile reverse
        /// it before Base64 decoding.
        /// </summary>
        private String _strMetaData;
        

        /// <summary>
        /// Wires the worker so that DoWork runs readOutPicture on a pool thread, each
        /// ReportProgress call goes to newLineReceived, and completion goes to
        /// readOutPictureComplete. Cancellation support is needed because ReadOutEventOccurred
        /// calls CancelAsync.
        /// </summary>
        public AquaReaderAdministrator(int intTimeoutBetweenRequests) {
            this._intTimeoutBetweenRequests = intTimeoutBetweenRequests;

            this._bgwPictureWorker = new BackgroundWorker();
            this._bgwPictureWorker.WorkerReportsProgress = true;
            this._bgwPictureWorker.WorkerSupportsCancellation = true;

            this._bgwPictureWorker.DoWork += new DoWorkEventHandler(this.readOutPicture);
            this._bgwPictureWorker.ProgressChanged += new ProgressChangedEventHandler(this.newLineReceived);
            this._bgwPictureWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.readOutPictureComplete);
        }

        /// <summary>
        /// The getter returns only the number, for example "5", while the setter expects a name
        /// with a three-character prefix. For example, "COM5" gives Port 5. Values of three
        /// characters or fewer, or with a non-numeric tail, throw from Substring or UInt32.Parse.
        /// </summary>
        public String COMPort {
            get {
                return this.Port.ToString();
            }
            set {
                this.Port = UInt32.Parse(value.Substring(3, (value.Length - 3)));
            }
        }

        public int DevicePrimaryAddress {
            get {
                return this._intDevicePrimaryAddress;
            }
        }

        /// <summary>
        /// Casts the medium code stored by loadProtocolData. Before any read the stored code is 0,
        /// so the result is whatever Medium declares for 0.
        /// </summary>
        public Medium DeviceMedium {
            get {
                Medium mdmMedium = Medium.Invalide;

                try {
                    mdmMedium = (Medium)(this._intMedium); 
                } catch (Exception) { }

                return mdmMedium;
            }
        }
        

        /// <summary>
        /// Sends a single protocol switch request without raising the access level. The device
        /// answer decides the result: the polling loop waits while APPReceiveTest is 255, and any
        /// final value below 4 counts as success. Exceptions are reported as error 95 and give
        /// false.
        /// </summary>
        public bool changeToProtocol(int intPrimaryAddress, int intSecondaryAddress, AquaReaderProtocolType arpProtocolType) {
            bool bolSuccessfull = false;
            MBUSRACXCTRLLib.MBusRacX mbsMBus = null;
            int intConnection = -1;
            
            try {
                mbsMBus = this.initialiseCOMPort();
                intConnection = this.initConnection(mbsMBus, intPrimaryAddress, intSecondaryAddress);

                // The request is "50" followed by the protocol type as two hex digits. For
                // example, type value 3 gives "5003".
                mbsMBus.APPSNDUDHex(intConnection, "50" + arpProtocolType.ToString("X").PadLeft(2, '0'));
                while (mbsMBus.APPReceiveTest == 255) {
                    Thread.Sleep(10);
                }

                if (mbsMBus.APPReceiveTest < 4) {
                    bolSuccessfull = true;
                }
            } catch(Exception ex) {
                this.riseErrorEvent(95, ex.ToString());
            } finally {
                this.closeConnection(mbsMBus, intConnection);
                this.closeCOMPort(mbsMBus);
            }

            return bolSuccessfull;
        }
        
        /// <summary>
        /// Reads the current values of a protocol from the device into its data points. On success
        /// the states run in this order: ChangeAccesslevel, ChangeToProtocol, GetProtocolData,
        /// ChangeToStandardProtocol, ChangeToAccesslevel3. A rejected password jumps straight to
        /// Finished. A rejected protocol switch skips the read but still restores the standard
        /// protocol and access level. The result is true only if the data frame arrived.
        /// </summary>
        public bool loadProtocolData(int intPrimaryAddress, int intSecondaryAddress, AquaReaderProtocol arpProtocol, int intRequiredAccessLevel, String strPassword, IProgressBar ipbProgressBar) {
            bool bolSuccessfull = false;

            MBUSRACXCTRLLib.MBusRacX mbsMBus = null;
            int intConnection = -1;
            CommunicationState comState = CommunicationState.ChangeAccesslevel;

            ipbProgressBar.resetProgress();
            ipbProgressBar.StartValue = 0;
            // One step per state, five in all; an early exit leaves the bar short of its end.
            ipbProgressBar.EndValue = 5; //how many progress to do
            ipbProgressBar.StepValue = 1;

            try {
                mbsMBus = this.initialiseCOMPort();
                if (mbsMBus.APPIsComOpen == 0) {
                    intConnection = this.initConnection(mbsMBus, intPrimaryAddress, intSecondaryAddress);

                    // Each pass runs one state, and waitForAnswerAndChangeState picks the next
                    // state from the device answer, so the loop ends only when a state moves to
                    // Finished.
                    while (comState != CommunicationState.Finished) {
                        String strRequest = "";

                        switch (comState) {
                            case CommunicationState.ChangeAccesslevel:
                                // Request layout: the header, a fixed literal, one hex digit of 5
                                // minus the level, a two-digit hex password length, then the
                                // password as hex passed through rotateMBusString. For example,
                                // level 3 with a four-character password gives digit "2" and
                                // length "04". Levels 0 to 5 give exactly one digit, and lengths
                                // up to 255 give exactly two.
                                strRequest = this.getMBusHeader("51", intSecondaryAddress.ToString()) + "0DFD1" + (5 - intRequiredAccessLevel).ToString("X") + strPassword.Length.ToString("X").PadLeft(2, '0') + DataPoint.rotateMBusString(DataPoint.StringToHex(strPassword));
                                mbsMBus.APPSNDUDHex(intConnection, strRequest);
                                comState = this.waitForAnswerAndChangeState(mbsMBus, CommunicationState.ChangeToProtocol, CommunicationState.Finished);
                                Thread.Sleep(this._intTimeoutBetweenRequests);
                                ipbProgressBar.nextStep();
                                break;
                            case CommunicationState.ChangeToProtocol:
                                strRequest = "50" + arpProtocol.ProtocolType.ToString("X").PadLeft(2, '0');
                                mbsMBus.APPSNDUDHex(intConnection, strRequest);
                                comState = this.waitForAnswerAndChangeState(mbsMBus, CommunicationState.GetProtocolData, CommunicationState.ChangeToStandardProtocol);
                                Thread.Sleep(this._intTimeoutBetweenRequests);
                                ipbProgressBar.nextStep();
                                break;

                            case CommunicationState.GetProtocolData:
                                strRequest = "";
                                // APPREQUD2 asks for the data frame. The cooked decimal text read
                                // below is only used when the answer code is below 4.
                                mbsMBus.APPREQUD2(intConnection);
                                comState = this.waitForAnswerAndChangeState(mbsMBus, CommunicationState.ChangeToStandardProtocol, CommunicationState.ChangeToStandardProtocol);
                                if (mbsMBus.APPReceiveTest < 4) {
                                    this._intMedium = mbsMBus.APPMedium;
                                    this._intDevicePrimaryAddress = mbsMBus.APPAField;

                                    

                                    // Each point is cleared first, so a value missing from the
                                    // frame does not keep an old reading. Every point then parses
                                    // its own value from the same cooked text.
                                    foreach (DataPoint dtpData in arpProtocol.DataPointList) {
                                        dtpData.ResetDataPoint();
                                        dtpData.extractData(mbsMBus.APPRetrieveCookedDataDec);
                                    }

                                    bolSuccessfull = true;
                                }
                                ipbProgressBar.nextStep();
                                break;
                            case CommunicationState.ChangeToStandardProtocol:
                                strRequest = "50" + AquaReaderProtocolType.Standard.ToString("X").PadLeft(2, '0');
                                mbsMBus.APPSNDUDHex(intConnection, strRequest);
                                // The standard protocol is restored even when the device refuses,
                                // because both outcomes move to ChangeToAccesslevel3.
                                comState = this.waitForAnswerAndChangeState(mbsMBus, CommunicationState.ChangeToAccesslevel3, CommunicationState.ChangeToAccesslevel3);
                                Thread.Sleep(this._intTimeoutBetweenRequests);
                                ipbProgressBar.nextStep();
                                break;
                            case CommunicationState.ChangeToAccesslevel3:
                                // Sends the fixed access-level request that ends every multi-step
                                // session, so the device does not stay at the raised level after
                                // this operation.
                                strRequest = this.getMBusHeader("51", intSecondaryAddress.ToString()) + "0DFD1200";
                                mbsMBus.APPSNDUDHex(intConnection, strRequest);
                                comState = this.waitForAnswerAndChangeState(mbsMBus, CommunicationState.Finished, CommunicationState.Finished);
                                Thread.Sleep(this._intTimeoutBetweenRequests);
                                ipbProgressBar.nextStep();
                                break;
                            case CommunicationState.Finished:
                                break;
                        }
                    }
                } else {
                    this.riseErrorEvent(16, ResourceFormatter.Instance.getString("connectionerror"));
                }
            } catch (Exception ex) {
                this.riseErrorEvent(15, ex.ToString());
            } finally {
                this.closeConnection(mbsMBus, intConnection);
                this.closeCOMPort(mbsMBus);
            }

            return bolSuccessfull;
        }

        /// <summary>
        /// Writes a protocol's data points to the device and returns the points that were not
        /// confirmed. The list starts as a copy of all points. A point is removed when the device
        /// accepts its write, or when its WriteAccessLevel is below WRITELEVEL and it is skipped.
        /// If the password is refused, every point stays in the list. A "Fluid" entry is put at the
        /// front when the medium write fails. intSecondaryAddress is passed by ref so the caller
        /// learns a changed address.
        /// </summary>
        public List<DataPoint> saveProtocolData(Int32 intPrimaryAddress, ref Int32 intSecondaryAddress, Medium mdmMedium, AquaReaderProtocol arpProtocol, Int32 intRequiredAccessLevel, String strPassword, IProgressBar ipbProgressBar) {
            MBUSRACXCTRLLib.MBusRacX mbsMBus = null;
            Int32 intConnection = -1;

            List<DataPoint> dtpErrors = new List<DataPoint>(5);
            CommunicationState comState = CommunicationState.ChangeAccesslevel;
            String strRequest = "";

            dtpErrors.AddRange(arpProtocol.DataPointList);

            ipbProgressBar.resetProgress();
            ipbProgressBar.StartValue = 0;
            // One step for the access level, one for the medium, one per data point and one for
            // the final access-level reset. For example, 10 points give 13 steps.
            ipbProgressBar.EndValue = arpProtocol.DataPointList.Count + 3; //how many progress to do
            ipbProgressBar.StepValue = 1;

            try {
                mbsMBus = this.initialiseCOMPort();

                if (mbsMBus.APPIsComOpen == 0) {
                    intConnection = this.initConnection(mbsMBus, intPrimaryAddress, intSecondaryAddress);

                    while (comState != CommunicationState.Finished) {                        
                        switch (comState) {
                            case CommunicationState.ChangeAccesslevel:
                                Thread.Sleep(this._intTimeoutBetweenRequests);
                                strRequest = this.getMBusHeader("51", intSecondaryAddress.ToString()) + "0DFD1" + (5 - intRequiredAccessLevel).ToString("X") + strPassword.Length.ToString("X").PadLeft(2, '0') + DataPoint.rotateMBusString(DataPoint.StringToHex(strPassword));
                                mbsMBus.APPSNDUDHex(intConnection, strRequest);
                                comState = this.waitForAnswerAndChangeState(mbsMBus, CommunicationState.WriteParameters, CommunicationState.Finished);
                                Thread.Sleep(50);
                                ipbProgressBar.nextStep();
                                break;
                            case CommunicationState.WriteParameters:
                                Thread.Sleep(this._intTimeoutBetweenRequests);
                                // The medium is written first as its Byte value in two hex digits;
                                // a refusal is recorded but does not stop the point writes.
                                strRequest = this.getMBusHeader("51", intSecondaryAddress.ToString()) + "01FD09" + ((Byte)mdmMedium).ToString("X").PadLeft(2, '0');
                                mbsMBus.APPSNDUDHex(intConnection, strRequest);
                                while (mbsMBus.APPReceiveTest == 255) {
                                    Thread.Sleep(10);
                                }

                                if (mbsMBus.APPReceiveTest >= 4) {
                                    ListDataPoint ldpFluid = new ListDataPoint();
                                    ldpFluid.Name = "Fluid";
                                    dtpErrors.Insert(0, ldpFluid);
                                }
                                ipbProgressBar.nextStep();
                                Thread.Sleep(this._intTimeoutBetweenRequests);
                                // Writes run in list order. The pause before each write and the
                                // pause after each answer keep requests apart by
                                // _intTimeoutBetweenRequests.
                                foreach (DataPoint dtpData in arpProtocol.DataPointList) {
                                    if (dtpData.WriteAccessLevel >= DataPoint.WRITELEVEL) {
                                        Thread.Sleep(this._intTimeoutBetweenRequests);
                                        // MBusString receives the control by ref, so a data point
                                        // can use it while building its own payload.
                                        strRequest = this.getMBusHeader("51", intSecondaryAddress.ToString()) + dtpData.MBusString(ref mbsMBus);
                                        mbsMBus.APPSNDUDHex(intConnection, strRequest);

                                        while (mbsMBus.APPReceiveTest == 255) {
                                            Thread.Sleep(10);
                                        }

                                        if (mbsMBus.APPReceiveTest < 4) {   //successfull
                                            dtpErrors.Remove(dtpData);

                                            //get new address
                                            if (dtpData is NumberDataPoint && ((NumberDataPoint)dtpData).IsSecondaryAddress) {
                                                // Once the device takes a new secondary address, all
                                                // later headers, including the final access-level
                                                // reset, must use it or they would no longer address
                                                // this device.
                                                intSecondaryAddress = ((NumberDataPoint)dtpData).Value;
                                            }
                                        }
                                        Thread.Sleep(this._intTimeoutBetweenRequests);
                                    } else {
                                        dtpErrors.Remove(dtpData);
                                    }
                                    ipbProgressBar.nextStep();
                                }
                                // The access level is always lowered after the writes, whatever
                                // their results.
                                comState = CommunicationState.ChangeToAccesslevel3;
                                break;
                            case CommunicationState.ChangeToAccesslevel3:
                                Thread.Sleep(this._intTimeoutBetweenRequests);
                                strRequest = this.getMBusHeader("51", intSecondaryAddress.ToString()) + "0DFD1200";
                                mbsMBus.APPSNDUDHex(intConnection, strRequest);
                                comState = this.waitForAnswerAndChangeState(mbsMBus, CommunicationState.Finished, CommunicationState.Finished);
                                Thread.Sleep(50);
                                ipbProgressBar.nextStep();
                                break;
                        }
                    }
                } else {
                    this.riseErrorEvent(16, ResourceFormatter.Instance.getString("connectionerror"));
                }
            } catch (Exception ex) {
                this.riseErrorEvent(15, ex.ToString());
            } finally {
                this.closeConnection(mbsMBus, intConnection);
                this.closeCOMPort(mbsMBus);
            }

            return dtpErrors;
        }

        /// <summary>
        /// Sends one request that sets a new primary address. The new address is formatted by the
        /// control's indexer and left-padded to two characters. On success the cached
        /// DevicePrimaryAddress is updated. Error codes are 26 when the port does not open and 25
        /// on an exception.
        /// </summary>
        public bool changePrimaryAddress(int intPrimaryAddress, int intSecondaryAddress, int intNewPrimaryAddress) {
            bool bolSuccessfull = false;
            MBUSRACXCTRLLib.MBusRacX mbsMBus = null;
            int intConnection = -1;

            try {
                mbsMBus = this.initialiseCOMPort();
                if (mbsMBus.APPIsComOpen == 0) {
                    intConnection = this.initConnection(mbsMBus, intPrimaryAddress, intSecondaryAddress);

                    String strRequest = this.getMBusHeader("51", intSecondaryAddress.ToString()) + "017A" + mbsMBus[intNewPrimaryAddress].PadLeft(2, '0');

                    mbsMBus.APPSNDUDHex(intConnection, strRequest);
                    while (mbsMBus.APPReceiveTest == 255) {
                        Thread.Sleep(10);
                    }

                    if (mbsMBus.APPReceiveTest < 4) {
                        bolSuccessfull = true;
                        this._intDevicePrimaryAddress = intNewPrimaryAddress;
                    }
                } else {
                    this.riseErrorEvent(26, ResourceFormatter.Instance.getString("connectionerror"));
                }
            } catch (Exception ex) {
                this.riseErrorEvent(25, ex.ToString());
            } finally {
                this.closeConnection(mbsMBus, intConnection);
                this.closeCOMPort(mbsMBus);
            }

            return bolSuccessfull;
        }

        /// <summary>
        /// Maps the requested rate to a control field value from 184 to 191 and sends it in a
        /// control frame. On success BusSpeed is updated so later ports open at the new rate.
        /// </summary>
        public bool changeBaudrate(int intPrimaryAddress, int intSecondaryAddress, int intNewBaudrate) {
            bool bolSuccessfull = false;
            MBUSRACXCTRLLib.MBusRacX mbsMBus = null;
            int intConnection = -1;

            int intControl = 187; //2400
            switch (intNewBaudrate) {
                case 300:
                    intControl = 184;
                    break;
                case 600:
                    intControl = 185;
                    break;
                case 1200:
                    intControl = 186;
                    break;
                case 2400:
                    intControl = 187;
                    break;
                case 4800:
                    intControl = 188;
                    break;
                case 9600:
                    intControl = 189;
                    break;
                case 19200:
                    intControl = 190;
                    break;
                case 38400:
                    intControl = 191;
                    break;
            }

            try {
                mbsMBus = this.initialiseCOMPort();
                if (mbsMBus.APPIsComOpen == 0) {
                    intConnection = this.initConnection(mbsMBus, intPrimaryAddress, intSecondaryAddress);

                    mbsMBus.ML2SendControlFrame(0x53, intConnection, intControl);
                    while (mbsMBus.APPReceiveTest == 255) {
                        Thread.Sleep(10);
                    }

                    if (mbsMBus.APPReceiveTest < 4) {   //answer frame is only a single positive immediate acknowledgement control field (E5).
                        // Later connections open at the new speed. A rate not in the table falls
                        // back to 2400.
                        this.BusSpeed = (UInt32)(300 << (intControl - 184));
                        
                        bolSuccessfull = true;
                    }
                } else {
                    this.riseErrorEvent(36, ResourceFormatter.Instance.getString("connectionerror"));
                }
            } catch (Exception ex) {
                this.riseErrorEvent(35, ex.ToString());
            } finally {
                this.closeConnection(mbsMBus, intConnection);
                this.closeCOMPort(mbsMBus);
            }

            return bolSuccessfull;
        }


        /// <summary>
        /// Raises the access level, writes the new user password, then lowers the access level. The
        /// result reflects only the password write; a failed final reset does not change it. A
        /// refused login goes straight to Finished and returns false.
        /// </summary>
        public bool changeUserPassword(Int32 intPrimaryAddress, Int32 intSecondaryAddress, Int32 intRequiredAccessLevel, String strPassword, String strNewUserPassword, IProgressBar ipbProgressBar) {
            MBUSRACXCTRLLib.MBusRacX mbsMBus = null;
            Int32 intConnection = -1;

            bool bolSuccessfull = false;
            CommunicationState comState = CommunicationState.ChangeAccesslevel;

            ipbProgressBar.resetProgress();
            ipbProgressBar.StartValue = 0;
            ipbProgressBar.EndValue = 3; //how many progress to do
            ipbProgressBar.StepValue = 1;

            try {
                mbsMBus = this.initialiseCOMPort();
                if (mbsMBus.APPIsComOpen == 0) {
                    intConnection = this.initConnection(mbsMBus, intPrimaryAddress, intSecondaryAddress);

                    while (comState != CommunicationState.Finished) {
                        switch (comState) {
                            case CommunicationState.ChangeAccesslevel:
                                mbsMBus.APPSNDUDHex(intConnection, this.getMBusHeader("51", intSecondaryAddress.ToString()) + "0DFD1" + (5 - intRequiredAccessLevel).ToString("X") + strPassword.Length.ToString("X").PadLeft(2, '0') + DataPoint.rotateMBusString(DataPoint.StringToHex(strPassword)));
                                comState = this.waitForAnswerAndChangeState(mbsMBus, CommunicationState.WriteParameters, CommunicationState.Finished);
                                Thread.Sleep(50);
                                ipbProgressBar.nextStep();
                                break;
                            case CommunicationState.WriteParameters:
                                // The new password uses the same length-plus-hex layout as the
                                // login request, so lengths up to 255 give a two-digit length.
                                String strRequest = this.getMBusHeader("51", intSecondaryAddress.ToString()) + "0DFD16" + strNewUserPassword.Length.ToString("X").PadLeft(2, '0') + DataPoint.rotateMBusString(DataPoint.StringToHex(strNewUserPassword));
                                mbsMBus.APPSNDUDHex(intConnection, strRequest);
                                while (mbsMBus.APPReceiveTest == 255) {
                                    Thread.Sleep(10);
                                }

                                if (mbsMBus.APPReceiveTest < 4) {
                                    bolSuccessfull = true;
                                }
                                comState = CommunicationState.ChangeToAccesslevel3;
                                ipbProgressBar.nextStep();
                                break;
                            case CommunicationState.ChangeToAccesslevel3:
                                mbsMBus.APPSNDUDHex(intConnection, this.getMBusHeader("51", intSecondaryAddress.ToString()) + "0DFD1200");
                                comState = this.waitForAnswerAndChangeState(mbsMBus, CommunicationState.Finished, CommunicationState.Finished);
                                Thread.Sleep(50);
                                ipbProgressBar.nextStep();
                                break;
                        }
                    }
                } else {
                    this.riseErrorEvent(46, ResourceFormatter.Instance.getString("connectionerror"));
                }
            } catch (Exception ex) {
                this.riseErrorEvent(45, ex.ToString());
            } finally {
                this.closeConnection(mbsMBus, intConnection);
                this.closeCOMPort(mbsMBus);
            }

            return bolSuccessfull;
        }


        /// <summary>
        /// Works like changeUserPassword, but the write step sends a reset request carrying the
        /// required access level as two hex digits. For example, level 3 gives "03". Error codes
        /// are 86 when the port does not open and 85 on an exception.
        /// </summary>
        public bool resetDevice(Int32 intPrimaryAddress, Int32 intSecondaryAddress, Int32 intRequiredAccessLevel, String strPassword, IProgressBar ipbProgressBar) {
            bool bolSuccessfull = false;
            MBUSRACXCTRLLib.MBusRacX mbsMBus = null;
            Int32 intConnection = -1;
            CommunicationState comState = CommunicationState.ChangeAccesslevel;

            ipbProgressBar.resetProgress();
            ipbProgressBar.StartValue = 0;
            ipbProgressBar.EndValue = 3; //how many progress to do
            ipbProgressBar.StepValue = 1;

            try {
                mbsMBus = this.initialiseCOMPort();
                if (mbsMBus.APPIsComOpen == 0) {
                    intConnection = this.initConnection(mbsMBus, intPrimaryAddress, intSecondaryAddress);

                    while (comState != CommunicationState.Finished) {
                        switch (comState) {
                            case CommunicationState.ChangeAccesslevel:
                                mbsMBus.APPSNDUDHex(intConnection, this.getMBusHeader("51", intSecondaryAddress.ToString()) + "0DFD1" + (5 - intRequiredAccessLevel).ToString("X") + strPassword.Length.ToString("X").PadLeft(2, '0') + DataPoint.rotateMBusString(DataPoint.StringToHex(strPassword)));
                                comState = this.waitForAnswerAndChangeState(mbsMBus, CommunicationState.WriteParameters, CommunicationState.Finished);
                                Thread.Sleep(50);
                                ipbProgressBar.nextStep();
                                break;
                            case CommunicationState.WriteParameters:
                                String strRequest = this.getMBusHeader("51", intSecondaryAddress.ToString()) + "01FD3A" + intRequiredAccessLevel.ToString("X").PadLeft(2, '0');
                                mbsMBus.APPSNDUDHex(intConnection, strRequest);
                                while (mbsMBus.APPReceiveTest == 255) {
                                    Thread.Sleep(10);
                                }

                                if (mbsMBus.APPReceiveTest < 4) {
                                    bolSuccessfull = true;
                                }
                                comState = CommunicationState.ChangeToAccesslevel3;
                                Thread.Sleep(50);
                                ipbProgressBar.nextStep();
                                break;
                            case CommunicationState.ChangeToAccesslevel3:
                                mbsMBus.APPSNDUDHex(intConnection, this.getMBusHeader("51", intSecondaryAddress.ToString()) + "0DFD1200");
                                comState = this.waitForAnswerAndChangeState(mbsMBus, CommunicationState.Finished, CommunicationState.Finished);
                                Thread.Sleep(50);
                                ipbProgressBar.nextStep();
                                break;
                        }
                    }
                } else {
                    this.riseErrorEvent(86, ResourceFormatter.Instance.getString("connectionerror"));
                }
            } catch (Exception ex) {
                this.riseErrorEvent(85, ex.ToString());
            } finally {
                this.closeConnection(mbsMBus, intConnection);
                this.closeCOMPort(mbsMBus);
            }

            return bolSuccessfull;
        }
        

        /// <summary>
        /// Acts on commands from the picture view. Cancel only signals the worker, which stops at
        /// its next loop pass. The two save options write what has been collected so far. With no
        /// lines yet, generateNewPicture returns null and the save throws; that error, like every
        /// other one here, is reported as error 58.
        /// </summary>
        public void ReadOutEventOccurred(ReadOutPictureEventType rpeType, String strFileName) {
            try {
                switch (rpeType) {
                    case ReadOutPictureEventType.CancelReadOut:
                        if (this._bgwPictureWorker != null && this._bgwPictureWorker.IsBusy) {
                            this._bgwPictureWorker.CancelAsync();
                        }
                        break;
                    case ReadOutPictureEventType.SavePicture:
                        Bitmap bmpPicture = this.generateNewPicture(this._arlPictureData);
                        bmpPicture.Save(strFileName, ImageFormat.Png);
                        break;
                    case ReadOutPictureEventType.SaveRawPictureFile:
                        this.saveDatFile(strFileName);
                        break;
                }
            } catch (Exception ex) {
                this.riseErrorEvent(58, ex.ToString());
            }
        }

        /// <summary>
        /// The collected lines and the width are cleared here, before the worker starts, and the
        /// camera type is stored for the worker and for later bitmap building. The argument array
        /// order must match the unpacking at the start of readOutPicture. RunWorkerAsync throws if
        /// a readout is already running.
        /// </summary>
        public void getCameraPicture(Int32 intPrimaryAddress, Int32 intSecondaryAddress, CameraPictureType cptPictureType, AquaReaderProtocolType arpProtocolType, Int32 intRequiredAccessLevel, String strPassword) {
            this._arlPictureData.Clear();
            this._intMaxPictureWidth = 0;

            this._cptPictureType = cptPictureType;
            this._bgwPictureWorker.RunWorkerAsync(new object[] { intPrimaryAddress, intSecondaryAddress, arpProtocolType, intRequiredAccessLevel, strPassword });
        }
        
        /// <summary>
        /// Runs on the worker thread. The state order is: ChangeAccesslevel, MakePicture,
        /// ChangeToProtocol, then GetPictureData repeated until the end marker, GetPictureMetaData
        /// repeated until its end marker, ChangeToStandardProtocol and ChangeToAccesslevel3. A
        /// refused password finishes at once. A refused MakePicture skips straight to lowering the
        /// access level. A failure while receiving moves to restoring the standard protocol.
        /// </summary>
        private void readOutPicture(object sender, DoWorkEventArgs e) {
            MBUSRACXCTRLLib.MBusRacX mbsMBus = null;
            int intConnection = -1;

            //example ", I1| 0 G Sqr. 9 /   1: HQ 0.058 l/h|"
            Regex regPicture = new Regex(@"[0-9]{36}(?<Type>[A-Za-z]{1}[A-Za-z0-9 ]{4})(?<Header>[A-Za-z #]*?){0,1}\x7C{1}(?<Value>.*?)\x7C{1}", RegexOptions.IgnoreCase | RegexOptions.Singleline);

            //just for the last line ','8BME|$RWSG#BAT|09.12 0026V0F2E|
            StringBuilder sbInverseReceived = new StringBuilder(200);

            CommunicationState comState = CommunicationState.ChangeAccesslevel;

            this._arlPictureData.Clear();
            this._strMetaData = "";

            try {
                int intPrimaryAddress = (int)((object[])e.Argument)[0];
                int intSecondaryAddress = (int)((object[])e.Argument)[1];
                AquaReaderProtocolType arpProtocolType = (AquaReaderProtocolType)((object[])e.Argument)[2];
                int intRequiredAccessLevel = (int)((object[])e.Argument)[3];
                String strPassword = (String)((object[])e.Argument)[4];

                mbsMBus = this.initialiseCOMPort();
                // These two control options are set only for picture readout, before the port
                // state is checked.
                mbsMBus.OPTFCBREQUDOption = 1;
                mbsMBus.SCRAutoREQUD2on1F = 0;

                if (mbsMBus.APPIsComOpen == 0) {
                    intConnection = this.initConnection(mbsMBus, intPrimaryAddress, intSecondaryAddress);

                    while (comState != CommunicationState.Finished) {
                        // Cancellation is checked only at the top of each pass and only for states
                        // numerically below ChangeToStandardProtocol. A cancel therefore still
                        // restores the standard protocol and lowers the access level, and e.Cancel
                        // stops the finished event.
                        if (this._bgwPictureWorker.CancellationPending && comState < CommunicationState.ChangeToStandardProtocol) {
                            e.Cancel = true;
                            comState = CommunicationState.ChangeToStandardProtocol;
                        }

                        switch (comState) {
                            case CommunicationState.ChangeAccesslevel:
                                mbsMBus.APPSNDUDHex(intConnection, this.getMBusHeader("51", intSecondaryAddress.ToString()) + "0DFD1" + (5 - intRequiredAccessLevel).ToString("X") + strPassword.Length.ToString("X").PadLeft(2, '0') + DataPoint.rotateMBusString(DataPoint.StringToHex(strPassword)));
                                comState = this.waitForAnswerAndChangeState(mbsMBus, CommunicationState.MakePicture, CommunicationState.Finished);
                                Thread.Sleep(this._intTimeoutBetweenRequests);
                                break;
                            case CommunicationState.MakePicture:
                                mbsMBus.APPSNDUDHex(intConnection, this.getMBusHeader("51", intSecondaryAddress.ToString()) + "8DC040FD3A01" + this._cptPictureType.ToString("X").PadLeft(2, '0'));
                                comState = this.waitForAnswerAndChangeState(mbsMBus, CommunicationState.ChangeToProtocol, CommunicationState.ChangeToAccesslevel3);
                                Thread.Sleep(this._intTimeoutBetweenRequests);
                                break;
                            case CommunicationState.ChangeToProtocol:
                                mbsMBus.APPSNDUDHex(intConnection, "50" + arpProtocolType.ToString("X").PadLeft(2, '0'));
                                comState = this.waitForAnswerAndChangeState(mbsMBus, CommunicationState.GetPictureData, CommunicationState.ChangeToStandardProtocol);
                                // A fixed one-second pause follows the protocol switch before the
                                // first data request.
                                Thread.Sleep(1000);
                                break;
                            case CommunicationState.GetPictureData:
                                mbsMBus.APPREQUD2(intConnection);
                                // A successful answer keeps the state at GetPictureData, so this
                                // case repeats until a marker or a failure changes it.
                                comState = this.waitForAnswerAndChangeState(mbsMBus, CommunicationState.GetPictureData, CommunicationState.ChangeToStandardProtocol);
                                if (comState == CommunicationState.GetPictureData) {
                                    MatchCollection matReceived = regPicture.Matches(mbsMBus.APPRetrieveCookedDataDec);
                                    if (matReceived != null && matReceived.Count >= 1) {
                                        sbInverseReceived.Insert(0, matReceived[0].Groups["Value"].Value.Substring(1));

                                        // A ';' marker closes one picture line: the assembled line
                                        // is reversed into Base64 order, sent to the UI thread
                                        // through ReportProgress, and the buffer is cleared.
                                        if (sbInverseReceived.Length > 0 && matReceived[0].Groups["Value"].Value[0] == ';') {                                           
                                            this._bgwPictureWorker.ReportProgress(0, reverseString(sbInverseReceived.ToString()));
                                            sbInverseReceived.Length = 0;
                                        }

                                        // A '.' marker ends the picture data. The last line is
                                        // flushed the same way, and the metadata phase starts with
                                        // an empty buffer.
                                        if (matReceived[0].Groups["Value"].Value[0] == '.') {
                                            comState = CommunicationState.GetPictureMetaData;
                                            this._bgwPictureWorker.ReportProgress(0, reverseString(sbInverseReceived.ToString()));
                                            sbInverseReceived.Length = 0;
                                        }
                                        // A '!' marker during picture data throws away the partial
                                        // line after a 1.5 second pause, and polling continues.
                                        if (matReceived[0].Groups["Value"].Value[0] == '!') {
                                            Thread.Sleep(1500);
                                            sbInverseReceived.Length = 0;
                                        }
                                    }
                                }
                                Thread.Sleep(this._intTimeoutBetweenRequests);

                                break;
                            case CommunicationState.GetPictureMetaData:
                                mbsMBus.APPREQUD2(intConnection);
                                comState = this.waitForAnswerAndChangeState(mbsMBus, CommunicationState.GetPictureMetaData, CommunicationState.ChangeToStandardProtocol);
                                if (comState == CommunicationState.GetPictureMetaData) {
                                    MatchCollection matReceived = regPicture.Matches(mbsMBus.APPRetrieveCookedDataDec);
                                    if (matReceived != null && matReceived.Count >= 1) {
                                        sbInverseReceived.Insert(0, matReceived[0].Groups["Value"].Value.Substring(1));

                                        // In the metadata phase a '!' marker ends the readout. The
                                        // buffer is stored unreversed, and distributeNewPicture
                                        // and saveDatFile reverse it before decoding.
                                        if (matReceived[0].Groups["Value"].Value[0] == '!') {
                                            comState = CommunicationState.ChangeToStandardProtocol;
                                            this._strMetaData = sbInverseReceived.ToString();
                                        }
                                    }
                                }
                                Thread.Sleep(this._intTimeoutBetweenRequests);
                                break;
                            case CommunicationState.ChangeToStandardProtocol:
                                mbsMBus.APPSNDUDHex(intConnection, "50" + AquaReaderProtocolType.Standard.ToString("X").PadLeft(2, '0'));
                                comState = this.waitForAnswerAndChangeState(mbsMBus, CommunicationState.ChangeToAccesslevel3, CommunicationState.ChangeToAccesslevel3);
                                Thread.Sleep(this._intTimeoutBetweenRequests);
                                break;
                            case CommunicationState.ChangeToAccesslevel3:
                                mbsMBus.APPSNDUDHex(intConnection, this.getMBusHeader("51", intSecondaryAddress.ToString()) + "0DFD1200");
                                comState = this.waitForAnswerAndChangeState(mbsMBus, CommunicationState.Finished, CommunicationState.Finished);
                                Thread.Sleep(this._intTimeoutBetweenRequests);
                                break;
                        }
                    }
                } else {
                    this.riseErrorEvent(76, ResourceFormatter.Instance.getString("connectionerror"));
                }
            } catch (Exception ex) {
                this.riseErrorEvent(75, ex.ToString());
            } finally {
                this.closeConnection(mbsMBus, intConnection);
                this.closeCOMPort(mbsMBus);
            }
        }

        /// <summary>
        /// Reverses the characters of a string, for example "abc" becomes "cba". It undoes the
        /// front-insert assembly used in readOutPicture.
        /// </summary>
        private String reverseString(String strString) {
            char[] chrStringChars = strString.ToCharArray();
            
            Array.Reverse(chrStringChars);
            
            return new String(chrStringChars);
        }

        /// <summary>
        /// Polls every 100 ms while APPReceiveTest is 255, then returns the continue state if the
        /// final code is below 4 and the error state otherwise. Callers that read APPReceiveTest
        /// again afterwards see the same final code.
        /// </summary>
        private CommunicationState waitForAnswerAndChangeState(MBUSRACXCTRLLib.MBusRacX mbsMBus, CommunicationState rpsContinueState, CommunicationState rpsErrorState) {
            CommunicationState rpsIntern = rpsErrorState;

            while (mbsMBus.APPReceiveTest == 255) {
                Thread.Sleep(100);
            }

            if (mbsMBus.APPReceiveTest < 4) {
                rpsIntern = rpsContinueState;
            }

            return rpsIntern;
        }
        
        /// <summary>
        /// Runs where ReportProgress delivers, which is the context that started the worker. Each
        /// Base64 line of n characters decodes to at most 0.75·n bytes. For example, 160 characters
        /// give width 120, so the bitmap is always wide enough for every stored line. The whole
        /// picture is rebuilt and sent after every line.
        /// </summary>
        private void newLineReceived(object sender, ProgressChangedEventArgs e) {
            try {
                String strData = (String)e.UserState;

                if (this._intMaxPictureWidth < strData.Length * 0.75) {
                    this._intMaxPictureWidth = (int)(strData.Length * 0.75);
                }

                this._arlPictureData.Add(strData);
                this.distributeNewPicture(false);
            } catch (Exception ex) {
                this.riseErrorEvent(55, ex.ToString());
            }
        }

        /// <summary>
        /// The final picture with metadata is sent only after a normal finish; a cancelled run
        /// sends nothing more.
        /// </summary>
        private void readOutPictureComplete(object sender, RunWorkerCompletedEventArgs e) {
            try {
                if (e.Error == null && !e.Cancelled) {
                    this.distributeNewPicture(true);
                }

                if (e.Error != null) {
                    this.riseErrorEvent(57, e.Error.ToString());
                }
            } catch (Exception ex) {
                this.riseErrorEvent(56, ex.ToString());
            }
        }

        /// <summary>
        /// Does nothing without subscribers, so no bitmap is built. When finished is true, the
        /// stored metadata is reversed, Base64-decoded and read as ASCII; an incomplete metadata
        /// string would throw here and be reported by the caller's catch.
        /// </summary>
        private void distributeNewPicture(bool bolFinished) {
            if (this.NewPictureReceivedEvent != null) {
                Bitmap bmpPicture = this.generateNewPicture(this._arlPictureData);
                String strMetaData = null;
                
                if (bolFinished) {
                    strMetaData = Encoding.ASCII.GetString(Convert.FromBase64String(this.reverseString(this._strMetaData)));
                }
                this.NewPictureReceivedEvent.Invoke(bmpPicture, bolFinished, strMetaData);
            }
        }

        /// <summary>
        /// Decodes every stored line again on each call. The two Camera0 types use one grey pixel
        /// per byte; all other types use the split layout of generateBitmap2Color. With no lines,
        /// the result is null.
        /// </summary>
        private Bitmap generateNewPicture(List<String> arlPictureData) {
            Bitmap bmpBitmap = null;
            List<Byte[]> arlDecodedLines = decodeBase64(this._arlPictureData);
            
            if (this._cptPictureType == CameraPictureType.Camera0_12Mhz || this._cptPictureType == CameraPictureType.Camera0_48Mhz) {
                bmpBitmap = this.generateBitmap(arlDecodedLines);
            } else {
                bmpBitmap = this.generateBitmap2Color(arlDecodedLines);
            }

            return bmpBitmap;
        }

        /// <summary>
        /// Each string must be valid Base64, or Convert.FromBase64String throws and the whole build
        /// fails.
        /// </summary>
        private static List<Byte[]> decodeBase64(List<String> arlData) {
            List<Byte[]> arlDecodedData = new List<Byte[]>();

            foreach (String strLine in arlData) {
                arlDecodedData.Add(Convert.FromBase64String(strLine));
            }

            return arlDecodedData;
        }

        /// <summary>
        /// Row i of the bitmap is line i, and each byte becomes a grey pixel whose three channels
        /// all take the byte value. Lines shorter than the width leave their right end unset.
        /// Rotate180FlipX is the same as a vertical flip, so the last received line ends up at the
        /// top.
        /// </summary>
        private Bitmap generateBitmap(List<Byte[]> myDecodedLines) {
            Bitmap myBitmap = null;

            if (myDecodedLines != null && myDecodedLines.Count > 0) {
                myBitmap = new Bitmap(this._intMaxPictureWidth, myDecodedLines.Count);

                for (int i = 0; i < myDecodedLines.Count; i++) {
                    for (int j = 0; j < myDecodedLines[i].Length; j++) {
                        myBitmap.SetPixel(j, i, Color.FromArgb(myDecodedLines[i][j], myDecodedLines[i][j], myDecodedLines[i][j]));
                    }
                }

                myBitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
            }

            return myBitmap;
        }

        /// <summary>
        /// Each line holds two interleaved halves. Even bytes fill the left half at x = j/2, and
        /// odd bytes fill the right half starting at x = length/2. For example, a 6-byte line puts
        /// bytes 0, 2, 4 at x 0, 1, 2 and bytes 1, 3, 5 at x 3, 4, 5. An odd last byte is dropped.
        /// </summary>
        private Bitmap generateBitmap2Color(List<Byte[]> myDecodedLines) {
            Bitmap myBitmap = null;
            
            if (myDecodedLines != null && myDecodedLines.Count > 0) {
                myBitmap = new Bitmap(this._intMaxPictureWidth, myDecodedLines.Count);

                for (int i = 0; i < myDecodedLines.Count; i++) {
                    for (int j = 0; j < myDecodedLines[i].Length-1; j+=2) {
                        //Make left part
                        myBitmap.SetPixel(j / 2, i, Color.FromArgb(myDecodedLines[i][j], myDecodedLines[i][j], myDecodedLines[i][j]));                        

                        //Make right part
                        myBitmap.SetPixel((myDecodedLines[i].Length + j) / 2, i, Color.FromArgb(myDecodedLines[i][j+1], myDecodedLines[i][j+1], myDecodedLines[i][j+1]));
                    }
                }

                myBitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
            }

            return myBitmap;
        }

        /// <summary>
        /// FileMode.Create overwrites an existing file. The stream is closed in the finally block
        /// even if the write fails, and the exception then reaches ReadOutEventOccurred.
        /// </summary>
        private void saveDatFile(String strFileName) {
            System.IO.FileStream objFStream = null;
            try {
                Byte[] btyDatBytes = this.generateDatBytes(decodeBase64(this._arlPictureData), Convert.FromBase64String(this.reverseString(this._strMetaData)));

                objFStream = new System.IO.FileStream(strFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                objFStream.Write(btyDatBytes, 0, btyDatBytes.Length);
            } finally {
                if (objFStream != null) {
                    objFStream.Flush();
                    objFStream.Close();
                    objFStream.Dispose();
                    objFStream = null;
                }
            }
        }

        /// <summary>
        /// Layout: a '&lt;' byte, the line count and the width as 4-byte integers in BitConverter's
        /// machine byte order, all line bytes back to back, then the metadata bytes. For example, 2
        /// lines of 120 bytes with 10 metadata bytes give 1+4+4+240+10 = 259 bytes.
        /// </summary>
        private Byte[] generateDatBytes(List<Byte[]> arlDecodedPicture, Byte[] btyDecodedMetaData) {
            List<Byte> arlDatBytes = new List<Byte>(25000);

            arlDatBytes.Add((Byte)'<');//60
            //line count 4byte
            arlDatBytes.AddRange(BitConverter.GetBytes(arlDecodedPicture.Count));
            //width    4byte
            arlDatBytes.AddRange(BitConverter.GetBytes(this._intMaxPictureWidth));

            for (int i = 0; i < arlDecodedPicture.Count; i++) {
                arlDatBytes.AddRange(arlDecodedPicture[i]);
            }

            arlDatBytes.AddRange(btyDecodedMetaData);

            return arlDatBytes.ToArray();
        }
        

        /// <summary>
        /// Creates a new control each time and copies the timeout, retry and FIFO settings before
        /// APPInitCom opens Port at BusSpeed, then sets RTS and DTR. Callers treat APPIsComOpen
        /// equal to 0 as an open port.
        /// </summary>
        private MBUSRACXCTRLLib.MBusRacX initialiseCOMPort(){            
            MBUSRACXCTRLLib.MBusRacX mbsMBus = new MBUSRACXCTRLLib.MBusRacX();

            mbsMBus.COMTimeoutOffset = this.TimeoutOffset;
            mbsMBus.COMTimeout = this.Timeout;
            mbsMBus.COMTimeoutByte = this.TimeoutByte;
            mbsMBus.COMDeadtime = this.Deadtime;
            mbsMBus.COMRetries = this.Retries;
            mbsMBus.COMFIFOOn = this.UseFIFO ? 1 : 0;

            mbsMBus.APPInitCom((int)this.Port, (int)this.BusSpeed);
            mbsMBus.COMSetRTS();
            mbsMBus.COMSetDTR();

            return mbsMBus;
        }

        /// <summary>
        /// A null check is needed because initialiseCOMPort may throw before the finally block
        /// calls this.
        /// </summary>
        private void closeCOMPort(MBUSRACXCTRLLib.MBusRacX mbsMBus) {
            if (mbsMBus != null) {
                mbsMBus.COMClose();                
            }
        }

        /// <summary>
        /// Returns the connection number later requests are sent to. Type 0 gives 254, type 1 gives
        /// the primary address, and type 2 gives 253 after a select request built with header code
        /// "52". Any other type gives 0. A final answer code of 4 on select raises error 1, but 253
        /// is still returned.
        /// </summary>
        private int initConnection(MBUSRACXCTRLLib.MBusRacX mbsMBus, int intPrimaryAddress, int intSecondaryAddress){
            int intRealConnection = 0;
            switch(this.ConnectionType){
                case 0:
                    intRealConnection = 254;
                    break;
                case 1:
                    intRealConnection = intPrimaryAddress;
                    break;
                case 2:
                    intRealConnection = 253;
                    mbsMBus.APPSNDUDHex(intRealConnection, this.getMBusHeader("52", intSecondaryAddress.ToString()));
                    while (mbsMBus.APPReceiveTest == 255) {
                        Thread.Sleep(10);
                    }
                    if (mbsMBus.APPReceiveTest == 4) {
                        this.riseErrorEvent(1, ResourceFormatter.Instance.getString("initsecondaryaddress"));
                    }
                    break;
            }
            return intRealConnection;
        }

        /// <summary>
        /// Callers pass the connection number from initConnection, or -1 if it never ran. Only type
        /// 2 sends the release request; an answer code of 4 raises error 2.
        /// </summary>
        private void closeConnection(MBUSRACXCTRLLib.MBusRacX mbsMBus, int intPrimaryAddress){
            if (mbsMBus != null && this.ConnectionType == 2){
                mbsMBus.APPSNDNKE(intPrimaryAddress);
                while (mbsMBus.APPReceiveTest == 255){
                    Thread.Sleep(10);
                }
                if (mbsMBus.APPReceiveTest == 4){
                    this.riseErrorEvent(2, ResourceFormatter.Instance.getString("closesecondaryaddress"));
                }
            }
        }

        /// <summary>
        /// The CI string comes first, then the secondary address left-padded to eight digits and
        /// passed through rotateMBusString, then a fixed tail. For example, address 1234 is padded
        /// to "00001234" before rotation.
        /// </summary>
        private String getMBusHeader(String strCI, String strSecondaryAddress){
            return strCI + DataPoint.rotateMBusString(strSecondaryAddress.PadLeft(8, '0')) + "FFFFFFFFFF000000";
        }





        /// <summary>
        /// Calls the handlers synchronously on the current thread, and does nothing if there are
        /// none.
        /// </summary>
        private void riseErrorEvent(int intErrorNumber, String strErrorDescription){
            if (this.ErrorEvent != null){
                this.ErrorEvent(intErrorNumber, strErrorDescription);
            }
        }
    }
}
