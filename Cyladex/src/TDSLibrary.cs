using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Net.Sockets;
using System.Net;

namespace Cyladex
{
    /// <summary>
    /// The collection of possible Options in controlling a function
    /// </summary>
    public enum Options
    {
        /// <summary>
        /// Selects the zone. Ld = zone number (0…223: Iluminations, 224…255: Special functions)
        /// </summary>
        AUDZONE = 31,
        /// <summary>
        /// Control: Up
        /// </summary>
        AUDIOUP,
        /// <summary>
        /// Control: down
        /// </summary>
        AUDIODOWN,
        /// <summary>
        /// Control: Switch
        /// </summary>
        AUDIOSWITCH,
        /// <summary>
        /// Last Source
        /// </summary>
        AUDIOLAUX,
        /// <summary>
        /// Control: On
        /// </summary>
        AUDIOON,
        /// <summary>
        /// Control: Off
        /// </summary>
        AUDIOOFF,
        /// <summary>
        /// Select Source: FM
        /// </summary>
        AUDIOFM,
        /// <summary>
        /// Select Source: CD
        /// </summary>
        AUDIOCD,
        /// <summary>
        /// Source Select Tape
        /// </summary>
        AUDIOTAPE,
        /// <summary>
        /// Source Selection VIDEO
        /// </summary>
        AUDIOVIDEO,
        /// <summary>
        /// Source selection AUX
        /// </summary>
        AUDIOAUX,
        /// <summary>
        /// Ld: VIDEO
        /// </summary>
        AUDIOLVIDEO,
        /// <summary>
        /// Ld: KEY
        /// </summary>
        AUDIOKEY,
        /// <summary>
        /// Ld: ON
        /// </summary>
        AUDIOLON,
        /// <summary>
        /// Ld: OFF
        /// </summary>
        AUDIOLOFF,
        /// <summary>
        /// Ld: FM
        /// </summary>
        AUDIOLFM,
        /// <summary>
        /// Ld: CD
        /// </summary>
        AUDIOLCD,
        /// <summary>
        /// Ld: Tape
        /// </summary>
        AUDIOLTAPE,
        /// <summary>
        /// Source Selection 6
        /// </summary>
        AUDIOSRC6 = 71,
        /// <summary>
        /// Source selection 7
        /// </summary>
        AUDIOSRC7,
        /// <summary>
        /// Source Select 8
        /// </summary>
        AUDIOSRC8,
        /// <summary>
        /// Ld: Select 6
        /// </summary>
        AUDIOLSRC6,
        /// <summary>
        /// Ld: Select 7
        /// </summary>
        AUDIOLSRC7,
        /// <summary>
        /// Ld: Select 8
        /// </summary>
        AUDIOLSRC8,
        /// <summary>
        /// Control: Mute
        /// </summary>
        AUDIOMUTE,
        /// <summary>
        /// SELECTION: KEYS 0
        /// </summary>
        AUDIOKEY0,
        /// <summary>
        /// SELECTION: KEYS 1
        /// </summary>
        AUDIOKEY1,
        /// <summary>
        /// SELECTION: KEYS 2
        /// </summary>
        AUDIOKEY2,
        /// <summary>
        /// SELECTION: KEYS 3
        /// </summary>
        AUDIOKEY3,
        /// <summary>
        /// SELECTION: KEYS 4
        /// </summary>
        AUDIOKEY4,
        /// <summary>
        /// SELECTION: KEYS 5
        /// </summary>
        AUDIOKEY5,
        /// <summary>
        /// SELECTION: KEYS 6
        /// </summary>
        AUDIOKEY6,
        /// <summary>
        /// SELECTION: KEYS 7
        /// </summary>
        AUDIOKEY7,
        /// <summary>
        /// SELECTION: KEYS 8
        /// </summary>
        AUDIOKEY8,
        /// <summary>
        /// SELECTION: KEYS 9
        /// </summary>
        AUDIOKEY9,
        /// <summary>
        /// Select it. Value: 0
        /// </summary>
        TEMPUP = 21,
        TEMPDOWN,
        /// <summary>
        /// Low: Night: High: Day
        /// </summary>
        TEMPDAYNIGHT,
        /// <summary>
        /// Low: Nachtschalter High: Tagschalter
        /// </summary>
        TEMPFROST,
        /// <summary>
        /// Select night
        /// </summary>
        TEMPNACHT,
        /// <summary>
        /// Select Daytime
        /// </summary>
        TEMPDAG,
        /// <summary>
        /// Selects sensor reading by T-Sens at night
        /// </summary>
        TEMPSETNACHT,
        /// <summary>
        /// Select Level
        /// </summary>
        SENSLVL,
        /// <summary>
        /// Set daytime sensors reading to T-Sens value
        /// </summary>
        TEMPSETDAG,
        /// <summary>
        /// Daytime selected for standby
        /// </summary>
        TEMPDAYSTANDBY = 90,
        /// <summary>
        /// Night is selected for standby
        /// </summary>
        TEMPSTANDBYNIGHT,
        /// <summary>
        /// Window opening chosen Forstschutzbetrieb
        /// </summary>
        TEMPWINDOWOPEN,
        /// <summary>
        /// Standby selected
        /// </summary>
        TEMPSTANDBY,
        /// <summary>
        /// Preset selected
        /// </summary>
        TEMPPRESET = 64,
        TEMPAUTO = 94,
        /// <summary>
        /// Warming selected
        /// </summary>
        TEMPHEAT,
        /// <summary>
        /// Cooling selected
        /// </summary>
        TEMPCOOL,
        /// <summary>
        /// Switching actuator
        /// </summary>
        TEMPSPLOW,
        /// <summary>
        /// Switching actuator
        /// </summary>
        TEMPSPMED,
        /// <summary>
        /// Switching actuator
        /// </summary>
        TEMPSPHIGH,
        /// <summary>
        /// Switching actuator
        /// </summary>
        TEMPSPAUTO = 89,
        /// <summary>
        /// Setting targets for the standby
        /// </summary>
        TEMPSETSTANDBY = 88,
        /// <summary>
        /// Switching actuator
        /// </summary>
        TEMPONOFF = 104,
        /// <summary>
        /// Switching actuator
        /// </summary>
        TEMPVENT,
        /// <summary>
        /// Switching actuator
        /// </summary>
        TEMPSTOP,
        /// <summary>
        /// Switching actuator
        /// </summary>
        TEMPHEATP
    };

    /// <summary>
    /// The collection of possible functions in controlling a function
    /// </summary>
    public enum Functions
    {
        /// <summary>
        /// No function
        /// </summary>
        NO = 0,
        /// <summary>
        /// Relay
        /// </summary>
        REL = 1,
        /// <summary>
        /// Brightness control device
        /// </summary>
        DIM = 2,
        /// <summary>
        /// Command Processing
        /// </summary>
        PROCES = 3,
        /// <summary>
        /// If-Then-Else conditional
        /// </summary>
        IFELSE = 4,
        /// <summary>
        /// Timing function
        /// </summary>
        TIMED = 5,
        /// <summary>
        /// Startless start / stop Starting a block gate
        /// </summary>
        MTRSTARTSTOP = 6,
        /// <summary>
        /// Fan
        /// </summary>
        FAN = 7,
        LMD = 8,
        /// <summary>
        /// Function mood indicator
        /// </summary>
        TLM = 9,
        /// <summary>
        /// Memory mood function Movie
        /// </summary>
        GMD = 10,
        /// <summary>
        /// Room state function
        /// </summary>
        REGIME =14,
        /// <summary>
        /// State of a marker
        /// </summary>
        FLAG = 15,
        /// <summary>
        /// Sensor ( Temperature/Humidity/Light sensor )
        /// </summary>
        SENSOR = 20,
        /// <summary>
        /// LCD module
        /// </summary>
        LCD = 30,
        /// <summary>
        /// TP beeper
        /// </summary>
        TPBEEP = 51,
        /// <summary>
        /// Processing buttons of a TP press or release
        /// </summary>
        TPKEY = 52,
        /// <summary>
        /// Individual Maintenance/ Individual commissioning
        /// </summary>
        SERVICE = 53,
        /// <summary>
        /// Prepare display screen
        /// </summary>
        TPDISP = 54,
        /// <summary>
        /// MTR UP/DOWN
        /// </summary>
        MTRUPDOWN = 55,
        COND =60,
        /// <summary>
        /// Security Area 1
        /// </summary>
        SECZONE1 = 61,
        /// <summary>
        /// Logging: Begin Extended
        /// </summary>
        SENSEXT = 65,
        /// <summary>
        /// Login in to expand audio functions
        /// </summary>
        AUDEXT = 66,
        /// <summary>
        /// Activation / deactivation of logging function
        /// </summary>
        LOGS = 255
    }

    /// <summary>
    /// This is a collection of pre-defined Sensor output values
    /// </summary>
    public enum Sensors
    {
        /// <summary>
        /// Temperature Limit
        /// </summary>
        MAX_TEMP = 16127,
        /// <summary>
        /// Max Sensor Analog
        /// </summary>
        MAX_SENSANA = 1023,
        /// <summary>
        /// Max Sensor
        /// </summary>
        MAX_SENS = 16128,            
        /// <summary>
        /// Error, no data
        /// </summary>
        ERROR_NODATA=32767,
        /// <summary>
        /// Error, no sensor
        /// </summary>
        ERROR_NOSENS=32766,
        /// <summary>
        /// General error
        /// </summary>
        ERROR_ERROR=32765,
        /// <summary>
        /// Error, no power
        /// </summary>
        ERROR_NOPOWER=32764,
        /// <summary>
        /// Error, no measurement
        /// </summary>
        ERROR_NOMESS=32763,
        /// <summary>
        /// Error, no loop
        /// </summary>
        ERROR_NOLOOP=32762
    };

    /// <summary>
    /// Provides a TDS protocol connector to either a serial port or a TDS-IP interface
    /// </summary>
    public class Tds_Port
    {
        private const byte CCTRLM = 0;
        private const byte CCTLFN = 3;
        private const byte CCTWRF = 4;
        private const byte CCTORP = 8;
        private const byte CCTAIT = 5;
        private const byte CCTGEL = 6;
        private const byte CCTSEL = 7;
        private const byte CCTFGG = 9;
        private const byte CCTEOR = 16;
        private const byte CCTKAL = 11;
        private const byte CCTLOG = 12;
        private const byte CCTSIG = 13;
        private const byte CCTLIC = 14;

        //datastructure
        //Byte0   |Byte1     |     Byte2     |   Byte3      |    Byte4   |    Byte5      |     Byte6          |
        //StartMsg|MsgLength |      Cmd      |Functionblock | Functionnr | Function Code | Function Argument1 |
        //Byte7           | Byte8/ByteLenght-1 |   Byte9/ByteLenght    |
        //Function Param1 |      Param2        |       Checksum        |

        /// <summary>
        /// Event raised when a TP function is triggered
        /// </summary>
        public event ExtReportEventHandler ExtReport;
        /// <summary>
        /// Event raised when the port is closed
        /// </summary>
        public event PortClosedHandler PortClosed;
        /// <summary>
        /// Event raised when a buffer overflow in the tds-IP interface occurs
        /// </summary>
        public event LogReportEventHandler LogReport;

        private string mServerName;
        private int mServerPort;
        private Port Srv;
        private bool mComPort;
        private List <byte> RecBuff = new List<byte>();
        private bool RecStarted;
        private bool RecAckn=false;
        private List < byte > CopRecBuff = new List<byte>();
        private int mTag;


        /// <summary>
        /// Create a Tds controller on a named server: Tag is an identification in Report Events
        /// </summary>
        /// <param name="SrvName">Host name or address of the TDS-IP interface</param>
        /// <param name="SrvPort">The TCP port</param>
        /// <param name="Tag">Identification number</param>
        public Tds_Port(string SrvName, int SrvPort,int Tag)
        {
            mServerName = SrvName;
            mServerPort = SrvPort;
            mComPort = false;
            mTag = Tag;
        }

        /// <summary>
        /// Creates a new connection to the TDS-IP interface: Tag is an identification in Report Events
        /// </summary>
        /// <param name="Address">The IP address of the TDS-IP interface</param>
        /// <param name="SrvPort">The TCP/UDP Port</param>
        /// <param name="Tag">Identification number</param>
        public Tds_Port(System.Net.IPAddress Address, int SrvPort, int Tag)
        {
            // This constructor leaves mComPort at its default of false, so the port is always
            // treated as a network connection.
            mServerName = Address.ToString();
            mServerPort = SrvPort;            
            mTag = Tag;
        }
        /// <summary>
        /// Connects to the tds port defind in the constructor
        /// </summary>
        /// <returns>True if connected, false otherwise</returns>
        public bool Connect()
        {
            // The first call builds the socket, subscribes to its events and tells whether it is
            // open. Later calls only reopen the existing socket.
            if (Srv == null)
            {
                try
                {
                    if (!mComPort)
                    {
                        // An exception from the socket constructor is caught below and reported as
                        // false.
                        Srv = new TdsSocket(mServerName, mServerPort);
                        if (Srv == null)
                        {
                            return false;
                        }
                    }
                    Srv.received += new DataReceivedHandler(Srv_received);
                    Srv.closed += new PortIsClosed(Srv_closed);
                    return Srv.OpenPort();
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                return Srv.OpenPort();
            }
        }

        /// <summary>
        /// Disconnects from the server
        /// </summary>
        public void Close()
        {             
            try
            {
                Srv.CloseSocket();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// This fucntion shows text messages on the TP in the resident bus coupler (CEN=0)
        /// </summary>
        /// <param name="Cen">The cenral to write from</param>
        /// <param name="BusNr">The bus number as an array of bytes</param>
        /// <param name="Address">The address as an array of bytes</param>
        /// <param name="Message">Message= 1 resident message, 0 direct display on first line</param>
        /// <param name="Ascii">Ascii=1 Typeface normal font, 0 = else message line 1 coded xor p1/2 Input line2 is coded normal font</param>
        /// <param name="Line1">
        /// 16 ASCII characters each first line
        /// or
        /// UTF-8 encoded string
        /// </param>
        /// <param name="Line2">
        /// 16 ASCII characters each first line
        /// or
        /// UTF-8 encoded string
        /// </param>
        /// <param name="Beeps">
        /// Defines number of beeps produced by TP in conjunction with message:
        /// 0: Beeper not activated.
        /// 1, 2, 3: Beeps; Beeper beeps fixed number of time;
        /// 4: Jingle; 6 Message is removed on pressing key.
        /// Volum defined in parameter 129.
        /// </param>
        /// <returns>1 if OK</returns>
        public int WriteDisplayMessage(byte Cen, byte[] BusNr, byte[] Address, bool Message, bool Ascii, string Line1, string Line2, byte Beeps)
        {
            // BusNr and Address are parallel arrays, one bus/address pair per index. A length
            // mismatch returns -2 before anything is sent.
            int Length = BusNr.Length;
            if (Address.Length != Length)
            {
                return -2;
            }
            byte[] Line1Code = null;
            byte[] Line2Code = null;
            if (Ascii)
            {
                // In ASCII mode each line is forced to exactly 16 characters: it is padded with
                // spaces or cut off.
                if (Line1.Length<16)
                {
                    Line1 = Line1.PadRight(16, ' ');
                }
                else if (Line1.Length>16)
                {
                    Line1 = Line1.Substring(0, 16);
                }
                if (Line2.Length<16)
                {
                    Line2 = Line2.PadRight(16, ' ');
                }
                else if (Line2.Length>16)
                {
                    Line2 = Line2.Substring(0, 16);
                }
                Line1Code = ASCIIEncoding.ASCII.GetBytes(Line1);
                Line2Code = ASCIIEncoding.ASCII.GetBytes(Line2);
            }
            else
            {
                // In the other mode each line becomes exactly 16 bytes from GetUnicodeBytes, so
                // both lines always take 16 bytes each.
                Line1Code = GetUnicodeBytes(Line1);
                Line2Code = GetUnicodeBytes(Line2);
            }
            // The size is 1 command + 1 central + 2 * Length bus/address bytes + 1 message flag +
            // 1 ASCII flag + 16 + 16 line bytes + 1 beep count = 2 * Length + 37.
            byte[] data = new byte[2 * Length + 37];
            int ptr = 0;
            data[ptr] = CCTWRF;
            ptr++;
            data[ptr] = Cen;
            ptr++;
            for (int i = 0; i < Length; i++)
            {
                data[ptr] = BusNr[i];
                ptr++;
            }
            for (int i = 0; i < Length; i++)
            {
                data[ptr] = Address[i];
                ptr++;
            }
            if (Message)
            {
                data[ptr] = 1;
            }
            else
            {
                data[ptr] = 0;    
            }
            ptr++;
            if (Ascii)
            {
                data[ptr] = 1;
            }
            else
            {
                data[ptr] = 0;
            }
            ptr++;
            for (int i = 0; i < Line1Code.Length; i++)
            {
                data[ptr]=Line1Code[i];
                ptr++;
            }
            for (int i = 0; i < Line2Code.Length; i++)
            {
                data[ptr] = Line2Code[i];
                ptr++;
            }

            // Beeps fills the final slot, so ptr lands exactly on the last index of data.
            data[ptr] = Beeps;
            return (MessageToTDS(data));
        }

        /// <summary>
        /// This command used to execute a function
        /// </summary>
        /// <param name="cen">The central to execute from</param>
        /// <param name="Fnc">The function type</param>
        /// <param name="ld"> The function number</param>
        /// <param name="set">The action to apply</param>
        /// <returns></returns>
        public int FunctionSet(byte cen, byte Fnc,int ld, byte set)
        {
            byte[] bytes = new byte[6];
            bytes[0] = CCTSEL;
            bytes[1] = cen;
            bytes[2] = Fnc;
            // The function number is sent big-endian in two bytes, and only its low 16 bits are
            // used. For example, 300 becomes 0x01, 0x2C.
            bytes[3] = (byte)((ld & 0xFF00) >> 8);
            bytes[4] = (byte)(ld & 0x00FF);
            bytes[5] = set;
            return (MessageToTDS(bytes));
        }

        /// <summary>
        /// This command used to execute a function with extra data. 
        /// Imagone bus setting source to 5 in stead of cycling (set with 36). 
        /// The option for that is 34+source number. So source byte should be 34+5
        /// </summary>
        /// <param name="cen">The central to execute from</param>
        /// <param name="Fnc">The function type</param>
        /// <param name="ld"> The function number</param>
        /// <param name="set">The action to apply</param>
        /// <param name="data">Extra data. For example concateneted function numbers</param>
        /// <returns></returns>
        public int FunctionSet(byte cen, byte Fnc, int ld, byte set, byte[] data)
        {
            // A null data array falls back to the plain six-byte command.
            if (data==null)
            {
                return FunctionSet(cen, Fnc, ld, set);
            }

            // The extra data is appended unchanged after the six-byte command header.
            byte[] bytes = new byte[6 + data.Length];
            bytes[0] = CCTSEL;
            bytes[1] = cen;
            bytes[2] = Fnc;
            bytes[3] = (byte)((ld & 0xFF00) >> 8);
            bytes[4] = (byte)(ld & 0x00FF);
            bytes[5] = set;
            for (int i = 0; i < data.Length; i++)
            {
                bytes[6 + i] = data[i];
            }
            return (MessageToTDS(bytes));
        }

        /// <summary>
        /// Sends a function inquiry such as in regimes: getting status of all functions and sensors included in regime
        /// </summary>
        /// <param name="cen">Central number</param>
        /// <param name="Fnc">Function type</param>
        /// <param name="ld">Function Number</param>
        /// <returns></returns>
        public int FunctionGet(byte cen, byte Fnc, int ld)
        {
            byte[] bytes = new byte[5];
            bytes[0] = CCTGEL;
            bytes[1] = cen;
            bytes[2] = Fnc;
            bytes[3] = (byte)((ld & 0xFF00) >> 8);
            bytes[4] = (byte)(ld & 0x00FF);
            return (MessageToTDS(bytes));
        }

        /// <summary>
        /// Activation of report messages. When messages are activated, the central unit monitors the operations of all IWM and CCI modules and sends information about any detected activity in the form of report messages to the TDS-IP module, which then sends it on to the PC.
        /// </summary>
        /// <param name="Fnc">The function type</param>
        /// <param name="State">1 activates log, 0 deactivates</param>
        /// <returns></returns>
        public int FunctionLog(int Fnc, int State)
        {
            byte[] bytes = new byte[3];
            bytes[0] = CCTLFN;
            // Both arguments are cut to their low byte, so values above 255 wrap.
            bytes[1] = (byte)Fnc;
            bytes[2] = (byte)State;
            return (MessageToTDS(bytes));
        }
        
        /// <summary>
        /// KEEP-ALIVE function
        /// </summary>
        /// <returns></returns>
        public int KeepAlive()
        {
            byte[] bytes = new byte[1];
            bytes[0] = CCTKAL;
            return (MessageToTDS(bytes));
        }

        /// <summary>
        /// Gets the TDS port control name
        /// </summary>
        /// <returns>The port name</returns>
        public string GetPortName()
        {
            if (mComPort)
            {
                // When mComPort is set, mServerPort is read as a COM port number. For example, 3
                // gives "COM3".
                return "COM" + mServerPort;
            }
            else
            {
                return mServerName;
            }
        }
        /// <summary>
        /// Gets the user indentification number defined in constructor
        /// </summary>
        /// <returns>The user indentification number defined in constructor</returns>
        public int GetTag()
        {
            return mTag;
        }

        /// <summary>
        /// Returns exactly 16 bytes of UTF-16 little-endian text, which holds at most 8 characters.
        /// Shorter text is padded with 0x20 bytes.
        /// </summary>
        private byte[] GetUnicodeBytes(string text)
        {
            List<char> code = new List<char>();
            for (int i = 0; i < text.Length; i++)
            {
                code.Add(text[i]);
                // Characters below 256 are taken in pairs. If the second of a pair is 256 or
                // above, a space is inserted and the character is processed again. This way a wide
                // character never follows a single narrow one. For example, "AΩ" becomes "A Ω".
                if (text[i]<256)
                {
                    i++;
                    if (i<text.Length)
                    {
                        if (text[i]<256)
                        {
                            code.Add(text[i]);
                        }
                        else
                        {
                            code.Add(' ');
                            i--;
                        }
                    }
                }
            }
            text = "";
            for (int i = 0; i < code.Count; i++)
            {
                text = text + code[i];
            }
            byte[] Unicode = Encoding.Unicode.GetBytes(text);
            int count = 0;
            byte[] result = new byte[16];
            // Only the first 16 bytes are kept, so any text beyond 8 UTF-16 units is cut off.
            for (count = 0; count < Unicode.Length && count < 16; count++)
            {
                result[count] = Unicode[count];
            }
            for (int i = count; i < 16; i++)
            {
                result[i] = 32;
            }
            return result;
        }

        private int MessageToTDS(byte[] bytes)
        {
            byte Len;
            try 
            {
                // The frame adds a start byte and a length byte in front of the payload and a
                // checksum after it, so Len counts payload plus two and the buffer holds Len + 1
                // bytes. For KeepAlive the payload is {11}, so Len = 3 and the frame is {0x02,
                // 0x03, 0x0B, 0x10}. Len is a byte, so a payload longer than 253 bytes wraps it.
                Len = (byte)(bytes.Length + 2);
                // The flag is cleared before sending so that only an acknowledgement arriving
                // after this send can end the wait below.
                RecAckn = false;
                byte[] buffer = new byte[Len + 1];
                // The frame is sent at most twice. The loop stops at the first attempt that is
                // acknowledged within the wait.
                for (int repeat = 0; repeat < 2; repeat++)
                {
                    buffer[0] = 0x02;
                    buffer[1] = Len;
                    // The checksum is the 8-bit wrapping sum of the start byte, the length byte
                    // and every payload byte. This is the same rule ChSum applies to received
                    // frames.
                    byte Chsum=(byte)(0x02 + Len);
                    for (int i = 0; i < Len - 2; i++)
                    {
                        buffer[2 + i] = bytes[i];
                        Chsum += bytes[i];
                    }
                    // The checksum sits at index Len, the last slot of the buffer.
                    buffer[Len] = Chsum;
                    Srv.Send(buffer);
                    long now = System.DateTime.Now.Ticks;
                    bool signalEvent = false;
                    while (!signalEvent)
                    {
                        if ((Srv.GetSendBufferLength()) <= 0)
                        {
                            signalEvent = true;
                        }
                        else
                        {
                            // There are 10,000 ticks per millisecond, so 50 * 100000 ticks gives a
                            // limit of 0.5 s for the send buffer to drain.
                            signalEvent = (((System.DateTime.Now.Ticks - now)) > 50 * 100000);
                        }
                    }
                    // This waits up to 750 ms for CharRcv to set RecAckn from the receive
                    // callback.
                    waitAck(750);
                    if (RecAckn)
                    {
                        break;
                    }
                }
            
                // Returns 0 when acknowledged, -2 when neither attempt was acknowledged, and -1
                // when building or sending throws.
                if (!RecAckn)
                { 
                    return -2;
                }
                return 0;
            }
            catch (Exception)
            {
              return -1;
            }

        }

        private void waitAck(int waitTime) 
        {
            long now = System.DateTime.Now.Ticks;
            bool signalEvent = false;
            while (!signalEvent && !RecAckn)
            {
                // DateTime ticks are 100 ns, so 10000L * waitTime converts milliseconds to ticks.
                // The loop also ends as soon as RecAckn becomes true.
                signalEvent = (System.DateTime.Now.Ticks - now) > 10000L * waitTime;
            }
        }

        private void Wait(int waitTime)
        {
            long now = System.DateTime.Now.Ticks;
            bool signalEvent = false;
            while (!signalEvent)
            {
                signalEvent = (System.DateTime.Now.Ticks - now) > 10000L * waitTime;
            }
        }

        /// <summary>
        /// This is a byte-level state machine. Outside a frame, 0x02 starts a frame, and 0x0A or
        /// 0x0D counts as an acknowledgement. Any other byte outside a frame is dropped.
        /// </summary>
        private void CharRcv(byte RecByte)
        {
            if (RecStarted)
            {
                RecBuff.Add(RecByte);
                if (RecBuff.Count>2)
                {
                    // RecBuff[1] is the frame's length byte, and the frame is complete once Count
                    // reaches length + 1. For example, a length byte of 3 ends the frame at 4
                    // bytes, including the checksum.
                    if (RecBuff.Count>  RecBuff[1])
                    {
                        //end of data
                        if (!ChSum())
                        {
                            // A frame that fails the checksum is dropped entirely and the receiver
                            // returns to waiting for a start byte.
                            RecStarted = false;
                            RecBuff.Clear();
                            return;
                        }
                        RecStarted = false;
                        // The frame is copied before RecBuff is cleared, so the report handlers
                        // read a stable frame while the next bytes start a new one.
                        CopRecBuff.Clear();
                        foreach (byte rb in RecBuff)
                        {
                            CopRecBuff.Add(rb);                               
                        }
                        RecBuff.Clear();
                        // Byte 2 is the command byte. Other commands raise no event.
                        switch (CopRecBuff[2])
                        {
                            case CCTLOG:
                                OnLogReport();
                                break;
                            case CCTEOR:
                                OnExtReport();
                                break;
                        }
                    
                    }
                }
            }
            else
            {
                if (RecByte == 0x02)
                { 
                    RecStarted = true;
                    RecBuff.Add(RecByte);
                    return;
                }
                else if (RecByte == 0x0A || RecByte== 0x0D)
                { 
                    RecAckn=true;
                    return;
                }
            }
        }

        private bool ChSum()
        {
            byte Calc = 0;
            // Every byte except the last is summed with 8-bit wrap, and the total is compared to
            // the trailing checksum byte.
            for (int i = 0; i < RecBuff.Count-1; i++)
            {
                Calc = (byte)(Calc + RecBuff[i]);
            }
            if (Calc == RecBuff[RecBuff.Count - 1])
            {
                return true;
            }
            return false;
        }

        void Srv_received()
        { 
            // The buffer is drained byte by byte. Each byte goes through CharRcv in arrival order,
            // so frame boundaries are kept.
            while ((Srv.GetReceiveBufferLength())>0)
            {
                byte b = Srv.ByteReceived();
                CharRcv(b);
            }
        }

        void Srv_closed()
        {
            PortClosed();
        }

        void OnExtReport()
        {
            // Frames shorter than 9 bytes are discarded without raising the event.
            if (CopRecBuff.Count < 9)
            {
                CopRecBuff.Clear();
                return;
            }
            // Bytes 5 and 6 form a big-endian 16-bit function number. For example, 0x01 and 0x2C
            // give 300.
            int ld = (CopRecBuff[5] << 8) | CopRecBuff[6];
            // The data runs from index 8 up to, but not including, the trailing checksum, so it is
            // Count - 9 bytes long.
            byte[] data = new byte[CopRecBuff.Count - 9];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = CopRecBuff[8 + i];
            }
            if (ExtReport != null)
            {
                // Byte 3 is reported as the central number and byte 4 as the function type.
                ExtReport(this, CopRecBuff[3], CopRecBuff[4], ld, data);
            }
            CopRecBuff.Clear();
        }

        void OnLogReport()
        {
            if (CopRecBuff.Count < 9)
            {
                CopRecBuff.Clear();
                return;
            }
            // This takes Count - 9 bytes starting at index 3 and decodes them as ASCII text for
            // the LogReport event.
            byte[] data = new byte[CopRecBuff.Count - 9];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = CopRecBuff[3 + i];
            }
            if (LogReport != null)
            {
                LogReport(this, ASCIIEncoding.ASCII.GetString(data));
            }
            CopRecBuff.Clear();
        }

        /// <summary>
        /// Converts a sensor value to a temperature
        /// </summary>
        /// <param name="val">The value from the sensor</param>
        /// <returns>The temperature in degres celcius</returns>
        public double ConvertSensValToTemp(int val)
        {            
              // Values at or above MAX_SENS, which includes all the ERROR_ codes, return 16128
              // instead of a temperature.
              if (val< (int) Sensors.MAX_SENS)
              {
                  // The raw value is tenths of a kelvin with 273 as the offset. For example, 2930
                  // gives 20.0 °C.
                  return ((double) val / 10) - 273;
              }
              return (int)Sensors.MAX_SENS;
        }

        /// <summary>
        /// Converts a temperature to a sensor value
        /// </summary>
        /// <param name="val">The temperature in degres celcius</param>
        /// <returns>The sensor value</returns>
        public int ConvertTempToSensVal(double val)
        {
            // Only -40 to 80 °C is accepted, which maps to sensor values 2330 to 3530. Anything
            // outside returns ERROR_ERROR.
            if ((val < -40) || (val > 80))
            {
                return (int)Sensors.ERROR_ERROR;
            }
            // Tenths are truncated, not rounded. For example, 20.0 °C gives 2930.
            return (int)(val * 10 + 2730);
        }

        /// <summary>
        /// Conerts a sensor value to humidity
        /// </summary>
        /// <param name="val">The sensor value</param>
        /// <returns>Humidity in percentage</returns>
        public int ConvertSensValToHum(int val)
        {
            return  val;            
        }

        /// <summary>
        /// Conerts humidity to a sensor value
        /// </summary>
        /// <param name="val">Humidity in percentage</param>
        /// <returns>The sensor value</returns>
        public int ConvertHumToSensVal(double val)
        {
            // Humidity is sent as a whole percentage from 0 to 100. Anything outside returns
            // ERROR_ERROR.
            if ((val < 0) || (val > 100))
            {
                return (int)Sensors.ERROR_ERROR;
            }
            return (int)Math.Round(val, 0);
        }

        /// <summary>
        /// Conerts a sensor value to lux value
        /// </summary>
        /// <param name="val">The sensor value</param>
        /// <returns>Lux level</returns>
        public double ConvertSensValToLux(int val)
        {
            double lux = 0;
            // Values up to 240 are on a logarithmic scale of 40 steps per decade: lux =
            // 10^(val/40) - 1. For example, 80 gives 99 and 240 gives 999999. Larger values are
            // returned unchanged.
            if (val <= 240)
            {
                lux = Math.Pow(10, (val / 40d)) - 1;
                if (lux == 255)
                {
                    lux = 254;
                }
                // Precision depends on size: whole lux above 20, one decimal from 1 to 20, and two
                // decimals below 1.
                if (lux > 20)
                {
                    lux = Math.Round(lux,0);
                }
                else if (lux >= 1)
                {
                    lux = Math.Round(lux, 1);
                }
                else
                {
                    lux = Math.Round(lux, 2);
                }
                return lux; 
            }
            else
            {
                return val;
            }
        }

        /// <summary>
        /// Conerts a lux value to a sensor value
        /// </summary>
        /// <param name="val">Lux</param>
        /// <returns>The sensor value</returns>
        public int ConvertLuxToSensVal(double val)
        {
            if (val < 0)
            {
                return (int)Sensors.ERROR_ERROR;
            }
            // The upper limit of 999999 is the lux value of sensor value 240, the top of the
            // logarithmic range.
            if (val > 999999)
            {
                return (int)Sensors.ERROR_ERROR;
            }
            // This is the inverse of ConvertSensValToLux, truncated toward zero. For example, 99
            // lux gives 80.
            return (int)(Math.Log10(val + 1) * 40);
        }
    }

    internal delegate void DataReceivedHandler();
    internal delegate void PortIsClosed();
    internal interface Port
    {
        void CloseSocket();
        event DataReceivedHandler received;
        event PortIsClosed closed;
        int Send(byte[] buffer);
        int GetSendBufferLength();
        int GetReceiveBufferLength();

        byte ByteReceived();
        bool OpenPort();
    }

    internal class TdsSocket : Port
    {        
        public Socket IpSocket;
        /// <summary>
        /// The receive buffer holds one byte, so each completed receive delivers exactly one byte
        /// into RcvBuffer.
        /// </summary>
        public byte[] buf = new byte[1];
        public AsyncCallback pfnCallBack = null;
        private string mSrvName;
        private int mSrvPort;
        private List<byte> RcvBuffer = new List<byte>();

        /// <summary>
        /// This event is fired when data is received in the port
        /// </summary>
        public event DataReceivedHandler received;
        /// <summary>
        /// This event is fired when the port is closed
        /// </summary>
        public event PortIsClosed closed;
        
        internal TdsSocket(string SrvName,int SrvPort)
        {
            mSrvName = SrvName;
            mSrvPort = SrvPort;
            Connect();
            if (IpSocket == null)
            { 
                return;
            }
            WaitForData();              
        }

        private void Connect()
        {
            IPAddress Ip = null;
            IPHostEntry host = null;
            try
            {
                //the serverName is in fact an IP address
                Ip = IPAddress.Parse(mSrvName);
            }
            catch (Exception)
            {
                try
                {
                    host = Dns.GetHostEntry(mSrvName);
                }
                catch (Exception)
                {
                    // If resolution fails, IpSocket stays null and the constructor skips starting
                    // the receive loop.
                    return;
                }
            }

            IPEndPoint Host;
            if (Ip != null)
            {
                Host = new IPEndPoint(Ip, mSrvPort);
            }
            else if (host != null)
            {
                // Only the first address that DNS returns is used.
                Host = new IPEndPoint(host.AddressList[0], mSrvPort);
            }
            else
            {
                return;
            }

            //  Create the socket and connect to the peer.
            IpSocket = new Socket(Host.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                IpSocket.Connect(Host);
            }
            catch (Exception)
            {
                // A socket that could not connect is closed before the error goes on.
                IpSocket.Close();
                throw;
            }
        }

        private void WaitForData()
        {
            try
            {
                if (pfnCallBack == null)
                {
                    pfnCallBack = new AsyncCallback(OnDataReceived);
                }
                // Each completed receive re-arms the next one in OnDataReceived, which keeps a
                // single read outstanding at a time.
                IpSocket.BeginReceive(buf,0,buf.Length, SocketFlags.None,pfnCallBack,IpSocket);
            }
            catch (Exception)
            {       
            }
        }

        /// <summary>
        /// Close the socket
        /// </summary>
        public void CloseSocket()
        {
            if (IpSocket != null)
            {
                // Shutdown comes before Disconnect and Close. Close and setting the field to null
                // run even when Shutdown throws, so a second call does nothing.
                try
                {
                    IpSocket.Shutdown(SocketShutdown.Both);
                    IpSocket.Disconnect(false);
                }
                finally
                {
                    IpSocket.Close();
                    IpSocket = null;
                }
            }
        }

        /// <summary>
        /// Sends message to the socket
        /// </summary>
        /// <param name="buffer">Bytes to send</param>
        /// <returns></returns>
        public int Send(byte[] buffer)
        {
            if (IpSocket != null)
            {
                IpSocket.Send(buffer);
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Gets the amount of bytes in the sending buffer
        /// </summary>
        /// <returns>Length of the sending buffer</returns>
        public int GetSendBufferLength()
        {
            return 0;
        }

        /// <summary>
        /// Gets the amount of bytes in the receiving buffer
        /// </summary>
        /// <returns>Length of the receiving buffer</returns>
        public int GetReceiveBufferLength()
        {
            int result;
            lock (RcvBuffer)
            {
                result = RcvBuffer.Count;                
            }
            return result;
        }

        /// <summary>
        /// Gets the first byte in the buffor i.e. the oldest element in the receiving buffer
        /// </summary>
        /// <returns>The fist byte in receiving buffer</returns>
        public byte ByteReceived()
        {
            byte b = 0;
            lock (RcvBuffer)
            {
                // Returns 0 when the buffer is empty, so callers check GetReceiveBufferLength
                // first.
                if (RcvBuffer.Count > 0)
                {
                    b = RcvBuffer[0];
                    RcvBuffer.RemoveAt(0);
                }
            }
            return b;
        }

        private void OnEvent()
        {
            received();            
        }

        /// <summary>
        /// Opens the socket if it is closed
        /// </summary>
        /// <returns>True if the port is open </returns>
        public bool OpenPort()
        {
            try
            {                
                if (IpSocket != null && IpSocket.Connected)
                {
                    return true;
                }
                Connect();
                WaitForData();
                return IpSocket.Connected;
                
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal void OnDataReceived(IAsyncResult ar)
        {
            try
            {
                Socket socket = (Socket)ar.AsyncState;
                int iRx = 0;
                try
                {
                    iRx = socket.EndReceive(ar);
                }
                catch (SocketException e) when (e.SocketErrorCode == SocketError.ConnectionReset)
                {
                    // A connection that the peer reset counts as closed, as below.
                }
                // A receive armed on a socket that was closed or replaced since is dropped, so
                // that it cannot close the socket of a later Connect.
                if (socket != IpSocket)
                {
                    return;
                }
                // A zero-byte receive or a reset means the peer closed the connection. The socket is
                // then closed and the closed event is raised instead of re-arming the receive.
                if (iRx > 0)
                {
                    lock (RcvBuffer)
                    {
                        RcvBuffer.Add(buf[0]);
                    }
                    // The byte is queued under the lock before the event is raised, so the handler
                    // can drain it right away. The next receive is armed even when a handler throws
                    // or none is subscribed yet.
                    try
                    {
                        OnEvent();
                    }
                    finally
                    {
                        WaitForData();
                    }
                }
                else
                {
                    IpSocket.Close();
                    closed();
                }
            }
            catch
            { }
        }
    }

    /// <summary>
    /// Handler for the <see cref="Tds_Port.ExtReport"/>event
    /// </summary>
    /// <param name="sender">The sender port</param>
    /// <param name="cen">CEN Number</param>
    /// <param name="fnc">The Function Type</param>
    /// <param name="ld">The funciton address</param>
    /// <param name="data">Bi-directional data: depends on imput argument
    /// 1: The value of indicator1 variable
    /// 2: TLM/GMD indicator on or off or state 0=off, 1=on, 2=flashing
    /// 32: LCD button state 1 = pressed, 0=released
    /// 51: 0=beeping stop, 1=beeping completed
    /// 52: 0= button released, 1= btn pressed, 2 = btn on hold, 3 = allocated to local element
    /// 53: 0 = Individual maintenance stop, 1 = Individual maintenance start
    /// 54: 0 = Start of display process, 1 = End of display process
    /// 55: 0 = End of continual operation, 1 = Start of continual operation
    /// 60: 200 = UP, 201 = K1, 202 = MUTE, 203 = DOWN, 204 = K2, 205 = Power</param>
    public delegate void ExtReportEventHandler(Tds_Port sender, int cen, int fnc, int ld, byte[] data);

    /// <summary>
    /// Handler for the <see cref="Tds_Port.PortClosed"/>event
    /// </summary>
    public delegate void PortClosedHandler();

    /// <summary>
    /// Handler for the <see cref="Tds_Port.LogReport"/> event 
    /// </summary>
    /// <param name="sender">Port issuing the event</param>
    /// <param name="log">"EM,s": Addressing error. Loss of logged data. Corrected addressing error. Addressing error cannot be corrected
    /// "EI,s": 10 (hex) error appear again in the process logging vote
    /// "EU,s": 03 (hex) error. Error in the process logging queries
    /// "ED,s": Error in the internal dimming avoidance routine or in the dimming detection ( IWM )
    /// "IP,s": IWM / CCI monitoring was activated / deactivated
    /// "IC,s": Central unit monitoring has been enabled / disabled .
    /// </param>
    public delegate void LogReportEventHandler(Tds_Port sender, string log);
}
