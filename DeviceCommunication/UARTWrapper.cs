/*
 * Drives a serial link to measurement firmware with framed, byte-escaped, CRC-checked command
 * packets, and reports progress through FeedbackOfActions and FeedbackMessage. Each command method
 * builds its frame with PrepareCommand and CmdAssemble. Then, holding lockuart, it discards stale
 * port buffers, writes with SendData and parses the reply with ReadCommandResponse, which pulls
 * single bytes through WaitOnSerialResponse and GetSerialBytes until the closing marker arrives.
 * The reply CRC is checked over the still-escaped bytes, then the frame is unescaped and only its
 * trailing data bytes are returned. The bool methods map CmdStatus and decoded handler codes to
 * success flags, and OpenConnection must open the port first.
 */
using System;
using System.IO.Ports;
using System.Timers;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Utilities.Feedback;
using Utilities.USBService;
using Utilities;
using Technique.Common;
using SequenceSpec;

namespace DeviceCommunication
{

    /// <summary>
    /// Command codes are written by PrepareCommand as the first four payload bytes in BitConverter
    /// byte order, so CMD_GET_RESULTS goes out as 03 00 00 00 on a little-endian machine.
    /// </summary>
    public enum CmdCode
    {
        /// <summary>
        /// Read firmware version (main) 
        /// 
        /// cmd_packet = {CMD_READ_VERSION, 0, 0}
        /// response   = {RESPONSE_OK, version_data, CRC}
        /// </summary>
        CMD_READ_VERSION = 0x0000,

        /// <summary>
        /// Send measurement definition
        /// 
        /// cmd_packet = {CMD_DEFINE_MEASUREMENT_SEQUENCE, n, preparatory_packet_data, CRC}
        /// response   = {RESPONSE_OK, n, response_data, CRC}
        /// </summary>
        CMD_DEFINE_MEASUREMENT_SEQUENCE = 0x0001,

        /// <summary>
        /// Start a pre-defined measurement
        /// 
        /// cmd_packet = {CMD_START_MEASUREMENT_SEQUENCE, 0, 0}
        /// response   = {RESPONSE_OK, response_data, CRC}
        /// </summary>
        CMD_START_MEASUREMENT_SEQUENCE = 0x0002,

        /// <summary>
        /// Get the measurement results
        /// 
        /// cmd_packet = {CMD_GET_RESULTS, 0, 0}
        /// response   = {RESPONSE_OK, n, result0, result1, ... resultn, 0, CRC}
        /// </summary>
        CMD_GET_RESULTS = 0x0003,

        /// <summary>
        /// Terminate the current measurement
        /// 
        /// cmd_packet = {CMD_TERMINATE_MEASUREMENT, 0, 0}
        /// response   = {RESPONSE_OK, 0, CRC}
        /// </summary>
        CMD_TERMINATE_MEASUREMENT = 0x0004,

        /// <summary>
        /// Get the measurement status
        /// 
        /// cmd_packet = {CMD_GET_MEASUREMENT_STATUS, 0, 0}
        /// response   = {RESPONSE_OK, 0, CRC}
        /// </summary>
        CMD_GET_MEASUREMENT_STATUS = 0x0005,

        /// <summary>
        /// Configure and read from the i2c port
        /// 
        /// cmd_packet = {CMD_READ_I2C, 7, payload}
        /// </summary>
        CMD_READ_I2C = 0x0006,

        /// <summary>
        /// Scan the i2c port for connected devices
        /// 
        /// cmd_packet = {CMD_SCAN_I2C, 0, 0}
        /// response = {RESPONSE_OK, N, device0, device1 ... deviceN, CRC}
        /// </summary>
        CMD_SCAN_I2C = 0x0007,

        /// <summary>
        /// Configure and write to the i2c port
        /// 
        /// cmd_packet = {CMD_WRITE_I2C, 6, payload}
        /// </summary>
        CMD_WRITE_I2C = 0x0008
    };

    /// <summary>
    /// Status codes are read from bytes 7 to 10 of the unescaped reply and cast directly, so a
    /// device value outside this list becomes an unnamed enum value rather than an error;
    /// ReadCommandResponse also returns RESPONSE_CMD_FAILED for local timeouts, CRC mismatches and
    /// short frames.
    /// </summary>
    public enum CmdStatus
    {
        /// <summary>
        /// Function completed successfully.
        /// 
        /// response = {RESPONSE_OK}
        /// </summary>
        RESPONSE_OK = 0x00,

        /// <summary>
        /// Unrecognised command
        /// 
        /// response = {RESPONSE_UNIMPLEMENTED}
        /// </summary>
        RESPONSE_UNIMPLEMENTED = 0x01,

        /// <summary>
        /// Message received too big for buffer
        /// 
        /// response = {RESPONSE_TOO_LONG}
        /// </summary>
        RESPONSE_TOO_LONG = 0x02,

        /// <summary>
        /// Message received too short
        /// 
        /// response = {RESPONSE_TOO_SHORT}
        /// </summary>
        RESPONSE_TOO_SHORT = 0x03,

        /// <summary>
        /// Function call failed.
        /// 
        /// response = {RESPONSE_CMD_FAILED}
        /// </summary>
        RESPONSE_CMD_FAILED = 0x04,

        /// <summary>
        /// CRC incorrect
        /// 
        /// response = {RESPONSE_CRC_FAILED}
        /// </summary>
        RESPONSE_CRC_FAILED = 0x05,

        /// <summary>
        ///  Unsupported options passed with command.
        ///  
        ///  response = {RESPONSE_UNSUPPORTED_OPT}
        ///  </summary>
        RESPONSE_UNSUPPORTED_OPT = 0x06,

        /// <summary>
        /// Device in use.
        /// </summary>
        RESPONSE_BUSY = 0x07
    }

    /// <summary>
    /// Handler result codes are decoded from the first four data bytes of the define, start,
    /// terminate and status replies; callers treat only SequenceHandlerNoError as success.
    /// </summary>
    public enum SequenceHandlerResponse
    {
        SequenceHandlerNoError = 0,
        SequenceHandlerBufferFull = 1,
        SequenceHandlerInvalidSequenceID = 2,
        SequenceHandlerInvalidSequenceOrder = 3,
        SequenceHandlerOptionNotFound = 4,
        SequenceHandlerOptionValueNotFound = 5,
        SequenceHandlerOptionBufferTooSmall = 6,
        SequenceHandlerOptionValueInvalid = 7,
        SequenceHandlerInvalidJSONObjectStructure = 8,
        SequenceHandlerInvalidJSONTooManyTokens = 9,
        SequenceHandlerInvalidJSONInvalidCharacter = 10,
        SequenceHandlerInvalidJSONIncompleteJSON = 11
    };

    /// <summary>
    /// Matches GetSerialBytes so WaitOnSerialResponse can run it through BeginInvoke and EndInvoke
    /// with a millisecond timeout.
    /// </summary>
    public delegate List<byte> ResponseDelegate(int timeoutms);

    /// <summary>
    /// Framing bytes: '~' (0x7E) opens and closes a frame and '}' (0x7D) introduces an escaped
    /// byte; any payload or CRC byte equal to either is sent as '}' followed by the byte with bit
    /// 0x20 cleared.
    /// </summary>
    public enum SpecialPacketBytes
    {
        /// <summary>
        /// Special byte used to mark beginning
        /// and end of packet
        /// </summary>
        CMD_MRKR = '~',
        /// <summary>
        /// Special characters used for defining
        /// data boundaries.
        /// </summary>
        CMD_ESCAPE = '}',
        /// <summary>
        /// Used as an AND mask that clears bit 0x20, so 0x7E becomes 0x5E and 0x7D becomes 0x5D;
        /// UnEscapePacket sets that bit again.
        /// </summary>
        CMD_ESCAPE_MODIFIER = 0xDF
    };

    /// <summary>
    /// Owns one SerialPort and runs a strict request/response exchange on it; feedback changes
    /// raise property notifications through the base class so bound views can show them.
    /// </summary>
    public class UARTWrapper : PropertyChangeNotifierBase
    {
        #region Fields

        /// <summary>
        /// Created once in the constructor and reused across OpenConnection and CloseConnection
        /// calls; its settings are replaced on every open.
        /// </summary>
        private SerialPort serialPort;

        private Feedback feedbackOfActions;

        /// <summary>
        /// Held across discard, send and receive so two threads cannot interleave frames or read
        /// each other's replies.
        /// </summary>
        object lockuart = new object();

        /// <summary>
        /// Time allowed for each reply byte after the opening marker, and for the first byte of
        /// every command except start measurement, which passes its own longer value.
        /// </summary>
        private int responsetimeoutms = 500;
        /// <summary>
        /// CRC-16 polynomial and start value used both to build outgoing frames and to verify
        /// replies, so the two sides must agree on them.
        /// </summary>
        private ushort crcpoly = 0x1021;
        private ushort crcinitial = 0xFFFF;
        /// <summary>
        /// Two bytes: the unescaped CRC length, which ReadCommandResponse uses as the starting
        /// point when locating the CRC at the end of a frame.
        /// </summary>
        private ushort crcsize = sizeof(ushort);

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The port stays closed until OpenConnection configures and opens it.
        /// </summary>
        public UARTWrapper()
        {
            serialPort = new SerialPort();
            serialPort.DataReceived += NewSerialPort_DataReceived;
        }

       
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Holds the latest human-readable result of a port operation; most values start with a
        /// newline, and ReadData clears it to empty before each read.
        /// </summary>
        public String FeedbackMessage { get; set; }

        public String Version { get; set; }

        /// <summary>
        /// <para>
        /// Description:
        /// Feedback of the actions performed (simple message).
        /// </para>
        /// <para>
        /// Device Property:
        /// NO
        /// </para>
        /// </summary>
        public Feedback FeedbackOfActions
        {
            get { return feedbackOfActions; }
            set
            {
                feedbackOfActions = value;
                // Raised on every assignment, even with an equal value, so a repeated message
                // still reaches listeners.
                RaisePropertyChanged("FeedbackOfActions");
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Passes through the list of removable drives from the USB helper; it does not touch the
        /// serial port.
        /// </summary>
        public IEnumerable<DriveInfo> GetRemovableDrives()
        {
            return UsbDriveListProvider.GetAllRemovableDrives();
        }

        /// <summary>
        /// Lists the port names the operating system reports, suitable for the portName argument of
        /// OpenConnection.
        /// </summary>
        public string[] GetSerialPortNames()
        {
            return SerialPort.GetPortNames();
        }

        /// <summary>
        /// Determines whether currently there is open connection or not.
        /// </summary>
        public bool IsOpen()
        {
            return serialPort.IsOpen;
        }
        
        /// <summary>
        /// Opens a connection with a given port name, baud rate, parity and data bits as well as the stop bits and handshake supported.
        /// </summary>
        /// <param name="portName">port name as a string.</param>
        /// <param name="baudRate">port baud rate as an integer.</param> 
        /// <param name="parity">port parity as a Parity enumeration.</param>
        /// <param name="dataBit">port number of data bit as a short.</param>
        /// <param name="stopBits">port stop bits as a StopBits enumeration.</param>
        /// <param name="handshake">port handshake as a Handshake enumeration.</param>
        /// <returns>Returns true if the firmware answered the version request, else false.</returns>
        public bool OpenConnection(string portName, int baudRate = 230400, short dataBit = 8, StopBits stopBits = StopBits.One, Handshake handshake = Handshake.None, Parity parity = Parity.None)
        {
            string version;

            // Only the port configuration and Open are guarded here; a failure there is rethrown
            // as a DetailedException, while a failed version handshake afterwards closes the port
            // and returns false instead of throwing.
            try
            {
                //Configuring and opening serial port
                serialPort.PortName = portName;
                serialPort.BaudRate = baudRate;
                serialPort.DataBits = dataBit;
                serialPort.StopBits = stopBits;
                serialPort.Handshake = handshake;
                serialPort.Parity = parity;
                // Bounds the final Read in GetSerialBytes: after its polling window ends with no
                // byte available, Read waits at most this long before throwing, and that exception
                // turns into a null result.
                serialPort.ReadTimeout = 100;

                // Announced before Open so listeners see which port is being tried even if Open
                // throws.
                this.FeedbackOfActions =
                    new Feedback()
                    {
                        FeedbackType = FeedBackType.Info,
                        FeedbackMessage = "Opening COM port: " + portName
                    };

                // Try to open serial port
                serialPort.Open();
            }
            catch (Exception ee)
            {
                // Data entries are keyed by their position as a string ("0", "1", ...), the scheme
                // HandleDetailedExceptionCatch relies on when it walks the entries by index.
                DetailedException sp = new DetailedException("SensorPal Stacked Exception", ee);
                sp.Data.Add((sp.Data.Count).ToString(), "Error in opening connection: " + ee.Message);
               
                throw sp;
            }
            // The version request doubles as a liveness check, since a port can open with no
            // firmware answering on it.
            if(CmdCMD_READ_VERSION(out version) != CmdStatus.RESPONSE_OK)
            {
                FeedbackMessage = "\nError in opening connection. Invalid response from firmware.";

                this.FeedbackOfActions =
                    new Feedback()
                    {
                        FeedbackType = FeedBackType.Failure,
                        FeedbackMessage = "Error in opening connection. Invalid response from firmware."
                    };

                // Closing on a failed handshake leaves IsOpen false, so callers never keep a port
                // that did not answer.
                serialPort.Close();
                return false;
            }
            else
            {             
                FeedbackMessage = "\nOpened connection successfully. Firmware Version " + version;
                Version = version;

                return true;
            }
        }
        
        /// <summary>
        /// Does nothing when the port is already closed; exceptions are caught and only recorded in
        /// FeedbackMessage.
        /// </summary>
        public void CloseConnection()
        {
            try
            {
                if (IsOpen())
                {
                    serialPort.Close();

                    this.FeedbackOfActions =
                       new Feedback()
                       {
                           FeedbackType = FeedBackType.Info,
                           FeedbackMessage = "Closing COM port: " + serialPort.PortName
                       };

                    FeedbackMessage = "\nClosed connection successfully";
                }
            }
            catch (Exception ee)
            {
                FeedbackMessage = "\nError in closing connection" + ee.Message;
            }
        }
        
        /// <summary>
        /// Returns whatever characters are already buffered, without waiting; on failure it returns
        /// null and puts the error text in FeedbackMessage.
        /// </summary>
        public string ReadData()
        {
            try
            {
                FeedbackMessage = string.Empty;
                return serialPort.ReadExisting();
            }
            catch (Exception ee)
            {
                FeedbackMessage = "\nError in reading data" + ee.Message;
                return null;
            }
        }

        /// <summary>
        /// Write errors are recorded in FeedbackMessage and not rethrown, so in a command method a
        /// failed write shows up later as a reply timeout and RESPONSE_CMD_FAILED.
        /// </summary>
        public void SendData(byte[] data, int offset, int count)
        {
            try
            {
                serialPort.Write(data, offset, count);
                FeedbackMessage = "\nWrote Data successfully";
            }
            catch (Exception ee)
            {
                FeedbackMessage = "\nError in writing data" + ee.Message;
            }
        }

        /// <summary>
        /// Returns true only when the transport status is RESPONSE_OK and the firmware's handler
        /// code is SequenceHandlerNoError; the step index decoded by CmdCMD_DEFINE_MEASUREMENT is
        /// not passed back.
        /// </summary>
        public bool DefineMeasurementSequence (SequenceSpec.SequenceSpec sequenceSpec, MeasurementTechnique technique, out String measurementResponseJSON)
        {
            // The out value is always set to this fixed text, whatever the device replies.
            measurementResponseJSON = "{\"MeasurementResponse\":[{\"StepName\":\"Cell On\",\"ErrorCode\": 0,\"Response\": \"OK \"},{\"StepName\":\"Amperometry\",\"ErrorCode\": 0,\"Response\": \"OK\"}]}";

            SequenceHandlerResponse cmdJSONResponse;
            uint cmdJSONIndex;

            // Call function to send a sequence to be configured.
            if (CmdCMD_DEFINE_MEASUREMENT(sequenceSpec, technique, out cmdJSONResponse, out cmdJSONIndex) == CmdStatus.RESPONSE_OK &&
                cmdJSONResponse == SequenceHandlerResponse.SequenceHandlerNoError)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Gets the name of the current port.
        /// </summary>
        /// <returns>Returns the current port name.</returns>
        public string GetCurrentPortName()
        {
            return serialPort != null ? serialPort.PortName : null;
        }

        /// <summary>
        /// Success needs both a RESPONSE_OK transport status and a SequenceHandlerNoError handler
        /// code; the wait for the reply can last up to 40000 ms (see CmdCMD_START_MEASUREMENT).
        /// </summary>
        public bool StartMeasurement()
        {
            SequenceHandlerResponse cmdJSONResponse;

            // Call function to request measuremenet start.
            if (CmdCMD_START_MEASUREMENT (out cmdJSONResponse) == CmdStatus.RESPONSE_OK &&
                cmdJSONResponse == SequenceHandlerResponse.SequenceHandlerNoError)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Separates two results: the return value says whether the status exchange worked (OK or
        /// BUSY), and complete says whether data is ready. For example, BUSY gives status 1, so it
        /// returns true with complete false.
        /// </summary>
        public bool IsMeasurementComplete (out bool complete)
        {
            SequenceHandlerResponse cmdJSONResponse;
            uint status;

            /* Call function to request status  */
            CmdStatus cmdStatus = CmdCMD_GET_MEASUREMENT_STATUS (out cmdJSONResponse, out status);

            /* cmdJSONResponse  can be read, but status is zero when data is ready */
            if (status == 0 && cmdStatus == CmdStatus.RESPONSE_OK)
            {
                complete = true;
            }
            else
            {
                complete = false;
            }
            // A failed exchange returns false with complete false, because cmdStatus is then
            // neither OK nor BUSY.
            return cmdStatus == CmdStatus.RESPONSE_OK || cmdStatus == CmdStatus.RESPONSE_BUSY;
        }

        
        /// <summary>
        /// Succeeds only on RESPONSE_OK plus a SequenceHandlerNoError handler code; a BUSY reply
        /// counts as failure here.
        /// </summary>
        public bool TerminateMeasurement ()
        {
            SequenceHandlerResponse cmdJSONResponse;

            /* Call function to request measurement termination */
            if (CmdCMD_TERMINATE_MEASUREMENT(out cmdJSONResponse) == CmdStatus.RESPONSE_OK &&
                cmdJSONResponse == SequenceHandlerResponse.SequenceHandlerNoError)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Method to read FIFO contents from sensorpal described in result parameter.
        /// </summary>
        /// <param name="results">Read FIFO result in form of long[].</param>
        /// <returns>Returns true if read gets complete else false.</returns>
        public bool ReadFIFOResults(out long[] results)
        {
            // Copies the decoded samples into a new array, or sets results to null when none came
            // back, and reports success for both OK and BUSY replies.
            CmdStatus cmdStatus;
            uint numResults;
            List<uint> resultsList;

            /* Call function to retrieve data from FIFO. Only collects data that is available in FIFO. If status is BUSY, data might be incomplete*/
            cmdStatus = CmdCMD_GET_RESULTS(out numResults, out resultsList);

            /* Collect retrieved data*/
            if (numResults > 0)
            {
                results = new long[numResults];
                for (int i = 0; i < numResults; i++)
                {
                    // The masked values are already 16-bit, so the mask keeps each sample as is;
                    // for example, 0x1234 stays 0x1234.
                    results[i] = (resultsList[i] & 0xFFFF);
                }
            }
            else
            {
                results = null;
            }
            
            /* retieval of results is OK whether response is BUSY or OK*/
            if (cmdStatus == CmdStatus.RESPONSE_OK || cmdStatus == CmdStatus.RESPONSE_BUSY)
            {
                return true;
            }

            //Log cmd status
            FeedbackOfActions =
                new Feedback()
                {
                    FeedbackType = FeedBackType.Info,
                    FeedbackMessage = "Communication error " + cmdStatus.ToString() + " when calling CmdCMD_GET_RESULTS()"
                };

            return false;
        }

        /// <summary>
        /// Emits one Failure feedback per Data entry, in key order "0", "1", ..., so listeners see
        /// every stacked message; entries must use those consecutive keys or the lookup by
        /// i.ToString() will not find them.
        /// </summary>
        public void HandleDetailedExceptionCatch(DetailedException e)
        {

            //The detailed exception provides a handy way to keep a growing
            //array of strings of deatils of every communication error
            for (int i = 0; i < e.Data.Count; i++)
            {
                // Each assignment replaces the previous feedback and raises its own change
                // notification, so all entries are delivered one after another.
                this.FeedbackOfActions =
                new Feedback()
                {
                    FeedbackType = FeedBackType.Failure,
                    FeedbackMessage = e.Data[i.ToString()].ToString()
                };
            }
        }

        /// <summary>
        /// Subscribed to each measurement handler that CmdCMD_DEFINE_MEASUREMENT creates, so
        /// handler feedback is republished through this object; other property names are ignored.
        /// </summary>
        private void Handler_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            
            //Pass any feedback messages from handler up to main UI

            MeasurementHandlerBase Handler = (MeasurementHandlerBase)sender;
            switch (e.PropertyName)
            {
                case "FeedbackOfActions":
                    FeedbackOfActions = Handler.FeedbackOfActions;
                    break;
            }
        }

        #region Command Methods


        /// <summary>
        /// <param name="version">Firmware version as a string.</param>
        /// Read firmware version (main) 
        /// 
        /// cmd_packet = {CMD_READ_VERSION, 0, 0}
        /// response   = {RESPONSE_OK, version_data, CRC}
        /// </summary>
        public CmdStatus CmdCMD_READ_VERSION(out String version)
        {
            // Sends a command with no data and, on RESPONSE_OK, reads four ASCII characters from
            // data bytes 4 to 7 as the version; on any other status the version is empty.
            byte address;
            ushort control;
            uint payloaddatalen;
            List<byte> payload;

            // An 8-byte payload (command 0 and length 0, four bytes each) that CmdAssemble wraps
            // into a frame of at least 18 bytes.
            List<byte> data = PrepareCommand(CmdCode.CMD_READ_VERSION, 0);
            CmdStatus cmdStatus;

            // Only the wire exchange is locked; decoding the reply and raising feedback happen
            // after the lock is released.
            lock (lockuart)
            {
                try
                {
                    // Drops leftover bytes from earlier exchanges so the parser does not take an
                    // old reply for this one.
                    DiscardCommunicationBuffers();

                    SendData(data.ToArray(), 0, data.Count);
                    // ReadCommandResponse catches its own parsing errors, so the catches below
                    // handle failures such as a closed port in DiscardCommunicationBuffers.
                    cmdStatus = ReadCommandResponse(CmdCode.CMD_READ_VERSION, responsetimeoutms, out address, out control, out payload, out payloaddatalen);


                }
                catch (InvalidOperationException ee)
                {
                    this.FeedbackOfActions =
                        new Feedback()
                        {
                            FeedbackType = FeedBackType.Failure,
                            FeedbackMessage = "Program issue : " + ee.Message
                        };

                    cmdStatus = CmdStatus.RESPONSE_CMD_FAILED;
                    payload = null;
                }
                catch (DetailedException e)
                {
                    // Adds its own message under the next index key before reporting all stacked
                    // messages.
                    e.Data.Add((e.Data.Count).ToString(), "CmdCMD_READ_VERSION target function call failure.");
                    this.HandleDetailedExceptionCatch(e);

                    cmdStatus = CmdStatus.RESPONSE_CMD_FAILED;
                    payload = null;
                }
            }
            if (cmdStatus == CmdStatus.RESPONSE_OK)
            {
                ASCIIEncoding asciiEnc = new ASCIIEncoding();
                // Throws if the reply data is shorter than 8 bytes, since GetString needs bytes 4
                // to 7.
                version = asciiEnc.GetString(payload.ToArray(), 4, 4);
            }
            else
            {
                version = string.Empty;
            }

            this.FeedbackOfActions =
                new Feedback()
                {
                    FeedbackType = FeedBackType.Info,
                    FeedbackMessage = "Reading version ... " + version
                };

            return cmdStatus;
        }

        /// <summary>
        /// Send measurement definition
        ///
        /// cmd_packet = {CMD_DEFINE_MEASUREMENT_SEQUENCE, n, preparatory_packet_data, CRC}
        /// response   = {RESPONSE_OK, n, response_data, CRC}
        /// </summary>
        public CmdStatus CmdCMD_DEFINE_MEASUREMENT(SequenceSpec.SequenceSpec sequenceSpec, MeasurementTechnique technique, out SequenceHandlerResponse cmdJSONResponse, out uint cmdJSONIndex)
        {
            // Builds the sequence bytes through a technique-specific handler, sends them as the
            // command data and, on RESPONSE_OK, decodes the handler result code and an index from
            // the first eight data bytes. A failure to create or use the handler returns
            // RESPONSE_CMD_FAILED before anything is sent.
            byte address;
            ushort control;
            uint payloaddatalen;

            List<byte> payload;
            List<byte> sequencePacket;
            List<byte> commandPacket;

            CmdStatus cmdStatus = CmdStatus.RESPONSE_CMD_FAILED;
            cmdJSONResponse = SequenceHandlerResponse.SequenceHandlerNoError;
            cmdJSONIndex = 0;

            try
            {
                // Builds an assembly-qualified type name from the technique name; for a technique
                // that prints as "Amperometry" this gives type
                // Technique.Amperometry.AmperometryHandler in assembly Technique.Amperometry.
                String handlerTypeName = String.Format("Technique.{0}.{0}Handler, Technique.{0}", technique.ToString());
                try
                {
                    // Passing true makes a missing type throw, which the catch below turns into a
                    // Failure feedback and an early return with RESPONSE_CMD_FAILED.
                    MeasurementHandlerBase newMeasurementHandler = (MeasurementHandlerBase)Activator.CreateInstance(Type.GetType(handlerTypeName, true));
                    newMeasurementHandler.PropertyChanged += Handler_PropertyChanged;
                    // Subscribing before GetOptionsFromSequenceSpec lets feedback raised during
                    // encoding reach this object's listeners.
                    sequencePacket = newMeasurementHandler.GetOptionsFromSequenceSpec(sequenceSpec).Encode();
                }
                catch (Exception e)
                {
                    this.FeedbackOfActions =
                        new Feedback()
                        {
                            FeedbackType = FeedBackType.Failure,
                            FeedbackMessage = "Program issue : " + e.Message
                        };
                    return cmdStatus;
                }
            

                // The length field holds the encoded sequence size, so 20 sequence bytes give a
                // 28-byte payload before framing.
                commandPacket = PrepareCommand(CmdCode.CMD_DEFINE_MEASUREMENT_SEQUENCE, sequencePacket.Count, sequencePacket);

                lock (lockuart)
                {
                    try
                    {
                        DiscardCommunicationBuffers();

                        SendData(commandPacket.ToArray(), 0, commandPacket.Count);
                        cmdStatus = ReadCommandResponse(CmdCode.CMD_DEFINE_MEASUREMENT_SEQUENCE, responsetimeoutms, out address, out control, out payload, out payloaddatalen);

                    }
                    catch (InvalidOperationException ee)
                    {
                        this.FeedbackOfActions =
                            new Feedback()
                            {
                                FeedbackType = FeedBackType.Failure,
                                FeedbackMessage = "Program issue : " + ee.Message
                            };

                        cmdStatus = CmdStatus.RESPONSE_CMD_FAILED;
                        payload = null;
                    }


                }

                if (cmdStatus == CmdStatus.RESPONSE_OK)
                {
                    // Data bytes 0 to 3 hold the handler result code and bytes 4 to 7 the index; a
                    // reply with fewer than eight data bytes throws here.
                    cmdJSONResponse = (SequenceHandlerResponse)BitConverter.ToUInt32((payload.GetRange(0, 4)).ToArray(), 0);
                    cmdJSONIndex = BitConverter.ToUInt32((payload.GetRange(4, 4)).ToArray(), 0);
                }
                else
                {
                    // On a non-OK status the outputs are reset to the no-error defaults, so
                    // callers must check the returned status first.
                    cmdJSONResponse = SequenceHandlerResponse.SequenceHandlerNoError;
                    cmdJSONIndex = 0;
                }
            }
            catch(FormatException ce)
            {
                this.FeedbackOfActions =
                           new Feedback()
                           {
                               FeedbackType = FeedBackType.Failure,
                               FeedbackMessage = "Program issue : " + ce.Message
                           };
            }
            // Holds the initial RESPONSE_CMD_FAILED if a FormatException arrived before any reply
            // was read.
            return cmdStatus;
        }

        /// <summary>
        /// Start a pre-defined measurement
        /// 
        /// cmd_packet = {CMD_START_MEASUREMENT_SEQUENCE, 0, 0}
        /// response   = {RESPONSE_OK, response_data, CRC}
        /// </summary>
        public CmdStatus CmdCMD_START_MEASUREMENT(out SequenceHandlerResponse cmdJSONResponse)
        {
            // Sends the start command and, on RESPONSE_OK, decodes the handler result from data
            // bytes 0 to 3.
            byte address;
            ushort control;
            uint payloaddatalen;

            List<byte> payload;

            List<byte> data =  PrepareCommand(CmdCode.CMD_START_MEASUREMENT_SEQUENCE, 0);
            CmdStatus cmdStatus;

            lock (lockuart)
            {
                try
                {
                    DiscardCommunicationBuffers();

                    SendData(data.ToArray(), 0, data.Count);
                    // The first reply byte may take up to 40000 ms instead of responsetimeoutms;
                    // GetSerialBytes then polls every 400 ms, and later bytes of the frame use the
                    // normal per-byte timeout.
                    cmdStatus = ReadCommandResponse(CmdCode.CMD_START_MEASUREMENT_SEQUENCE, 40000, out address, out control, out payload, out payloaddatalen);


                }
                catch (InvalidOperationException ee)
                {
                    this.FeedbackOfActions =
                        new Feedback()
                        {
                            FeedbackType = FeedBackType.Failure,
                            FeedbackMessage = "Program issue : " + ee.Message
                        };

                    cmdStatus = CmdStatus.RESPONSE_CMD_FAILED;
                    payload = null;
                }

            }

            if (cmdStatus == CmdStatus.RESPONSE_OK)
            {
                cmdJSONResponse = (SequenceHandlerResponse)BitConverter.ToUInt32((payload.GetRange(0, 4)).ToArray(), 0);
            }
            else
            {
                cmdJSONResponse = SequenceHandlerResponse.SequenceHandlerNoError;
            }

            return cmdStatus;
        }

        /// <summary>
        /// <param name="numresults">number of results read as output from the method</param>
        /// <param name="results">a list of results read as output from the method</param>
        /// Get the measurement results
        /// 
        /// cmd_packet = {CMD_GET_RESULTS, 0, 0}
        /// response   = {RESPONSE_OK, n, result0, result1, ... resultn, 0, CRC}
        /// 
        /// NOTE: Could return BUSY, but still have data.
        /// 
        /// </summary>
        public CmdStatus CmdCMD_GET_RESULTS(out uint numresults, out List<uint> results)
        {
            // Returns the sample count and samples whenever the reply is OK, or BUSY with a
            // non-empty payload; otherwise the count is zero and the list stays empty.
            results = new List<uint>();
            byte address;
            ushort control;
            uint payloaddatalen;

            List<byte> payload;

            List<byte> data =  PrepareCommand(CmdCode.CMD_GET_RESULTS, 0);
            CmdStatus cmdStatus;

            lock (lockuart)
            {
                try
                {
                    DiscardCommunicationBuffers();

                    SendData(data.ToArray(), 0, data.Count);
                    cmdStatus = ReadCommandResponse(CmdCode.CMD_GET_RESULTS, responsetimeoutms, out address, out control, out payload, out payloaddatalen);

                }
                catch (InvalidOperationException ee)
                {
                    this.FeedbackOfActions =
                        new Feedback()
                        {
                            FeedbackType = FeedBackType.Failure,
                            FeedbackMessage = "Program issue : " + ee.Message
                        };

                    cmdStatus = CmdStatus.RESPONSE_CMD_FAILED;
                    payload = null;
                }

            }

            // A BUSY reply only reaches this check after a successful parse, so payload is
            // non-null here; an empty BUSY payload skips decoding.
            if (cmdStatus == CmdStatus.RESPONSE_OK || (cmdStatus == CmdStatus.RESPONSE_BUSY && payload.Count > 0))
            {
                // The count is read from data bytes 0 to 3 and trusted as the number of samples
                // that follow.
                numresults = BitConverter.ToUInt32(payload.GetRange(0, 4).ToArray(), 0);

                // Samples start at byte 32 (8 × 4) of the data, not right after the count.
                int i = 8 * sizeof(uint);
                uint results_to_read = numresults;

                while (results_to_read > 0)
                {
                    // Each sample is two bytes in BitConverter order; with a count of 3 the loop
                    // reads bytes 32–33, 34–35 and 36–37.
                    results.Add(BitConverter.ToUInt16(payload.GetRange(i, 2).ToArray(), 0));
                    results_to_read--;
                    i += sizeof(ushort);
                }
            }
            else
            {
                numresults = 0;
            }

            return cmdStatus;
        }

        /// <summary>
        /// Terminate the current measurement
        /// 
        /// cmd_packet = {CMD_TERMINATE_MEASUREMENT, 0, 0}
        /// response   = {RESPONSE_OK, 0, CRC}
        /// </summary>
        public CmdStatus CmdCMD_TERMINATE_MEASUREMENT(out SequenceHandlerResponse cmdJSONResponse)
        {
            // Sends the terminate command and, on RESPONSE_OK, decodes the handler result from
            // data bytes 0 to 3.
            byte address;
            ushort control;
            uint payloaddatalen;

            List<byte> payload;

            List<byte> data =  PrepareCommand(CmdCode.CMD_TERMINATE_MEASUREMENT, 0);
            CmdStatus cmdStatus;

            lock (lockuart)
            {
                try
                {
                    DiscardCommunicationBuffers();

                    SendData(data.ToArray(), 0, data.Count);
                    cmdStatus = ReadCommandResponse(CmdCode.CMD_TERMINATE_MEASUREMENT, responsetimeoutms, out address, out control, out payload, out payloaddatalen);
                }
                catch (InvalidOperationException ee)
                {
                    this.FeedbackOfActions =
                        new Feedback()
                        {
                            FeedbackType = FeedBackType.Failure,
                            FeedbackMessage = "Program issue : " + ee.Message
                        };

                    cmdStatus = CmdStatus.RESPONSE_CMD_FAILED;
                    payload = null;
                }
            }
            if (cmdStatus == CmdStatus.RESPONSE_OK)
            {
                // A reply with fewer than four data bytes throws here instead of returning a
                // status.
                cmdJSONResponse = (SequenceHandlerResponse)BitConverter.ToUInt32((payload.GetRange(0, 4)).ToArray(), 0);
            }
            else
            {
                cmdJSONResponse = SequenceHandlerResponse.SequenceHandlerNoError;
            }
            return cmdStatus;
        }

        /// <summary>
        /// Get the measurement status
        /// 
        /// cmd_packet = {CMD_GET_MEASUREMENT_STATUS, 0, 0}
        /// response   = {RESPONSE_OK, 0, CRC}
        /// </summary>
        public CmdStatus CmdCMD_GET_MEASUREMENT_STATUS(out SequenceHandlerResponse cmdJSONResponse, out uint status)
        {
            // Returns the transport status together with a handler code and a status word that
            // IsMeasurementComplete reads as zero meaning data is ready.
            byte address;
            ushort control;
            uint payloaddatalen;

            List<byte> payload;

            List<byte> data = PrepareCommand(CmdCode.CMD_GET_MEASUREMENT_STATUS, 0);
            CmdStatus cmdStatus;

            lock (lockuart)
            {
                try
                {
                    DiscardCommunicationBuffers();

                    SendData(data.ToArray(), 0, data.Count);
                    cmdStatus = ReadCommandResponse(CmdCode.CMD_GET_MEASUREMENT_STATUS, responsetimeoutms, out address, out control, out payload, out payloaddatalen);
                }
                catch (InvalidOperationException ee)
                {
                    this.FeedbackOfActions =
                        new Feedback()
                        {
                            FeedbackType = FeedBackType.Failure,
                            FeedbackMessage = "Program issue : " + ee.Message
                        };

                    cmdStatus = CmdStatus.RESPONSE_CMD_FAILED;
                    payload = null;
                }
            }
            if (cmdStatus == CmdStatus.RESPONSE_OK)
            {
                // Data bytes 0 to 3 hold the handler code and bytes 4 to 7 the status word.
                cmdJSONResponse = (SequenceHandlerResponse)BitConverter.ToUInt32((payload.GetRange(0, 4)).ToArray(), 0);
                status = BitConverter.ToUInt32((payload.GetRange(4, 4)).ToArray(), 0);
            }
            else if (cmdStatus == CmdStatus.RESPONSE_BUSY)
            {
                // BUSY is turned into a non-zero status so callers see the measurement as not yet
                // complete.
                cmdJSONResponse = SequenceHandlerResponse.SequenceHandlerNoError;
                status = 1;
            }
            else
            {
                // On failure the status word is zero, so callers must also check the returned
                // status to tell this apart from completion.
                cmdJSONResponse = SequenceHandlerResponse.SequenceHandlerNoError;
                status = 0;
            }
            return cmdStatus;
        }

        #endregion Command Methods

        #region Private Worker Methods
        /// <summary>
        /// Read a byte from the serial port.
        /// 
        /// If not available, sleep in 1% increments of the time given.
        /// This is OK if only called by wrappers, otherwise it could
        /// effectively block another UI/timing element.
        /// </summary>
        private List<byte> GetSerialBytes(int timeoutms)
        {
            // Reads exactly one byte. It polls BytesToRead, sleeping timeoutms / 100 ms between
            // checks (5 ms for 500), and when the window ends it still calls Read, whose
            // ReadTimeout exception makes the method return null.
            int readsize = 1;
            byte[] readbuffer = new byte[readsize];
            try
            {
                // The mask keeps tick counts non-negative after Environment.TickCount wraps to
                // negative values.
                int tickstart = Environment.TickCount & Int32.MaxValue;

                while (serialPort.BytesToRead < readsize)
                {

                    if ((Environment.TickCount & Int32.MaxValue) > tickstart + timeoutms)
                    {
                        break;
                    }
                    // A timeout below 100 ms gives a sleep of 0, which only yields the thread and
                    // makes the loop spin.
                    System.Threading.Thread.Sleep(timeoutms / 100);
                }

                // Reached both when a byte arrived and when the wait expired; in the second case
                // Read blocks for up to ReadTimeout.
                serialPort.Read(readbuffer, 0, readsize);
                
                return new List<byte>(readbuffer);
            }
            catch (Exception)
            {
                // Any read failure, including the timeout, is reported as null to the caller.
                return null;
            }
        }

        /// <summary>
        /// Runs GetSerialBytes on a delegate and waits for it at once, so the calling thread stays
        /// blocked for the whole wait; a null result becomes an ApplicationException.
        /// </summary>
        private List<byte> WaitOnSerialResponse(int timeout)
        {

            ResponseDelegate getserialbytes = new ResponseDelegate(GetSerialBytes);

            // EndInvoke right after BeginInvoke means no work overlaps with the read.
            IAsyncResult syncresult = getserialbytes.BeginInvoke(timeout, null, null);

            List<byte> out_buf = getserialbytes.EndInvoke(syncresult);

            if (out_buf == null)
                throw new ApplicationException("Timeout waiting for communication response byte.");

            return out_buf;
        }

        /// <summary>
        /// Collects a frame one byte at a time, then splits off the possibly escaped CRC, checks it
        /// against the CRC of the remaining escaped bytes, and unescapes the rest. From the
        /// unescaped bytes it takes the address (byte 0), control (1–2), status (7–10) and data
        /// length (11–14). Timeouts, CRC mismatches, too many stray bytes and short frames all
        /// return RESPONSE_CMD_FAILED.
        /// </summary>
        private CmdStatus ReadCommandResponse(CmdCode command, int initialtimeout, out byte address, out ushort control, out List<byte> payload, out uint payloaddatalen)
        {
            bool done = false;
            bool dataready = false;

            List<byte> receivedbytes = null;
            // Holds the escaped bytes between the opening and closing markers, CRC included.
            List<byte> unprocessedbytes = new List<byte>();
            List<byte> crcbytes = new List<byte>();

            int receivedcount, dataoffset, workoffset;
            ushort calculatedpacketcrc;

            // Outputs get defaults first so every failure path returns them in a defined state.
            address = 0; control = 0; payload = null; payloaddatalen = 0;

            int skippedcount = 0;
            receivedcount = 0;
            try
            {
                while (!done)
                {
                    // Only the wait for the first marker uses initialtimeout; once inside a frame
                    // each byte gets responsetimeoutms.
                    if (dataready)
                    {
                        receivedbytes = WaitOnSerialResponse(responsetimeoutms);
                    }
                    else
                    {
                        receivedbytes = WaitOnSerialResponse(initialtimeout);
                    }

                    if (receivedbytes == null)
                        throw new ApplicationException("No response");

                    receivedcount++;


                    // Several leading markers are accepted: CmdAssemble sends four, and each one
                    // only re-sets dataready until a data byte has been stored.
                    if (receivedbytes[0] == (byte)SpecialPacketBytes.CMD_MRKR)
                    {
                        // A marker right after the opening one ends no frame: the frame opens again
                        if (dataready == true && unprocessedbytes.Count > 0)
                        {
                            break;
                        }
                        else
                        {
                            // From here on, non-marker bytes are collected as frame content.
                            dataready = true;
                        }
                    }
                    else if (dataready == true)
                    {
                        unprocessedbytes.Add(receivedbytes[0]);
                    }
                    else
                    {
                        // Up to 10 non-marker bytes are tolerated before the first marker; the
                        // eleventh ends the read as a failure.
                        skippedcount++;
                        if (skippedcount > 10)
                            throw new ApplicationException("Incorrect response");
                    }
                }

                // The CRC is two bytes unescaped but up to four on the wire, so its start is moved
                // left for each escape pair found near the end.
                dataoffset = unprocessedbytes.Count - crcsize;

                //If we find an escape character before the crc, we move 
                //one index to the left to find our crc
                if (unprocessedbytes[unprocessedbytes.Count - 2] == (byte)SpecialPacketBytes.CMD_ESCAPE)
                {
                    // An escape two bytes from the end means the last CRC byte was escaped; a
                    // second escape four bytes from the end means both were, so the CRC spans four
                    // bytes.
                    dataoffset -= 1;
                    if (unprocessedbytes[unprocessedbytes.Count - 4] == (byte)SpecialPacketBytes.CMD_ESCAPE)
                        dataoffset -= 1;
                }
                else if (unprocessedbytes[unprocessedbytes.Count - 3] == (byte)SpecialPacketBytes.CMD_ESCAPE)
                {
                    // Here only the first CRC byte was escaped, for example a frame ending 7D 5E
                    // 12, so the CRC spans the last three bytes.
                    dataoffset -= 1;
                }

                for (workoffset = dataoffset; workoffset < unprocessedbytes.Count; workoffset++)
                {
                    crcbytes.Add(unprocessedbytes[workoffset]);
                }

                // What remains is the escaped header and data, which is exactly what the sender
                // ran through the CRC.
                unprocessedbytes.RemoveRange(dataoffset, crcbytes.Count);


                //Calculate and check CRC (don't include CRC in CRC)
                ushort read_crc = BitConverter.ToUInt16(UnEscapePacket(crcbytes).ToArray(), 0);
                // The CRC is computed on escaped bytes, matching CmdAssemble, which escapes the
                // payload before calculating its CRC.
                calculatedpacketcrc = this.CalculatePacketCRC(unprocessedbytes);

                if (read_crc != calculatedpacketcrc)
                    throw new ApplicationException("CRC Mismatch");

                // Indexing and GetRange below throw ArgumentException-derived errors on frames
                // shorter than 15 bytes; the catch at the end turns them into RESPONSE_CMD_FAILED.
                payload = UnEscapePacket(unprocessedbytes);
                address = payload[0];
                control = BitConverter.ToUInt16(payload.GetRange(1, 2).ToArray(), 0);
                // The device status code is passed back unchanged as the CmdStatus result.
                uint responsestatus = BitConverter.ToUInt32(payload.GetRange(7, 4).ToArray(), 0);
                payloaddatalen = BitConverter.ToUInt32(payload.GetRange(11, 4).ToArray(), 0);

                uint version = BitConverter.ToUInt32(payload.GetRange(3, 4).ToArray(), 0);

                // Keeps only the last payloaddatalen bytes; for example, 23 unescaped bytes with a
                // length field of 8 lose the first 15.
                payload.RemoveRange(0, (int)(payload.Count - payloaddatalen));

                return (CmdStatus)responsestatus;
            }
            catch (ApplicationException)
            {
                // Covers both the ApplicationException thrown by WaitOnSerialResponse on timeout
                // and the explicit failures above.
                return CmdStatus.RESPONSE_CMD_FAILED;
            }
            catch (ArgumentException)
            {
                return CmdStatus.RESPONSE_CMD_FAILED;
            }
        }

        /// <summary>
        /// Replies are read by polling in GetSerialBytes, so this event takes no action.
        /// </summary>
        private void NewSerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
        }

        /// <summary>
        /// Bitwise CRC-16, MSB first, using crcpoly and crcinitial with no reflection and no final
        /// XOR; an empty list returns 0xFFFF.
        /// </summary>
        private ushort CalculatePacketCRC(List<byte> packet)
        {
            int i, j;
            ushort crc = crcinitial;

            for (i = 0; i < packet.Count; i++)
            {
                // Each byte is folded into the high half of the register, so for the byte 0x01 the
                // register is XORed with 0x0100 before the eight shift steps.
                crc ^= (ushort)(packet[i] << 8);
                for (j = 0; j < 8; j++)
                {
                    // When the top bit is set it shifts out on the left shift, and the polynomial
                    // is XORed in to reduce the register.
                    if ((crc & 0x8000) == 0x8000)
                    {
                        crc <<= 1;
                        crc ^= crcpoly;
                    }
                    else
                    {
                        crc <<= 1;
                    }
                }
            }
            return crc;
        }

        /// <summary>
        /// Escapes any byte requiring escape inside packet.
        /// </summary>
        private List<byte> EscapePacket(List<byte> packet)
        {
            // Returns a new list and leaves the input unchanged; output grows by one byte for each
            // '~' or '}' in the input.
            List<byte> pkt = new List<byte>();
            
            //Special Packet Characters
            foreach (byte b in packet)
            {
                if (b == (byte)SpecialPacketBytes.CMD_MRKR || b == (byte)SpecialPacketBytes.CMD_ESCAPE)
                {
                    pkt.Add((byte)SpecialPacketBytes.CMD_ESCAPE); //CMD_ESCAPE Character
                    // For '~' (0x7E) this sends 7D 5E, and for '}' (0x7D) it sends 7D 5D.
                    pkt.Add((byte)(b & (byte)SpecialPacketBytes.CMD_ESCAPE_MODIFIER)); //Mask Character
                }
                else
                {
                    pkt.Add(b);
                }
            }
            return pkt;
        }
        /// <summary>
        /// Throws InvalidOperationException if the port is closed, which the command methods catch
        /// and report as RESPONSE_CMD_FAILED.
        /// </summary>
        private void DiscardCommunicationBuffers()
        {
            serialPort.DiscardInBuffer();
            serialPort.DiscardOutBuffer();
        }
        /// <summary>
        /// Reverses EscapePacket: each '}' is dropped and the next byte gets bit 0x20 set again; a
        /// trailing '}' with nothing after it is dropped.
        /// </summary>
        private List<byte> UnEscapePacket(List<byte> escaped)
        {
            List<byte> unescaped = new List<byte>();
            bool unmask = false;
            foreach (byte b in escaped)
            {
                if (b == (byte)SpecialPacketBytes.CMD_ESCAPE)
                {
                    unmask = true;
                }
                else
                {
                    if (unmask == true)
                    {
                        // ~0xDF as an int is 0xFFFFFF20, so after the byte cast this is b | 0x20;
                        // for example, 0x5E becomes 0x7E.
                        unescaped.Add((byte)(b | ~(byte)SpecialPacketBytes.CMD_ESCAPE_MODIFIER));
                        unmask = false;
                    }
                    else
                    {
                        unescaped.Add(b);
                    }
                }
            }
            return unescaped;
        }

        /// <summary>
        /// Assembles a SensorPal command in preparation for transmission.
        /// </summary>
        private List<byte> CmdAssemble(List<byte> payload)
        {
            // Builds a frame: four '~' markers, the three header bytes, the escaped payload, the
            // escaped two-byte CRC, then one closing '~'.
            List<byte> packet = new List<byte>();

            ushort crc;
            // Header bytes are added unescaped because none of them equals a framing byte.
            packet.Add(0xff); //Packet version
            packet.Add(0x0); //Reserved
            packet.Add(0x0); //Option

            if (payload != null)
            {
                packet.AddRange(EscapePacket(payload));
            }

            // The CRC covers the header and the already escaped payload, but no markers, so
            // ReadCommandResponse must check it over escaped bytes too.
            crc = CalculatePacketCRC(packet);

            // The CRC goes out in BitConverter byte order and is escaped separately, so it may
            // take up to four bytes on the wire.
            packet.AddRange(EscapePacket(new List<byte>(BitConverter.GetBytes(crc))));

            // Add start of message marker
            packet.Insert(0, (byte)SpecialPacketBytes.CMD_MRKR);
            // Markers are inserted at index 0 after the CRC step, so they are left out of the CRC.
            packet.Insert(0, (byte)SpecialPacketBytes.CMD_MRKR);
            packet.Insert(0, (byte)SpecialPacketBytes.CMD_MRKR);
            packet.Insert(0, (byte)SpecialPacketBytes.CMD_MRKR);
            // This trailing marker is what ReadCommandResponse treats as the end of the frame.
            packet.Add((byte)SpecialPacketBytes.CMD_MRKR);

            return packet;
        }
        #endregion Private Worker Methods

        #region Command Preparation

        /// <summary>
        /// Lays out the command payload as a 4-byte command code, a 4-byte int length and then
        /// commanddata; the length is passed in by the caller and is not checked against
        /// commanddata.
        /// </summary>
        private List<byte> PrepareCommand(CmdCode command, int commandlen, List<byte> commanddata = null)
        {
            List<byte> payload = new List<byte>();

            payload.AddRange(BitConverter.GetBytes((UInt32)command));
            // commandlen is an int, so BitConverter writes four bytes, matching the width of the
            // command code.
            payload.AddRange(BitConverter.GetBytes(commandlen));

            if (commanddata != null)
            {
                payload.AddRange(commanddata);
            }
            return CmdAssemble(payload);
        }

        #endregion Command Preparation

        #endregion Methods
    }
}
