/*
 * Drives a line-based TCP text protocol with an inspection server: each command method sends one
 * comma-separated line ending in CRLF, then waits under lock(this) until ResultWaite or
 * ResultWaite_Last has collected a CRLF-terminated reply or given up. Run starts a one-second
 * timer. While En is true the timer connects when no socket is open, sends a "Log" heartbeat
 * through Test, and closes the socket after repeated failed heartbeats; while En is false it
 * closes the socket. TestCt is shared by the timer and by every received reply, so a reply to any
 * command postpones the next heartbeat. Events are logged to a daily text file and to two
 * in-memory lists capped at 200 entries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Timers;

namespace IxroNix.Communication.Other
{
    public class AoiSocket
    {
        /// <summary>
        /// Groups one inspection outcome with its PT number, side and NG code.
        /// </summary>
        public struct ResultTotal
        {
            public ResultType Result;
            public PTNum PTNo;
            public SideNum Side;
            public string NGCode;
        }

        //결과 타입
        public enum ResultType
        {
            OK, // 양품
            NG, // 불량
            Busy, // 명령 대기
            No_Result, //결과없음
            No_Use, //미사용
            ERR, //예외
            Man, //수정
        }

        //PT NO
        public enum PTNum
        {
            PT1 = 0,
            PT2 = 1,
            PT3 = 2,
            /// <summary>
            /// ERR follows PT3 without an explicit value, so it is 3.
            /// </summary>
            ERR,
        }

        //SIDE No
        public enum SideNum
        {
            Forward = 0,
            Left = 1,
            Right = 2,
            BackForward = 3
        }

        /// <summary>
        /// Gates every command, which returns No_Use while it is false, and decides whether the
        /// timer connects or disconnects.
        /// </summary>
        public bool En = false;
        private TcpClient Server;
        public string AckStr;
        /// <summary>
        /// Tick counter shared by the timer and every received reply. It starts at 13, so the first
        /// tick with En true and no connection tries to connect at once.
        /// </summary>
        private int TestCt = 13;
        /// <summary>
        /// Log gets connection events through AddLog, which also writes the file, plus heartbeat
        /// sends and OK replies, which stay in memory only. Log_2 gets command traffic and every
        /// other reply.
        /// </summary>
        public List<string> Log = new List<string>();
        public List<string> Log_2 = new List<string>();
        /// <summary>
        /// Counts heartbeats in a row that did not return OK; an OK heartbeat or any tick without a
        /// connection resets it.
        /// </summary>
        private int TestErr = 0;
        string FileName = "";
        System.Timers.Timer Main_Timer;
        /// <summary>
        /// These defaults are overwritten by the constructor's arguments.
        /// </summary>
        public string IP = "127.0.0.1";
        public int port = 8008;
        /// <summary>
        /// Number of 1 ms polling rounds in the reply loops. The loop runs ReturnDelay + 1 times,
        /// so 300 gives 301 rounds and at least about 301 ms before No_Result.
        /// </summary>
        public int ReturnDelay = 300;


        /// <summary>
        /// Only stores settings; no socket is opened until Tcp_Client runs, normally from the timer
        /// once En is true.
        /// </summary>
        public AoiSocket(string LogName, string TCPIP = "192.168.3.150", int TCPPort = 8008)
        {
            IP = TCPIP;
            port = TCPPort;
            FileName = LogName;
        }

        // TCP Client 연결
        public bool Tcp_Client()
        {
            try
            {
                lock (this)
                {
                    // The client of an earlier connection is closed, connected or not.
                    Server?.Close();
                    // The TcpClient constructor connects synchronously, so this thread and the
                    // lock are held until the connect succeeds or throws; a throw reaches the
                    // catch and returns false.
                    Server = new TcpClient(IP, port);
                    // These 1000 ms limits bound each blocking Send and Receive on this socket; a
                    // Receive that runs out throws and ends as ERR.
                    Server.SendTimeout = 1000;
                    Server.ReceiveTimeout = 1000;
                    // Zero restarts the heartbeat count: the next ticks raise TestCt 0→1, 1→2,
                    // 2→3, 3→4, and the fifth tick sends the first heartbeat.
                    TestCt = 0;
                    AddLog(DateTime.Now.TimeOfDay.ToString() + ": Connected");
                }
                return true;
            }
            catch (Exception e)
            {
                AddLog(DateTime.Now.TimeOfDay.ToString() + ": Not Connected: " + e.ToString() + "  End Confirm Apear?..");
                return false;
            }
        }

        //연결 종료
        public void Close()
        {
            try
            {
                lock (this)
                {
                    if (Server != null)
                    {
                        if (Server.Connected == true)
                        {
                            Server.Client.Close();
                            Server.Close();
                            AddLog(DateTime.Now.TimeOfDay.ToString() + ": TCP Client Close");
                        }
                    }
                }
            }
            catch (Exception e)
            {

            }
        }

        //연결 상태 확인

        public bool Connected()
        {
            try
            {
                if (Server == null)
                    return false;
                if (Server.Client == null)
                    return false;
                else
                    return Server.Connected;
            }
            catch (Exception err)
            {
                AddLog(DateTime.Now.TimeOfDay.ToString() + ": Connect-Error: " + err.ToString() + "\r\n");
                return false;
            }
        }

        /// <summary>
        /// Builds the name FileName + "_ALog_" + year + two-digit month + two-digit day; month 3
        /// and day 5 give the suffix 0305 after the year.
        /// </summary>
        public void AddLog(String Str)
        {
            try
            {
                string logFile = DateTime.Now.Month.ToString("00");
                logFile += DateTime.Now.Day.ToString("00");
                logFile = FileName + "_ALog_" + DateTime.Now.Year.ToString() + logFile + ".txt";


                // The leading backslash makes the path relative to the root of the current drive.
                // A failed write is swallowed, and the entry is still kept in memory below.
                File.AppendAllText(@"\Log\" + logFile, Str + "\r\n");

            }
            catch (Exception e)
            {

            }

            // Keeps only the latest 200 entries in memory. The timer thread and callers both add
            // entries, so the list is locked.
            lock (Log)
            {
                Log.Add(Str);
                if (Log.Count > 200)
                {
                    Log.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Writes to the same daily file as AddLog but keeps its own in-memory list, Log_2, also
        /// capped at 200.
        /// </summary>
        public void AddLog_2(String Str)
        {
            try
            {
                string logFile = DateTime.Now.Month.ToString("00");
                logFile += DateTime.Now.Day.ToString("00");
                logFile = FileName + "_ALog_" + DateTime.Now.Year.ToString() + logFile + ".txt";


                File.AppendAllText(@"\Log\" + logFile, Str + "\r\n");

            }
            catch (Exception e)
            {

            }

            lock (Log_2)
            {
                Log_2.Add(Str);
                if (Log_2.Count > 200)
                {
                    Log_2.RemoveAt(0);
                }
            }
        }

        // polling
        public void Run()
        {

            Main_Timer = new System.Timers.Timer();
            Main_Timer.Interval = 1000;
            Main_Timer.Enabled = true;
            Main_Timer.Elapsed += new System.Timers.ElapsedEventHandler(Timer);
            Main_Timer.Start();
            AddLog(DateTime.Now.TimeOfDay.ToString() + ": Start Polling");
        }

        /// <summary>
        /// Runs on a thread-pool thread once a second. Its close paths take lock(this), as Test and
        /// Tcp_Client do, so they wait for a command that holds the lock.
        /// </summary>
        private void Timer(object sender, ElapsedEventArgs e)
        {
            if (En == true)
            {

                if (Connected() == true)
                {
                    // TestCt reaches 4 only when no reply has arrived for four ticks, because
                    // every CRLF-terminated reply sets it to 0. With steady OK replies, a
                    // heartbeat goes out every fifth tick.
                    if (TestCt >= 4)
                    {
                        // Any result other than OK counts as a failure: NG, Busy, ERR, No_Result,
                        // and No_Use when TestCt is 0.
                        if (Test() != ResultType.OK)
                        {
                            // Six non-OK heartbeats in a row push TestErr from 1 to 6. The sixth
                            // passes > 5 and closes the socket, so roughly six seconds of silence
                            // drops the link.
                            TestErr++;

                            if (TestErr > 5)
                            {
                                TestErr = 0;
                                // Zeroing TestCt here puts the reconnect on the full retry
                                // schedule below, about 14 ticks later.
                                TestCt = 0;

                                try
                                {
                                    // Taken under the commands' lock, so no command is cut off.
                                    lock (this)
                                    if (Server != null)
                                    {
                                        if (Server.Connected == true)
                                        {
                                            Server.Client.Close();
                                            Server.Close();
                                            AddLog(DateTime.Now.TimeOfDay.ToString() + ": TCP Client Close");
                                        }
                                    }
                                }
                                catch (Exception err)
                                {

                                }
                            }
                        }
                        else
                            TestErr = 0;

                    }
                    else
                        TestCt++;
                }
                else
                {
                    // After an attempt, TestCt restarts at 0. Ticks raise it from 0 up to 13 over
                    // 13 ticks, and the 14th tick tries again, so connect attempts are about 14
                    // seconds apart.
                    if (TestCt >= 13)
                    {
                        TestCt = 0;
                        if (Tcp_Client() == false)
                            AddLog(DateTime.Now.TimeOfDay.ToString() + ": Server Connect Fail.");
                    }
                    else
                        TestCt++;

                    // Cleared on every tick without a connection, so a new connection starts with
                    // a fresh failure count.
                    TestErr = 0;
                }

            }
            else
            {
                // With En false, an open connection is closed on the next tick and no reconnect is
                // tried.
                if (Connected() == true)
                {
                    try
                    {
                        lock (this)
                        if (Server != null)
                        {
                            if (Server.Connected == true)
                            {
                                Server.Client.Close();
                                Server.Close();
                                AddLog(DateTime.Now.TimeOfDay.ToString() + ": TCP Client Close");
                            }
                        }
                    }
                    catch (Exception err)
                    {

                    }

                    TestErr = 0;
                }
            }

        }

        /// <summary>
        /// Collects the reply and sorts it by substring in a fixed order: OK, DOING (Busy), NG,
        /// ERROR, MAN, otherwise No_Result. A lost connection returns NG, the same value as an
        /// inspection NG.
        /// </summary>
        private ResultType ResultWaite()
        {
            try
            {
                AckStr = "";
                // Each round either reads what is buffered or sleeps 1 ms; reads do not restart
                // the count.
                for (int i = 0; i <= ReturnDelay; i++)
                {
                    if (Server?.Client?.Available > 0)
                    {
                        // Sizes the buffer to the bytes already waiting, so one Receive takes all
                        // of them without blocking.
                        byte[] readByte = new byte[Server.Client.Available];

                        Server.Client.Receive(readByte);

                        AckStr += Encoding.UTF8.GetString(readByte, 0, readByte.Length);

                        // A reply counts once the bytes read so far contain CRLF; a chunk without
                        // it is kept and joined with the next.
                        if (AckStr.Contains("\r\n"))
                        {
                            // Any complete reply, whatever its content, resets the heartbeat
                            // counter.
                            TestCt = 0;

                            // OK is tested first, so any reply containing it returns OK;
                            // "NG,OK\r\n" gives OK. Only OK replies go to Log, and they are not
                            // written to the file.
                            if (AckStr.Contains("OK"))
                            {
                                lock (Log)
                                {
                                    Log.Add(DateTime.Now.TimeOfDay.ToString() + "---> " + AckStr);
                                    if (Log.Count > 200)
                                    {
                                        Log.RemoveAt(0);
                                    }
                                }
                                return ResultType.OK;
                            }
                            // "DOING" holds "NG", so it is told apart first.
                            else if (AckStr.Contains("DOING"))
                            {
                                AddLog_2(DateTime.Now.TimeOfDay.ToString() + "---> " + AckStr);
                                return ResultType.Busy;
                            }
                            else if (AckStr.Contains("NG"))
                            {

                                AddLog_2(DateTime.Now.TimeOfDay.ToString() + "---> " + AckStr);
                                return ResultType.NG;
                            }
                            else if (AckStr.Contains("ERROR"))
                            {
                                AddLog_2(DateTime.Now.TimeOfDay.ToString() + "---> " + AckStr);
                                return ResultType.ERR;
                            }
                            else if (AckStr.Contains("MAN"))
                            {
                                AddLog_2(DateTime.Now.TimeOfDay.ToString() + "---> " + AckStr);
                                return ResultType.Man;
                            }
                            else
                            {
                                AddLog_2(DateTime.Now.TimeOfDay.ToString() + "---> " + AckStr);
                                return ResultType.No_Result;
                            }
                        }
                    }
                    else if (Server?.Connected == false)
                    {
                        AddLog_2(DateTime.Now.TimeOfDay.ToString() + "---> Not Conn");
                        return ResultType.NG;
                    }

                    Thread.Sleep(1);
                }

                // Timeout result; AckStr keeps any partial text that arrived without CRLF.
                AddLog_2(DateTime.Now.TimeOfDay.ToString() + ": No-Recv");
                return ResultType.No_Result;
            }
            catch (Exception err)
            {
                // Any exception, such as a Receive past its 1000 ms timeout or a closed socket,
                // becomes ERR.
                Console.WriteLine(err.ToString());
                AddLog_2(DateTime.Now.TimeOfDay.ToString() + ": Error");
                return ResultType.ERR;
            }
        }

        /// <summary>
        /// Returns the raw reply text, still ending in CRLF, or the enum names "NG", "No_Result" or
        /// "ERR" as status. A null Server throws here and returns "ERR".
        /// </summary>
        private string ResultWaite_Last()
        {
            try
            {
                AckStr = "";
                for (int i = 0; i <= ReturnDelay; i++)
                {
                    if (Server.Client.Available > 0)
                    {
                        byte[] readByte = new byte[Server.Client.Available];

                        Server.Client.Receive(readByte);

                        AckStr += Encoding.UTF8.GetString(readByte, 0, readByte.Length);
                        if (AckStr.Contains("\r\n"))
                        {
                            TestCt = 0;
                            AddLog_2(DateTime.Now.TimeOfDay.ToString() + "---> " + AckStr);
                            return AckStr;
                        }
                    }
                    else if (Server.Connected == false)
                    {
                        AddLog_2(DateTime.Now.TimeOfDay.ToString() + "---> Not Conn");
                        return ResultType.NG.ToString();
                    }

                    Thread.Sleep(1);
                }

                AddLog_2(DateTime.Now.TimeOfDay.ToString() + ": No-Recv");
                return ResultType.No_Result.ToString();
            }
            catch (Exception err)
            {
                Console.WriteLine(err.ToString());
                AddLog_2(DateTime.Now.TimeOfDay.ToString() + ": Error");
                return ResultType.ERR.ToString();

            }
        }

        //제품변경
        public ResultType ProductChange(string ProductName)
        {
            try
            {
                if (En == false)
                    return ResultType.No_Use;

                if (Connected() == false)
                    return ResultType.NG;

                lock (this)
                {
                    // Drops bytes already buffered, such as a late reply, so they are not read as
                    // this command's reply. Only what has arrived by now is dropped.
                    if (Server.Client.Available > 0)
                    {
                        byte[] readByte = new byte[Server.Client.Available];

                        Server.Client.Receive(readByte);
                    }

                    AckStr = "";
                    string Msg = "ProductChange," + ProductName + "\r\n";
                    byte[] bytes = Encoding.UTF8.GetBytes(Msg);

                    // Every command waits 5 ms before sending, while it holds the lock.
                    Thread.Sleep(5);

                    Server.Client.Send(bytes);

                    AddLog_2(DateTime.Now.TimeOfDay.ToString() + "---> " + Msg);
                    // Returning from inside the lock holds it through the whole wait. The
                    // heartbeat and other commands cannot send until this reply is read or the
                    // wait times out.
                    return ResultWaite();
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.ToString());
                return ResultType.ERR;
            }
        }

        /// <summary>
        /// Sends the "Log" heartbeat. It returns No_Use while TestCt is 0, that is, right after a
        /// connect or a reply. The timer calls it only at TestCt &gt;= 4, so this check affects
        /// only outside callers.
        /// </summary>
        public ResultType Test()
        {
            try
            {
                if (En == false)
                    return ResultType.No_Use;

                if (TestCt == 0)
                    return ResultType.No_Use;

                // Returns ERR, not NG, when there is no connection.
                if (Connected() == false)
                    return ResultType.ERR;

                lock (this)
                {
                    if (Server.Client.Available > 0)
                    {
                        byte[] readByte = new byte[Server.Client.Available];

                        Server.Client.Receive(readByte);
                    }

                    AckStr = "";
                    string Msg = "Log\r\n";
                    var bytes = Encoding.UTF8.GetBytes(Msg);

                    Thread.Sleep(5);

                    Server.Client.Send(bytes);

                    // The heartbeat send goes to the in-memory Log only, not to the file.
                    Log.Add(DateTime.Now.TimeOfDay.ToString() + "---> " + Msg);

                    if (Log.Count > 200)
                    {
                        Log.RemoveAt(0);
                    }
                    return ResultWaite();
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.ToString());
                return ResultType.ERR;
            }

        }

        //기초데이터
        public ResultType ProcessData(string SideName, string LINE_ID, string SUBEQP_ID, string Panel_ID, string PRODUCT_ID, string RECIPE_ID,string PRODUCT_TYPE, string PATH_HEIGHT, string PATH_WIDTH, string PATH_OVERLAP, int ProcessDataNum, string ProcessData)
        {

            try
            {
                AddLog_2(DateTime.Now.TimeOfDay.ToString() + ": " + FileName + "-Process Data Get");

                if (En == false)
                    return ResultType.No_Use;


                if (Connected() == false)
                    return ResultType.ERR;

                lock (this)
                {
                    if (Server.Client.Available > 0)
                    {
                        byte[] readByte = new byte[Server.Client.Available];

                        Server.Client.Receive(readByte);
                    }

                    AckStr = "";

                    // Joins twelve fields after "ProductData" with commas; ProcessDataNum is
                    // formatted as a number. A comma inside any value becomes an extra field in
                    // the line.
                    String SendStr = String.Format("ProductData,{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11}", SideName, LINE_ID, SUBEQP_ID, Panel_ID, PRODUCT_ID, RECIPE_ID, PRODUCT_TYPE, PATH_HEIGHT, PATH_WIDTH, PATH_OVERLAP, ProcessDataNum, ProcessData) + "\r\n";
                    byte[] bytes = Encoding.UTF8.GetBytes(SendStr);

                    Thread.Sleep(5);
                    Server.Client.Send(bytes);

                    AddLog_2(DateTime.Now.TimeOfDay.ToString() + ": " + FileName + "-Process Data," + SendStr);

                    return ResultWaite();
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.ToString());
                return ResultType.ERR;
            }

        }

        //이미지 스타트
        public ResultType ImageGetStart(int PtNum, int SideNum, string PanalID, int PanalLength, int CamNo, int DisVel, int ImageNum1, string WORKORDER_ID, string MACHINE_TACT_TIME, string OP_ID, string SPECIAL_FLAG, string PRODID)
        {
            try
            {
                AddLog_2(DateTime.Now.TimeOfDay.ToString() + ": " + FileName + "-Image Start");
                if (En == false)
                    return ResultType.No_Use;


                if (Connected() == false)
                    return ResultType.ERR;

                lock (this)
                {
                    if (Server.Client.Available > 0)
                    {
                        byte[] readByte = new byte[Server.Client.Available];

                        Server.Client.Receive(readByte);

                    }

                    AckStr = "";

                    // Removes underscores, hyphens and spaces from the panel ID: "AB_12-3 4" is
                    // sent as "AB1234".
                    PanalID = PanalID.Replace("_", "").Replace("-", "").Replace(" ", "");

                    // Field order: PT, side, panel ID, length, camera, speed, image count, then
                    // the five text fields, joined with commas.
                    string Msg = "ImageGetStart," + PtNum.ToString() + "," + SideNum.ToString() + "," + PanalID + "," + PanalLength.ToString() + "," + CamNo.ToString() + "," + DisVel.ToString() + "," + ImageNum1.ToString() + ","+ WORKORDER_ID + "," + MACHINE_TACT_TIME + "," + OP_ID + "," + SPECIAL_FLAG + "," + PRODID + "\r\n";
                    var bytes = Encoding.UTF8.GetBytes(Msg);

                    Thread.Sleep(5);

                    Server.Client.Send(bytes);

                    AddLog_2(DateTime.Now.TimeOfDay.ToString() + "---> " + Msg);
                    return ResultWaite();
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.ToString());
                return ResultType.ERR;
            }
        }

        //이미지 종료
        public ResultType ImageGetEnd(int PtNum)
        {
            try
            {
                AddLog_2(DateTime.Now.TimeOfDay.ToString() + ": "+ FileName + "-Process Image End");
                if (En == false)
                    return ResultType.No_Use;

                if (Connected() == false)
                    return ResultType.ERR;

                lock (this)
                {
                    if (Server.Client.Available > 0)
                    {
                        byte[] readByte = new byte[Server.Client.Available];

                        Server.Client.Receive(readByte);
                    }

                    AckStr = "";
                    string Msg = "ImageGetEnd," + PtNum.ToString() + "\r\n";
                    var bytes = Encoding.UTF8.GetBytes(Msg);

                    Thread.Sleep(5);

                    Server.Client.Send(bytes);

                    AddLog_2(DateTime.Now.TimeOfDay.ToString() + "---> " + Msg);
                    // Waits a further 10 ms after sending before polling for the reply.
                    Thread.Sleep(10);
                    return ResultWaite();
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.ToString());
                return ResultType.ERR;

            }
        }

        //결과전달
        public string GetResult(int PtNum)
        {

            try
            {
                AddLog_2(DateTime.Now.TimeOfDay.ToString() + ": " + FileName + "-Process GetResult");
                if (En == false)
                    return ResultType.No_Use.ToString();

                if (Connected() == false)
                    return ResultType.ERR.ToString();

                lock (this)
                {
                    if (Server.Client.Available > 0)
                    {
                        byte[] readByte = new byte[Server.Client.Available];

                        Server.Client.Receive(readByte);

                    }


                    AckStr = "";

                    Thread.Sleep(5);

                    string Msg = "ResultGet," + PtNum.ToString() + "\r\n";
                    var bytes = Encoding.UTF8.GetBytes(Msg);

                    // Unlike the other commands, the message is logged before it is sent.
                    AddLog_2(DateTime.Now.TimeOfDay.ToString() + "---> " + Msg);
                    Server.Client.Send(bytes);
                    Thread.Sleep(10);
                    // The reply is returned unparsed, so the caller must tell result text apart
                    // from the status names.
                    return ResultWaite_Last();
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.ToString());
                return ResultType.ERR.ToString();
            }
        }
    }
}
